using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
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
			List<GameObject> hits = All().Where(g => path.Contains("/") ? (PathOf(g.transform) == path || PathOf(g.transform).EndsWith("/" + path)) : g.name == path).ToList();
			if (hits.Count > 1 && hits.Count(g => g.activeInHierarchy) > 0) hits = hits.Where(g => g.activeInHierarchy).ToList();
			if (nth == 0 ? hits.Count == 1 : nth <= hits.Count) return hits[Math.Max(nth, 1) - 1];
			throw new ArgumentException(hits.Count == 0 ? "no object " + path : hits.Count + " objects named " + path + ": give more of the path, or #N");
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

		// Calls Type.Method with the arguments converted to its parameters, in a frame after Update as the event system or an FSM
		// state would; returns what it returns.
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

		// The method, its target and its arguments, found and converted before anything runs.
		static Func<object> Bind(string typeAndMethod, string[] args)
		{
			int dot = typeAndMethod.LastIndexOf('.');
			if (dot < 0) throw new ArgumentException("Type.Method expected: " + typeAndMethod);
			Type type = SceneLoader.FindType(typeAndMethod.Substring(0, dot));
			string name = typeAndMethod.Substring(dot + 1);
			// The first overload whose parameters the arguments convert to; optional parameters left out take their defaults.
			MethodInfo m = null;
			object[] values = null;
			Exception failed = null;
			foreach (MethodInfo x in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(x => x.Name == name && !x.IsGenericMethodDefinition))
			{
				ParameterInfo[] ps = x.GetParameters();
				if (args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional)) continue;
				try { values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray(); m = x; break; }
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException) { failed = e; }
			}
			if (m == null) throw failed ?? new ArgumentException("no method " + typeAndMethod + " taking " + args.Length + " arguments");
			object target = m.IsStatic ? null : Target(type);
			if (!m.IsStatic && target == null) throw new ArgumentException("no " + type.Name + " in the scene");
			return () =>
			{
				try { return m.Invoke(target, values); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
			};
		}

		static object Convert(string s, Type t)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (typeof(Object).IsAssignableFrom(t))
			{
				GameObject go = Find(s);
				return t == typeof(GameObject) ? go : (object)go.GetComponent(t);
			}
			return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}

		// A mouse click on the Button/Selectable.
		public static void Click(string path)
		{
			Selectable s = Find(path).GetComponent<Selectable>();
			if (s == null) throw new ArgumentException(path + " has no Button or Selectable");
			if (!s.gameObject.activeInHierarchy) throw new ArgumentException(path + " is not shown");
			UnityHost.RunFrame(s.Click);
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

		// The active objects under the path (all when null), indented, with their texts and control states; empty leaves skipped.
		public static string Show(string path = null)
		{
			StringBuilder sb = new StringBuilder();
			IEnumerable<GameObject> roots = path == null ? SceneManager.GetActiveScene().GetRootGameObjects() : new[] { Find(path) };
			foreach (GameObject g in roots) Show(g, 0, sb);
			return sb.ToString();
		}

		static bool Show(GameObject g, int depth, StringBuilder sb)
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
			sb.Append(new string(' ', depth * 2) + g.name + mine + "\n");
			bool any = mine.Length > 0;
			foreach (Transform t in g.transform) any |= Show(t.gameObject, depth + 1, sb);
			if (!any) sb.Length = at;
			return any;
		}

		public static List<string> Errors { get { return UnityHost.Errors; } }
	}
}
