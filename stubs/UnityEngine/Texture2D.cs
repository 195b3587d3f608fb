// Stand-in for Unity's Texture2D: holds its pixels, row by row from the bottom row.
using System;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public int width { get; private set; }
		public int height { get; private set; }

		// Index y * width + x, with y = 0 the bottom row.
		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != pixels.Length)
				throw new ArgumentException("SetPixels needs width * height colors");
			pixels = (Color[])colors.Clone();
		}

		public void Apply()
		{
		}
	}
}
