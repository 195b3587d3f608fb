using UnityEngine;

namespace PlatformerPro
{
	/// <summary>
	/// Keeps the z rotation fixed while the parent rotates.
	/// </summary>
	public class DontRotateSprite : MonoBehaviour
	{
		protected float initialRotation;
		protected Transform myTransform;

		// Use this for initialization
		private void Start()
		{
			initialRotation = transform.rotation.eulerAngles.z;
			myTransform = transform;
		}
		
		// Update is called once per frame
		private void LateUpdate()
		{
			// Set in LateUpdate so it runs after other rotation changes in the frame.
			myTransform.rotation = Quaternion.Euler(myTransform.rotation.eulerAngles.x, myTransform.rotation.eulerAngles.y, initialRotation);
		}
	}
}
