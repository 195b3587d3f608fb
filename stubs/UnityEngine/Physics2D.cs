// Stand-in for Unity's Physics2D: raycasts and circle overlaps over the live colliders, and a step that
// integrates the bodies and sends the trigger messages. Bodies do not collide; there is no contact solving.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics2D
	{
		internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);

		// Pairs of colliders overlapping at the last step with at least one trigger.
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

		static Physics2D()
		{
			Engine.Resetting += () => contacts.Clear();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var hit = new RaycastHit2D();
			direction = direction.normalized;
			if (direction == Vector2.zero)
				return hit;
			foreach (var collider in Colliders(layerMask))
			{
				float d;
				if (collider.Raycast(origin, direction, distance, out d) && (hit.collider == null || d < hit.distance))
					hit = new RaycastHit2D(collider, origin + direction * d, d);
			}
			return hit;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c => c.OverlapsCircle(point, radius)).ToArray();
		}

		static List<Collider2D> Colliders(int layerMask)
		{
			return Engine.objects.Where(go => (layerMask & (1 << go.layer)) != 0)
				.SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.Live).ToList();
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (var body in Engine.objects.ToArray().SelectMany(go => go.components.OfType<Rigidbody2D>()).ToArray())
				if (!body.destroyed && body.gameObject.activeInHierarchy)
					body.Integrate(dt);

			var colliders = Colliders(~0);
			var now = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
						&& (a.Body == null || a.Body != b.Body) && a.Overlaps(b))
						now.Add((a, b));
				}
			var before = contacts;
			contacts = now;
			foreach (var pair in now)
				Send(pair, before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var pair in before)
				if (!now.Contains(pair))
					Send(pair, "OnTriggerExit2D");
		}

		// Each side's object gets the message about the other collider (and so does its body's object, if elsewhere).
		static void Send((Collider2D, Collider2D) pair, string message)
		{
			SendTo(pair.Item1, pair.Item2, message);
			SendTo(pair.Item2, pair.Item1, message);
		}

		static void SendTo(Collider2D own, Collider2D other, string message)
		{
			var receivers = new List<GameObject> { own.gameObject };
			var body = own.Body;
			if (body != null && body.gameObject != own.gameObject)
				receivers.Add(body.gameObject);
			foreach (var go in receivers)
				foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
					if (Object.Alive(behaviour) && behaviour.enabled)
						Engine.Call(behaviour, message, other);
		}

		// Pairs are unordered and compared by reference: a destroyed collider still matches itself.
		sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
		{
			public bool Equals((Collider2D, Collider2D) p, (Collider2D, Collider2D) q)
			{
				return ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)
					|| ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
			}

			public int GetHashCode((Collider2D, Collider2D) p)
			{
				return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
			}
		}
	}
}
