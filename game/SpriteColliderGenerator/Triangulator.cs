using System;
using System.Collections.Generic;
using UnityEngine;

namespace SpriteColliderGenerator
{
	/// <summary>
	/// Ear clipping of a simple polygon. Outlines that touch themselves at a corner, and holes
	/// joined in by a bridge (its two ends repeated), work too. The triangles come out clockwise
	/// with y up, whichever way the polygon winds, so they face -z; reversed they face +z.
	/// </summary>
	public class Triangulator
	{
		private readonly List<Vector2> points;
		private double[] xs;
		private double[] ys;

		public Triangulator(List<Vector2> points)
		{
			this.points = points;
		}

		public int[] Triangulate()
		{
			var triangles = new List<int> ();
			var count = points.Count;

			// The corners, without repeats of the corner before, kept counter-clockwise.
			var corners = new List<int> (count);
			for (var i = 0; i < count; i++) {
				if (points [i] != points [(i + 1) % count])
					corners.Add (i);
			}
			if (corners.Count < 3)
				return triangles.ToArray ();

			var area = 0.0;
			var shortest = double.MaxValue;
			for (int i = 0, j = corners.Count - 1; i < corners.Count; j = i++) {
				Vector2 a = points [corners [j]], b = points [corners [i]];
				area += (double)a.x * b.y - (double)b.x * a.y;
				shortest = Math.Min (shortest, (a - b).magnitude);
			}
			if (area < 0)
				corners.Reverse ();

			Separate (corners, shortest * 1e-4);

			var current = 0;
			var misses = 0;
			while (corners.Count >= 3) {
				var n = corners.Count;
				current %= n;
				var prev = corners [(current + n - 1) % n];
				var cur = corners [current];
				var next = corners [(current + 1) % n];

				// misses > n means no ear is left, which only a crossing polygon gives: the corner
				// is cut anyway so that the loop ends.
				if (misses > n || IsEar (prev, cur, next, corners)) {
					// A straight corner's triangle covers nothing and is left out.
					Vector2 a = points [prev], b = points [cur], c = points [next];
					var turn = ((double)b.x - a.x) * ((double)c.y - a.y) - ((double)b.y - a.y) * ((double)c.x - a.x);
					if (Math.Abs (turn) > shortest * shortest * 1e-6) {
						triangles.Add (prev);
						triangles.Add (next);
						triangles.Add (cur);
					}
					corners.RemoveAt (current);
					misses = 0;
				} else {
					current++;
					misses++;
				}
			}

			return triangles.ToArray ();
		}

		// The ear tests work on copies of the corners. Where the outline passes a corner more than
		// once (two parts touching, a bridge run both ways), each pass is moved a tiny step into
		// the side between its own two edges that no other pass uses, so the passes come apart
		// and the ear tests see a strictly simple polygon.
		private void Separate(List<int> corners, double step)
		{
			xs = new double[points.Count];
			ys = new double[points.Count];
			var n = corners.Count;
			for (var i = 0; i < n; i++) {
				var v = points [corners [i]];
				xs [corners [i]] = v.x;
				ys [corners [i]] = v.y;

				var outAngle = Angle (v, points [corners [(i + 1) % n]]);
				var inAngle = Angle (v, points [corners [(i + n - 1) % n]]);
				// The left side of the pass, from its outgoing edge turning to its incoming one.
				var width = Turn (outAngle, inAngle);
				var leftIsFree = true;
				var rightIsFree = true;
				for (var j = 0; j < n; j++) {
					if (j == i || points [corners [j]] != v)
						continue;
					foreach (var other in new[] { points [corners [(j + 1) % n]], points [corners [(j + n - 1) % n]] }) {
						var turn = Turn (outAngle, Angle (v, other));
						if (turn > 1e-9 && turn < width - 1e-9)
							leftIsFree = false;
						else if (turn > width + 1e-9 && turn < 2 * Math.PI - 1e-9)
							rightIsFree = false;
					}
				}
				// A pass alone at its corner stays, as does one with other passes on both sides.
				if (leftIsFree == rightIsFree)
					continue;

				var middle = outAngle + width / 2 + (leftIsFree ? 0 : Math.PI);
				xs [corners [i]] += Math.Cos (middle) * step;
				ys [corners [i]] += Math.Sin (middle) * step;
			}
		}

		private static double Angle(Vector2 from, Vector2 to)
		{
			return Math.Atan2 ((double)to.y - from.y, (double)to.x - from.x);
		}

		// The counter-clockwise turn from angle a to angle b, in [0, 2 pi).
		private static double Turn(double a, double b)
		{
			var turn = (b - a) % (2 * Math.PI);
			return turn < 0 ? turn + 2 * Math.PI : turn;
		}

		// A convex corner is an ear when no other corner lies in its triangle or on its sides.
		private bool IsEar(int prev, int cur, int next, List<int> corners)
		{
			if (Cross (prev, cur, next) <= 0)
				return false;
			foreach (var other in corners) {
				if (other == prev || other == cur || other == next)
					continue;
				if (Cross (prev, cur, other) >= 0 && Cross (cur, next, other) >= 0 && Cross (next, prev, other) >= 0)
					return false;
			}
			return true;
		}

		private double Cross(int a, int b, int c)
		{
			return (xs [b] - xs [a]) * (ys [c] - ys [a]) - (ys [b] - ys [a]) * (xs [c] - xs [a]);
		}
	}
}
