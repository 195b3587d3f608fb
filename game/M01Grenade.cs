/*
 * Grenade with a Spine animation and a Main PlayMaker FSM. Animate plays the skeleton animation
 * named Prefix plus "_" plus the given name, skipping unknown names and the one already playing.
 * Every animation completion is reported to the FSM as "AnimationCompleted". The two velocity
 * methods return a launch velocity toward a target for a given flight time.
 */
using System;
using UnityEngine;
using Spine;

public class M01Grenade : MonoBehaviour {

	public string Prefix;
	
	protected GameManager gameManager;
	
	protected SkeletonAnimation skeleton;
	
	protected string state;

	protected PlayMakerFSM mainFSM;

	protected virtual void Awake () {
		this.gameManager = GameManager.Instance;
		this.SetComponents();
		this.skeleton.state.Complete += this.AnimationCompleted;
	}

	protected virtual void SetComponents () {
		skeleton = this.GetComponentInChildren<SkeletonAnimation>();
		state = "Idle";
		mainFSM = PlayMakerFSM.FindFsmOnGameObject(this.gameObject, "Main");		
	}

	public void Animate (string animationName, bool isLoop) {		
		Spine.Animation animation = skeleton.state.Data.skeletonData.FindAnimation(Prefix + "_"+ animationName);
		// state holds the last animation name, so calling again with the same name does not
		// restart it.
		if(animation != null && !state.Equals (animationName)) {	
			this.state = animationName;
			skeleton.timeScale = 1;			
			skeleton.state.SetAnimation (0, animation, isLoop);
		}
	}	

	protected virtual void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount) {
		this.mainFSM.SendEvent("AnimationCompleted");
	}

	public Vector2 CalculateVelocity(float flyTime, Vector2 targetPos) {
		float factorvel = 7.5f;
		float velocityXFSM = 0;
		float velocityYFSM = 0;
		Vector2 ownPos = this.gameObject.transform.position;
		// Dividing by timeScale lengthens the flight time when the game is slowed, so at 0.5 a
		// flyTime of 1 becomes 2.
		flyTime = flyTime/Time.timeScale;

		Vector2 delta;
		delta = ownPos - targetPos;
		
		// Caps the distance only when the target is more than 20 units to the left; targets to the
		// right are not capped.
		if(delta.x>20) {
			delta.x = 20;
		}

		// Horizontal speed is distance over time scaled by 7.5, so a target 10 units right with
		// flyTime 2 gives 10 / 2 * 7.5 = 37.5.
		velocityXFSM = ((-delta.x/(((flyTime)))))*factorvel;
		// This reduces to (dy+1.5)*flyTime*7.5, dy being the target's height above. For example
		// dy 0 and flyTime 1 gives 11.25.
		velocityYFSM = (((-delta.y+1.5f)*(flyTime)*(flyTime))/(((flyTime))))*factorvel;	
		return new Vector2(velocityXFSM,velocityYFSM);
	}

	public Vector2 CalculateVelocityPlatform(float flyTime, Vector2 targetPos) {
		float factorvel = 7.5f;
		float velocityXFSM = 0;
		float velocityYFSM = 0;
		Vector2 ownPos = this.gameObject.transform.position;
		flyTime = flyTime/Time.timeScale;

		Vector2 delta;
		// Unlike CalculateVelocity, the offset is also divided by timeScale, so at 0.5 both
		// distances double before the speeds are worked out.
		delta = (ownPos - targetPos)/Time.timeScale;
		
		if(delta.x>20) {
			delta.x = 20;
		}

		velocityXFSM = ((-delta.x/(((flyTime)))))*factorvel;
		velocityYFSM = (((-delta.y+1.5f)*(flyTime)*(flyTime))/(((flyTime))))*factorvel;	
		return new Vector2(velocityXFSM,velocityYFSM);
	}
}
