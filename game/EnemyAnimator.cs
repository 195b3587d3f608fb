using System;
using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// Enemy animator.
/// </summary>
public class EnemyAnimator : MonoBehaviour {

	public string                       Prefix;

	protected GameManager               gameManager;
	protected EnemyManager              enemyManager;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake()
	{
		gameManager = GameManager.Instance;
		SetComponents();
		SetEvents();
	}

	/// <summary>
	/// Sets the components.
	/// </summary>
	protected virtual void  SetComponents()
	{
		enemyManager = GetComponent<EnemyManager>();
	}

	/// <summary>
	/// Sets the events.
	/// </summary>
	protected virtual void SetEvents()
	{
		// Each hook is optional; missing controller or skeleton just skips that event.
		if(enemyManager.Controller!=null)
			enemyManager.Controller.CharacterAnimationEvent += CharacterAnimationEvent;

		if(enemyManager.Skeleton!=null)
			enemyManager.Skeleton.state.Complete += AnimationCompleted;
	}

    /// <summary>
    /// Characters the animation event.
    /// </summary>
    /// <param name="state">State.</param>
    /// <param name="previousState">Previous state.</param>
    protected virtual void CharacterAnimationEvent (CharacterState state, CharacterState previousState)
    {
        // Repeated reports of the same state do nothing.
        if(state != previousState)
        {
            switch (state)
            {
                case CharacterState.IDLE:
                    // Death states lock out idle; while recharging, track 0 is cleared instead of
                    // playing idle.
                    if (!enemyManager.State.Equals("normal_death") && 
						!enemyManager.State.Equals("headshot_death"))
                    {
						if (!enemyManager.State.Equals("recharging"))
						{
							if (!enemyManager.State.Equals("aiming"))
							{
								Animate("idle", true);
							}
							else
							{
								Animate("aiming", false);
							}
						}
						else {
							enemyManager.Skeleton.state.ClearTrack (0);
						}
                    }
                    break;
                case CharacterState.WALKING:
					if (!enemyManager.State.Equals("recharging"))
                    {
                        Animate("walking", true);
                    }
                    break;
                case CharacterState.RUNNING:
					if (!enemyManager.State.Equals("recharging"))
                    {
                        Animate("running", true);
                    }
                    break;
            }
        }
    }

	/// <summary>
	/// Animation completed.
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="trackIndex">Track index.</param>
	/// <param name="loopCount">Loop count.</param>
	protected virtual void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		//We send a signal everytime he animation completes just in case 
		//one is interested in this
		enemyManager.MainFSM.SendEvent("AnimationCompleted");
	}

	/// <summary>
	/// Changes to retro version.
	/// </summary>
	public virtual void ChangeRetro()
	{
		enemyManager.Skeleton.skeleton.SetSkin(Prefix + "_retro");
	}

	/// <summary>
	/// Animate with the specified animationName and isLoop.
	/// </summary>
	/// <param name="animationName">Animation name.</param>
	/// <param name="isLoop">If set to <c>true</c> is loop.</param>
	public void Animate(string animationName, bool isLoop)
	{
		Spine.Animation animation = enemyManager.Skeleton.state.Data.skeletonData.FindAnimation(Prefix + "_" + animationName);
		if(animation!=null)
		{
            // A repeat of the current state is ignored, except "shooting", which restarts each
            // call.
            if(!enemyManager.State.Equals(animationName) || animationName.Equals("shooting"))
            {
                enemyManager.State = animationName;
                enemyManager.Skeleton.timeScale = 1;
				if (animationName.Equals("headshot_death"))
				{
					// Clearing first makes the headshot death start clean, without mixing from the
					// current animation.
					enemyManager.Skeleton.state.ClearTrack(0);
				}
				enemyManager.Skeleton.state.SetAnimation(0, animation, isLoop);
			}
		}
	}

	/// <summary>
	/// Animate with time scale.
	/// </summary>
	/// <param name="animationName">Animation name.</param>
	/// <param name="isLoop">If set to <c>true</c> is loop.</param>
	/// <param name="timeScale">Time scale.</param>
	public void AnimateWithTimeScale(string animationName, bool isLoop, float timeScale)
	{
		Spine.Animation animation = enemyManager.Skeleton.state.Data.skeletonData.FindAnimation(Prefix + "_" + animationName);
		if(animation!=null && !enemyManager.State.Equals(animationName))
		{
			enemyManager.State = animationName;
			enemyManager.Skeleton.timeScale = timeScale;
			enemyManager.Skeleton.state.SetAnimation(0, animation, isLoop);
		}
	}

    /// <summary>
    /// Animate the specified animationName and isLoop always.
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    /// <param name="isLoop">If set to <c>true</c> is loop.</param>
    public void AnimateRepeating(string animationName, bool isLoop)
    {
        Spine.Animation animation = enemyManager.Skeleton.state.Data.skeletonData.FindAnimation(Prefix + "_" + animationName);
        if (animation != null)
        {
            enemyManager.State = animationName;
            enemyManager.Skeleton.timeScale = 1;
            enemyManager.Skeleton.state.SetAnimation(0, animation, isLoop);
        }
    }

    /// <summary>
    /// Animate with the specified animationName, isLoop and trackIndex.
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    /// <param name="isLoop">If set to <c>true</c> is loop.</param>
    /// <param name="trackIndex">Track index.</param>
    public void AnimateTrack(string animationName, bool isLoop, int trackIndex)
	{
		Spine.Animation animation = enemyManager.Skeleton.state.Data.skeletonData.FindAnimation(Prefix + "_" + animationName);
		if (animation != null && !enemyManager.State.Equals(animationName))
		{
            // State records the name whatever the track, so a later request for the same name on
            // any track is skipped.
            enemyManager.State = animationName;
			enemyManager.Skeleton.timeScale = 1;
			enemyManager.Skeleton.state.SetAnimation(trackIndex, animation, isLoop);
		}
	}

	public void FreeJumpForPlayer()
	{
		gameManager.MainGameDirector.PlayerManager.DoFreeJump();
	}
}
