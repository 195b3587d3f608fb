/*
 * After Delay seconds, pushes every Rigidbody2D on this object or its children away from
 * ForcePoint (this object by default), with a push that shrinks linearly with distance and reaches
 * zero at ExplosionRadius.
 */
using UnityEngine;

public class AddExplosionForce2dToChildren : MonoBehaviour 
{
	public float Delay;
	public float ExplosionForce;
	public float ExplosionRadius;
	public GameObject ForcePoint;

	private void Awake ()
	{
		if(ForcePoint == null)
			ForcePoint = this.gameObject;

		// Invoke finds the method by its name, so renaming ApplyForce would stop the delayed push.
		Invoke("ApplyForce", Delay);
	}

	void ApplyForce () {
		Rigidbody2D[] rigidbodies = transform.GetComponentsInChildren<Rigidbody2D>();
		
		foreach(Rigidbody2D rbs in rigidbodies) 
		{
			Vector3 distanceToExplosion = (rbs.transform.position - ForcePoint.transform.position);
			
			// Example: with ExplosionRadius 10, a body 4 units away gets factor 1 - 0.4 = 0.6, so
			// 60% of ExplosionForce.
			float normalizedForce = 1.0f - (distanceToExplosion.magnitude / ExplosionRadius);
				
			rbs.AddForce((distanceToExplosion.normalized * ExplosionForce) * normalizedForce);
		}
	}
}
