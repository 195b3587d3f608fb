/*
 * Hub component for an enemy. Awake gathers its sibling movement, animation, direction, weapon and
 * controller components, the child Spine skeleton, and the Main, Health and Gun PlayMaker FSMs,
 * then exposes them through properties for the other enemy scripts. It also holds the string state
 * and the Covered and FlippedAim flags that those scripts read and write, and it turns Spine
 * "Effect" animation events into method calls.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

public class EnemyManager : MonoBehaviour {

	protected GameManager gameManager;
	
	protected EnemyMovement movement;
	protected EnemyAnimator animator;
	protected EnemyDirectionChecker directionChecker;
	protected EnemyWeaponManager weaponManager;

	protected RaycastCharacterController2D controller;

	protected SkeletonAnimation skeleton;
	
	/// <summary>
	/// Behaviour name, which starts as "Idle"; EnemyDirectionChecker compares it with "AimWalking"
	/// and "aiming".
	/// </summary>
	protected string state;	
	protected bool covered;

	/// <summary>
	/// Set by EnemyDirectionChecker.ChangeDirection when the enemy turns while in AimWalking, and
	/// cleared on any other ChangeDirection call.
	/// </summary>
	protected bool flippedAim;
	
	protected PlayMakerFSM mainFSM;
	protected PlayMakerFSM healthFSM;
	protected PlayMakerFSM gunFSM;
	protected FsmGameObject target;
	protected FsmBool freeze;
	
	protected virtual void Awake () {
		this.gameManager = GameManager.Instance;
		// The skeleton event subscription below needs the skeleton that SetComponents finds, so
		// SetComponents must run first.
		this.SetComponents();			
		this.SetPlaymaker();
		if(this.skeleton != null)
			this.skeleton.state.Event += this.Event;
	}

	protected virtual void SetComponents () {
		state = "Idle";
		movement = this.GetComponent<EnemyMovement>();
		animator = this.GetComponent<EnemyAnimator>();
		directionChecker = this.GetComponent<EnemyDirectionChecker>();
		weaponManager = this.GetComponent<EnemyWeaponManager>();
		controller = this.GetComponent<RaycastCharacterController2D>();
		skeleton = this.GetComponentInChildren<SkeletonAnimation>();
	}

	protected virtual void SetPlaymaker () {
		mainFSM = PlayMakerFSM.FindFsmOnGameObject(this.gameObject, "Main");
		healthFSM = PlayMakerFSM.FindFsmOnGameObject(this.gameObject, "Health");
		gunFSM = PlayMakerFSM.FindFsmOnGameObject(this.gameObject, "Gun");
		// Target and Freeze are variables of the Main FSM; EnemyMovement looks up the same Target
		// variable to aim at.
		target = mainFSM.FsmVariables.FindFsmGameObject("Target");
		freeze = mainFSM.FsmVariables.FindFsmBool("Freeze");
	}

	public void Event(Spine.AnimationState state, int trackIndex, Spine.Event e) {
		if(e.Data.Name.Equals("Effect")) {				
			// The event's string payload names a method on this object, which is called with no
			// delay through Unity's Invoke; "Sound" events are accepted but do nothing.
			this.Invoke(e.Data.String, 0);
		}
		else if(e.Data.Name.Equals("Sound")) {			
		}
	}

	public string State{
		get{return state;}
		set{state = value;}
	}

	public EnemyMovement Movement{
		get{return movement;}
		set{movement = value;}
	}
	
	public EnemyAnimator Animator{
		get{return animator;}
		set{animator = value;}
	}		
	
	public EnemyDirectionChecker DirectionChecker{
		get{return directionChecker;}
		set{directionChecker = value;}
	}	
	
	public RaycastCharacterController2D Controller{
		get{return controller;}
		set{controller = value;}
	}
	
	public SkeletonAnimation Skeleton{
		get{return skeleton;}
		set{skeleton = value;}
	}		
	public bool Covered {
		get{return covered;}
		set{covered = value;}
	}

	public PlayMakerFSM MainFSM {
		get {return this.mainFSM;}
		set {this.mainFSM = value;}
	}

	public PlayMakerFSM HealthFSM {
		get {return this.healthFSM;}
		set {this.healthFSM = value;}
	}

	public PlayMakerFSM GunFSM {
		get {return this.gunFSM;}
		set {this.gunFSM = value;}
	}

	public bool FlippedAim {
		get {return this.flippedAim;}
		set {this.flippedAim = value;}
	}

	public FsmGameObject Target {
		get{return this.target;}
		set{this.target = value;}
	}

	public FsmBool Freeze {
		get{return this.freeze;}
		set{this.freeze = value;}	
	}
}
