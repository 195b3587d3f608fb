// Stand-in for Unity's Resources: Load finds an asset file under a Resources folder below
// Engine.AssetsPath and makes a prefab named after it holding a component of the asked type.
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
			return Engine.Prefab(Path.GetFileNameWithoutExtension(file)).AddComponent(systemTypeInstance);
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
