/*
 * This PlayMaker action sets the Spine skeleton's horizontal and vertical flip flags on the
 * target's SkeletonAnimation from flipX and flipY, then finishes.
 */
using Spine;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Spine")]
    [Tooltip("Flip spine skeleton")]
    public class SpineFlip : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(SkeletonAnimation))]
        [Tooltip("Skeleton to set skin NOTE: The Game Object must have a Skeleton Animation component attached. ")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Horizontal flip")]
        public FsmBool flipX;
        [Tooltip("Vertical flip")]
        public FsmBool flipY;

        private SkeletonAnimation _sprite;


        /// <summary>
        /// OnEnter
        /// </summary>
        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(this.gameObject);

            this._sprite = go.gameObject.GetComponent<SkeletonAnimation>();

            DoFlip();
        }

        private void DoFlip()
        {
            // Without the component, a warning is logged and the method returns without calling
            // Finish, so the action stays active.
            if (this._sprite == null)
            {
                LogWarning("Missing Skeleton Animation component");
                return;
            }

            // Both flags are assigned outright, so a false value un-flips an axis that was already
            // flipped.
            this._sprite.Skeleton.flipX = this.flipX.Value;
            this._sprite.Skeleton.flipY = this.flipY.Value;

            Finish();
        }

    }
}
