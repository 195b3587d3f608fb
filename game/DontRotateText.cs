/*
 * Each frame, after other updates, keeps X and Y rotation but locks Z to initialRotation degrees,
 * so text stays upright.
 */
using UnityEngine;

public class DontRotateText : MonoBehaviour 
{
	protected Transform myTransform;
	
	public float initialRotation;

	void Start()
	{
		myTransform = transform;
	}

	void LateUpdate()
	{
		myTransform.rotation = Quaternion.Euler(myTransform.rotation.eulerAngles.x, myTransform.rotation.eulerAngles.y, initialRotation);
	}
}
