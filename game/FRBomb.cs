using UnityEngine;

/// <summary>
/// FR bomb.
/// </summary>
public class FRBomb : MonoBehaviour {

	public float GrenadeGravity;
	public float FlyTime;


	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake() 
	{
	}

	/// <summary>
	/// Returns a launch velocity scaled by GrenadeGravity. Example: target 4 right and 2 below,
	/// FlyTime 2, gravity 1 gives x = 4*1.1/2 = 2.2, y = -2+0.5 = -1.5.
	/// </summary>
	public Vector2 CalculateVelocity(Vector2 targetPos)
	{
		Vector2 FLYER_position = gameObject.transform.position; //Get FLYER position
		Vector2 toTarget = FLYER_position - targetPos; //Get the vector from target to FLYER

		//Used for horizontal movement
		float normalizedX = -toTarget.x * 1.1f / FlyTime * GrenadeGravity;

		//By doing this we can "push" the grenade when we launch it, and pull it down to simulate the gravity
		float normalizedY =  (-toTarget.y + 0.5f) * FlyTime / FlyTime * GrenadeGravity;

		return new Vector2 { x = normalizedX, y = normalizedY };
	}

}
