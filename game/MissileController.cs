/*
 * Rigidbody-driven missile that can face along its velocity or steer toward a target with a sine
 * wobble in height.
 */
using UnityEngine;

public class MissileController : MonoBehaviour {
	//User Interface
	public float HeightVariance = 0.5f;
	public float SineVariation = 180f;
	private Rigidbody2D myRigidbody;
	
	void Awake() {
		myRigidbody = this.GetComponent<Rigidbody2D>();    
	}
	
	public void RotateForward() {
		// LookRotation points the transform's z axis along the velocity.
		this.transform.rotation = Quaternion.LookRotation (myRigidbody.velocity, Vector3.up);
	}

	public void RotateTowardsTarget(GameObject target, float rotationSpeed, float movementSpeed) {
		if(target != null) {		
			Vector3 direction = target.transform.position - this.transform.position;
			float angle = Mathf.Atan2(direction.y, direction.x)*Mathf.Rad2Deg;
			Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
			// Slerp by deltaTime times rotationSpeed turns a fraction of the remaining angle on
			// each call, not a fixed rate.
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation,q, Time.deltaTime * rotationSpeed);			
			Vector3 positionResult = this.transform.position;
			// Shifts y directly by up to HeightVariance along a sine of time at SineVariation, on
			// top of the motion driven by force.
			positionResult.y = positionResult.y + (Mathf.Sin(Time.time*SineVariation) * HeightVariance);
			this.transform.position = positionResult;
			// The force is relative to the missile's own right axis, so it pushes the way the
			// missile faces.
			myRigidbody.AddRelativeForce(Vector2.right*movementSpeed);
		}
	}
}
