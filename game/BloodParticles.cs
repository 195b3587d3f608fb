/*
 * Sprays pooled particle sprites from a source object, each with a random scale and a random 2D
 * force. When AutoEmitOnAwake is set, Awake emits once from this object's own position.
 */
using UnityEngine;
using PathologicalGames;

public class BloodParticles : MonoBehaviour {

	public GameObject ParticleImage;
	public int Particles;

	public float MinForceX;
	public float MaxForceX;
	public float MinForceY;
	public float MaxForceY;
	public float MinScale;
	public float MaxScale;

    public bool AutoEmitOnAwake;
  
	void Start () 
	{

        
	}

    protected virtual void Awake()
    {
        if (AutoEmitOnAwake)
        {
            EmitBloodParticles(gameObject);
        }

    }

	public void EmitBloodParticles()
	{
		
	}

	public void EmitBloodParticles(GameObject spawn)
	{
		if (spawn != null)
		{
			float parentMult = 1f;
			Vector3 positionSpawn = spawn.transform.position;

			// When this object is to the right of the spawn point, the x forces are negated, which
			// mirrors the spray.
			if(transform.position.x > positionSpawn.x)
			{
				parentMult = -1f;
			}

			for(int i = 0; i < Particles; i++)
			{
                GameObject particle = PoolManager.Pools["FX_Pool"].Spawn(ParticleImage.transform, positionSpawn, Quaternion.identity).gameObject;

				// A MinScale of zero keeps the prefab's own scale.
				if ( MinScale != 0)
				{
					float localScale = Random.Range(MinScale, MaxScale);
					particle.transform.localScale = new Vector3( localScale, localScale , 1f);
				}
				Vector2 forceDir = new Vector2(Random.Range(MinForceX, MaxForceX) * parentMult,  Random.Range(MinForceY, MaxForceY));
				Rigidbody2D rigidbody = particle.GetComponent<Rigidbody2D>();
				rigidbody.AddForce(forceDir);
			}
		}
	}


}
