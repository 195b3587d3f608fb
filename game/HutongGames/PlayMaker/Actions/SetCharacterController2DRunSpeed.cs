/*
 * On state entry, this PlayMaker action overwrites the run speed of the target's
 * RaycastCharacterController2D with runSpeed. When resetValues is set, it first records the
 * previous speed, and OnExit writes that speed back when the state is left.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Player")]
    [Tooltip("Set Raycast Character Controller 2D run speed for Gameobject.")]
    public class SetCharacterController2DRunSpeed : FsmStateAction
    {
        [CheckForComponent(typeof(RaycastCharacterController2D))]
        [Tooltip("Gameobject to set speed.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Gameobject run speed.")]
        public FsmFloat runSpeed;

        [Tooltip("Reset values on exit?.")]
        public FsmBool resetValues;

        private RaycastCharacterController2D component;
        /// <summary>
        /// This holds the speed captured in ChangeProperties and means something only when
        /// resetValues was true on entry.
        /// </summary>
        private float defaultRunSpeed;

        public override void OnEnter()
        {
            ChangeProperties();
            Finish();
        }
        public override void OnExit()
        {
            // resetValues is read again here. For example, if 6 was captured before setting 10,
            // the controller returns to 6.
            if (resetValues.Value)
            {
                component.movement.runSpeed = defaultRunSpeed;
            }
        }
        void ChangeProperties()
        {
            var ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(gameObject);
            component = ownerDefaultTarget.GetComponent<RaycastCharacterController2D>();

            // The old speed must be captured before the assignment below overwrites it.
            if (resetValues.Value) {
                defaultRunSpeed = component.movement.runSpeed;
            }
            component.movement.runSpeed = runSpeed.Value;
        }
    }
}
