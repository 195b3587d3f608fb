/*
 * Moves a missile along its own right axis, turning it toward a target at a capped angular speed
 * on each call.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
	void Awake()
	{
		transform.Rotate(Vector3.back, -90);
	}

    public void Follow(GameObject target, float mRotationSpeed, float mVelocity)
    {
        if (target != null)
        {
            Vector3 direction = target.transform.position - transform.position;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
            // RotateTowards limits the turn to mRotationSpeed degrees per second, so the missile
            // curves instead of snapping; without a target it keeps flying straight.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, q, mRotationSpeed * Time.deltaTime);
            transform.position += transform.right * mVelocity * Time.deltaTime;
        }
        else
        {
            transform.position += transform.right * mVelocity * Time.deltaTime;
        }
    }
}
