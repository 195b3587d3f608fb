/*
 * Plays a named Spine animation on track 0 of Target, which defaults to this object's
 * SkeletonAnimation; the three methods differ only in how looping is chosen. Each first looks the
 * name up in the skeleton data, so an unknown name does nothing, and each resets timeScale to 1
 * before playing.
 */
using UnityEngine;
using Spine;

public class SpineAnimationActivator : MonoBehaviour {

	public SkeletonAnimation Target;
	
	void Awake () {
		if(Target == null)
			Target = GetComponent<SkeletonAnimation>();
	}
	
	public void Animate (string animationName, bool isLoop) {
		
		var animation = Target.state.Data.skeletonData.FindAnimation(animationName);
		
		if(animation != null) {
			Target.timeScale = 1.0f;
			Target.state.SetAnimation(0, animation, isLoop);
		}
	}

	public void AnimateWithLoop (string animationName) {
		
		var animation = Target.state.Data.skeletonData.FindAnimation(animationName);
		
		if(animation != null) {
			Target.timeScale = 1.0f;
			Target.state.SetAnimation(0, animation, true);
		}
	}
	
	public void AnimateWithoutLoop (string animationName) {
		
		var animation = Target.state.Data.skeletonData.FindAnimation(animationName);
		
		if(animation != null) {
			Target.timeScale = 1.0f;
			Target.state.SetAnimation(0, animation, false);
		}
	}
}
