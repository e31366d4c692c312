// Stand-in for Unity (Object.Instantiate): clones serialized fields (public or [SerializeField]) Unity-style, remapping references inside the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
		{
			if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if (srcGo == null) return CloneAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Build(srcGo, map);
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform))
				{
					if (p.Key is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)p.Key).OnBeforeSerialize();
					CopyFields(p.Key, p.Value, map);
					if (p.Value is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)p.Value).OnAfterDeserialize();
				}
				else if (p.Key is Transform) CopyFields(p.Key, p.Value, map, typeof(Transform));
			root.m_Name = srcGo.m_Name + "(Clone)";

			Transform src = srcGo.transform, t = root.transform;
			Vector3 wpos = src.position; Quaternion wrot = src.rotation; Vector3 wscale = src.lossyScale;
			t.m_LocalPosition = wpos; t.m_LocalRotation = wrot; t.m_LocalScale = wscale;
			if (parent != null && !IsAsset(parent))
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
				else if (worldSpace) { t.position = wpos; t.rotation = wrot; }
				else { t.m_LocalPosition = src.m_LocalPosition; t.m_LocalRotation = src.m_LocalRotation; t.m_LocalScale = src.m_LocalScale; }
			}
			else
			{
				UnityHost.AddRoot(t);
				if (pos.HasValue) { t.m_LocalPosition = pos.Value; t.m_LocalRotation = rot.Value; }
			}
			foreach (Object o in map.Values) { GameObject g = o as GameObject; if (g != null) g.m_Building = false; }
			if (root.activeInHierarchy) UnityHost.Activate(root);
			return map[original];
		}
		static bool IsAsset(Transform t) { return t.root.m_GameObject.m_IsAsset; }

		static GameObject Build(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.m_Name, true);
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.m_Tag = src.m_Tag;
			g.layer = src.layer;
			g.hideFlags = src.hideFlags;
			map[src] = g;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = g;
				g.m_Components.Add(n);
				map[c] = n;
			}
			Transform t = g.transform, st = src.transform;
			t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
			foreach (Transform ch in st.m_Children)
			{
				if (ch.m_GameObject.m_Destroyed) continue;
				GameObject cg = Build(ch.m_GameObject, map);
				cg.transform.m_Parent = t;
				t.m_Children.Add(cg.transform);
			}
			return g;
		}

		static Object CloneAsset(Object original)
		{
			Object n;
			if (original is ScriptableObject)
			{
				n = (Object)Activator.CreateInstance(original.GetType(), true);
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { { original, n } };
				CopyFields(original, n, map);
				n.m_Name = original.m_Name + "(Clone)";
				UnityHost.RegisterScriptableObject((ScriptableObject)n);
				return n;
			}
			ConstructorInfo copy = original.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { original.GetType() }, null);
			if (copy != null) n = (Object)copy.Invoke(new object[] { original });
			else
			{
				n = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				foreach (FieldInfo f in AllFields(original.GetType())) f.SetValue(n, f.GetValue(original));
				n.NewIdentity();
			}
			n.m_Name = original.m_Name + "(Clone)";
			return n;
		}
		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
		}

		// The fields Unity serializes: public or [SerializeField], not static/readonly/const/[NonSerialized], of a serializable type.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] r;
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out r)) return r;
				List<FieldInfo> l = new List<FieldInfo>();
				List<Type> chain = new List<Type>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
				foreach (Type t in chain)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (!IsSerializable(f.FieldType)) continue;
						l.Add(f);
					}
				s_Fields[type] = r = l.ToArray();
			}
			return r;
		}
		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsPointer || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return t == typeof(decimal);
			bool ser = (t.Attributes & TypeAttributes.Serializable) != 0;
			return t.IsValueType ? ser || t.Namespace == "UnityEngine" : ser;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type stopAt = null)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				if (stopAt != null && f.DeclaringType.IsAssignableFrom(stopAt)) continue;
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			}
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object uo = v as Object;
			if (uo != null) { Object n; return map.TryGetValue(uo, out n) ? n : v; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (depth > 10) return null;
			if (t.IsArray)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return b;
			}
			if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)v, b = (IList)Activator.CreateInstance(t);
				foreach (object e in a) b.Add(CopyValue(e, map, depth + 1));
				return b;
			}
			object n2;
			try { n2 = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { n2 = RuntimeHelpers.GetUninitializedObject(t); }
			foreach (FieldInfo f in SerializedFields(t)) f.SetValue(n2, CopyValue(f.GetValue(v), map, depth + 1));
			return n2;
		}
	}
}
