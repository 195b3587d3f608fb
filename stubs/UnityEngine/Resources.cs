// Stand-in for Unity's Resources: Load finds an asset file under a Resources folder below
// Engine.AssetsPath and makes an object of the asked type named after it.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!Directory.Exists(Engine.AssetsPath))
				return null;
			string wanted = ("/Resources/" + path).Replace('\\', '/');
			string file = Directory.EnumerateFiles(Engine.AssetsPath, "*", SearchOption.AllDirectories)
				.FirstOrDefault(f => Path.ChangeExtension(f.Replace('\\', '/'), null).EndsWith(wanted, StringComparison.Ordinal));
			if (file == null)
				return null;
			string name = Path.GetFileNameWithoutExtension(file);
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
				return Engine.Prefab(name).AddComponent(systemTypeInstance);
			var asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
			asset.name = name;
			return asset;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
