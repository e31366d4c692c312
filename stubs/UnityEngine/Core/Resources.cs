// Stand-in for Unity (UnityEngine.Resources, TextAsset): assets registered by path (stand-in-only Register), else files under FTK_RESOURCES or <FTK_HOME>/Resources as TextAsset; art named in data as blank sprites, textures, materials and animator controllers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		public TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// Stand-in-only: makes an asset loadable at a Resources path (no extension); a GameObject becomes a prefab (UnityHost.MarkAsAsset).
		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null && !go.m_IsAsset) UnityHost.MarkAsAsset(go);
			if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
			s_Assets[Norm(path)] = asset;
		}
		internal static void ResetState() { s_Assets.Clear(); }

		// Stand-in-only: a sprite, texture, material or animator controller that data names (the art is not here) as a blank one of that name.
		internal static Object Art(string name, Type type)
		{
			if (type == typeof(Material)) { Material m = new Material((Shader)null); m.name = name; return m; }
			if (type == typeof(RuntimeAnimatorController)) { RuntimeAnimatorController c = new RuntimeAnimatorController(); c.name = name; return c; }
			if (type != typeof(Sprite) && !type.IsAssignableFrom(typeof(Texture2D))) return null;
			Texture2D tex = new Texture2D(1, 1);
			tex.name = name;
			if (type != typeof(Sprite)) return tex;
			Sprite sprite = Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.zero);
			sprite.name = name;
			return sprite;
		}
		static string Norm(string path) { return path.Replace('\\', '/').Trim('/'); }

		static IEnumerable<string> Folders()
		{
			string env = Environment.GetEnvironmentVariable("FTK_RESOURCES");
			if (!string.IsNullOrEmpty(env)) yield return env;
			yield return Path.Combine(Application.persistentDataPath, "Resources");
		}
		static TextAsset FromFile(string file)
		{
			TextAsset t = new TextAsset(File.ReadAllBytes(file));
			t.name = Path.GetFileNameWithoutExtension(file);
			return t;
		}
		static string FindFile(string path)
		{
			foreach (string dir in Folders())
			{
				string full = Path.Combine(dir, path);
				string folder = Path.GetDirectoryName(full);
				if (!Directory.Exists(folder)) continue;
				foreach (string f in Directory.GetFiles(folder, Path.GetFileName(full) + ".*")) return f;
				if (File.Exists(full)) return full;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object a;
			if (s_Assets.TryGetValue(Norm(path), out a) && a)
			{
				if (systemTypeInstance.IsInstanceOfType(a)) return a;
				GameObject go = a as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
				return null;
			}
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string file = FindFile(Norm(path));
			return file == null ? null : FromFile(file);
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] a = LoadAll(path, typeof(T));
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)a[i];
			return r;
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string p = Norm(path);
			List<Object> r = new List<Object>();
			foreach (KeyValuePair<string, Object> e in s_Assets)
				if ((p.Length == 0 || e.Key.StartsWith(p + "/", StringComparison.OrdinalIgnoreCase) || string.Equals(e.Key, p, StringComparison.OrdinalIgnoreCase)) && e.Value)
				{
					Object o = Load(e.Key, systemTypeInstance);
					if (o != null) r.Add(o);
				}
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (string dir in Folders())
				{
					string full = Path.Combine(dir, p);
					if (Directory.Exists(full))
						foreach (string f in Directory.GetFiles(full, "*", SearchOption.AllDirectories)) r.Add(FromFile(f));
				}
			return r.ToArray();
		}
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
