/*
 * On entering its state, this PlayMaker action copies the walk speed from the target object's
 * RaycastCharacterController2D movement settings into a float variable, then finishes in the same
 * frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Player")]
    [Tooltip("Get Raycast Character Controller 2D walk speed for Gameobject.")]
    public class GetCharacterController2DWalkSpeed : FsmStateAction
    {
        [CheckForComponent(typeof(RaycastCharacterController2D))]
        [Tooltip("Gameobject to get walk speed.")]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.Variable)]
        [Tooltip("Gameobject walk speed.")]
        public FsmFloat walkSpeed;

        private RaycastCharacterController2D component;

        public override void OnEnter()
        {
            GetProperties();
            // The action finishes right after one read, so the variable holds the speed at entry
            // time and is not refreshed while the state stays active.
            Finish();
        }
        void GetProperties()
        {
            var ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(gameObject);
            component = ownerDefaultTarget.GetComponent<RaycastCharacterController2D>();

            walkSpeed.Value = component.movement.walkSpeed;
        }
    }
}
