// Stand-in for Unity's Rigidbody2D: a body whose velocity, gravity and forces Physics2D integrates each step; no rotation or contacts.
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezeRotation = 4,
		FreezePosition = 3,
		FreezeAll = 7
	}

	public class Rigidbody2D : Component
	{
		internal Vector2 force;

		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public RigidbodyConstraints2D constraints { get; set; }

		public void AddForce(Vector2 force)
		{
			this.force += force;
		}

		// The force is given in the body's own axes.
		public void AddRelativeForce(Vector2 relativeForce)
		{
			force += (Vector2)transform.rotation.Rotate(relativeForce);
		}

		// One step: gravity and forces change the velocity, the velocity moves the object.
		internal void Integrate(float dt)
		{
			Vector2 v = velocity + (Physics2D.gravity * gravityScale + force) * dt;
			force = Vector2.zero;
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
				v.x = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
				v.y = 0f;
			velocity = v;
			transform.position += (Vector3)(v * dt);
		}
	}
}
