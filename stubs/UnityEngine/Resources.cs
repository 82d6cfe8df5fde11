// Stand-in for the Unity engine: Resources. There is no asset database here: a load gives a blank placeholder of the
// asked type (an untyped load asks EngineHost.AssetTypeOf, else a prefab GameObject), the same object for the same
// path until it is unloaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + (systemTypeInstance != null ? systemTypeInstance.FullName : "");
			Object o;
			if (!s_Loaded.TryGetValue(key, out o) || o == null) s_Loaded[key] = o = EngineHost.MakeAsset(path, systemTypeInstance);
			return o;
		}

		// フォルダの中身の一覧は無いので、そこから読み出し済みのもの
		public static Object[] LoadAll(string path)
		{
			List<Object> found = new List<Object>();
			string prefix = path.TrimEnd('/') + "/";
			foreach (KeyValuePair<string, Object> e in s_Loaded)
			{
				if (e.Key.StartsWith(prefix) && e.Value != null) found.Add(e.Value);
			}
			return found.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> e in new List<KeyValuePair<string, Object>>(s_Loaded))
			{
				if (e.Value == assetToUnload) s_Loaded.Remove(e.Key);
			}
		}

		// EngineHost.Reset: the parts of loaded prefabs are gone with every object, so the loads start over
		internal static void Reset() { s_Loaded.Clear(); }

		// 置き換え品はメモリを持たないので、捨てるものは無い
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Finish();
			return op;
		}
	}
}
