// Stand-in for Unity's RaycastHit2D: what Physics2D.Raycast hit; true as a bool when it hit something.
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
		{
			this.collider = collider;
			this.point = point;
			this.distance = distance;
		}

		public Collider2D collider { get; private set; }
		public Vector2 point { get; private set; }
		public float distance { get; private set; }

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}
}
