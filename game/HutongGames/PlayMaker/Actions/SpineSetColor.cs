/*
 * This PlayMaker action tints the target's Spine skeleton with the color variable. It does this
 * once on entry or, when everyFrame is set, again on every update until the state exits.
 */
using Spine;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Spine")]
    [Tooltip("Set skeleton color")]
    public class SpineSetColor : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(SkeletonAnimation))]
        [Tooltip("Skeleton to set skin NOTE: The Game Object must have a Skeleton Animation component attached. ")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Skin name to change")]
        public FsmColor color;

        private SkeletonAnimation _sprite;

		[Tooltip("Repeat every frame. Useful if any of the values are changing.")]
		public bool everyFrame;

		public override void Reset()
		{
            everyFrame = false;
		}
		/// <summary>
		/// OnEnter
		/// </summary>
		public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(this.gameObject);

            this._sprite = go.gameObject.GetComponent<SkeletonAnimation>();

            DoSetColor();
            // With everyFrame off, the action finishes right after the first tint, so OnUpdate
            // never runs.
            if (!everyFrame)
            {
                Finish();
            }
        }

		public override void OnUpdate()
		{
            DoSetColor();
		}

		private void DoSetColor()
        {
            // A missing component only logs a warning and returns. In every-frame mode, that
            // warning repeats on each update.
            if (this._sprite == null)
            {
                LogWarning("Missing Skeleton Animation component");
                return;
            }

            this._sprite.skeleton.SetColor(color.Value);
        }
    }
}
