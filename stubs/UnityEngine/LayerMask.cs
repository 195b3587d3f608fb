// Stand-in for Unity's LayerMask: a bit mask of layers, and layer names to indices.
namespace UnityEngine
{
	public struct LayerMask
	{
		int mask;

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(Engine.LayerNames, layerName);
		}
	}
}
