using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using DigitalRuby.ThunderAndLightning;

/// <summary>
/// Flying chaman.
/// </summary>
public class FlyingChaman : MonoBehaviour {

	public float				Radius = 5;
	public LayerMask			Layers;
	private List<LightningBoltPrefabScript> emissors;
	private List<GameObject>	enemies;
	private GameObject			owner; //CHAMAN OWNER

	private PlayMakerFSM		mainFSM;
	private FsmFloat			powerTime;

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start() 
	{
		emissors = new List<LightningBoltPrefabScript>(GetComponentsInChildren<LightningBoltPrefabScript>());
		enemies = new List<GameObject>();

		SetPlaymaker ();
	}

	/// <summary>
	/// Sets the playmaker.
	/// </summary>
	private void SetPlaymaker()
	{
		mainFSM = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Main");
		powerTime = mainFSM.FsmVariables.FindFsmFloat("PowerTime");
	}

	/// <summary>
	/// Checks the radius.
	/// </summary>
	/// <returns><c>true</c>, if radius was checked, <c>false</c> otherwise.</returns>
	public bool CheckRadius()
	{
		bool enemiesFounded = false;
		enemies.Clear ();

		// Hits are collider objects; the enemy itself is taken to be the collider's parent, so a
		// collider with no parent throws here.
		Collider2D[] cs = Physics2D.OverlapCircleAll (transform.position, Radius, Layers.value);

		int i = 0;
		for (int j = 0; j < cs.Length; j++) 
		{
			Collider2D c = cs [j];
			var go = c.transform.parent.gameObject;

			//If there's an enemy we store it and continue
			if (c.gameObject.CompareTag ("Enemy") && go!=gameObject) 
			{
				//Check if it's an acceptable victim
				if (PlayMakerFSM.FindFsmOnGameObject (go, "PowerUp") != null) 
				{
					// The collider object is stored, not its parent; the PowerUp calls later look
					// up its parent again.
					enemies.Add (c.gameObject);

					i++;
					if (i >= emissors.Count) 
					{
						break;
					}
				}
			}
		}

		if (enemies.Count > 0) 
		{
			enemiesFounded = true;
		}

		return enemiesFounded;
	}

	/// <summary>
	/// Activates the power ups.
	/// </summary>
	public void ActivatePowerUps()
	{
		for (int i = 0; i < enemies.Count; i++) 
		{
			GameObject go = enemies [i];
			// Index i matches the emitter chosen for this enemy, which holds while enemies never
			// outnumbers emissors.
			LightningBoltPrefabScript emissor = emissors [i];
			if (emissor != null)
			{
				emissor.Destination = go;
				emissor.enabled = true;
			}
			if (go != null)
			{
				PlayMakerFSM enemyPowerUpFSM = PlayMakerFSM.FindFsmOnGameObject (go.transform.parent.gameObject, "PowerUp");
				// Duration is copied before Activate so the enemy FSM reads the new time.
				enemyPowerUpFSM.FsmVariables.FindFsmFloat ("Time").Value = powerTime.Value;
				enemyPowerUpFSM.SendEvent ("Activate");
			}
		}
	}

	/// <summary>
	/// Deactivates the power ups.
	/// </summary>
	public void DeactivatePowerUps()
	{
		for (int i = 0; i < enemies.Count; i++) 
		{
			GameObject go = enemies [i];
			LightningBoltPrefabScript emissor = emissors [i];
			if (emissor != null)
			{
				emissor.Destination = null;
				emissor.enabled = false;
			}
			if (go != null)
			{
				PlayMakerFSM enemyPowerUpFSM = PlayMakerFSM.FindFsmOnGameObject (go.transform.parent.gameObject, "PowerUp");
				enemyPowerUpFSM.SendEvent ("Deactivate");
			}
		}
	}
}
