// The host's part: plays Unity's role for a short run of either part.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SpriteColliderGenerator;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: collider FILE [--fill] [--convex none|full|path]";

	public static int Main(string[] args)
	{
		// With no arguments the empty string falls to the default case, which prints the usage and
		// exits with 1; "game" passes the whole array, verb included, to GameHost.Run.
		switch (args.Length > 0 ? args[0] : "")
		{
			case "collider":
				return Collider(args);
			case "game":
				return GameHost.Run(args);
			default:
				Console.Error.WriteLine(Usage);
				return 1;
		}
	}

	// collider FILE: a text mask ('#' solid, '.' empty, the first line the top row) made into a
	// sprite, its PolygonCollider2D paths printed, then the mesh extruded from them.
	static int Collider(string[] args)
	{
		string file = null;
		var fill = false;
		var convex = Generator.ConvexOption.None;
		// Parsing starts at 1 because args[0] is the verb; the first bare argument becomes the
		// file, and a second bare one, an unknown flag or a value-less --convex prints the usage.
		for (var i = 1; i < args.Length; i++)
		{
			if (args[i] == "--fill")
				fill = true;
			else if (args[i] == "--convex" && i + 1 < args.Length)
			{
				// The pre-increment consumes the option's value so the loop does not read it again
				// as a file.
				switch (args[++i])
				{
					case "none": convex = Generator.ConvexOption.None; break;
					case "full": convex = Generator.ConvexOption.FullConvex; break;
					case "path": convex = Generator.ConvexOption.PathConvex; break;
					default: Console.Error.WriteLine(Usage); return 1;
				}
			}
			else if (file == null && !args[i].StartsWith("--"))
				file = args[i];
			else
			{
				Console.Error.WriteLine(Usage);
				return 1;
			}
		}
		if (file == null)
		{
			Console.Error.WriteLine(Usage);
			return 1;
		}
		if (!File.Exists(file))
		{
			Console.Error.WriteLine("no such file: " + file);
			return 1;
		}

		// Trailing whitespace is trimmed and blank lines dropped, so a final newline adds no row;
		// leading spaces stay and then fail the character check.
		var rows = File.ReadAllLines(file).Select(line => line.TrimEnd()).Where(line => line.Length > 0).ToArray();
		if (rows.Length == 0 || rows.Any(row => row.Length != rows[0].Length || row.Any(c => c != '#' && c != '.')))
		{
			Console.Error.WriteLine("a mask is rows of equal length made of '#' and '.'");
			return 1;
		}

		int width = rows[0].Length, height = rows.Length;
		// At one pixel per unit with a centred pivot, a 4x3 mask's outline spans x from -2 to 2
		// and y from -1.5 to 1.5.
		var sprite = MaskSprite(rows, 1, new Vector2(0.5f, 0.5f));

		var gameObject = new GameObject(Path.GetFileNameWithoutExtension(file));
		// '#' pixels are white with alpha 1 and '.' pixels clear with alpha 0, so the 0.5
		// threshold separates them exactly.
		Generator.Generate(gameObject, sprite, c => c.a > 0.5f, fill, convex);

		var collider = gameObject.GetComponent<PolygonCollider2D>();
		var paths = new List<List<Vector2>>();
		Console.WriteLine("{0}x{1} mask, {2} path(s):", width, height, collider.pathCount);
		for (var i = 0; i < collider.pathCount; i++)
		{
			var path = collider.GetPath(i).ToList();
			paths.Add(path);
			Console.WriteLine("  path {0} ({1} points): {2}", i, path.Count, string.Join(" ", path.Select(Format)));
		}

		var mesh = Generator.EdgeToMesh(paths);
		// The triangle array holds three vertex indices per triangle.
		Console.WriteLine("mesh: {0} vertices, {1} triangles", mesh.vertices.Length, mesh.triangles.Length / 3);
		return 0;
	}

	/// <summary>A sprite whose pixels are a mask's rows ('#' solid, '.' empty), the top row first.</summary>
	public static Sprite MaskSprite(string[] rows, float pixelsPerUnit, Vector2 pivot)
	{
		int width = rows[0].Length, height = rows.Length;
		// Texture rows go from the bottom, the mask's from the top.
		var pixels = new Color[width * height];
		for (var y = 0; y < height; y++)
			for (var x = 0; x < width; x++)
				pixels[y * width + x] = rows[height - 1 - y][x] == '#' ? Color.white : Color.clear;
		var texture = new Texture2D(width, height);
		texture.SetPixels(pixels);
		texture.Apply();
		return Sprite.Create(texture, new Rect(0, 0, width, height), pivot, pixelsPerUnit);
	}

	static string Format(Vector2 point)
	{
		// Invariant culture keeps '.' as the decimal point; 0.### shows at most three decimals and
		// drops trailing zeros, so 0.5f prints as 0.5 and 2f as 2.
		return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###})", point.x, point.y);
	}
}
