// Stand-in for Unity's Rect: an axis-aligned 2D rectangle from its position and size.
namespace UnityEngine
{
	public struct Rect
	{
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }

		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }
		/// <summary>
		/// These order the ends; Unity gives x and x + width unsorted when width is negative.
		/// </summary>
		public float xMin { get { return System.Math.Min(x, x + width); } }
		public float xMax { get { return System.Math.Max(x, x + width); } }
		public float yMin { get { return System.Math.Min(y, y + height); } }
		public float yMax { get { return System.Math.Max(y, y + height); } }
	}
}
