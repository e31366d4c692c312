using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace FTKPlayer
{
	// Loads a scene as Unity does: data/scenes/<scene>.json names its objects and their components; every serialized
	// reference left empty gets an object, as the scene file would have it; then the whole scene wakes at once.
	// The tables (TableManager's children) and the Google2u text tables get their rows from data/tables and data/text.
	public static class SceneLoader
	{
		const int MaxDepth = 3;
		static readonly Assembly s_Game = typeof(GameStart).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly HashSet<Type> s_FilledTexts = new HashSet<Type>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static List<Component> s_Made;
		static List<string> s_Leave;
		static List<Type> s_Inactive;
		static JObject s_With;
		static Transform s_Root;
		static List<GameObject> s_Listed;

		public static void Load(string sceneName)
		{
			JObject scene = JObject.Parse(File.ReadAllText(Start.DataFile("scenes/" + sceneName + ".json")));
			LoadTexts();
			GameObject loader = new GameObject(sceneName);
			loader.SetActive(false);
			s_Root = loader.transform;
			s_Made = new List<Component>();
			s_With = scene["with"] as JObject ?? new JObject();
			s_Leave = (scene["leave"] ?? new JArray()).Select(x => (string)x).ToList();
			s_Inactive = (scene["inactive"] ?? new JArray()).Select(x => FindType((string)x)).ToList();
			s_Listed = new List<GameObject>();
			foreach (JObject o in scene["objects"])
			{
				string path = (string)o["name"];
				int slash = path.LastIndexOf('/');
				GameObject go = NewChild(slash < 0 ? s_Root : s_Root.Find(path.Substring(0, slash)), path.Substring(slash + 1));
				s_Listed.Add(go);
				foreach (JToken c in o["components"])
					Add(go, FindType((string)c));
				if (go.GetComponent<GridEditor.TableManager>() != null)
					AddTables(go.GetComponent<GridEditor.TableManager>());
				if (go.GetComponent<GameDefManager>() != null)
					AddGameDefs(go.GetComponent<GameDefManager>());
			}
			List<KeyValuePair<string, JToken>> values = (scene["values"] as JObject ?? new JObject()).Properties().Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value)).ToList();
			values.RemoveAll(v => SetValues(v.Key, (JObject)v.Value, false));
			for (int i = 0; i < s_Made.Count; i++)
				Wire(s_Made[i]);
			foreach (KeyValuePair<string, JToken> v in values)
				SetValues(v.Key, (JObject)v.Value, true);
			loader.SetActive(true);
			foreach (Transform t in loader.transform.Cast<Transform>().ToArray())
				t.SetParent(null, false);
			Object.DestroyImmediate(loader);
			s_Made = null;
		}

		// A type of the game or of the stand-ins by full or short name.
		public static Type FindType(string name)
		{
			Type r;
			if (s_Types.TryGetValue(name, out r)) return r;
			foreach (Assembly a in new[] { s_Game, typeof(GameObject).Assembly })
			{
				r = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name);
				if (r != null) return s_Types[name] = r;
			}
			throw new ArgumentException("no type " + name);
		}

		static GameObject NewChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		static Component Add(GameObject go, Type type)
		{
			for (Type w = type; w != null && w != typeof(MonoBehaviour); w = w.BaseType)
				foreach (JToken with in (s_With[w.Name] ?? new JArray()))
					if (go.GetComponent(FindType((string)with)) == null) Add(go, FindType((string)with));
			Component c = go.GetComponent(type) ?? go.AddComponent(type);
			foreach (Component x in go.GetComponents(typeof(Component)))
				if (!s_Made.Contains(x)) { Defaults(x, 0); s_Made.Add(x); }
			return c;
		}

		// The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] r;
			if (s_Fields.TryGetValue(type, out r)) return r;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && !f.IsDefined(typeof(CompilerGeneratedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						l.Add(f);
			return s_Fields[type] = l.ToArray();
		}

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System")) && !t.IsGenericType;
		}

		// Unity never leaves a serialized string, array, list or serializable class null.
		static void Defaults(object o, int depth)
		{
			if (o == null || depth > 7) return;
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null)
				{
					if (t == typeof(string)) f.SetValue(o, "");
					else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
					else if (IsPlainSerializable(t))
					{
						try { v = Activator.CreateInstance(t, true); }
						catch (MissingMethodException) { v = RuntimeHelpers.GetUninitializedObject(t); }
						f.SetValue(o, v);
						Defaults(v, depth + 1);
					}
				}
				else if (v is IList && !(v is Array && ((Array)v).Rank > 1))
				{
					foreach (object e in (IList)v) if (e != null && IsPlainSerializable(e.GetType())) Defaults(e, depth + 1);
				}
				else if (IsPlainSerializable(t)) Defaults(v, depth + 1);
			}
		}

		static int Depth(Component c)
		{
			int d = 0;
			for (Transform t = c.transform.parent; t != null && t.parent != null; t = t.parent) d++;
			return d;
		}

		// Each serialized reference to a component or GameObject left empty gets one: the object of a singleton type (a static
		// Instance) or a table already made; the one on the scene's objects (data/scenes) named after the field
		// (m_OverworldCamera: OverworldCamera); the component of that type on the same object or above it; the only one on the
		// scene's objects; else, unless the scene leaves that type or field to the game ("leave": made at run time), a fresh child
		// named after the field, inactive for the types the game shows itself ("inactive": screens). An array the game sizes
		// itself (new Slot[9]) gets an object for each entry.
		// A component is added with the ones its type needs beside it ("with": {"FTKSelectable": ["Button"]}). Fields named *Prefab* hold prefabs.
		static void Wire(Component c)
		{
			if (c == null || Depth(c) > MaxDepth) return;
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				Type t = f.FieldType;
				Array a = f.GetValue(c) as Array;
				if (a != null && typeof(Object).IsAssignableFrom(t.GetElementType()))
				{
					for (int i = 0; i < a.Length; i++)
						if ((Object)a.GetValue(i) == null) a.SetValue(Resolve(c, f.Name + i, t.GetElementType()), i);
					continue;
				}
				if (!typeof(Object).IsAssignableFrom(t) || (Object)f.GetValue(c) != null) continue;
				Object v = Resolve(c, f.Name, t);
				if (v != null) f.SetValue(c, v);
			}
		}

		static Object Resolve(Component owner, string field, Type t)
		{
			if (t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t))
			{
				GameObject go = Child(owner, field);
				if (t == typeof(GameObject)) return go;
				return t == typeof(Transform) ? go.transform : Add(go, t);
			}
			if (!typeof(Component).IsAssignableFrom(t)) return null;
			if (IsSingleton(t) || typeof(GEDataArrayBase).IsAssignableFrom(t))
			{
				Component found = s_Made.FirstOrDefault(m => t.IsInstanceOfType(m));
				if (found != null) return found;
			}
			string name = field.StartsWith("m_") ? field.Substring(2) : field;
			List<Component> listed = s_Made.Where(m => t.IsInstanceOfType(m) && m != owner && s_Listed.Contains(m.gameObject)).ToList();
			Component named = listed.FirstOrDefault(m => m.gameObject.name == name);
			if (named != null) return named;
			foreach (Component up in owner.GetComponentsInParent(t, true))
				if (up != owner) return up;
			if (Leaves(owner.GetType(), field, t)) return null;
			if (listed.Count == 1) return listed[0];
			if (t.IsAbstract) return null;
			GameObject child = Child(owner, field);
			if (s_Inactive.Any(x => x.IsAssignableFrom(t))) child.SetActive(false);
			return Add(child, t);
		}

		// "leave": a type (and its subclasses) or a Type.field the game fills at run time.
		static bool Leaves(Type owner, string field, Type t)
		{
			foreach (string l in s_Leave)
			{
				int dot = l.LastIndexOf('.');
				if (dot < 0 ? FindType(l).IsAssignableFrom(t) : l.Substring(dot + 1) == field && FindType(l.Substring(0, dot)).IsAssignableFrom(owner)) return true;
			}
			return false;
		}

		static GameObject Child(Component owner, string field)
		{
			GameObject go = NewChild(owner.transform, field);
			if (owner.transform is RectTransform) go.AddComponent<RectTransform>();
			if (field.Contains("Prefab"))
				UnityHost.MarkAsAsset(go);
			return go;
		}

		static bool IsSingleton(Type t)
		{
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
			{
				PropertyInfo p = b.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (p != null && p.PropertyType.IsAssignableFrom(t)) return true;
			}
			return false;
		}

		// "path": {"Component": {serialized fields as JSON; a reference as the path of its object; FullInspector's fields as the JSON
		// it keeps them in}, "active": false}. Applied before the references are filled where the object is listed, after for the
		// objects the filling makes.
		static bool SetValues(string path, JObject v, bool late)
		{
			Transform t = s_Root.Find(path);
			if (t == null && late) Debug.LogError("scene: no object " + path);
			if (t == null) return false;
			foreach (KeyValuePair<string, JToken> p in v)
			{
				if (p.Key == "active") { t.gameObject.SetActive((bool)p.Value); continue; }
				Type type = FindType(p.Key);
				Component c = t.GetComponent(type) ?? Add(t.gameObject, type);
				JObject plain = new JObject();
				JArray keys = new JArray(), states = new JArray();
				foreach (JProperty f in ((JObject)p.Value).Properties())
				{
					FieldInfo fi = Fields(type).FirstOrDefault(x => x.Name == f.Name);
					if (fi != null && c is FullInspector.BaseBehavior && !UnitySerializable(fi.FieldType)) { keys.Add(f.Name); states.Add(f.Value.ToString()); continue; }
					if (fi == null || !typeof(Object).IsAssignableFrom(fi.FieldType) || f.Value.Type != JTokenType.String) { plain.Add(f.Name, f.Value); continue; }
					Transform r = s_Root.Find((string)f.Value);
					if (r == null) { Debug.LogError("scene: no object " + f.Value); continue; }
					fi.SetValue(c, fi.FieldType == typeof(GameObject) ? r.gameObject : fi.FieldType == typeof(Transform) ? r : (object)r.GetComponent(fi.FieldType));
				}
				if (keys.Count > 0) { plain["_serializedStateKeys"] = keys; plain["_serializedStateValues"] = states; }
				JsonUtility.FromJsonOverwrite(plain.ToString(), c);
			}
			return true;
		}

		// What Unity's serializer keeps; FullInspector keeps the rest (dictionaries, interfaces...) as its own serialized state.
		static bool UnitySerializable(Type t)
		{
			if (t.IsArray) t = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (!t.IsGenericType && !t.IsInterface && !t.IsAbstract
				&& (t.Namespace == null || !t.Namespace.StartsWith("System")) && ((t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && t.Namespace == "UnityEngine")));
		}

		// One child per table component, its serialized fields from data/tables/<Class>.json; the tables index themselves in Awake.
		// The dictionaries (FTKDictionary) are prefabs the TableManager instantiates.
		static void AddTables(GridEditor.TableManager tm)
		{
			foreach (Type t in s_Game.GetTypes().Where(x => !x.IsAbstract && !x.IsGenericTypeDefinition).OrderBy(x => x.Name))
			{
				if (typeof(GEDataArrayBase).IsAssignableFrom(t))
					ReadTable(Add(NewChild(tm.transform, t.Name), t));
				else if (typeof(FTKDictionary).IsAssignableFrom(t))
				{
					GameObject go = NewChild(null, t.Name);
					go.SetActive(false);
					Component c = Add(go, t);
					ReadTable(c);
					UnityHost.MarkAsAsset(go);
					go.SetActive(true);
					tm.m_DictionaryPrefabs.Add((FTKDictionary)c);
				}
			}
		}

		static void ReadTable(Component c)
		{
			string file = Start.DataFile("tables/" + c.GetType().Name + ".json", false);
			if (file == null) return;
			JsonUtility.FromJsonOverwrite(File.ReadAllText(file), c);
			Defaults(c, 0);
		}

		// The adventures are prefabs of GameDefManager, in the game's .ftk form (data/gamedefs/*.ftk), loaded as the game loads a mod.
		static void AddGameDefs(GameDefManager gdm)
		{
			string dir = Path.Combine(Start.DataFolder, "gamedefs");
			if (!Directory.Exists(dir)) return;
			foreach (string f in Directory.GetFiles(dir, "*.ftk").OrderBy(x => x))
			{
				GameObject go = JsonUtility.FromJson<GameDefinition.GameDefinitionSerialize>(File.ReadAllText(f)).LoadGameDefinition();
				UnityHost.MarkAsAsset(go);
				gdm.m_GameDefPrefabs.Add(go.GetComponent<GameDefinition>());
			}
		}

		// Google2u text tables: Rows indexed by (int)rowIds, a row at each id given in data/text/<Table>.json, null elsewhere.
		// Tables whose rows the game fills in code keep them.
		static void LoadTexts()
		{
			foreach (Type t in s_Game.GetTypes().Where(x => x.Namespace == "Google2u" && x.GetNestedType("rowIds") != null))
			{
				PropertyInfo inst = t.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public);
				FieldInfo rows = t.GetField("Rows");
				if (inst == null || rows == null) continue;
				object table = inst.GetValue(null);
				IList list = (IList)rows.GetValue(table);
				if (list != null && list.Count > 0 && !s_FilledTexts.Contains(t)) continue;
				s_FilledTexts.Add(t);
				Type rowType = rows.FieldType.GetGenericArguments()[0];
				Type ids = t.GetNestedType("rowIds");
				int n = Enum.GetValues(ids).Cast<object>().Select(x => Convert.ToInt32(x)).DefaultIfEmpty(-1).Max() + 1;
				list = (IList)Activator.CreateInstance(rows.FieldType);
				for (int i = 0; i < n; i++) list.Add(null);
				string file = Start.DataFile("text/" + t.Name + ".json", false);
				if (file != null)
				{
					ConstructorInfo ctor = rowType.GetConstructors().OrderByDescending(x => x.GetParameters().Length).First();
					foreach (KeyValuePair<string, JToken> r in JObject.Parse(File.ReadAllText(file)))
					{
						object id;
						if (!Enum.TryParse(ids, r.Key, out id)) { Debug.LogWarning("text: no row " + t.Name + "." + r.Key); continue; }
						object[] args = ctor.GetParameters().Select(p =>
						{
							string lang = p.Name.TrimStart('_');
							JToken s = r.Value[lang];
							return (object)(Lang(lang) ? (s == null ? "" : (string)s) : r.Key);
						}).ToArray();
						list[Convert.ToInt32(id)] = ctor.Invoke(args);
					}
				}
				rows.SetValue(table, list);
			}
		}

		static bool Lang(string code)
		{
			return Enum.IsDefined(typeof(FTKHub.LanguageCode), "_" + code);
		}
	}
}
