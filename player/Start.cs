using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using HutongGames.PlayMaker;
using Object = UnityEngine.Object;

namespace FTKPlayer
{
	// The start: boots the game's first scene and drives it as a person and the FSM graphs would (calls, clicks, settings).
	public static class Start
	{
		public const string MainScene = "FTK_main";
		public const string Usage = "commands: frames N | call [PATH:]Type.Method args... | click PATH | point [PATH] | set PATH value | set [PATH:]Type.field value | fsm PATH [STATE | NAME = value...] | show [PATH] | errors | quit";

		// One typed command line, as the start reads them from standard input; returns what it prints.
		public static string Run(string line)
		{
			string[] w = Words(line);
			if (w.Length == 0 || w[0].StartsWith("#"))
				return "";
			// the rest of the line (a path may hold spaces), or its one word unquoted
			string rest = w.Length == 2 ? w[1] : line.Trim().Substring(w[0].Length).Trim();
			switch (w[0])
			{
				case "frames":
					Frames(w.Length > 1 ? int.Parse(w[1]) : 1);
					return "";
				case "call":
					object r = Call(w[1], w.Skip(2).ToArray());
					return r == null ? "" : Text(r) + "\n";
				case "click":
					Click(rest);
					return "";
				case "point":
					Point(w.Length > 1 ? rest : null);
					return "";
				case "set":
					if (w.Length > 2 && Member(w[1], false) != null)
					{
						SetMember(w[1], string.Join(" ", w.Skip(2)));
						return "";
					}
					// the path may hold spaces (object names do): the first prefix that names an object; a path alone, an empty value
					int sp = Exists(rest) ? -1 : rest.IndexOf(' ');
					while (sp > 0 && rest.IndexOf(' ', sp + 1) > 0 && !Exists(rest.Substring(0, sp))) sp = rest.IndexOf(' ', sp + 1);
					Set(sp < 0 ? rest : rest.Substring(0, sp), sp < 0 ? "" : rest.Substring(sp + 1));
					return "";
				case "fsm":
					// the state (or value) that the FSM's next action, a call, finds: no frame runs
					if (w.Length == 3) FsmOf(w[1]).ActiveStateName = w[2];
					else if (w.Length > 3 && w[3] == "=") SetFsmValue(w[1], w[2], w.Skip(4).ToArray());
					else if (w.Length != 2) throw new ArgumentException("fsm PATH [STATE | NAME = value...]");
					return ShowFsm(w[1]);
				case "show":
					return Show(w.Length > 1 ? rest : null);
				case "errors":
					return string.Concat(Errors.Select(e => e + "\n"));
				case "quit":
					UnityHost.Quit();
					return "";
				default:
					throw new ArgumentException("unknown command: " + w[0] + ". " + Usage);
			}
		}

		// data/ beside the source tree, or FTK_DATA.
		public static string DataFolder
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("FTK_DATA");
				if (!string.IsNullOrEmpty(env)) return env;
				foreach (string from in new[] { AppContext.BaseDirectory, SourceFile() })
					for (DirectoryInfo d = from == null ? null : new DirectoryInfo(from); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "data", "scenes"))) return Path.Combine(d.FullName, "data");
				throw new DirectoryNotFoundException("data/ not found: set FTK_DATA");
			}
		}

		static string SourceFile([CallerFilePath] string file = null) { return file; }

		public static string DataFile(string relative, bool required = true)
		{
			string f = Path.Combine(DataFolder, relative);
			if (File.Exists(f)) return f;
			if (required) throw new FileNotFoundException(f);
			return null;
		}

		// A fresh world: the first scene built and run until the main menu is up.
		public static void Boot()
		{
			UnityHost.Reset();
			// As in a fresh process, the game's statistics databases (DML) are opened anew under FTK_HOME.
			VELRALIA.DML.CloseAllConnections();
			VELRALIA.DML.DBPathUser = Path.Combine(Application.persistentDataPath, "save") + Path.DirectorySeparatorChar;
			VELRALIA.DML.DBPathSystem = Application.streamingAssetsPath + "//db//";
			JObject project = JObject.Parse(File.ReadAllText(DataFile("project.json")));
			QualitySettings.names = project["qualityLevels"].Select(x => (string)x).ToArray();
			CopyFolder(Path.Combine(DataFolder, "StreamingAssets"), Application.streamingAssetsPath);
			// The game's folder for mods, where an adventure made in FTK Maker is put to be played.
			Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, "mods"));
			// Steam's client files for the game: its stats schema.
			CopyFolder(Path.Combine(DataFolder, "steam"), Path.Combine(Application.persistentDataPath, "steam"));
			// The game's web service cannot be had: as the host, the start runs the local stand-in and points the game's client at it.
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(DaltaRiaApi.WEB_API_SETTING)))
				Environment.SetEnvironmentVariable(DaltaRiaApi.WEB_API_SETTING, DaltaRiaService.Start());
			UnityHost.SceneBuilder = SceneLoader.Load;
			SceneLoader.Load(MainScene);
			VELRALIA.MigrationAssistant.WriteMasterDatabases();
			UnityHost.RunFrame(StatsAchievements.StatsAchievements.Initialize);
			for (int i = 0; i < 100 && !MainMenuUp(); i++)
			{
				Frames(1);
				// The first start shows "Prepare to die" until a key is pressed; its button calls OnPrepareToDie.
				if (uiScreen.gCurrent != null && uiScreen.gCurrent == uiStartGame.Instance.m_PrepareToDie)
					Call("uiStartGame.OnPrepareToDie");
				// uiStartGame's FSM graph (not here) shows the start page on NewGameLoadScene, as a person does with a call.
				else if (uiStartGame.Instance.m_FSM.Fsm.SentEvents.Any(e => e.EventName == "NewGameLoadScene"))
					Call("uiStartGame.ShowStartPage");
			}
		}

		public static bool MainMenuUp()
		{
			return uiStartGame.Instance != null && uiScreen.gCurrent == uiStartGame.Instance.m_MainScreen;
		}

		static void CopyFolder(string from, string to)
		{
			if (!Directory.Exists(from)) return;
			foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				string dst = Path.Combine(to, Path.GetRelativePath(from, f));
				Directory.CreateDirectory(Path.GetDirectoryName(dst));
				File.Copy(f, dst, true);
			}
		}

		public static void Frames(int n)
		{
			UnityHost.RunFrames(n);
		}

		public static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		static IEnumerable<GameObject> All()
		{
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
				foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
					yield return t.gameObject;
		}

		// An object by hierarchy path (a/b/c) or by its name when that is unique (active ones first); PATH#N: the Nth of several.
		public static GameObject Find(string path)
		{
			int hash = path.LastIndexOf('#'), nth;
			if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out nth)) nth = 0;
			else path = path.Substring(0, hash);
			List<GameObject> hits = Hits(path);
			if (nth == 0 ? hits.Count == 1 : nth <= hits.Count) return hits[Math.Max(nth, 1) - 1];
			throw new ArgumentException(hits.Count == 0 ? "no object " + path : hits.Count + " objects named " + path + ": give more of the path, or #N");
		}

		static List<GameObject> Hits(string path)
		{
			List<GameObject> hits = All().Where(g => path.Contains("/") ? (PathOf(g.transform) == path || PathOf(g.transform).EndsWith("/" + path)) : g.name == path).ToList();
			if (hits.Count > 1 && hits.Count(g => g.activeInHierarchy) > 0) hits = hits.Where(g => g.activeInHierarchy).ToList();
			return hits;
		}

		// The path that finds the object (PATH#N when several objects have its path).
		public static string NameOf(GameObject g)
		{
			string path = PathOf(g.transform);
			List<GameObject> hits = Hits(path);
			int n = hits.IndexOf(g);
			return n < 0 || hits.Count == 1 ? path : path + "#" + (n + 1);
		}

		public static bool Exists(string path)
		{
			try { Find(path); return true; }
			catch (ArgumentException) { return false; }
		}

		// The active (else any) component of the type, for a component type; else the type's static Instance.
		public static object Target(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type))
			{
				PropertyInfo inst = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public);
				return inst == null ? null : inst.GetValue(null);
			}
			Object active = Object.FindObjectOfType(type);
			if (active != null) return active;
			return All().Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}

		// Calls [PATH:]Type.Method with the arguments converted to its parameters, in a frame after Update as the event system or an FSM
		// state would; returns what it returns. With no such method, returns the value of that field or property.
		public static object Call(string typeAndMethod, params string[] args)
		{
			Func<object> call = Bind(typeAndMethod, args);
			object result = null;
			UnityHost.RunFrame(() => result = call());
			return result;
		}

		internal static object Invoke(string typeAndMethod, string[] args)
		{
			return Bind(typeAndMethod, args)();
		}

		// [PATH:]Type.Name: the type and the member's name; the object it is called on is the component of that type on PATH when given.
		// Type may go on through nested types and fields or properties (AK.SWITCHES.FLY_MV_HUMAN, Rewired.ReInput.controllers, a
		// list's item as Joysticks[0]): then _on is the object the last one holds, and the type its type.
		static Type Split(string spec, out string name, out string path, out object _on)
		{
			int colon = spec.IndexOf(':');
			path = colon < 0 ? null : spec.Substring(0, colon);
			spec = spec.Substring(colon + 1);
			int dot = spec.LastIndexOf('.');
			if (dot < 0) throw new ArgumentException("Type.Method expected: " + spec);
			name = spec.Substring(dot + 1);
			_on = null;
			// the longest start that names a type
			string[] parts = spec.Substring(0, dot).Split('.');
			int n = parts.Length;
			Type type = null;
			for (; type == null && n > 0; n--)
				try { type = SceneLoader.FindType(string.Join(".", parts.Take(n))); }
				catch (ArgumentException) when (n > 1) { }
			foreach (string part in parts.Skip(n + 1))
			{
				Match m = Regex.Match(part, @"^(\w+)\[(\d+)\]$");
				string member = m.Success ? m.Groups[1].Value : part;
				if (_on == null && type.GetNestedType(member) != null && !m.Success) { type = type.GetNestedType(member); continue; }
				MemberInfo f = (MemberInfo)type.GetField(member, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
					?? type.GetProperty(member, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
				if (f == null) throw new ArgumentException("no type or field " + part + " in " + type.Name);
				object on = _on ?? (IsStatic(f) ? null : TargetOn(type, path));
				if (on == null && !IsStatic(f)) throw new ArgumentException("no " + type.Name + " in the scene");
				_on = f is FieldInfo ? ((FieldInfo)f).GetValue(on) : ((PropertyInfo)f).GetValue(on);
				if (m.Success) _on = ((IList)_on)[int.Parse(m.Groups[2].Value)];
				if (_on == null) throw new ArgumentException(part + " is null");
				type = _on.GetType();
			}
			return type;
		}

		static bool IsStatic(MemberInfo _member)
		{
			return _member is FieldInfo ? ((FieldInfo)_member).IsStatic : ((PropertyInfo)_member).GetMethod.IsStatic;
		}

		static object TargetOn(Type type, string path)
		{
			if (path == null) return Target(type);
			Component c = Find(path).GetComponent(type);
			if (c == null) throw new ArgumentException(path + " has no " + type.Name);
			return c;
		}

		// The method, its target and its arguments, found and converted before anything runs.
		static Func<object> Bind(string typeAndMethod, string[] args)
		{
			string name, path;
			object on;
			Type type = Split(typeAndMethod, out name, out path, out on);
			// The first overload whose parameters the arguments convert to; optional parameters left out take their defaults, out
			// parameters are not typed.
			MethodInfo m = null;
			object[] values = null;
			Exception failed = null;
			foreach (MethodInfo x in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(x => x.Name == name && !x.IsGenericMethodDefinition))
			{
				ParameterInfo[] ps = x.GetParameters();
				if (args.Length > ps.Count(p => !p.IsOut) || args.Length < ps.Count(p => !p.IsOptional && !p.IsOut)) continue;
				try { int i = 0; values = ps.Select(p => p.IsOut ? null : i < args.Length ? Convert(args[i++], p.ParameterType) : p.DefaultValue).ToArray(); m = x; break; }
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException || e is Newtonsoft.Json.JsonException) { failed = e; }
			}
			if (m == null && args.Length == 0 && Member(typeAndMethod, false) != null)
			{
				MemberInfo field = Member(typeAndMethod, true, out on);
				return () => field is FieldInfo ? ((FieldInfo)field).GetValue(on) : ((PropertyInfo)field).GetValue(on);
			}
			if (m == null) throw failed ?? new ArgumentException("no method " + typeAndMethod + " taking " + args.Length + " arguments");
			object target = m.IsStatic ? null : on ?? TargetOn(type, path);
			if (!m.IsStatic && target == null) throw new ArgumentException("no " + type.Name + " in the scene");
			return () =>
			{
				object r = null;
				try { r = m.Invoke(target, values); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				// with out parameters: what it returns, then each out parameter by name
				ParameterInfo[] outs = m.GetParameters().Where(p => p.IsOut).ToArray();
				if (outs.Length == 0) return r;
				List<object> all = m.ReturnType == typeof(void) ? new List<object>() : new List<object> { r };
				all.AddRange(outs.Select(p => (object)new KeyValuePair<string, object>(p.Name, values[p.Position])));
				return all;
			};
		}

		// The field or property [PATH:]Type.Name and the object it is on; null when the spec names none (or throws, when _required).
		static MemberInfo Member(string spec, bool required) { object on; return Member(spec, required, out on); }

		static MemberInfo Member(string spec, bool required, out object target)
		{
			target = null;
			try
			{
				string name, path;
				object on;
				Type type = Split(spec, out name, out path, out on);
				MemberInfo member = (MemberInfo)type.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
					?? type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
				if (member == null) throw new ArgumentException("no field " + spec);
				bool isStatic = IsStatic(member);
				target = isStatic ? null : on ?? TargetOn(type, path);
				if (!isStatic && target == null) throw new ArgumentException("no " + type.Name + " in the scene");
				return member;
			}
			catch (ArgumentException) when (!required) { return null; }
		}

		// A field set where an FSM action would set it, in a frame.
		public static void SetMember(string spec, string value)
		{
			object target;
			MemberInfo member = Member(spec, true, out target);
			FieldInfo f = member as FieldInfo;
			PropertyInfo p = member as PropertyInfo;
			object v = Convert(value, f != null ? f.FieldType : p.PropertyType);
			UnityHost.RunFrame(() => { if (f != null) f.SetValue(target, v); else p.SetValue(target, v); });
		}

		// A word as a value of the type: an enum name, an object path for an object or component, PATH:EVENT for a ContinueFSM (the event
		// sent to the FSM on PATH when the action is done), a hex's path for a HexLandID, x,y,z for a Vector3, r,g,b,a for a Color, JSON for a
		// list, dictionary or other object.
		static object Convert(string s, Type t)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(ContinueFSM))
			{
				int colon = s.LastIndexOf(':');
				if (colon < 0) throw new ArgumentException("PATH:EVENT expected: " + s);
				return new ContinueFSM(FsmOf(s.Substring(0, colon)), s.Substring(colon + 1));
			}
			if (t == typeof(HexLandID))
			{
				HexLand hex = Find(s).GetComponent<HexLand>();
				if (hex == null) throw new ArgumentException(s + " is no hex");
				return new HexLandID(hex);
			}
			if (t == typeof(Vector3) || t == typeof(Color))
			{
				float[] xyz = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
				if (xyz.Length != (t == typeof(Color) ? 4 : 3)) throw new FormatException((t == typeof(Color) ? "r,g,b,a" : "x,y,z") + " expected: " + s);
				return t == typeof(Color) ? (object)new Color(xyz[0], xyz[1], xyz[2], xyz[3]) : new Vector3(xyz[0], xyz[1], xyz[2]);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				GameObject go = Find(s);
				return t == typeof(GameObject) ? go : (object)go.GetComponent(t);
			}
			if ((s.StartsWith("[") || s.StartsWith("{")) && !t.IsPrimitive) return JToken.Parse(s).ToObject(t);
			return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}

		// Words, or "several words" or 'several words' in quotes.
		public static string[] Words(string line)
		{
			return Regex.Matches(line.Trim(), "\"([^\"]*)\"|'([^']*)'|\\S+").Cast<Match>().Select(x => x.Groups[1].Success ? x.Groups[1].Value : x.Groups[2].Success ? x.Groups[2].Value : x.Value).ToArray();
		}

		// The FSM on the object at the path.
		public static Fsm FsmOf(string path)
		{
			PlayMakerFSM fsm = Find(path).GetComponent<PlayMakerFSM>();
			if (fsm == null) throw new ArgumentException(path + " has no FSM");
			return fsm.Fsm;
		}

		// The FSMs on the object at the path, each with its active state and variables, and the object's lists (PlayMaker's array lists).
		public static string ShowFsm(string path)
		{
			GameObject go = Find(path);
			StringBuilder sb = new StringBuilder();
			foreach (PlayMakerFSM fsm in go.GetComponents<PlayMakerFSM>())
			{
				sb.Append(fsm.FsmName + " [" + fsm.ActiveStateName + "]\n");
				foreach (NamedVariable v in fsm.FsmVariables.GetAllNamedVariables())
					sb.Append("  " + v.Name + " = " + Text(v.RawValue) + "\n");
			}
			foreach (PlayMakerArrayListProxy list in go.GetComponents<PlayMakerArrayListProxy>())
				sb.Append(list.referenceName + ": " + string.Join(" ", list.arrayList.Cast<object>().Select(x => Quoted(Text(x)))) + "\n");
			return sb.ToString();
		}

		static string Quoted(string s) { return s.Contains(" ") ? "\"" + s + "\"" : s; }

		// An FSM variable, or a list of the object, set as an FSM action would: a list's items converted to the kind it holds.
		public static void SetFsmValue(string path, string name, string[] values)
		{
			GameObject go = Find(path);
			PlayMakerArrayListProxy list = go.GetComponents<PlayMakerArrayListProxy>().FirstOrDefault(l => l.referenceName == name);
			if (list != null)
			{
				Type kind = list.arrayList.Count > 0 ? list.arrayList[0].GetType() : typeof(string);
				object[] items = values.Select(v => Convert(v, kind)).ToArray();
				list.arrayList.Clear();
				list.arrayList.AddRange(items);
				return;
			}
			FsmVariables vars = FsmOf(path).Variables;
			string value = string.Join(" ", values);
			int i;
			float f;
			bool b;
			NamedVariable var = vars.FindVariable(name) ?? (int.TryParse(value, out i) ? vars.GetFsmInt(name) : float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? vars.GetFsmFloat(name)
				: bool.TryParse(value, out b) ? vars.GetFsmBool(name) : (NamedVariable)vars.GetFsmString(name));
			PropertyInfo p = var.GetType().GetProperty("Value");
			object v = Convert(value, p.PropertyType);
			p.SetValue(var, v);
		}

		static GameObject s_Pointed;

		// The mouse moved onto a UI object (none: off the one it was on): pointer exit for the one it leaves, pointer enter for this one.
		public static void Point(string path)
		{
			GameObject go = path == null ? null : Find(path);
			UnityHost.RunFrame(() => MoveMouse(go));
		}

		static void MoveMouse(GameObject go)
		{
			if (go == s_Pointed) return;
			PointerEventData d = new PointerEventData(EventSystem.current);
			if (s_Pointed != null) ExecuteEvents.Execute(s_Pointed, d, ExecuteEvents.pointerExitHandler);
			s_Pointed = go;
			if (go != null) ExecuteEvents.Execute(go, d, ExecuteEvents.pointerEnterHandler);
		}

		// A mouse click on the Button/Selectable, the mouse moved onto it in the same frame (as `point`); on an object of the world,
		// through the camera that shows it (the mouse moved there, then its button pressed).
		public static void Click(string path)
		{
			GameObject go = Find(path);
			Selectable s = go.GetComponent<Selectable>();
			if (s == null && !(go.transform is RectTransform))
			{
				Vector3 at = go.transform.position;
				// a canvas's camera draws the UI
				HashSet<Camera> ui = new HashSet<Camera>(Object.FindObjectsOfType<Canvas>().Select(c => c.worldCamera).Where(c => c != null));
				Camera cam = Camera.allCameras.Where(c => !ui.Contains(c) && (c.cullingMask & (1 << go.layer)) != 0 && Shows(c, at)).OrderByDescending(c => c.depth).FirstOrDefault();
				if (cam == null) throw new ArgumentException("no camera shows " + path);
				Input.SetMousePosition(cam.WorldToScreenPoint(at));
				Frames(2);
				Input.PressKey(KeyCode.Mouse0);
				Frames(2);
				return;
			}
			if (s == null) throw new ArgumentException(path + " has no Button or Selectable");
			if (!s.gameObject.activeInHierarchy) throw new ArgumentException(path + " is not shown");
			UnityHost.RunFrame(() => { MoveMouse(go); s.Click(); });
		}

		// A Toggle (isOn), Slider (value), Dropdown (value by index or option text) or InputField (text, then onEndEdit) set as a person would.
		public static void Set(string path, string value)
		{
			GameObject go = Find(path);
			Toggle toggle = go.GetComponent<Toggle>();
			Slider slider = go.GetComponent<Slider>();
			Dropdown dropdown = go.GetComponent<Dropdown>();
			InputField input = go.GetComponent<InputField>();
			if (toggle != null) { bool on = bool.Parse(value); UnityHost.RunFrame(() => toggle.isOn = on); }
			else if (slider != null) { float f = float.Parse(value, CultureInfo.InvariantCulture); UnityHost.RunFrame(() => slider.value = f); }
			else if (dropdown != null)
			{
				int i;
				if (!int.TryParse(value, out i)) i = dropdown.options.FindIndex(o => o.text == value);
				if (i < 0) throw new ArgumentException("no option " + value);
				UnityHost.RunFrame(() => dropdown.value = i);
			}
			else if (input != null) UnityHost.RunFrame(() => { input.text = value; input.onEndEdit.Invoke(value); });
			else throw new ArgumentException(path + " has no Toggle, Slider, Dropdown or InputField");
		}

		// The active objects under the path (all when null), indented, with their texts and control states; empty leaves skipped. An
		// object whose path finds several has #N (as NameOf).
		public static string Show(string path = null)
		{
			StringBuilder sb = new StringBuilder();
			IEnumerable<GameObject> roots = path == null ? SceneManager.GetActiveScene().GetRootGameObjects() : new[] { Find(path) };
			// the active objects by each path that finds them (a/b/c, b/c, c)
			ILookup<string, GameObject> hits = All().Where(g => g.activeInHierarchy).Select(g => new { g, p = PathOf(g.transform) })
				.SelectMany(x => Enumerable.Range(0, x.p.Length).Where(i => i == 0 || x.p[i - 1] == '/').Select(i => new { x.g, p = x.p.Substring(i) }))
				.ToLookup(x => x.p, x => x.g);
			foreach (GameObject g in roots) Show(g, 0, sb, hits);
			return sb.ToString();
		}

		static bool Show(GameObject g, int depth, StringBuilder sb, ILookup<string, GameObject> hits)
		{
			if (!g.activeInHierarchy) return false;
			StringBuilder mine = new StringBuilder();
			foreach (Component c in g.GetComponents<Component>())
			{
				if (c is InputField) mine.Append(" [input \"" + ((InputField)c).text + "\"]");
				else if (c is Text) mine.Append(" \"" + ((Text)c).text.Replace("\n", "\\n") + "\"");
				else if (c is Toggle) mine.Append(((Toggle)c).isOn ? " [x]" : " [ ]");
				else if (c is Slider) mine.Append(" [slider " + ((Slider)c).value.ToString(CultureInfo.InvariantCulture) + "]");
				else if (c is Dropdown) { Dropdown d = (Dropdown)c; mine.Append(" [dropdown " + d.value + (d.options.Count > d.value ? " " + d.options[d.value].text : "") + "]"); }
				else if (c is Button) mine.Append(((Button)c).interactable ? " [button]" : " [button, off]");
				else if (c is UIWidgets.ListView && ((UIWidgets.ListView)c).DataSource.Count > 0) mine.Append(" [list \"" + string.Join("\", \"", ((UIWidgets.ListView)c).DataSource) + "\"]");
			}
			int at = sb.Length;
			List<GameObject> same = hits[PathOf(g.transform)].ToList();
			sb.Append(new string(' ', depth * 2) + g.name + (same.Count > 1 ? "#" + (same.IndexOf(g) + 1) : "") + mine + "\n");
			bool any = mine.Length > 0;
			foreach (Transform t in g.transform) any |= Show(t.gameObject, depth + 1, sb, hits);
			if (!any) sb.Length = at;
			return any;
		}

		static bool Shows(Camera c, Vector3 at)
		{
			Vector3 v = c.WorldToViewportPoint(at);
			return v.z > c.nearClipPlane && v.z < c.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
		}

		public static List<string> Errors { get { return UnityHost.Errors; } }

		// What a call returns: a list item by item, a key with its value, an object by its path (PATH#N when several have it), an object
		// without a text of its own as its public members.
		public static string Text(object r)
		{
			if (r == null) return "null";
			Type t = r.GetType();
			if (r is string || t.IsPrimitive || t.IsEnum) return r.ToString();
			if (r is Component || r is GameObject) return NameOf(r is GameObject ? (GameObject)r : ((Component)r).gameObject);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
				return Text(t.GetProperty("Key").GetValue(r)) + ": " + Text(t.GetProperty("Value").GetValue(r));
			if (r is IEnumerable) return string.Join("\n", ((IEnumerable)r).Cast<object>().Select(Text));
			if (t.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object)) return r.ToString();
			// an object among them by its path too
			Func<object, string> value = v => v is Component || v is GameObject ? Text(v) : "" + v;
			IEnumerable<string> members = t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + value(f.GetValue(r)))
				.Concat(t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).Select(p => p.Name + "=" + value(p.GetValue(r))));
			return "{" + string.Join(", ", members) + "}";
		}
	}
}
