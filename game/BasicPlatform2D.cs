using UnityEngine;

/// <summary>
/// A platform that parents a standing character to its whole transform.
/// </summary>
public class BasicPlatform2D : Platform2D
{
	/// <summary>
	/// Determines what the child should be parented to when it is on the platform. We choose the entire transform here because
	/// when raycasting to find the character, we actually hit a child collider.
	/// </summary>
	public override Transform ParentOnStand(RaycastCharacterController2D character)
	{
			return myTransform;
	}
}
