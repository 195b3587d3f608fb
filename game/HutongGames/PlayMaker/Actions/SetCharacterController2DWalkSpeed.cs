/*
 * On state entry, this PlayMaker action replaces the walk speed of the target's
 * RaycastCharacterController2D with walkSpeed. When resetValues is true, it first saves the
 * previous speed, and OnExit restores that speed as the state ends.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Player")]
    [Tooltip("Set Raycast Character Controller 2D walk speed for Gameobject.")]
    public class SetCharacterController2DWalkSpeed : FsmStateAction
    {
        [CheckForComponent(typeof(RaycastCharacterController2D))]
        [Tooltip("Gameobject to set walk speed.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Gameobject walk speed.")]
        public FsmFloat walkSpeed;

        [Tooltip("Reset values on exit?.")]
        public FsmBool resetValues;

        private RaycastCharacterController2D component;
        /// <summary>
        /// This is filled in ChangeProperties only when resetValues is true; otherwise it keeps its
        /// prior value.
        /// </summary>
        private float defaultWalkSpeed;

        public override void OnEnter()
        {
            ChangeProperties();
            Finish();
        }
        public override void OnExit()
        {
            // resetValues is checked again on exit. For example, if 3 was saved before setting 5,
            // the walk speed goes back to 3.
            if (resetValues.Value)
            {
                component.movement.walkSpeed = defaultWalkSpeed;
            }
        }
        void ChangeProperties()
        {
            var ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(gameObject);
            component = ownerDefaultTarget.GetComponent<RaycastCharacterController2D>();

            // The capture has to come before the assignment below, or the new speed would be saved
            // instead of the old one.
            if (resetValues.Value) {
                defaultWalkSpeed = component.movement.walkSpeed;
            }
            component.movement.walkSpeed = walkSpeed.Value;
        }
    }
}
