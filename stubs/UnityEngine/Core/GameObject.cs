// Stand-in for Unity (UnityEngine.GameObject): holds components (Transform first), active state, tag, layer; searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_Building;
		internal string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			m_Building = true;
			Transform t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			UnityHost.AddRoot(t);
			m_Building = false;
			foreach (Type c in components) AddComponent(c);
		}
		internal GameObject(string name, bool building)
		{
			m_Name = name;
			m_Building = building;
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_IsAsset || t.m_GameObject.m_Building) return false;
				return true;
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			UnityHost.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return UnityHost.AddComponent(this, componentType); }

		static bool Matches(Component c, Type type) { return c != null && !c.m_Destroyed && type.IsInstanceOfType(c); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (Matches(c, type)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in m_Components) if (Matches(c, type)) r.Add(c);
			return r.ToArray();
		}
		public T[] GetComponents<T>() { List<T> r = new List<T>(); GetComponents(r); return r.ToArray(); }
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in m_Components) if (Matches(c, typeof(T))) results.Add((T)(object)c);
		}

		// A prefab asset is searched as the active hierarchy it holds.
		bool ActiveForSearch()
		{
			if (m_Destroyed) return false;
			for (Transform t = transform; t != null; t = t.m_Parent)
				if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Building) return false;
			return true;
		}

		void Collect(Type type, bool includeInactive, bool first, List<Component> r)
		{
			if (!includeInactive && !ActiveForSearch()) return;
			foreach (Component c in m_Components)
				if (Matches(c, type)) { r.Add(c); if (first) return; }
			foreach (Transform ch in transform.m_Children.ToArray())
			{
				if (first && r.Count > 0) return;
				ch.m_GameObject.Collect(type, includeInactive, first, r);
			}
		}
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(type, includeInactive, true, r);
			return r.Count > 0 ? r[0] : null;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(type, includeInactive, false, r);
			return r.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> r = new List<T>(); GetComponentsInChildren(includeInactive, r); return r.ToArray(); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) results.Add((T)(object)c);
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
				foreach (Component c in t.m_GameObject.m_Components) if (Matches(c, type)) r.Add(c);
			}
			return r.ToArray();
		}
		public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
		public Component GetComponentInParent(Type type, bool includeInactive) { Component[] a = GetComponentsInParent(type, includeInactive); return a.Length > 0 ? a[0] : null; }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T), false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { List<T> r = new List<T>(); GetComponentsInParent(includeInactive, r); return r.ToArray(); }
		public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (Component c in GetComponentsInParent(typeof(T), includeInactive)) results.Add((T)(object)c);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { UnityHost.SendMessage(this, methodName, value, options, 0); }
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { UnityHost.SendMessage(this, methodName, value, options, 1); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { UnityHost.SendMessage(this, methodName, parameter, options, 2); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool rootOnly = name.StartsWith("/");
				string path = name.TrimStart('/');
				int i = path.IndexOf('/');
				foreach (GameObject g in UnityHost.SceneObjects(false))
				{
					if (g.m_Name != path.Substring(0, i) || (rootOnly && g.transform.m_Parent != null)) continue;
					Transform t = g.transform.Find(path.Substring(i + 1));
					if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
				}
				return null;
			}
			foreach (GameObject g in UnityHost.SceneObjects(false)) if (g.m_Name == name) return g;
			return null;
		}
	}

}
