// Stand-in for the raycast platform controller's Platform2D: a platform that tells a character standing on it what to parent itself to.
using UnityEngine;

public class Platform2D : MonoBehaviour
{
	protected Transform myTransform
	{
		get { return transform; }
	}

	// The transform a standing character follows; null: it is not parented.
	public virtual Transform ParentOnStand(RaycastCharacterController2D character)
	{
		return null;
	}
}
