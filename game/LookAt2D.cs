/*
 * Each frame, turns this object about z toward Target, easing the rotation by RotationSpeed.
 */
using UnityEngine;

public class LookAt2D : MonoBehaviour
{
    private enum FacingDirection
    {
        UP = 270,
        DOWN = 90,
        LEFT = 180,
        RIGHT = 0
    }

    public Transform Target;

    public float RotationSpeed;

    void Update()
    {
        if (Target != null)
        {
            Look(Target, 17, FacingDirection.RIGHT);
        }
    }

    void Look(Transform theTarget, float theSpeed, FacingDirection facing)
    {
        Vector3 localPos = theTarget.position - transform.position;
        float localFace = Mathf.Atan2(localPos.y, localPos.x) * Mathf.Rad2Deg;

        // Atan2 gives the angle from +x toward the target, so a target straight above gives 90.
        // The facing offset is then subtracted; for RIGHT it is 0.
        localFace -= (int)facing;

        Quaternion rot = Quaternion.AngleAxis(localFace, Vector3.forward);

        transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * RotationSpeed);
    }
}
