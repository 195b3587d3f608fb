// Stand-in for Unity's 2D colliders: box, circle and polygon shapes in world space that Physics2D tests; nothing is solved.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		// Enabled, on an active object, not destroyed: what Physics2D sees.
		internal bool Live
		{
			get { return !destroyed && enabled && gameObject.activeInHierarchy; }
		}

		// The Rigidbody2D this collider moves with: on its object or the nearest parent, as Unity attaches it.
		internal Rigidbody2D Body
		{
			// Unity exposes this publicly as attachedRigidbody; here it is internal.
			get
			{
				for (var t = transform; t != null; t = t.parent)
				{
					var body = t.gameObject.GetComponent<Rigidbody2D>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		internal Vector2 ToWorld(Vector2 local)
		{
			return transform.TransformPoint(local + offset);
		}

		// The outline as closed world-space paths; a circle has none and answers Circle instead.
		internal virtual Vector2[][] WorldPaths()
		{
			return new Vector2[0][];
		}

		internal virtual bool Circle(out Vector2 center, out float radius)
		{
			center = Vector2.zero;
			radius = 0f;
			return false;
		}

		// The axis-aligned world box around the shape (empty at the origin for a polygon with no points).
		internal Bounds WorldBounds
		{
			// Unity exposes these world bounds publicly as bounds; here they are internal.
			get
			{
				Vector2 min, max;
				float r;
				if (Circle(out min, out r))
					return new Bounds(min, new Vector3(2f * r, 2f * r, 0f));
				if (!Extent(WorldPaths(), out min, out max))
					return new Bounds();
				return new Bounds((min + max) / 2f, max - min);
			}
		}

		internal bool Overlaps(Collider2D other)
		{
			Vector2 c;
			float r;
			if (Circle(out c, out r))
				return other.OverlapsCircle(c, r);
			if (other.Circle(out c, out r))
				return OverlapsCircle(c, r);
			Vector2[][] a = WorldPaths(), b = other.WorldPaths();
			Vector2 minA, maxA, minB, maxB;
			if (!Extent(a, out minA, out maxA) || !Extent(b, out minB, out maxB)
				|| minA.x > maxB.x || minB.x > maxA.x || minA.y > maxB.y || minB.y > maxA.y)
				return false;
			foreach (var path in a)
				foreach (var point in path)
					if (Inside(b, point))
						return true;
			foreach (var path in b)
				foreach (var point in path)
					if (Inside(a, point))
						return true;
			foreach (var pa in a)
				for (int i = 0; i < pa.Length; i++)
					foreach (var pb in b)
						for (int j = 0; j < pb.Length; j++)
							if (SegmentsCross(pa[i], pa[(i + 1) % pa.Length], pb[j], pb[(j + 1) % pb.Length]))
								return true;
			return false;
		}

		internal bool OverlapsCircle(Vector2 center, float radius)
		{
			Vector2 c;
			float r;
			if (Circle(out c, out r))
				return (c - center).magnitude <= r + radius;
			var paths = WorldPaths();
			if (Inside(paths, center))
				return true;
			foreach (var path in paths)
				for (int i = 0; i < path.Length; i++)
					if (SegmentDistance(center, path[i], path[(i + 1) % path.Length]) <= radius)
						return true;
			return false;
		}

		// The ray's first hit; a ray that starts inside hits at once, as Unity's queriesStartInColliders.
		internal bool Raycast(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
		{
			distance = float.PositiveInfinity;
			Vector2 c;
			float r;
			if (Circle(out c, out r))
			{
				Vector2 f = origin - c;
				float b = Dot(f, direction), cc = Dot(f, f) - r * r;
				if (cc <= 0f)
					distance = 0f;
				else if (b * b - cc >= 0f && -b - (float)Math.Sqrt(b * b - cc) >= 0f)
					distance = -b - (float)Math.Sqrt(b * b - cc);
				return distance <= maxDistance;
			}
			var paths = WorldPaths();
			if (Inside(paths, origin))
			{
				distance = 0f;
				return true;
			}
			foreach (var path in paths)
				for (int i = 0; i < path.Length; i++)
				{
					Vector2 a = path[i], e = path[(i + 1) % path.Length] - a;
					float denom = Cross(direction, e);
					if (Math.Abs(denom) < 1e-9f)
						continue;
					float t = Cross(a - origin, e) / denom, u = Cross(a - origin, direction) / denom;
					if (t >= 0f && t < distance && u >= 0f && u <= 1f)
						distance = t;
				}
			return distance <= maxDistance;
		}

		static bool Extent(Vector2[][] paths, out Vector2 min, out Vector2 max)
		{
			min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
			max = -min;
			foreach (var path in paths)
				foreach (var p in path)
				{
					min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
					max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
				}
			return min.x <= max.x;
		}

		// Even-odd rule over every path, so a path inside another is a hole.
		static bool Inside(Vector2[][] paths, Vector2 p)
		{
			bool inside = false;
			foreach (var path in paths)
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
					if ((path[i].y > p.y) != (path[j].y > p.y)
						&& p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
						inside = !inside;
			return inside;
		}

		static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
			return d1 * d2 <= 0f && d3 * d4 <= 0f && !(d1 == 0f && d2 == 0f && d3 == 0f && d4 == 0f);
		}

		static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 e = b - a;
			float len = Dot(e, e);
			float t = len > 0f ? Mathf.Clamp01(Dot(p - a, e) / len) : 0f;
			return (p - (a + e * t)).magnitude;
		}

		static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		internal override Vector2[][] WorldPaths()
		{
			Vector2 h = size / 2f;
			return new[] { new[] { ToWorld(new Vector2(-h.x, -h.y)), ToWorld(new Vector2(h.x, -h.y)),
				ToWorld(new Vector2(h.x, h.y)), ToWorld(new Vector2(-h.x, h.y)) } };
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal override bool Circle(out Vector2 center, out float radius)
		{
			Vector3 scale = transform.lossyScale;
			center = ToWorld(Vector2.zero);
			radius = this.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			return true;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		List<Vector2[]> paths = new List<Vector2[]>();

		// New paths are empty; fewer paths drop the last ones.
		public int pathCount
		{
			get { return paths.Count; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value));
				while (paths.Count > value)
					paths.RemoveAt(paths.Count - 1);
				while (paths.Count < value)
					paths.Add(new Vector2[0]);
			}
		}

		public void SetPath(int index, Vector2[] points)
		{
			if (index < 0 || index >= paths.Count)
				throw new ArgumentOutOfRangeException(nameof(index), "Path index out of bounds.");
			paths[index] = (Vector2[])points.Clone();
		}

		public Vector2[] GetPath(int index)
		{
			if (index < 0 || index >= paths.Count)
				throw new ArgumentOutOfRangeException(nameof(index), "Path index out of bounds.");
			return (Vector2[])paths[index].Clone();
		}

		internal override Vector2[][] WorldPaths()
		{
			return paths.ConvertAll(path => Array.ConvertAll(path, ToWorld)).ToArray();
		}
	}
}
