using UnityEngine;

namespace SpriteColliderGenerator
{
	/// <summary>
	/// A corner of the pixel grid, given by its linear index in rows of 'width' corners.
	/// </summary>
	public struct Point
	{
		private int index;
		private int width;
		private int x;
		private int y;

		public Point(int index, int width)
		{
			this.index = index;
			this.width = width;
			x = 0;
			y = 0;
		}

		// Splits the index into its column and row. Rows run upwards like the texture's, so the
		// row is already the y of the corner.
		public Point FromIndex()
		{
			var point = new Point (index, width);
			point.x = index % width;
			point.y = index / width;
			return point;
		}

		public Vector2 ToVector2()
		{
			return new Vector2 (x, y);
		}
	}
}
