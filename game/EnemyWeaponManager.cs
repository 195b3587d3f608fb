/*
 * Runs a per-frame countdown for an enemy's weapon and exposes the gun FSM's "Bullets" and
 * "BulletReduction" integers, reading and writing those PlayMaker variables directly.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class EnemyWeaponManager : MonoBehaviour {

	protected GameManager gameManager;

	protected EnemyManager enemyManager;
	/// <summary>
	/// Can dip below zero for one frame: 0.05 left with a 0.1 s frame gives -0.05 before the next
	/// frame sets 0.
	/// </summary>
	public float actualCountdown;

	private bool countDownEnabled;
	private FsmInt bullets;
	private FsmInt bulletReduction;
	
	protected virtual void Awake () {
		this.gameManager = GameManager.Instance;
		this.SetComponents();	
		// SetPlaymaker reaches the Gun FSM through enemyManager, so it must run after
		// SetComponents.
		this.SetPlaymaker();
	}

	protected virtual void SetComponents () {
		enemyManager = this.GetComponent<EnemyManager>();
	}	

	protected virtual void SetPlaymaker () {
		bullets = enemyManager.GunFSM.FsmVariables.FindFsmInt("Bullets");
		bulletReduction = enemyManager.GunFSM.FsmVariables.FindFsmInt("BulletReduction");
	}
	
	protected virtual void Update () {
		if(this.countDownEnabled) {
			if(this.actualCountdown > 0) {
				// Counts down once per frame and then clamps to 0 on the following frame, which
				// also disables itself.
				this.actualCountdown-=Time.deltaTime;
			}
			else {
				this.actualCountdown = 0;
				this.countDownEnabled = false;
			}
		}
	}	

	/// <summary>
	/// Calling again while running restarts from the new value.
	/// </summary>
	public void StartCoundown(float countdown) {
		this.countDownEnabled = true;
		this.actualCountdown = countdown;
	}

	public int Bullets{
		get{ return this.bullets.Value; }
		set{ this.bullets.Value = value; }
	}

	public int BulletReduction {
		get{ return this.bulletReduction.Value; }
		set{ this.bulletReduction.Value = value; }
	}
}
