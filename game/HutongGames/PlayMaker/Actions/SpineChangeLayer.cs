/*
 * This PlayMaker action sets the sorting order of a Renderer to orderLayer, then finishes. It uses
 * the Renderer on the target object, or one found in its children when the object has none.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Spine")]
    [Tooltip("Change the order layer")]
    public class SpineChangeLayer : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Sprite to Animate NOTE: The Game Object must have a Skeleton Animation component attached. ")]
        public FsmOwnerDefault gameObject;

        [Tooltip("New Order layer")]
        public FsmInt orderLayer;

        private Renderer _sprite;
        private PlayMakerFSM mainFSM;


        /// <summary>
        /// OnEnter
        /// </summary>
        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(this.gameObject);

            this._sprite = go.gameObject.GetComponent<Renderer>();

            if (this._sprite == null)
            {
                // This fallback runs only when the object itself has no Renderer, so a child's
                // Renderer is used only in that case.
                this._sprite = go.gameObject.GetComponentInChildren<Renderer>();
            }
            DoLogic();
        }

        private void DoLogic()
        {
            // When no Renderer is found, a warning is logged and Finish is not called, so the
            // action stays active in its state.
            if (this._sprite == null)
            {
                LogWarning("Missing Skeleton Animation component");
                return;
            }

            this._sprite.sortingOrder = this.orderLayer.Value;

            Finish();
        }

    }
}
