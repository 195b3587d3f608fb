/*
 * Builds polygon outlines from a sprite's pixels and loads them into a PolygonCollider2D, with
 * helpers that reshape outlines and extrude them into a mesh. Generate pads the pixel grid,
 * collects the corners of every pixel side that borders a non-matching pixel, and walks those
 * corners into closed paths that keep only turning points, then maps them to sprite units and can
 * drop holes or take convex hulls. Optimize and Chamfer rewrite a single outline, while EdgeToMesh
 * first bridges holes into their outlines through ConnectHoles and PolygonAddHoles, then builds a
 * side wall and two caps per outline. Hole detection rests on an even-odd point-in-polygon test,
 * and bridging rests on a strict segment crossing test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SpriteColliderGenerator
{
	public static class Generator
	{
		/// <summary>
		/// Segment between two points, used to test a bridge against polygon edges.
		/// </summary>
		public struct Line
		{
			public Vector2 A;
			public Vector2 B;

			public static Line Empty;

			public Line(Vector2 a, Vector2 b)
			{
				A = a;
				B = b;
			}

			public Line(float aX, float aY, float bX, float bY)
			{
				A = new Vector2(aX, aY);
				B = new Vector2(bX, bY);
			}
		}

		/// <summary>
		/// Chooses whether Generate keeps its outlines, replaces them with one hull around all
		/// points, or takes a hull of each outline.
		/// </summary>
		public enum ConvexOption
		{
			None,
			FullConvex,
			PathConvex,
		}

		/// <summary>
		/// Candidate bridge between a polygon vertex and a hole vertex, kept by PolygonAddHoles
		/// while it looks for the shortest one.
		/// </summary>
		private struct PolyHoleConnection
		{
			public float distance;
			public int polyIndex;
			public int holeIndex;
			/// <summary>
			/// Start value for a minimum search: any real distance beats float.MaxValue, and the -1
			/// indices mean nothing has been chosen yet.
			/// </summary>
			public static PolyHoleConnection Max
			{
				get
				{
					return new PolyHoleConnection()
					{
						distance = float.MaxValue,
						polyIndex = -1,
						holeIndex = -1,
					};
				}
			}
		}

		/// <summary>
		/// Replaces the paths of the object's PolygonCollider2D, adding one if missing, with
		/// outlines of the pixels that predicate accepts inside the sprite's texture rect.
		/// </summary>
		public static void Generate(GameObject gameObject, Sprite sprite, Predicate<Color> predicate, bool fillHoles = false, ConvexOption convex = ConvexOption.None)
		{
			if (predicate == null)
				throw new NullReferenceException ("Predicate can not be null!");

			// One hull encloses the holes anyway, so hole filtering is skipped.
			if (convex == ConvexOption.FullConvex)
				fillHoles = false;

			var collider = gameObject.GetComponent<PolygonCollider2D> ();
			if (collider == null) {
				collider = gameObject.AddComponent<PolygonCollider2D> ();
			}

			var texture = sprite.texture;
			var textureRect = sprite.textureRect;

			var textureWidth = texture.width;
			// Example: a rect 64 pixels wide whose bounds are 0.64 units wide gives 100 pixels per
			// unit.
			var pixelsToUnit = textureRect.width / sprite.bounds.size.x;
			// offset is the pixel position of the sprite's local origin, so (pixel - offset) /
			// pixelsToUnit gives local units; the extra 1 on x cancels the one-column shift the
			// padded indices add. Trace: rect center (32,32), bounds centred on zero, offset
			// (33,32), so padded x 1 maps to (1 - 33) / 100 = -0.32, the left bound.
			var offset = textureRect.center - ToVector2 (sprite.bounds.center) * pixelsToUnit;
			offset.x += 1f;

			// Floor and ceiling widen fractional rect edges to whole pixels, so a partly covered
			// pixel is included.
			var xMin = Mathf.FloorToInt (textureRect.xMin);
			var xMax = Mathf.CeilToInt (textureRect.xMax);
			var yMin = Mathf.FloorToInt (textureRect.yMin);
			var yMax = Mathf.CeilToInt (textureRect.yMax);

			collider.pathCount = 0;

			// GetPixels returns the whole texture row by row from the bottom, so index /
			// textureWidth is the row, and the rect test limits the scan to this sprite's region.
			var pixels = texture.GetPixels ();
			var matchingPoints = new HashSet<int> ();
			for (var index = 0; index < pixels.Length; index++) {
				var pixelColor = pixels [index];

				var textureX = index % textureWidth;
				var textureY = Mathf.FloorToInt ((float)index / textureWidth);
				var isInsideBounds = textureX >= xMin && textureX < xMax && textureY >= yMin && textureY < yMax;

				if (!isInsideBounds)
					continue;

				// Matches are stored on a grid two columns wider, with an empty column on each
				// side: index + 1 + 2 * row equals row * (width + 2) + x + 1. Example: width 4,
				// pixel (3,1) has index 7 and is stored as 10 = 1 * 6 + 3 + 1. The spare columns
				// keep left and right lookups from wrapping into the next row.
				if (predicate (pixelColor))
					matchingPoints.Add (index + 1 + textureY * 2);
			}

			// From here textureWidth is the padded row stride, used for cells and for corners
			// alike; corner k is the corner of cell k with the smallest x and row.
			textureWidth += 2;

			// Each side of a matching cell whose neighbour doesn't match adds both of its end
			// corners, so trimPoints holds every outline corner once, shared corners merged by the
			// set.
			var trimPoints = new HashSet<int> ();
			foreach (var matchingPoint in matchingPoints) {
				var index = matchingPoint;
				var up = index - textureWidth;
				var left = index - 1;
				var right = index + 1;
				var down = index + textureWidth;

				if (!matchingPoints.Contains (up)) {
					trimPoints.Add (index);
					trimPoints.Add (index + 1);
				}

				if (!matchingPoints.Contains (left)) {
					trimPoints.Add (index);
					trimPoints.Add (index + textureWidth);
				}

				if (!matchingPoints.Contains (right)) {
					trimPoints.Add (index + 1);
					trimPoints.Add (index + 1 + textureWidth);
				}

				if (!matchingPoints.Contains (down)) {
					trimPoints.Add (index + textureWidth);
					trimPoints.Add (index + textureWidth + 1);
				}
			}

			var polyPointPaths = new List<List<int>> ();
			// usedPoints holds corners already placed on a path; it lets a saddle corner, where
			// two matching cells touch only diagonally, survive its first visit.
			var usedPoints = new HashSet<int> ();

			// Each outer pass traces one closed path from the lowest-indexed remaining corner,
			// which lies at the leftmost point of the lowest row.
			while (trimPoints.Count > 0) {
				// Directions follow numpad digits in index space: 8 adds a row, 2 subtracts one, 4
				// steps x down and 6 steps it up.
				var currentDirection = 8;

				var index = trimPoints.Min();
				var currentPath = new List<int>();

				currentPath.Add (index);

				trimPoints.Remove (index);

				while (trimPoints.Count > 0) {
					// left is the next corner along the current direction, taken whether or not it
					// is still in trimPoints.
					var left = index;
					switch (currentDirection) {
					case 2:
						left -= textureWidth;
						break;
					case 4:
						left--;
						break;
					case 8:
						left += textureWidth;
						break;
					case 6:
						left++;
						break;
					}

					var hasLeft = false;
					var matchesSides = false;
					var useless = true;

					// The four cells sharing corner left are read: left - 1 and left on its row,
					// left - stride - 1 and left - stride on the row below.
					if (trimPoints.Contains (left)) {
						var topLeftMatch = matchingPoints.Contains (left - textureWidth - 1);
						var topRightMatch = matchingPoints.Contains (left - textureWidth);
						var bottomLeftMatch = matchingPoints.Contains (left - 1);
						var bottomRightMatch = matchingPoints.Contains (left);

						// matchesSides holds only at a saddle: both cell pairs across the line of
						// travel differ, which together with the edge just followed leaves the
						// matching cells diagonal to each other.
						switch (currentDirection) {
						case 2:
						case 8:
							matchesSides = (topLeftMatch != bottomLeftMatch)
								&& (topRightMatch != bottomRightMatch);
							break;
						case 4:
						case 6:
							matchesSides = (topLeftMatch != topRightMatch)
								&& (bottomLeftMatch != bottomRightMatch);
							break;
						}

						// When the two cells straight ahead are equal, no edge continues, so the
						// corner is a turn (hasLeft) and comparing two diagonal cells picks the
						// new direction; at a saddle bottomRightMatch picks it, so a crossing
						// resolves the same way each time.
						switch (currentDirection) {
						case 2:
							if (topLeftMatch == topRightMatch) {
								hasLeft = true;
								currentDirection = topRightMatch == bottomLeftMatch ? 6 : 4;
							}
							else if (matchesSides)
								currentDirection = bottomRightMatch ? 4 : 6;
							break;
						case 4:
							if (topLeftMatch == bottomLeftMatch) {
								hasLeft = true;
								currentDirection = topRightMatch == bottomLeftMatch ? 8 : 2;
							}
							else if (matchesSides)
								currentDirection = bottomRightMatch ? 2 : 8;
							break;
						case 8:
							if (bottomLeftMatch == bottomRightMatch) {
								hasLeft = true;
								currentDirection = topRightMatch == bottomLeftMatch ? 4 : 6;
							}
							else if (matchesSides)
								currentDirection = bottomRightMatch ? 6 : 4;
							break;
						case 6:
							if (topRightMatch == bottomRightMatch) {
								hasLeft = true;
								currentDirection = topRightMatch == bottomLeftMatch ? 2 : 8;
							}
							else if (matchesSides)
								currentDirection = bottomRightMatch ? 8 : 2;
							break;
						}
					}

					// Corners passed straight through are not added, so each path keeps only turns
					// and saddles.
					index = left;
					var loopComplete = currentPath[0] == left;

					// A saddle stays in trimPoints on its first visit so its second leg can still
					// be traced; on a repeat visit it is removed like any other corner.
					if (matchesSides || loopComplete)
						useless = usedPoints.Contains (left);

					// The start corner is already the first element, so closing the loop adds
					// nothing.
					if (! loopComplete && (hasLeft || matchesSides)) {
						currentPath.Add (left);
						usedPoints.Add (left);
					}

					if (useless)
						trimPoints.Remove (left);

					// The inner loop also ends if trimPoints runs out before the start is reached
					// again.
					if (loopComplete)
						break;
				}

				polyPointPaths.Add (currentPath);
			}

			// Keeps paths whose start corner is also a matching cell index, that is, the cell
			// whose smallest corner it is. That cell is matching for an outer outline but empty
			// for the outline of a hole, so hole outlines drop out here.
			if (fillHoles)
				polyPointPaths = polyPointPaths
					.Where (p => matchingPoints.Contains(p[0])).ToList ();

			// Corner indices become positions with the padded stride, then are shifted by offset
			// and scaled to local units.
			var polygons = polyPointPaths.Select (polyPointPath => {
				return polyPointPath.Select (index => {
					return (new Point (index, textureWidth).FromIndex ().ToVector2 () - offset) / pixelsToUnit;
				}).ToList ();
			}).ToList ();

			// Removes any remaining polygons that GetHoleIndices finds inside another polygon.
			if (fillHoles)
				FillHoles (ref polygons);

			if (convex != ConvexOption.None) {
				switch (convex) {
				case ConvexOption.FullConvex:
					// All outlines are flattened into one point list, so a single hull path
					// results.
					var points = polygons.SelectMany (p => p).ToList ();
					Convex (ref points);
					polygons = new List<List<Vector2>> (1) { points };
					break;
				case ConvexOption.PathConvex:
					for (var index = 0; index < polygons.Count; index++) {
						var pathPoints = polygons [index];
						Convex (ref pathPoints);
						polygons[index] = pathPoints;
					}
					break;
				}
			}

			// pathCount is set first so that every path index written below exists.
			collider.pathCount = polygons.Count;

			for (var pathIndex = 0; pathIndex < polygons.Count; pathIndex++) {
				collider.SetPath (pathIndex, polygons[pathIndex].ToArray());
			}
		}

		/// <summary>
		/// Treats the list as a closed ring and repeatedly removes vertices whose incoming and
		/// outgoing directions differ by less than offsetLength degrees, until a pass removes none.
		/// </summary>
		public static void Optimize(ref List<Vector2> vertices, float offsetLength)
		{
			// The clamp makes 0 still remove exactly collinear points.
			offsetLength = Mathf.Max (offsetLength, float.Epsilon);

			while (true) {
				var removeIndices = new HashSet<int> ();
				var count = vertices.Count;
				// Counting from count to 2 * count keeps index - 1 non-negative before the modulo;
				// each vertex is checked once per pass.
				for (var index = count; index < count * 2; index++) {
					var cur = index % count;
					var pre = (index - 1) % count;
					var post = (index + 1) % count;

					// Example: for (0,0), (1,0), (2,0) both edges give GetAngle 90, the difference
					// is 0, so (1,0) is removed.
					var a = GetAngle (vertices [cur] - vertices [pre]);
					var b = GetAngle (vertices [post] - vertices [cur]);

					if (Math.Abs (a - b) < offsetLength)
						removeIndices.Add (cur);
				}

				if (removeIndices.Count == 0)
					break;

				// All vertices marked in a pass go at once, then angles are recomputed on the
				// shorter ring.
				vertices = vertices.Where ((v2, i) => !removeIndices.Contains (i)).ToList ();
			}
		}

		/// <summary>
		/// Cuts each corner by replacing the vertex with two points moved offsetLength toward its
		/// previous and next neighbours.
		/// </summary>
		public static void Chamfer(ref List<Vector2> vertices, float offsetLength)
		{
			offsetLength = Mathf.Max (offsetLength, float.Epsilon);

			var count = vertices.Count;
			var chamferVertexs = new Vector2[count * 2];
			for (var index = 0; index < count; index++) {
				var vertex = vertices [(count + index) % count];
				var preVertex = vertices [(count + index - 1) % count];
				var postVertex = vertices [(count + index + 1) % count];

				var preLength = (vertex - preVertex).magnitude;
				var postLength = (vertex - postVertex).magnitude;

				var preLerp	= offsetLength / preLength;
				var postLerp = offsetLength / postLength;

				// The 0.5 cap keeps the points from both ends of an edge from passing each other.
				// Example: edge length 4 with offset 1 gives 0.25, one unit along; edge length 1
				// gives 0.5, so both ends land on the midpoint.
				chamferVertexs [index * 2] = Vector2.Lerp (vertex, preVertex, Mathf.Min (preLerp, 0.5f));
				chamferVertexs [index * 2 + 1] = Vector2.Lerp (vertex, postVertex, Mathf.Min (postLerp, 0.5f));;
			}

			// Distinct merges points that met at a midpoint; Optimize with 0 drops points left on
			// a straight line.
			vertices = chamferVertexs.Distinct ().ToList ();
			Optimize (ref vertices, 0);
		}

		/// <summary>
		/// Removes every polygon that GetHoleIndices marks as lying inside another.
		/// </summary>
		public static void FillHoles(ref List<List<Vector2>> polygons)
		{
			var holeSet = Generator.GetHoleIndices (polygons);
			polygons = polygons.Where ((list, i) => !holeSet.Contains (i)).ToList ();
		}

		/// <summary>
		/// Graham scan: sorts around a pivot, then keeps a stack of hull points; it reads
		/// vertices[0] and vertices[1], so at least two vertices are required.
		/// </summary>
		public static void Convex(ref List<Vector2> vertices)
		{
			// The first sort places the top-most vertex first, breaking ties by largest x. That
			// vertex is the pivot for the polar sort.
			vertices.Sort ((v0, v1) => Math.Abs (v0.y - v1.y) < float.Epsilon ?
				Math.Sign (v1.x - v0.x) : Math.Sign (v0.y - v1.y));
			// The first vertex after the sort is the pivot for the polar ordering.
			var o = vertices [0];
			vertices.Sort ((v0, v1) => ByPolarOrder (o, v0, v1));

			var stack = new Stack<Vector2> ();
			stack.Push (vertices [0]);
			stack.Push (vertices [1]);

			// For each new point, stack points are popped while the last stack point, the popped
			// one and the new point fail to make a strict counter-clockwise turn, which drops
			// collinear points and dents.
			for (var i = 2; i < vertices.Count; i++) {
				var top = stack.Pop();
				while (stack.Count > 0 && !(Ccw (stack.Peek (), top, vertices [i]) > 0))
					top = stack.Pop ();
				stack.Push (top);
				stack.Push (vertices [i]);
			}

			// A stack enumerates from the top, so the list comes out in reverse push order.
			vertices = stack.ToList ();
		}


		/// <summary>
		/// The pivot always sorts first. Points at the same angle are ordered by the same y/x
		/// rule as the first sort.
		/// </summary>
		private static int ByPolarOrder(Vector2 o, Vector2 v0, Vector2 v1)
		{
			if (v0 == o)
				return -1;

			// atan2 angles around the pivot, in radians; the smaller angle sorts first.
			var a = Mathf.Atan2(v0.y - o.y, v0.x - o.x);
			var b = Mathf.Atan2(v1.y - o.y, v1.x - o.x);

			if (Math.Abs(a - b) < float.Epsilon) {
				return Math.Abs (v0.y - v1.y) < float.Epsilon ?
					Math.Sign(v1.x - v0.x) : Math.Sign(v0.y - v1.y);
			}

			return a > b ? 1 : -1;
		}

		/// <summary>
		/// Sign of the cross product of ab and ac: 1 for a left turn, -1 for a right turn, 0 when
		/// collinear. Example: a (0,0), b (1,0), c (1,1) gives area2 1.
		/// </summary>
		private static int Ccw(Vector2 a, Vector2 b, Vector2 c)
		{
			var area2 = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
			return area2 < 0 ? -1 : area2 > 0 ? 1 : 0;
		}

		/// <summary>
		/// Extrudes outlines into a solid thickness deep, centred on z 0: holes are bridged first,
		/// then a side wall and two caps per outline are merged into one new mesh.
		/// </summary>
		public static Mesh EdgeToMesh(List<List<Vector2>> polygons, float thickness = 5)
		{
			ConnectHoles (ref polygons);

			var pathCount = polygons.Count;
			// Slots below pathCount hold walls; the remaining 2 * pathCount hold the caps.
			var meshes = new Mesh[pathCount * 3];
			var pathIndex = 0;
			for (; pathIndex < pathCount; pathIndex++) {
				var points = polygons [pathIndex];
				var frontVertices = points.Select (v2 => ToVector3 (v2, thickness * 0.5f)).ToList();
				var backVertices = points.Select (v2 => ToVector3 (v2, thickness * -0.5f)).ToList();

				// Each face repeats its first vertex to close the ring, so n points give n + 1
				// front then n + 1 back vertices, and i and i + halfCount are the same point on
				// opposite faces.
				var vertices = frontVertices.Concat(new[] {frontVertices.First()})
					.Concat(backVertices.Concat(new[] {backVertices.First()})).ToArray();
				var verticesCount = vertices.Length;
				var halfCount = verticesCount / 2;
				var triangles = new int[verticesCount * 3];
				var uv = new Vector2 [verticesCount];
				var frontCount = frontVertices.Count();

				float z = 0;
				// Each vertex index starts one triangle: front i, front i + 1, back i + 1 in the
				// front half, and back i, front i, back i + 1 in the back half, two per wall quad.
				for (var i = 0; i < verticesCount; i++) {
					if (i <= frontCount) {
						uv [i] = new Vector2 (0, z);
						uv [i + halfCount] = new Vector2 (1, z);

						if (i < frontCount) {
							triangles [i * 3]	= i;
							triangles [i * 3 + 1]	= i + 1;
							triangles [i * 3 + 2]	= i + 1 + halfCount;
						} else {
							triangles [i * 3 + 2] = i;
							triangles [i * 3 + 1] = i + 1;
							triangles [i * 3] = (i + 1 + halfCount) % verticesCount;
						}
					} else {
						triangles [i * 3]		= i;
						triangles [i * 3 + 1]	= i - halfCount;
						triangles [i * 3 + 2]	= (i + 1) % verticesCount;
					}

					// v grows by edge length over thickness so the texture keeps its aspect along
					// the wall; an edge of 10 with thickness 5 advances v by 2.
					z += ToVector2 (vertices[i] - vertices[(i+1) % verticesCount]).magnitude / thickness;
				}

				meshes [pathIndex] = new Mesh () {
					vertices = vertices,
					triangles = triangles,
					uv = uv,
				};
			}

			while (pathIndex < meshes.Length) {
				// Two caps per polygon: pathIndex pathCount and pathCount + 1 both map to polygon
				// 0.
				var index = (pathIndex - pathCount) / 2;
				var polygon = polygons [index];
				var origin = new Vector2 (
					polygon.Min((v) => v.x),
					polygon.Min((v) => v.y)
				);
				// Planar UVs measured from the bounding box's minimum corner, one tile per
				// thickness.
				var uv = polygon.Select ((v2) => (v2 - origin) / thickness).ToArray ();

				var front = polygon.Select ((v2) => ToVector3 (v2, thickness * -0.5f)).ToArray ();
				var uvFront = uv.Select ((v2) => new Vector2 (-v2.x, v2.y)).ToArray ();
				var indicesFront = new Triangulator (polygon).Triangulate ();

				var back = polygon.Select ((v2) => ToVector3 (v2, thickness * 0.5f)).ToArray ();
				// Reversing the index list flips the winding, so this cap faces the opposite way.
				var indicesBack = new Triangulator (polygon).Triangulate ().Reverse ().ToArray ();

				meshes [pathIndex++] = new Mesh () {
					vertices = front,
					triangles = indicesFront,
					uv = uv,
				};
				meshes [pathIndex++] = new Mesh () {
					vertices = back,
					triangles = indicesBack,
					uv = uvFront,
				};
			}

			var mergedMesh = new Mesh () {
				name = "Generated Mesh",
			};

			mergedMesh.CombineMeshes (meshes.Where (mesh => mesh != null).Select ((mesh) =>
				new CombineInstance () {
					mesh = mesh,
					transform = Matrix4x4.identity,
				}).ToArray ());
			mergedMesh.Optimize ();
			mergedMesh.RecalculateBounds ();
			mergedMesh.RecalculateNormals ();

			// CombineMeshes copies the parts into mergedMesh, so the temporaries can be destroyed.
			foreach (var mesh in meshes)
				UnityEngine.Object.DestroyImmediate (mesh);

			return mergedMesh;
		}

		/// <summary>
		/// Collects indices of polygons found inside some other polygon.
		/// </summary>
		public static HashSet<int> GetHoleIndices(List<List<Vector2>> polygons)
		{
			var pathCount = polygons.Count;
			var holeIndexSet = new HashSet<int> ();

			for (var pathIndex = 0; pathIndex < pathCount; pathIndex++) {
				var polygon = polygons [pathIndex];

				var holeIndex = pathCount - 1;
				// The loop stops above 0, so polygon 0 is never marked.
				while (holeIndex > 0) {
					if (pathIndex == holeIndex) {
						holeIndex--;
						continue;
					}

					var testPolygon = polygons [holeIndex];
					// count < polygon.Count exactly when polygon's first vertex is also a vertex
					// of testPolygon; then every test vertex must be inside, otherwise one inside
					// vertex is enough.
					var count = polygon.SkipWhile (testPolygon.Contains).Count ();
					if (count < polygon.Count) {
						if (PolygonContainsPolygon (polygon, testPolygon))
							holeIndexSet.Add (holeIndex);
					} else {
						if (PolygonIntersectsPolygon (polygon, testPolygon))
							holeIndexSet.Add (holeIndex);
					}

					holeIndex--;
				}
			}

			return holeIndexSet;
		}

		private static Vector2 ToVector2(Vector3 vector)
		{
			return new Vector2 (vector.x, vector.y);
		}

		private static Vector3 ToVector3(Vector2 vector, float z)
		{
			return new Vector3 (vector.x, vector.y, z);
		}

		private static float GetAngle(Vector2 vector)
		{
			return 180 - (vector.x < 0 ?
				360 - Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg * -1 :
				Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg);
		}

		/// <summary>
		/// Same tests as GetHoleIndices, kept per container: entry i holds the indices found inside
		/// polygon i.
		/// </summary>
		public static HashSet<int>[] GetLinkedHoleIndices(List<List<Vector2>> polygons)
		{
			var pathCount = polygons.Count;
			var holeIndexSetArray = new HashSet<int>[pathCount];

			for (var pathIndex = 0; pathIndex < pathCount; pathIndex++) {
				var holeIndexSet = new HashSet<int> ();
				var polygon = polygons [pathIndex];

				var holeIndex = pathCount - 1;
				while (holeIndex > 0) {
					if (pathIndex == holeIndex) {
						holeIndex--;
						continue;
					}

					var testPolygon = polygons [holeIndex];
					var count = polygon.SkipWhile (testPolygon.Contains).Count ();
					if (count < polygon.Count) {
						if (PolygonContainsPolygon (polygon, testPolygon))
							holeIndexSet.Add (holeIndex);
					} else {
						if (PolygonIntersectsPolygon (polygon, testPolygon))
							holeIndexSet.Add (holeIndex);
					}

					holeIndex--;
				}

				holeIndexSetArray [pathIndex] = holeIndexSet;
			}

			return holeIndexSetArray;
		}

		/// <summary>
		/// Each polygon not already taken as a hole absorbs its holes through PolygonAddHoles;
		/// removeSet stops holes reached after their container from being emitted again.
		/// </summary>
		public static void ConnectHoles(ref List<List<Vector2>> polygons)
		{
			var pathCount = polygons.Count;
			var holeIndexSets = GetLinkedHoleIndices (polygons);
			var newPolygons = new List<List<Vector2>> (pathCount);
			var removeSet = new HashSet<int> ();
			for (var pathIndex = 0; pathIndex < holeIndexSets.Length; pathIndex++) {
				if (removeSet.Contains (pathIndex))
					continue;
				
				var set = holeIndexSets [pathIndex];
				removeSet.UnionWith (set);

				var polygon = polygons [pathIndex];
				if (set.Any ())
					PolygonAddHoles (ref polygon, polygons.Where ((list, i) => set.Contains(i)).ToArray ());

				newPolygons.Add (polygon);
			}

			polygons = newPolygons.Where(list => list != null).ToList();
		}

		/// <summary>
		/// For each hole, finds the shortest segment from a polygon vertex to a hole vertex that
		/// crosses no polygon edge, then splices the hole in along it so the result is one ring.
		/// Later holes can bridge to vertices of holes spliced before them.
		/// </summary>
		public static void PolygonAddHoles(ref List<Vector2> polygon, params List<Vector2>[] holes)
		{
			foreach (var hole in holes) {
				var minConnection = PolyHoleConnection.Max;

				for (var polyIndex = 0; polyIndex < polygon.Count; polyIndex++) {
					var polyPoint = polygon [polyIndex];

					var connection = PolyHoleConnection.Max;
					connection.polyIndex = polyIndex;

					for (var holeIndex = 0; holeIndex < hole.Count; holeIndex++) {
						var holePoint = hole [holeIndex];
						// A shared vertex needs no bridge; distance 0 ends both searches.
						if (holePoint == polyPoint) {
							connection.distance = 0;
							connection.holeIndex = holeIndex;
							break;
						}

						var distance = (polyPoint - holePoint).magnitude;
						// The cheap distance check runs before the edge crossing test.
						if (connection.distance <= distance)
							continue;

						if (LinesIntersect (polygon, polyPoint, holePoint))
							continue;

						connection.distance = distance;
						connection.holeIndex = holeIndex;
					}

					if (connection.distance == 0) {
						minConnection = connection;
						break;
					}

					if (minConnection.distance > connection.distance)
						minConnection = connection;
				}

				// If no segment qualified, the indices stay -1 and the lookup below throws.
				var insertIndex = minConnection.polyIndex;
				var holeStartIndex = minConnection.holeIndex;
				var sharesVertex = polygon [insertIndex] == hole [holeStartIndex];

				var prePoly = polygon.Where ((v2, i) => i <= insertIndex);
				var postPoly = polygon.Where ((v2, i) => i >= insertIndex + (sharesVertex ? 1 : 0));

				var holeCount = hole.Count;
				var holeVertices = new Vector2[holeCount + (sharesVertex ? 0 : 1)];
				for (var i = 0; i < holeCount; i++)
					holeVertices [i] = hole [(holeStartIndex + i) % holeCount];
				if (! sharesVertex)
					holeVertices [holeCount] = holeVertices [0];

				// Example: polygon P0 P1 P2 P3, insertIndex 1, hole H0 H1 H2 from 0 gives P0 P1 H0
				// H2 H1 H0 P1 P2 P3, walking the hole backwards and returning along the bridge.
				polygon = prePoly.Concat(holeVertices.Reverse()).Concat(postPoly).ToList();
			}
		}

		/// <summary>
		/// Even-odd ray cast toward +x; the half-open y test counts a vertex on the ray once and
		/// skips horizontal edges, so the division never sees zero. Example: square (0,0) (2,0)
		/// (2,2) (0,2) and point (1,1) cross only the edge at x 2, so the result is true.
		/// </summary>
		public static bool PolygonContainsPoint(List<Vector2> polygon, Vector2 point)
		{
			var isInside = false;
			var pathCount = polygon.Count;
			for (int i = 0, j = pathCount - 1; i < pathCount; j = i++) {
				var vertexI = polygon [i];
				var vertexJ = polygon [j];
				if (((vertexI.y > point.y) != (vertexJ.y > point.y)) &&
					(point.x < (vertexJ.x - vertexI.x) * (point.y - vertexI.y) / (vertexJ.y -vertexI.y) + vertexI.x))
					isInside = !isInside;
			}
			return isInside;
		}

		public static bool PolygonContainsPolygon(List<Vector2>	mainPolygon, List<Vector2> testPolygon)
		{
			// An empty test polygon yields true.
			return testPolygon.All (point => PolygonContainsPoint (mainPolygon, point));
		}

		public static bool PolygonIntersectsPolygon(List<Vector2> polygonA, List<Vector2> polygonB)
		{
			// Only vertices of polygonB are tested, not edge crossings.
			return polygonB.Any (point => PolygonContainsPoint (polygonA, point));
		}

		public static bool LinesIntersect(List<Vector2> polygon, Vector2 pointA, Vector2 pointB)
		{
			Vector2 intersectPoint;
			return LinesIntersect (polygon, pointA, pointB, out intersectPoint);
		}

		public static bool LinesIntersect(List<Vector2> polygon, Vector2 pointA, Vector2 pointB, out Vector2 intersectPoint)
		{
			return LinesIntersect (polygon, new Line (pointA, pointB), out intersectPoint);
		}

		public static bool LinesIntersect(List<Vector2> polygon, Line line)
		{
			Vector2 intersectPoint;
			return LinesIntersect (polygon, line, out intersectPoint);
		}

		/// <summary>
		/// Tests every edge including the closing one; intersectPoint comes from the first edge
		/// crossed.
		/// </summary>
		public static bool LinesIntersect(List<Vector2> polygon, Line line, out Vector2 intersectPoint)
		{
			intersectPoint = Vector2.zero;
			var count = polygon.Count;
			if (count < 2)
				return false;

			for (var i = 0; i < count; i++) {
				var other = new Line (polygon [i], polygon [(i + 1) % count]);
				if (LinesIntersect (other, line, out intersectPoint))
					return true;
			}

			return false;
		}

		public static bool LinesIntersect(Line a, Line b)
		{
			Vector2 intersectPoint;
			return LinesIntersect (a.A, a.B, b.A, b.B, out intersectPoint);
		}

		public static bool LinesIntersect(Line a, Line b, out Vector2 intersectPoint)
		{
			return LinesIntersect (a.A, a.B, b.A, b.B, out intersectPoint);
		}

		public static bool LinesIntersect(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
		{
			Vector2 intersectPoint;
			return LinesIntersect (a1, a2, b1, b2, out intersectPoint);
		}

		/// <summary>
		/// Solves a1 + r(a2 - a1) = b1 + s(b2 - b1); parallel segments return false. The strict
		/// bounds ignore contact at endpoints, so a bridge from a vertex isn't blocked by that
		/// vertex's own edges. Example: (0,0)-(2,2) and (0,2)-(2,0) give d -8, r = s = 0.5, point
		/// (1,1).
		/// </summary>
		public static bool LinesIntersect(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, out Vector2 intersectPoint)
		{
			intersectPoint = Vector2.zero;

			var d = (a2.x - a1.x) * (b2.y - b1.y) - (a2.y - a1.y) * (b2.x - b1.x);
			if (Math.Abs (d) < float.Epsilon)
				return false;

			var a = (a1.y - b1.y) * (b2.x - b1.x) - (a1.x - b1.x) * (b2.y - b1.y);
			var b = (a1.y - b1.y) * (a2.x - a1.x) - (a1.x - b1.x) * (a2.y - a1.y);

			var r = a / d;
			var s = b / d;

			if (r <= 0 || r >= 1 || s <= 0 || s >= 1)
				return false;

			intersectPoint.x = a1.x + r * (a2.x - a1.x);
			intersectPoint.y = a1.y + r * (a2.y - a1.y);

			return true;
		}
	}
}
