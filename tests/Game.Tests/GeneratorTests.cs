// The sprite collider generator: sprite pixels to a PolygonCollider2D outline, its clean-up, and the extruded mesh.
using System;
using System.Collections.Generic;
using System.Linq;
using SpriteColliderGenerator;
using UnityEngine;
using Xunit;

public class GeneratorTests
{
	static List<Vector2> V(params float[] xy)
	{
		return Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToList();
	}

	// A sprite from rows of '#' and '.', the top row first, pivot in its middle unless given.
	static Sprite Mask(string rows, float pixelsPerUnit = 1, Vector2? pivot = null)
	{
		return Program.MaskSprite(rows.Split('|'), pixelsPerUnit, pivot ?? new Vector2(0.5f, 0.5f));
	}

	static List<List<Vector2>> Outline(string rows, bool fill = false, Generator.ConvexOption convex = Generator.ConvexOption.None, float pixelsPerUnit = 1)
	{
		var go = new GameObject();
		Generator.Generate(go, Mask(rows, pixelsPerUnit), c => c.a > 0.5f, fill, convex);
		var collider = go.GetComponent<PolygonCollider2D>();
		return Enumerable.Range(0, collider.pathCount).Select(i => collider.GetPath(i).ToList()).ToList();
	}

	static float Area(IList<Vector2> p)
	{
		var area = 0f;
		for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
			area += p[j].x * p[i].y - p[i].x * p[j].y;
		return area / 2;
	}

	[Fact]
	public void ASquareBlockGivesOneFourCornerPathInSpriteUnits()
	{
		var go = new GameObject("Block");
		Generator.Generate(go, Mask("##|##", 2), c => c.a > 0.5f);

		var collider = go.GetComponent<PolygonCollider2D>();
		Assert.Equal(1, collider.pathCount);
		var path = collider.GetPath(0);
		Assert.Equal(4, path.Length);
		foreach (var corner in V(-0.5f, -0.5f, -0.5f, 0.5f, 0.5f, 0.5f, 0.5f, -0.5f))
			Assert.Contains(corner, path);

		// Again on the same object: the collider is reused and its paths replaced.
		Generator.Generate(go, Mask("#"), c => c.a > 0.5f);
		Assert.Same(collider, go.GetComponent<PolygonCollider2D>());
		Assert.Equal(1, collider.pathCount);
		Assert.Contains(new Vector2(0.5f, 0.5f), collider.GetPath(0));

		// A pivot at the bottom left puts the block above and right of the object's origin.
		Generator.Generate(go, Mask("##|##", 2, Vector2.zero), c => c.a > 0.5f);
		foreach (var corner in V(0, 0, 0, 1, 1, 1, 1, 0))
			Assert.Contains(corner, collider.GetPath(0));
	}

	[Fact]
	public void OutlineRules()
	{
		Assert.Equal(6, Outline("#.|##").Single().Count);
		// Pixels touching only at a corner make one path through that corner twice.
		var diagonal = Outline("#.|.#").Single();
		Assert.Equal(8, diagonal.Count);
		Assert.Equal(2, diagonal.Count(p => p == Vector2.zero));

		var ring = Outline("####|#.##|####");
		Assert.Equal(2, ring.Count);
		Assert.Equal(12, Math.Abs(Area(ring[0])));
		Assert.Equal(1, Math.Abs(Area(ring[1])));
		Assert.Equal(12, Math.Abs(Area(Outline("####|#.##|####", fill: true).Single())));

		Assert.Equal(2, Outline("#..#").Count);
		var hull = Outline("#..#", convex: Generator.ConvexOption.FullConvex).Single();
		Assert.Equal(4, hull.Count);
		Assert.Equal(4, Math.Abs(Area(hull)));
		// At 100 pixels per unit corners lie 0.01 apart: the hull of a disc still turns one way only.
		var disc = Outline("..##..|.####.|######|######|.####.|..##..", convex: Generator.ConvexOption.FullConvex, pixelsPerUnit: 100).Single();
		Assert.Equal(8, disc.Count);
		for (var i = 0; i < disc.Count; i++)
		{
			Vector2 a = disc[i], b = disc[(i + 1) % disc.Count], c = disc[(i + 2) % disc.Count];
			Assert.True((b.x - a.x) * (c.y - b.y) - (b.y - a.y) * (c.x - b.x) < 0);
		}

		Assert.Throws<NullReferenceException>(() => Generator.Generate(new GameObject(), Mask("#"), null));
	}

	[Fact]
	public void AColliderPathIsMadeConvexOrChamfered()
	{
		var go = new GameObject("L");
		Generator.Generate(go, Mask("#.|##"), c => c.a > 0.5f);
		var collider = go.GetComponent<PolygonCollider2D>();

		var hull = collider.GetPath(0).ToList();
		Generator.Convex(ref hull);
		// The L's inner corner lies inside its hull.
		Assert.Equal(5, hull.Count);
		Assert.DoesNotContain(Vector2.zero, hull);

		var path = collider.GetPath(0).ToList();
		Generator.Chamfer(ref path, 0.25f);
		collider.SetPath(0, path.ToArray());
		// Each of the 6 corners became two points a quarter unit along its edges.
		Assert.Equal(12, collider.GetPath(0).Length);
		Assert.DoesNotContain(new Vector2(-1, -1), path);
		Assert.Contains(new Vector2(-1, -0.75f), path);
		Assert.Contains(new Vector2(-0.75f, -1), path);
	}

	[Fact]
	public void CleanUpRules()
	{
		var square = V(0, 0, 1, 0, 2, 0, 2, 2, 0, 2, 0, 1);
		Generator.Optimize(ref square, 0);
		Assert.Equal(V(0, 0, 2, 0, 2, 2, 0, 2), square);

		// An offset past an edge's middle stops there: a square becomes the diamond of its edge
		// midpoints. An offset of 0 changes nothing.
		var diamond = V(-1, -1, -1, 1, 1, 1, 1, -1);
		Generator.Chamfer(ref diamond, 5);
		Assert.Equal(4, diamond.Count);
		Assert.All(V(-1, 0, 0, 1, 1, 0, 0, -1), p => Assert.Contains(p, diamond));
		var same = V(-1, -1, -1, 1, 1, 1, 1, -1);
		Generator.Chamfer(ref same, 0);
		Assert.Equal(V(-1, -1, -1, 1, 1, 1, 1, -1), same);

		var cloud = V(0, 0, 2, 0, 1, 1, 2, 2, 1, 0, 0, 2, 1, 2);
		Generator.Convex(ref cloud);
		Assert.Equal(4, cloud.Count);
		Assert.All(V(0, 0, 2, 0, 2, 2, 0, 2), p => Assert.Contains(p, cloud));

		var polygons = new List<List<Vector2>> { V(0, 0, 4, 0, 4, 4, 0, 4), V(1, 1, 3, 1, 3, 3, 1, 3), V(6, 0, 7, 0, 7, 1) };
		Assert.Equal(new HashSet<int> { 1 }, Generator.GetHoleIndices(polygons));
		Generator.FillHoles(ref polygons);
		Assert.Equal(2, polygons.Count);
		Assert.Equal(6, polygons[1][0].x);
	}

	[Fact]
	public void ASquareWithAHoleIsExtrudedIntoOneMesh()
	{
		var mesh = Generator.EdgeToMesh(Outline("###|#.#|###"), 2);

		// The hole is bridged in: 4 + 4 corners and the bridge's two ends again. Walls: a ring of
		// 2 * 10 + 2 vertices and as many triangles; two caps of 10 vertices, 8 triangles each.
		Assert.Equal("Generated Mesh", mesh.name);
		Assert.Equal(22 + 2 * 10, mesh.vertices.Length);
		Assert.Equal(22 + 2 * 8, mesh.triangles.Length / 3);
		Assert.Equal(new Vector3(3, 3, 2), mesh.bounds.size);

		// The caps cover the square less its hole, the one at z = -1 facing -z, the other +z.
		var vertices = mesh.vertices;
		var triangles = mesh.triangles;
		float front = 0, back = 0;
		for (var i = 0; i < triangles.Length; i += 3)
		{
			Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
			var area = Area(new List<Vector2> { a, b, c });
			if (a.z == -1 && b.z == -1 && c.z == -1)
				front += area;
			else if (a.z == 1 && b.z == 1 && c.z == 1)
				back += area;
		}
		Assert.Equal(-8, front, 3);
		Assert.Equal(8, back, 3);
	}

	[Fact]
	public void HoleJoiningRules()
	{
		var square = V(0, 0, 4, 0, 4, 4, 0, 4);
		Assert.True(Generator.PolygonContainsPoint(square, new Vector2(1, 3)));
		Assert.False(Generator.PolygonContainsPoint(square, new Vector2(5, 1)));

		// Segments that cross meet; touching at an end point or running parallel does not count.
		Vector2 hit;
		Assert.True(Generator.LinesIntersect(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0), out hit));
		Assert.Equal(new Vector2(1, 1), hit);
		Assert.False(Generator.LinesIntersect(new Vector2(0, 0), new Vector2(2, 2), new Vector2(2, 2), new Vector2(3, 0)));
		Assert.False(Generator.LinesIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 1), new Vector2(2, 1)));
		Assert.True(Generator.LinesIntersect(square, new Vector2(2, 2), new Vector2(6, 2)));
		Assert.False(Generator.LinesIntersect(square, new Vector2(2, 2), new Vector2(4, 4)));
		Assert.False(Generator.LinesIntersect(V(0, 0), new Vector2(-1, -1), new Vector2(1, 1)));

		// A hole is joined by a bridge from the nearest corner, its ends repeated, the hole run the
		// other way; a hole sharing a corner is spliced in there with no bridge.
		var polygons = new List<List<Vector2>> { square, V(1, 1, 3, 1, 3, 3, 1, 3) };
		Generator.ConnectHoles(ref polygons);
		Assert.Equal(V(0, 0, 1, 1, 1, 3, 3, 3, 3, 1, 1, 1, 0, 0, 4, 0, 4, 4, 0, 4), polygons.Single());
		Assert.False(Generator.PolygonContainsPoint(polygons[0], new Vector2(2, 2)));
		Assert.True(Generator.PolygonContainsPoint(polygons[0], new Vector2(3.5f, 2)));

		var touching = V(0, 0, 4, 0, 4, 4, 0, 4);
		Generator.PolygonAddHoles(ref touching, V(1, 1, 0, 0, 1, 2));
		Assert.Equal(V(0, 0, 1, 1, 1, 2, 0, 0, 4, 0, 4, 4, 0, 4), touching);
	}
}
