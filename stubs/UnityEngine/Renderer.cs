// Stand-in for Unity's Renderer, SpriteRenderer and TrailRenderer: they only hold their values; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Behaviour
	{
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		// With no rendering, a renderer counts as seen while it is enabled on an active object.
		public bool isVisible
		{
			get { return Alive(this) && enabled && gameObject.activeInHierarchy; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class TrailRenderer : Renderer
	{
	}
}
