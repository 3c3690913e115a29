// Stand-in for Unity's Resources: assets by path. Prefabs are registered by the host (kept aside as
// templates); text files come from the repository's resources/ folder as TextAssets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, TextAsset> loadedFiles = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
		static string foundFolder;

		// Stand-in extra: the host registers a prefab (or any asset) under a Resources path.
		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null)
			{
				EngineLoop.MakeTemplate(go);
				go.isResource = true;
			}
			// An unnamed asset takes the path's last segment as its name, so "Prefabs/Enemy" names
			// it "Enemy".
			if (string.IsNullOrEmpty(asset.name))
				asset.name = Path.GetFileName(path);
			registered[Normalize(path)] = asset;
		}

		static string Normalize(string path)
		{
			return path.Replace('\\', '/').Trim('/');
		}

		// The resources/ folder: GAME_RESOURCES_DIR, else the first resources/ found walking up from the assembly or the current folder.
		internal static string Folder()
		{
			string env = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
			if (!string.IsNullOrEmpty(env))
				return Path.GetFullPath(env);
			if (foundFolder == null)
				foundFolder = WalkUp(Path.GetDirectoryName(typeof(Resources).Assembly.Location)) ?? WalkUp(Directory.GetCurrentDirectory());
			return foundFolder;
		}

		static string WalkUp(string dir)
		{
			for (; !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
				if (Directory.Exists(Path.Combine(dir, "resources")))
					return Path.Combine(dir, "resources");
			return null;
		}

		static TextAsset LoadFile(string path)
		{
			string folder = Folder();
			if (folder == null)
				return null;
			string full = Path.Combine(folder, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			string file = null;
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
				{
					file = f;
					break;
				}
			if (file == null)
				return null;
			TextAsset asset;
			if (!loadedFiles.TryGetValue(file, out asset) || !asset)
				loadedFiles[file] = asset = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
			return asset;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = Normalize(path);
			Object asset;
			if (registered.TryGetValue(path, out asset) && asset && systemTypeInstance.IsInstanceOfType(asset))
				return asset;
			// Only text is read from disk, as a TextAsset; textures, audio and the other types
			// Unity loads from Resources give null here unless registered.
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return LoadFile(path);
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = Normalize(path);
			List<Object> list = new List<Object>();
			foreach (KeyValuePair<string, Object> pair in registered)
				if ((path.Length == 0 || pair.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)) && pair.Value && systemTypeInstance.IsInstanceOfType(pair.Value))
					list.Add(pair.Value);
			string folder = Folder();
			if (folder != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(Path.Combine(folder, path)))
				foreach (string f in Directory.GetFiles(Path.Combine(folder, path), "*", SearchOption.AllDirectories))
				{
					string relative = f.Substring(folder.Length + 1).Replace('\\', '/');
					list.Add(LoadFile(relative.Substring(0, relative.Length - Path.GetExtension(relative).Length)));
				}
			return list.ToArray();
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
				result[i] = (T)all[i];
			return result;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T), true))
				list.Add((T)o);
			return list.ToArray();
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return new List<Object>(Engine.FindAll(type, true)).ToArray();
		}
	}
}
