// Stand-in for Unity's Sprite: a rect of a texture with its local bounds from pivot and pixels per unit.
namespace UnityEngine
{
	public class Sprite : Object
	{
		internal Sprite()
		{
		}

		public Texture2D texture { get; private set; }
		public Rect textureRect { get; private set; }
		public Bounds bounds { get; private set; }

		// pivot is normalized: (0, 0) the bottom left of rect, (1, 1) its top right.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
			Vector3 center = new Vector3((rect.width / 2f - pivot.x * rect.width) / pixelsPerUnit,
				(rect.height / 2f - pivot.y * rect.height) / pixelsPerUnit, 0f);
			return new Sprite { texture = texture, textureRect = rect, bounds = new Bounds(center, size) };
		}
	}
}
