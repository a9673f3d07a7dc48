// Stand-in for the Unity engine (UnityEngine): Resources, with the host's registered assets. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly List<string> paths = new List<string>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		// Host side: registers an asset; a GameObject leaves the scene and becomes a prefab
		public static void Add(string path, Object asset)
		{
			if (!assets.ContainsKey(path))
				paths.Add(path);
			assets[path] = asset;
			asset.asset = true;
			if (asset is GameObject g)
				Engine.MakeAsset(g);
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			// A path with no registered asset of the asked type gives a placeholder in this stub,
			// unlike Unity, which returns null.
			if (assets.TryGetValue(path, out Object a) && type.IsInstanceOfType(a))
				return a;
			// A blank placeholder, the same one each time
			bool plain = typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Object)
				&& type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type);
			string key = plain ? type.FullName + ":" + path : path;
			if (placeholders.TryGetValue(key, out Object p))
				return p;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (plain)
				p = (Object)Activator.CreateInstance(type, true);
			else
				p = new GameObject(last, false);
			p.objName = last;
			p.asset = true;
			placeholders[key] = p;
			return p;
		}

		public static Object[] LoadAll(string path)
		{
			string prefix = path.TrimEnd('/') + "/";
			List<Object> found = new List<Object>();
			foreach (string p in paths)
				if (p.StartsWith(prefix, StringComparison.Ordinal) && p.IndexOf('/', prefix.Length) < 0)
					found.Add(assets[p]);
			// A folder with nothing registered gives one placeholder here, unlike Unity, which
			// returns an empty array.
			if (found.Count == 0)
				found.Add(Load(path));
			return found.ToArray();
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which unloads assets nothing references.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}

		internal static void Forget()
		{
			paths.Clear();
			assets.Clear();
			placeholders.Clear();
		}
	}
}
