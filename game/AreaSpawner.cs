/*
 * Rolls a chance each time a countdown runs out and, when the roll passes, spawns ObjectToSpawn at
 * a random point in a rectangle centred on this transform, using only SpawnArea's width and
 * height. Update counts currentCD down, resets it to CheckCD and rolls; a passed roll adds
 * MinimunCD on top before the next one. The instance comes from the named pool when PoolName is
 * set and from Instantiate otherwise, and then gets the layer, sorting, scale and rotation
 * settings.
 */
using UnityEngine;
using PathologicalGames;

public class AreaSpawner : MonoBehaviour {
	public bool UsePrefabLayer;

	public float CheckCD;
	public float Percent;
	public float MinimunCD;

	public bool RandomScale;
	public float ScaleFrom;
	public float ScaleTo;

	public bool RandomRotation;
	public float RotationFrom;
	public float RotationTo;

	public string PoolName;
	public Transform ObjectToSpawn;
	public string SortingLayer = "Default";
	public int OrderInLayer;

	public Rect SpawnArea;
	public Color AreaColor;

	private float currentCD;

	private float minX;
	private float maxX;
	private float minY;
	private float maxY;

	// Use this for initialization
	void Start () {
		SetComponents();
	}

	void SetComponents () {
		// The first roll waits MinimunCD seconds, not CheckCD.
		currentCD = MinimunCD;
	}

	void OnDrawGizmos () {
		Gizmos.color = AreaColor;
		Gizmos.DrawCube(transform.position, new Vector3(SpawnArea.width, SpawnArea.height, 0.1f));
	}
	
	// Update is called once per frame
	void Update () {
		if(currentCD > 0)
			currentCD -= Time.deltaTime;
		else {
			currentCD = CheckCD;
			PerformCheck();
		}
	}

	void PerformCheck () {
		// Random percent
		float percent = Random.Range(0.0f, 100.0f);
		// If pass (true)
		if(percent <= Percent) 
			CheckPassed();
	}

	void CheckPassed () {
		// Update has just set currentCD to CheckCD, so a success delays the next roll to CheckCD +
		// MinimunCD, for example 2 + 3 = 5 seconds.
		currentCD += MinimunCD;

		var spawnPosition = new Vector3(Random.Range (transform.position.x - (SpawnArea.width/2), transform.position.x + (SpawnArea.width/2)), 
		                                Random.Range (transform.position.y - (SpawnArea.height/2), transform.position.y + (SpawnArea.height/2)), 
		                                transform.position.z);

		GameObject instance;
		// A non-empty PoolName is looked up in PoolManager.Pools; the pooled spawn uses identity
		// rotation, while Instantiate copies this transform's rotation.
		if(PoolName != string.Empty) {
			// Get the pool
			SpawnPool pool = PoolManager.Pools[PoolName];
			// Spawn the object
			Transform instanceFromPool = pool.Spawn(ObjectToSpawn, spawnPosition, Quaternion.identity);
			instance = instanceFromPool.gameObject;
		}
		// If the objects have no pool, then instantiate
		else
			instance = Instantiate(ObjectToSpawn.gameObject, spawnPosition, transform.rotation) as GameObject;
		
		if(UsePrefabLayer == false)
			instance.layer = gameObject.layer;

		// Sorting goes to the root Renderer when there is one; the children's renderers are set
		// only when the root has none.
		var spriteRenderer = instance.GetComponent<Renderer>();
		if(spriteRenderer != null) {
			spriteRenderer.sortingLayerName = SortingLayer;
			spriteRenderer.sortingOrder = OrderInLayer;
		}
		else {
			Renderer[] renderers = instance.GetComponentsInChildren<Renderer>();
			foreach(Renderer sprite in renderers) {
				sprite.sortingLayerName = SortingLayer;
				sprite.sortingOrder = OrderInLayer;
			}
		}

		if(RandomScale) {
			instance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Scale is reset to 1 before the offset is added, so the final uniform scale equals
			// the rolled value: a roll of 1.4 gives 1 + 0.4 = 1.4.
			float scaleValue = Random.Range(ScaleFrom, ScaleTo) - 1;
			instance.transform.localScale += new Vector3(scaleValue, scaleValue, scaleValue);
		}
		
		if(RandomRotation) {
			float angle = (Random.Range(RotationFrom, RotationTo));

			// Integer Random.Range gives 0 to 99, so 51 to 99 flip the sign: 49 out of 100 rolls
			// turn the angle negative.
			if(Random.Range(0, 100) > 50)
				angle *= -1.0f;

			instance.transform.Rotate(new Vector3(0.0f, 0.0f, angle));
		}
	}
}
