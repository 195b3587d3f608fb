/*
 * This PlayMaker action starts a Spine animation on one track of a SkeletonAnimation found on the
 * target object or its children. Before playing, it can reset the skeleton or its slots to the
 * setup pose, and it clears the track before setting the new animation. When EndEvent is
 * non-empty, it subscribes to the AnimationState Complete event. AnimationCompleted then sends
 * EndEvent to the FSM only while the state the action started in is still active, and OnExit
 * removes the subscription.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Spine")]
    [Tooltip("Plays Once an Animation")]
    public class SpinePlayAnimation : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Sprite to Animate NOTE: The Game Object must have a Skeleton Animation component attached. ")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Animation To Be Played.")]
        public FsmString animation;

        [Tooltip("Animation track. Default is 0")]
        public FsmInt track;

        [Tooltip("Loop the animation.")]
        public FsmBool loop;

        [Tooltip("Set to setup pose.")]
        public FsmBool SetSetupPose;

        [Tooltip("Set slots to setup pose.")]
        public FsmBool SetSlotsSetupPose;

        [Tooltip("End event to call.")]
        public FsmString EndEvent;

        private SkeletonAnimation _sprite;
        private PlayMakerFSM mainFSM;
        /// <summary>
        /// This is the state name active on entry. AnimationCompleted compares it with the current
        /// state to ignore completions after the FSM has moved on.
        /// </summary>
        string stateName;


        /// <summary>
        /// OnEnter
        /// </summary>
        public override void OnEnter()
        {
            stateName = Fsm.ActiveStateName;

            var go = Fsm.GetOwnerDefaultTarget(this.gameObject);
            this._sprite = go.gameObject.GetComponent<SkeletonAnimation>();

            if (this.track.IsNone) {
                // An unset track is written as 0, so track 0 is the default.
                this.track.Value = 0;
            }

            if (this._sprite == null)
            {
                this._sprite = go.gameObject.GetComponentInChildren<SkeletonAnimation>();
            }

            DoPlayAnimation();
        }

        private void DoPlayAnimation()
        {
            if (this._sprite == null || this._sprite.skeleton == null)
            {
                LogWarning("Missing Skeleton Animation component");
                return;
            }
            if (!EndEvent.Value.Equals(string.Empty)) {
                _sprite.state.Complete += AnimationCompleted;
            }

            if (SetSetupPose.Value)
            {
                _sprite.skeleton.SetToSetupPose();
            }

            if (SetSlotsSetupPose.Value)
            {
                _sprite.skeleton.SetSlotsToSetupPose();
            }

            // The track is cleared even when animation is empty, so an empty name simply stops
            // whatever was playing on that track.
            this._sprite.state.ClearTrack(this.track.Value);
            if (!this.animation.Value.Equals(string.Empty))  {
                this._sprite.state.SetAnimation(this.track.Value, this.animation.Value, this.loop.Value);
            }
            Finish();
        }

        public void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            if (stateName.Equals(Fsm.ActiveStateName))
            {
                Fsm.Event(EndEvent.Value);
            }
        }

        public override void OnExit()
        {
            if (_sprite == null || _sprite.state == null)
                return;

            this._sprite.state.Complete -= AnimationCompleted;
        }
    }
}
