// Stand-in for Unity (UnityEngine.Material, Shader, MaterialPropertyBlock): inert, keeps the properties, keywords and queue set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal sealed class PropertyStore
	{
		readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
		public PropertyStore() { }
		public PropertyStore(PropertyStore src) { if (src != null) foreach (KeyValuePair<int, object> p in src.m_Values) m_Values[p.Key] = p.Value; }
		public void Set(int id, object v) { m_Values[id] = v; }
		public T Get<T>(int id, T def) { object v; return m_Values.TryGetValue(id, out v) && v is T ? (T)v : def; }
		public bool Has(int id) { return m_Values.ContainsKey(id); }
		public bool Empty { get { return m_Values.Count == 0; } }
		public void Clear() { m_Values.Clear(); }
		public void CopyTo(PropertyStore dst) { foreach (KeyValuePair<int, object> p in m_Values) dst.m_Values[p.Key] = p.Value; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static PropertyStore s_Globals = new PropertyStore();

		static Shader() { UnityHost.Resetting += () => { s_Shaders.Clear(); s_Globals = new PropertyStore(); }; }
		Shader() { }

		public int renderQueue { get { return 2000; } }

		public static Shader Find(string name)
		{
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static int PropertyToID(string name)
		{
			lock (s_Ids) { int id; if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1; return id; }
		}
		public static void SetGlobalColor(string name, Color value) { s_Globals.Set(PropertyToID(name), value); }
		public static void SetGlobalColor(int nameID, Color value) { s_Globals.Set(nameID, value); }
		public static void SetGlobalFloat(string name, float value) { s_Globals.Set(PropertyToID(name), value); }
		public static void SetGlobalFloat(int nameID, float value) { s_Globals.Set(nameID, value); }
		public static void SetGlobalVector(string name, Vector4 value) { s_Globals.Set(PropertyToID(name), value); }
		public static void SetGlobalTexture(string name, Texture value) { s_Globals.Set(PropertyToID(name), value); }
		public static Color GetGlobalColor(string name) { return s_Globals.Get(PropertyToID(name), new Color(0f, 0f, 0f, 0f)); }
		public static float GetGlobalFloat(string name) { return s_Globals.Get(PropertyToID(name), 0f); }
		public static Vector4 GetGlobalVector(string name) { return s_Globals.Get(PropertyToID(name), Vector4.zero); }
		public static Texture GetGlobalTexture(string name) { return s_Globals.Get<Texture>(PropertyToID(name), null); }
	}

	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		[SerializeField] int m_CustomRenderQueue = -1;
		PropertyStore m_Props = new PropertyStore();
		List<string> m_Keywords = new List<string>();
		object m_Owner;

		public Material(Shader shader) { m_Shader = shader; m_Owner = this; if (shader != null) name = shader.name; }
		public Material(Material source)
		{
			m_Owner = this;
			name = source.name;
			m_Shader = source.m_Shader;
			m_CustomRenderQueue = source.m_CustomRenderQueue;
			m_Props = new PropertyStore(source.m_Props);
			m_Keywords = new List<string>(source.m_Keywords);
		}

		// A shallow clone (Instantiate) shares the stores until it writes.
		void Own() { if (!ReferenceEquals(m_Owner, this)) { m_Props = new PropertyStore(m_Props); m_Keywords = new List<string>(m_Keywords); m_Owner = this; } }
		PropertyStore Props { get { Own(); return m_Props; } }

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public int renderQueue { get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); } set { m_CustomRenderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string name, Color value) { Props.Set(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { Props.Set(nameID, value); }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID) { return m_Props.Get(nameID, Color.white); }
		public void SetFloat(string name, float value) { Props.Set(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { Props.Set(nameID, value); }
		public float GetFloat(string name) { return m_Props.Get(Shader.PropertyToID(name), 0f); }
		public float GetFloat(int nameID) { return m_Props.Get(nameID, 0f); }
		public void SetVector(string name, Vector4 value) { Props.Set(Shader.PropertyToID(name), value); }
		public Vector4 GetVector(string name) { return m_Props.Get(Shader.PropertyToID(name), Vector4.zero); }
		public void SetTexture(string name, Texture value) { Props.Set(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { Props.Set(nameID, value); }
		public Texture GetTexture(string name) { return m_Props.Get<Texture>(Shader.PropertyToID(name), null); }
		public Texture GetTexture(int nameID) { return m_Props.Get<Texture>(nameID, null); }
		public bool HasProperty(string name) { return m_Props.Has(Shader.PropertyToID(name)); }
		public bool HasProperty(int nameID) { return m_Props.Has(nameID); }

		public void EnableKeyword(string keyword) { Own(); if (!m_Keywords.Contains(keyword)) m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { Own(); m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly PropertyStore m_Props = new PropertyStore();

		public bool isEmpty { get { return m_Props.Empty; } }
		public void Clear() { m_Props.Clear(); }
		public void SetColor(string name, Color value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { m_Props.Set(nameID, value); }
		public Color GetColor(string name) { return m_Props.Get(Shader.PropertyToID(name), Color.white); }
		public void SetFloat(string name, float value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { m_Props.Set(nameID, value); }
		public float GetFloat(string name) { return m_Props.Get(Shader.PropertyToID(name), 0f); }
		public void SetVector(string name, Vector4 value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public Vector4 GetVector(string name) { return m_Props.Get(Shader.PropertyToID(name), Vector4.zero); }
		public void SetTexture(string name, Texture value) { m_Props.Set(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { m_Props.Set(nameID, value); }
		public Texture GetTexture(string name) { return m_Props.Get<Texture>(Shader.PropertyToID(name), null); }
	}
}
