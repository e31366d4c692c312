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
		static HashSet<Component> s_MadeSet;
		static HashSet<GameObject> s_Listed;
		static List<Component> s_ListedMade;
		static HashSet<GameObject> s_Prefabs;
		static readonly Dictionary<Type, bool> s_Singletons = new Dictionary<Type, bool>();
		static List<Component> s_Tables;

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
			s_MadeSet = new HashSet<Component>();
			s_Listed = new HashSet<GameObject>();
			s_ListedMade = new List<Component>();
			s_Prefabs = new HashSet<GameObject>();
			s_Tables = new List<Component>();
			JObject sceneValues = scene["values"] as JObject ?? new JObject();
			foreach (JObject o in Like((JArray)scene["objects"], sceneValues))
			{
				string path = (string)o["name"];
				int slash = path.LastIndexOf('/');
				GameObject go = NewChild(slash < 0 ? s_Root : s_Root.Find(path.Substring(0, slash)), path.Substring(slash + 1));
				s_Listed.Add(go);
				if (o["position"] != null)
					go.transform.localPosition = new Vector3((float)o["position"][0], (float)o["position"][1], (float)o["position"][2]);
				Dictionary<Type, int> listed = new Dictionary<Type, int>();
				foreach (JToken c in o["components"])
				{
					Type type = FindType((string)c);
					int n;
					listed.TryGetValue(type, out n);
					listed[type] = ++n;
					Add(go, type, go.GetComponent(type) != null && go.GetComponents(type).Length < n);
				}
				if (go.GetComponent<GridEditor.TableManager>() != null)
					AddTables(go.GetComponent<GridEditor.TableManager>());
				if (go.GetComponent<GameDefManager>() != null)
					AddGameDefs(go.GetComponent<GameDefManager>());
			}
			foreach (JToken x in scene["prefabs"] ?? new JArray())
				s_Prefabs.Add(s_Root.Find((string)x).gameObject);
			List<KeyValuePair<string, JToken>> values = sceneValues.Properties().Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value)).ToList();
			values.RemoveAll(v => SetValues(v.Key, (JObject)v.Value, false));
			for (int i = 0; i < s_Made.Count; i++)
				Wire(s_Made[i]);
			foreach (KeyValuePair<string, JToken> v in values)
				SetValues(v.Key, (JObject)v.Value, true);
			foreach (GameObject prefab in s_Prefabs)
				Resources.Register(prefab.name, prefab);
			foreach (Component table in s_Tables)
				ReadTable(table);
			loader.SetActive(true);
			foreach (Transform t in loader.transform.Cast<Transform>().ToArray())
				t.SetParent(null, false);
			Object.DestroyImmediate(loader);
			s_Made = null;
		}

		// "like": a copy of another listed object, its children and their values, under this entry's name (with its own values added).
		static List<JObject> Like(JArray objects, JObject values)
		{
			List<JObject> all = objects.Cast<JObject>().ToList(), r = new List<JObject>();
			foreach (JObject o in all)
			{
				string like = (string)o["like"], name = (string)o["name"];
				if (like == null) { r.Add(o); continue; }
				foreach (JObject src in all.Where(x => Under((string)x["name"], like)))
				{
					JObject copy = (JObject)src.DeepClone();
					copy["name"] = name + ((string)src["name"]).Substring(like.Length);
					if ((string)src["name"] == like && o["position"] != null) copy["position"] = o["position"];
					r.Add(copy);
				}
				foreach (JProperty v in values.Properties().Where(p => Under(p.Name, like)).ToList())
				{
					string to = name + v.Name.Substring(like.Length);
					JObject merged = (JObject)v.Value.DeepClone();
					if (values[to] != null) merged.Merge(values[to]);
					values[to] = merged;
				}
			}
			return r;
		}

		static bool Under(string path, string root)
		{
			return path == root || path.StartsWith(root + "/");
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

		static Component Add(GameObject go, Type type, bool another = false)
		{
			for (Type w = type; w != null && w != typeof(MonoBehaviour); w = w.BaseType)
				foreach (JToken with in (s_With[w.Name] ?? new JArray()))
					if (go.GetComponent(FindType((string)with)) == null && !(typeof(Selectable).IsAssignableFrom(FindType((string)with)) && go.GetComponent<Selectable>() != null)) Add(go, FindType((string)with));
			Component c = (another ? null : go.GetComponent(type)) ?? go.AddComponent(type);
			foreach (Component x in go.GetComponents(typeof(Component)))
				if (s_MadeSet.Add(x))
				{
					Defaults(x, 0);
					s_Made.Add(x);
					if (s_Listed.Contains(go)) s_ListedMade.Add(x);
				}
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

		// Each serialized reference to a component or GameObject left empty (on the listed objects, and on the made ones to a depth) gets one: the object of a singleton type (a static
		// Instance) or a table already made; the one on the scene's objects (data/scenes) named after the field, at the top or under the
		// owner (m_OverworldCamera: OverworldCamera); the component of that type on the same object or above it; the only one on the
		// scene's objects; else, unless the scene leaves that type or field to the game ("leave": made at run time), a fresh child
		// named after the field, inactive for the types the game shows itself ("inactive": screens). An array the game sizes
		// itself (new Slot[9]) gets an object for each entry.
		// A component is added with the ones its type needs beside it ("with": {"FTKSelectable": ["Button"]}; a Selectable only where the object has none: an FTKSelectable on a Slider, Toggle or Dropdown). Fields named *Prefab* hold prefabs, as do the objects "prefabs" lists.
		static void Wire(Component c)
		{
			if (c == null || (Depth(c) > MaxDepth && !s_Listed.Contains(c.gameObject))) return;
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
				if (Leaves(owner.GetType(), field, t)) return null;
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
			GameObject prefab = PrefabOf(owner.gameObject);
			List<Component> listed = s_ListedMade.Where(m => t.IsInstanceOfType(m) && m != owner && PrefabOf(m.gameObject) == prefab).ToList();
			Component named = listed.FirstOrDefault(m => m.gameObject.name == name && (m.transform.parent == s_Root || m.transform.IsChildOf(owner.transform)));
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

		static GameObject PrefabOf(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (s_Prefabs.Contains(t.gameObject)) return t.gameObject;
			return null;
		}

		static bool IsSingleton(Type t)
		{
			bool r;
			if (!s_Singletons.TryGetValue(t, out r)) s_Singletons[t] = r = IsSingletonType(t);
			return r;
		}

		static bool IsSingletonType(Type t)
		{
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
			{
				PropertyInfo p = b.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (p != null && p.PropertyType.IsAssignableFrom(t)) return true;
			}
			return false;
		}

		// "path": {"Component": {serialized fields as JSON; a reference as the path of its object, an asset as its name; FullInspector's fields as the JSON
		// it keeps them in}, "active": false, "layer": "Name"}; "Component#2": the second of that type. Applied before the references are filled where the
		// object is listed, after for the objects the filling makes.
		static bool SetValues(string path, JObject v, bool late)
		{
			Transform t = s_Root.Find(path);
			if (t == null && late) Debug.LogError("scene: no object " + path);
			if (t == null) return false;
			foreach (KeyValuePair<string, JToken> p in v)
			{
				if (p.Key == "active") { t.gameObject.SetActive((bool)p.Value); continue; }
				if (p.Key == "layer") { t.gameObject.layer = LayerMask.NameToLayer((string)p.Value); continue; }
				int hash = p.Key.IndexOf('#');
				Type type = FindType(hash < 0 ? p.Key : p.Key.Substring(0, hash));
				Component[] cs = t.GetComponents(type);
				int nth = hash < 0 ? 1 : int.Parse(p.Key.Substring(hash + 1));
				Component c = cs.Length >= nth ? cs[nth - 1] : Add(t.gameObject, type);
				JObject plain = new JObject();
				JArray keys = new JArray(), states = new JArray();
				foreach (JProperty f in ((JObject)p.Value).Properties())
				{
					FieldInfo fi = Fields(type).FirstOrDefault(x => x.Name == f.Name);
					if (fi != null && typeof(UnityEventBase).IsAssignableFrom(fi.FieldType)) { Listen((UnityEventBase)fi.GetValue(c), f.Value); continue; }
					if (fi != null && c is FullInspector.BaseBehavior && RefDictionary(c, fi, f.Value)) continue;
					if (fi != null && c is FullInspector.BaseBehavior && !UnitySerializable(fi.FieldType)) { keys.Add(f.Name); states.Add(f.Value.ToString()); continue; }
					// The game's network scripts (Photon.MonoBehaviour) keep theirs through FullInspector as well.
					if (fi != null && c is Photon.MonoBehaviour && !UnitySerializable(fi.FieldType)) { fi.SetValue(c, FullInspector.SerializationHelpers.DeserializeFromContent<FullInspector.FullSerializerSerializer>(fi.FieldType, f.Value.ToString())); continue; }
					if (fi == null || !(fi.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(fi.FieldType)) || f.Value.Type != JTokenType.String) { plain.Add(f.Name, f.Value); continue; }
					Transform r = s_Root.Find((string)f.Value);
					if (r == null) { Debug.LogError("scene: no object " + f.Value); continue; }
					fi.SetValue(c, fi.FieldType == typeof(GameObject) ? r.gameObject : fi.FieldType == typeof(Transform) ? r : (object)r.GetComponent(fi.FieldType));
				}
				if (keys.Count > 0) { plain["_serializedStateKeys"] = keys; plain["_serializedStateValues"] = states; }
				JsonUtility.FromJsonOverwrite(plain.ToString(), c);
				NestedRefs(c, plain, true);
			}
			return true;
		}

		// References inside the lists, arrays and serializable classes a component holds, given as object paths too (PATH#Type: that
		// component of the object); a text asset as a data file.
		static void NestedRefs(object o, JToken json, bool top)
		{
			IList list = o as IList;
			if (list != null && json is JArray)
			{
				Type e = o.GetType().IsArray ? o.GetType().GetElementType() : o.GetType().GetGenericArguments()[0];
				for (int i = 0; i < list.Count && i < json.Count(); i++)
					if (json[i].Type == JTokenType.String && IsRef(e)) list[i] = Ref((string)json[i], e);
					else if (list[i] != null && !(list[i] is Object)) NestedRefs(list[i], json[i], false);
				return;
			}
			if (!(json is JObject)) return;
			foreach (JProperty p in ((JObject)json).Properties())
			{
				FieldInfo fi = Fields(o.GetType()).FirstOrDefault(x => x.Name == p.Name);
				if (fi == null) continue;
				if (!top && p.Value.Type == JTokenType.String && IsRef(fi.FieldType)) fi.SetValue(o, Ref((string)p.Value, fi.FieldType));
				else if (p.Value.Type == JTokenType.String && fi.FieldType == typeof(TextAsset)) fi.SetValue(o, new TextAsset(File.ReadAllText(Start.DataFile((string)p.Value))));
				else if (!typeof(Object).IsAssignableFrom(fi.FieldType) && fi.GetValue(o) != null) NestedRefs(fi.GetValue(o), p.Value, false);
			}
		}

		// A FullInspector dictionary of scene objects: {"key": "PATH", ...}.
		static bool RefDictionary(Component c, FieldInfo fi, JToken v)
		{
			Type t = fi.FieldType;
			if (!(v is JObject) || !t.IsGenericType || t.GetGenericTypeDefinition() != typeof(Dictionary<,>) || !IsRef(t.GetGenericArguments()[1])) return false;
			Type k = t.GetGenericArguments()[0];
			IDictionary d = (IDictionary)Activator.CreateInstance(t);
			foreach (JProperty p in ((JObject)v).Properties())
				d[Key(k, p.Name)] = Ref((string)p.Value, t.GetGenericArguments()[1]);
			fi.SetValue(c, d);
			return true;
		}

		// A key by its name: an enum's value, a number or string, or a class made from one (ProficiencyID from its FTK_proficiencyTable.ID).
		static object Key(Type k, string name)
		{
			if (k.IsEnum) return Enum.Parse(k, name);
			if (typeof(IConvertible).IsAssignableFrom(k)) return System.Convert.ChangeType(name, k, CultureInfo.InvariantCulture);
			ConstructorInfo ctor = k.GetConstructors().First(x => x.GetParameters().Length == 1);
			return ctor.Invoke(new[] { Key(ctor.GetParameters()[0].ParameterType, name) });
		}

		static bool IsRef(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		static object Ref(string path, Type t)
		{
			int hash = path.IndexOf('#');
			if (hash >= 0) { t = FindType(path.Substring(hash + 1)); path = path.Substring(0, hash); }
			Transform r = s_Root.Find(path);
			if (r == null) { Debug.LogError("scene: no object " + path); return null; }
			return t == typeof(GameObject) ? r.gameObject : t == typeof(Transform) ? r : (object)r.GetComponent(t);
		}

		// A UnityEvent's persistent listeners: "PATH Type.Method [ARG]" (or a list of them): the method of the Type component on
		// PATH, called with the event's arguments, or with ARG: the object at that path (as the method's parameter type), or the
		// value itself for a string, bool or number parameter.
		static void Listen(UnityEventBase e, JToken v)
		{
			foreach (string call in v.Type == JTokenType.Array ? v.Select(x => (string)x) : new[] { (string)v })
			{
				string[] w = call.Split(' ');
				int dot = w[1].LastIndexOf('.');
				Type type = FindType(w[1].Substring(0, dot));
				Type p = w.Length > 2 ? type.GetMethods().First(m => m.Name == w[1].Substring(dot + 1) && m.GetParameters().Length == 1).GetParameters()[0].ParameterType : null;
				string text = p == typeof(string) || (p != null && p.IsPrimitive) ? w[2] : null;
				Transform t = s_Root.Find(w[0]), a = w.Length > 2 && text == null ? s_Root.Find(w[2]) : null;
				if (t == null || (w.Length > 2 && text == null && a == null)) { Debug.LogError("scene: no object in " + call); continue; }
				Object arg = null;
				if (a != null)
					arg = p == typeof(GameObject) ? a.gameObject : (Object)a.GetComponent(p);
				e.AddPersistentListener(t.GetComponent(type), w[1].Substring(dot + 1), arg, text);
			}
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
					s_Tables.Add(Add(NewChild(tm.transform, t.Name), t));
				else if (typeof(FTKDictionary).IsAssignableFrom(t))
				{
					GameObject go = NewChild(null, t.Name);
					go.SetActive(false);
					Component c = Add(go, t);
					s_Tables.Add(c);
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
