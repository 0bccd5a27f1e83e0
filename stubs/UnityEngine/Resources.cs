// Stand-in for UnityEngine.Resources: assets come from a registry that the program's start code fills
// (Resources.Register), and text assets from files under Resources.Folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class Resources
	{
		static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
		static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".xml", ".bytes" };

		/// <summary>Stand-in only: the folder whose files load as TextAssets (path without extension).</summary>
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Stand-in only: makes an asset loadable at the path. A GameObject becomes a prefab (out of the scene).</summary>
		public static void Register(string path, Object asset)
		{
			var go = asset as GameObject ?? (asset is Component ? ((Component)asset).gameObject : null);
			if (go != null) go.transform.root.gameObject.isAsset = true;
			List<Object> list;
			if (!assets.TryGetValue(path, out list)) assets[path] = list = new List<Object>();
			list.Add(asset);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			List<Object> list;
			if (assets.TryGetValue(path, out list))
				foreach (Object o in list)
				{
					if (type.IsInstanceOfType(o)) return o;
					var go = o as GameObject;
					if (go != null && typeof(Component).IsAssignableFrom(type) && go.GetComponent(type) != null) return go.GetComponent(type);
				}
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in textExtensions)
				{
					string file = Path.Combine(Folder, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string prefix = path.TrimEnd('/') + "/";
			return assets.Where(kv => kv.Key == path || kv.Key.StartsWith(prefix)).SelectMany(kv => kv.Value).OfType<T>().ToArray();
		}
	}
}
