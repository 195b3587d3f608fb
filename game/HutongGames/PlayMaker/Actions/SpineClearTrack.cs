/*
 * This PlayMaker action clears animation tracks on the target's SkeletonAnimation state, then
 * finishes. A track value of -1 clears every track, and any other value clears only that index.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Spine")]
    [Tooltip("Clear skeleton track")]
    public class SpineClearTrack : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(SkeletonAnimation))]
        [Tooltip("Skeleton to set skin NOTE: The Game Object must have a Skeleton Animation component attached. ")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Track to clear: -1 for all tracks")]
        public FsmInt track;

        private SkeletonAnimation _sprite;


        /// <summary>
        /// OnEnter
        /// </summary>
        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(this.gameObject);

            this._sprite = go.gameObject.GetComponent<SkeletonAnimation>();

            DoClearTracks();
        }

        private void DoClearTracks()
        {
            // Both the component and its AnimationState must exist. Otherwise a warning is logged
            // and Finish is skipped, which leaves the action running.
            if (this._sprite == null || this._sprite.state == null)
            {
                LogWarning("Missing Skeleton Animation component");
                return;
            }
            // For example, track 2 calls ClearTrack(2), while track -1 calls ClearTracks.
            if (this.track.Value == -1) {
                this._sprite.state.ClearTracks();
            }
            else {
                this._sprite.state.ClearTrack(this.track.Value);
            }

            Finish();
        }

    }
}
