// Stand-in for Unity (the engine's player loop and object registry); stand-in-only API: UnityHost, driven by the start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityHost
	{
		public const float FrameStep = 1f / 30f;

		static readonly List<Transform> s_Roots = new List<Transform>();
		static readonly List<Transform> s_AssetRoots = new List<Transform>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_Destroy = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<GameObject> s_DontDestroy = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
		static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static bool s_InFrame;
		static int s_Phase;
		const int PhaseFixed = 1, PhaseMain = 2, PhaseEnd = 3;

		// Errors and exceptions logged since start or Reset (Debug.LogError/LogException/LogAssertion, failed Assert).
		public static readonly List<string> Errors = new List<string>();
		public static int ErrorCount { get { return Errors.Count; } }
		public static bool InFrame { get { return s_InFrame; } }
		// Builds a scene's objects when SceneManager.LoadScene loads it (set by the start).
		public static Action<string> SceneBuilder;
		// Lets other parts of the stand-in clear their statics on Reset.
		internal static event Action Resetting;

		class InvokeEntry { public MonoBehaviour owner; public string method; public float time, rate; public bool dead; }

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

		public static void RunFrame() { RunFrame(null); }

		// A frame in which 'input' runs after Update, as the event system delivers clicks and key presses.
		public static void RunFrame(Action input)
		{
			if (s_InFrame) throw new InvalidOperationException("RunFrame called from inside a frame");
			s_InFrame = true;
			try
			{
				Time.Advance(FrameStep);
				SceneManagement.SceneManager.DoPendingLoad();
				Input.BeginFrame();
				s_Phase = PhaseFixed;
				CallAll("FixedUpdate");
				ResumeCoroutines(PhaseFixed);
				s_Phase = PhaseMain;
				RunStarts();
				CallAll("Update");
				Animator.AdvancePlaying();
				if (input != null)
				{
					try { input(); }
					catch (Exception ex) { Debug.LogException(ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex); }
				}
				RunInvokes();
				ResumeCoroutines(PhaseMain);
				CallAll("LateUpdate");
				s_Phase = PhaseEnd;
				ResumeCoroutines(PhaseEnd);
				RunDestroys();
				Input.EndFrame();
			}
			finally { s_InFrame = false; s_Phase = 0; }
		}

		public static void Reset()
		{
			foreach (Transform t in s_Roots.ToArray()) DestroyNow(t.m_GameObject);
			foreach (Transform t in s_AssetRoots.ToArray()) DestroyNow(t.m_GameObject);
			foreach (ScriptableObject so in s_ScriptableObjects.ToArray()) DestroyNow(so);
			s_Roots.Clear(); s_AssetRoots.Clear(); s_Behaviours.Clear(); s_PendingStart.Clear(); s_Coroutines.Clear();
			s_Invokes.Clear(); s_Destroy.Clear(); s_DontDestroy.Clear(); s_ScriptableObjects.Clear(); Animator.s_Playing.Clear();
			Errors.Clear();
			Time.ResetTime();
			Input.ResetState();
			Application.ResetState();
			SceneManagement.SceneManager.ResetState();
			Resources.ResetState();
			PlayerPrefs.ResetState();
			Analytics.Analytics.Events.Clear();
			Screen.ResetState();
			if (Resetting != null) Resetting();
		}

		// The hierarchy becomes a prefab asset: out of the scene, no lifecycle calls, not found by Find*; Instantiate makes live copies.
		public static void MarkAsAsset(GameObject go)
		{
			if (go.m_IsAsset) return;
			Transform t = go.transform;
			bool was = go.activeInHierarchy;
			if (t.m_Parent != null) { RemoveRef(t.m_Parent.m_Children, t); t.m_Parent = null; }
			else RemoveRef(s_Roots, t);
			if (was) Deactivate(go);
			go.m_IsAsset = true;
			s_AssetRoots.Add(t);
		}

		// Calls OnApplicationQuit on every live script (Application.Quit calls this too).
		public static void Quit()
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (!b.m_Destroyed) CallHook(b, "OnApplicationQuit");
		}

		internal static int IndexOfRef<T>(List<T> l, T item) where T : class
		{
			for (int i = 0; i < l.Count; i++) if ((object)l[i] == item) return i;
			return -1;
		}
		internal static void RemoveRef<T>(List<T> l, T item) where T : class { int i = IndexOfRef(l, item); if (i >= 0) l.RemoveAt(i); }

		// ---------- registry ----------
		internal static void AddRoot(Transform t) { s_Roots.Add(t); }
		internal static List<Transform> SiblingList(Transform t)
		{
			if (t.m_Parent != null) return t.m_Parent.m_Children;
			return t.m_GameObject != null && t.m_GameObject.m_IsAsset ? s_AssetRoots : s_Roots;
		}
		internal static List<Transform> Roots() { return s_Roots; }
		internal static List<GameObject> SceneObjects(bool includeInactive)
		{
			List<GameObject> r = new List<GameObject>();
			foreach (Transform t in s_Roots.ToArray()) Walk(t, includeInactive, r);
			return r;
		}
		static void Walk(Transform t, bool includeInactive, List<GameObject> r)
		{
			GameObject g = t.m_GameObject;
			if (g == null || g.m_Destroyed || (!includeInactive && !g.m_ActiveSelf)) return;
			r.Add(g);
			foreach (Transform c in t.m_Children) Walk(c, includeInactive, r);
		}
		internal static Object[] FindObjects(Type type, bool first)
		{
			List<Object> r = new List<Object>();
			if (typeof(ScriptableObject).IsAssignableFrom(type) || !(typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsInterface))
				foreach (ScriptableObject so in s_ScriptableObjects) if (!so.m_Destroyed && type.IsInstanceOfType(so)) { r.Add(so); if (first) return r.ToArray(); }
			foreach (GameObject g in SceneObjects(false))
			{
				if (type.IsInstanceOfType(g)) r.Add(g);
				foreach (Component c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
				if (first && r.Count > 0) break;
			}
			return r.ToArray();
		}
		internal static void DontDestroy(Object target)
		{
			GameObject g = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			// the object itself too: in its Awake a scene object still sits under the holder the start builds the scene in
			if (g != null) { s_DontDestroy.Add(g); s_DontDestroy.Add(g.transform.root.m_GameObject); }
		}
		internal static void UnloadScene()
		{
			foreach (Transform t in s_Roots.ToArray()) if (!s_DontDestroy.Contains(t.m_GameObject)) DestroyNow(t.m_GameObject);
		}

		// ---------- lifecycle ----------
		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (type == null || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				Transform old = go.transform;
				if (old.GetType() == type) return old;
				Transform nt = (Transform)Activator.CreateInstance(type, true);
				nt.m_GameObject = go;
				nt.TakeOver(old);
				go.m_Components[0] = nt;
				old.m_Destroyed = true;
				return nt;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (go.activeInHierarchy) WakeComponent(c);
			return c;
		}

		internal static ScriptableObject CreateScriptableObject(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			RegisterScriptableObject(so);
			return so;
		}
		internal static void RegisterScriptableObject(ScriptableObject so)
		{
			s_ScriptableObjects.Add(so);
			CallHook(so, "Awake");
			CallHook(so, "OnEnable");
		}

		static void WakeComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.m_Destroyed) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				s_Behaviours.Add(b);
				CallHook(b, "Awake");
			}
			if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) EnableNow(b);
		}
		static void EnableNow(MonoBehaviour b)
		{
			b.m_OnEnableCalled = true;
			if (!b.m_Started && UnityHost.IndexOfRef(s_PendingStart, b) < 0) s_PendingStart.Add(b);
			CallHook(b, "OnEnable");
		}
		static void DisableNow(MonoBehaviour b)
		{
			b.m_OnEnableCalled = false;
			CallHook(b, "OnDisable");
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				WakeComponent(c);
			}
			foreach (Transform ch in go.transform.m_Children.ToArray())
				if (ch.m_GameObject.m_ActiveSelf && ch.m_GameObject.activeInHierarchy) Activate(ch.m_GameObject);
		}
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_Destroyed) continue;
				StopCoroutines(b, null, null);
				if (b.m_OnEnableCalled) DisableNow(b);
			}
			foreach (Transform ch in go.transform.m_Children.ToArray())
				if (ch.m_GameObject.m_ActiveSelf && !ch.m_GameObject.m_Destroyed) Deactivate(ch.m_GameObject);
		}
		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now == was) return;
			if (now) Activate(go); else Deactivate(go);
		}
		internal static void EnabledChanged(Behaviour be)
		{
			MonoBehaviour b = be as MonoBehaviour;
			if (b == null || !b.m_Awoken || b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
			if (b.m_Enabled && !b.m_OnEnableCalled) EnableNow(b);
			else if (!b.m_Enabled && b.m_OnEnableCalled) DisableNow(b);
		}

		static void RunStarts()
		{
			while (true)
			{
				bool any = false;
				foreach (MonoBehaviour b in s_PendingStart.ToArray())
				{
					if (b.m_Destroyed || b.m_Started) { RemoveRef(s_PendingStart, b); continue; }
					if (!b.m_Enabled || !b.m_OnEnableCalled || !b.m_GameObject.activeInHierarchy) continue;
					b.m_Started = true;
					RemoveRef(s_PendingStart, b);
					any = true;
					CallHook(b, "Start");
					if (!b.m_Destroyed && FindMethod(b.GetType(), "OnApplicationFocus", 1) != null) CallMethod(b, FindMethod(b.GetType(), "OnApplicationFocus", 1), new object[] { true });
				}
				if (!any) return;
			}
		}

		static void CallAll(string hook)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_Started && b.m_Enabled && b.m_OnEnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
					CallHook(b, hook);
		}

		// ---------- destroy ----------
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			s_Destroy.Add(new KeyValuePair<Object, float>(obj, t <= 0f ? float.NegativeInfinity : Time.time + t));
		}
		static void RunDestroys()
		{
			float now = Time.time;
			List<KeyValuePair<Object, float>> due = s_Destroy.FindAll(e => e.Value <= now);
			s_Destroy.RemoveAll(e => e.Value <= now);
			foreach (KeyValuePair<Object, float> e in due) DestroyNow(e.Key);
		}
		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				Transform t = go.transform;
				RemoveRef(SiblingList(t), t);
				if (t.m_Parent != null) t.m_Parent = null;
				s_DontDestroy.Remove(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null)
				{
					StopCoroutines(b, null, null);
					CancelInvoke(b, null);
					if (b.m_OnEnableCalled) DisableNow(b);
					if (b.m_Awoken) CallHook(b, "OnDestroy");
					RemoveRef(s_Behaviours, b);
				}
				c.m_Destroyed = true;
				if (c.m_GameObject != null) RemoveRef(c.m_GameObject.m_Components, c);
				return;
			}
			ScriptableObject so = obj as ScriptableObject;
			if (so != null)
			{
				CallHook(so, "OnDisable");
				CallHook(so, "OnDestroy");
				RemoveRef(s_ScriptableObjects, so);
			}
			obj.m_Destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_Destroyed) continue;
				StopCoroutines(b, null, null);
				CancelInvoke(b, null);
				if (b.m_Awoken) CallHook(b, "OnDestroy");
				RemoveRef(s_Behaviours, b);
			}
			foreach (Transform ch in go.transform.m_Children.ToArray()) DestroyTree(ch.m_GameObject);
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			go.m_Destroyed = true;
		}

		// ---------- reflection calls ----------
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> d;
			if (!s_Methods.TryGetValue(type, out d)) s_Methods[type] = d = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] r;
			if (!d.TryGetValue(name, out r))
			{
				List<MethodInfo> l = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition) l.Add(m);
				d[name] = r = l.ToArray();
			}
			return r;
		}
		static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = args == 0 ? name + "()" : name + "(" + args + ")";
			Dictionary<string, MethodInfo[]> d;
			MethodInfo[] hit;
			if (s_Methods.TryGetValue(type, out d) && d.TryGetValue(key, out hit)) return hit.Length > 0 ? hit[0] : null;
			MethodInfo r = null;
			foreach (MethodInfo m in Methods(type, name)) if (m.GetParameters().Length == args) { r = m; break; }
			s_Methods[type][key] = r == null ? new MethodInfo[0] : new MethodInfo[] { r };
			return r;
		}
		static object CallMethod(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
			catch (ArgumentException e) { Debug.LogException(e, target as Object); }
			return null;
		}
		internal static void CallHook(Object target, string hook)
		{
			MethodInfo m = FindMethod(target.GetType(), hook, 0);
			if (m == null) return;
			object r = CallMethod(target, m, null);
			IEnumerator e = r as IEnumerator;
			MonoBehaviour b = target as MonoBehaviour;
			if (e != null && b != null && !b.m_Destroyed) StartCoroutine(b, e);
		}
		// Picks the method by name taking no argument or the one given, for Invoke and SendMessage.
		static MethodInfo Pick(Type type, string name, object value, bool hasValue)
		{
			MethodInfo none = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0) { if (none == null) none = m; }
				else if (p.Length == 1 && hasValue && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value))) return m;
			}
			return none;
		}
		internal static object CallByName(MonoBehaviour b, string name, object value, bool hasValue)
		{
			MethodInfo m = Pick(b.GetType(), name, value, hasValue);
			if (m == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called."); return null; }
			return CallMethod(b, m, m.GetParameters().Length == 0 ? null : new object[] { value });
		}
		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options, int mode)
		{
			List<GameObject> targets = new List<GameObject>();
			if (mode == 1) for (Transform t = go.transform; t != null; t = t.m_Parent) targets.Add(t.m_GameObject);
			else if (mode == 2) { targets.Add(go); foreach (Component c in go.GetComponentsInChildren(typeof(Transform), false)) if (c.m_GameObject != go) targets.Add(c.m_GameObject); }
			else targets.Add(go);
			int n = 0;
			foreach (GameObject g in targets)
				foreach (Component c in g.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
					MethodInfo m = Pick(c.GetType(), name, value, true);
					if (m == null) continue;
					n++;
					CallMethod(c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
				}
			if (n == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("Coroutine routine is null"); return null; }
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
			foreach (Coroutine w in s_Coroutines.ToArray())
				if (w.m_Wait == c && !w.m_Done && !w.m_Owner.m_Destroyed && w.m_Owner.m_GameObject.activeInHierarchy) Step(w);
		}
		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0) { Finish(c); return; }
				IEnumerator e = c.m_Stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex, c.m_Owner); Finish(c); return; }
				if (c.m_Done) return;
				if (!more) { c.m_Stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
				c.m_Wait = y;
				c.m_ResumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds) c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
				else if (y is WaitForEndOfFrame && s_InFrame && s_Phase < PhaseEnd) c.m_ResumeFrame = Time.frameCount;
				else if (y is Coroutine && ((Coroutine)y).m_Done) continue;
				return;
			}
		}
		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done || Time.frameCount < c.m_ResumeFrame) continue;
				object w = c.m_Wait;
				int p = w is WaitForEndOfFrame ? PhaseEnd : w is WaitForFixedUpdate ? PhaseFixed : PhaseMain;
				if (p != phase) continue;
				if (w is WaitForSeconds && Time.time < c.m_WaitUntil) continue;
				if (w is Coroutine && !((Coroutine)w).m_Done) continue;
				if (w is AsyncOperation && !((AsyncOperation)w).isDone) continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { Finish(c); continue; }
				Step(c);
			}
		}
		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine co)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Owner != (object)owner) continue;
				if (routine != null && c.m_Root != routine) continue;
				if (co != null && c != co) continue;
				Finish(c);
			}
		}

		// by the name of the iterator method that made the coroutine
		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.m_Owner == (object)owner && c.m_Root.GetType().Name.StartsWith("<" + methodName + ">")) Finish(c);
		}

		// ---------- Invoke ----------
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeEntry { owner = b, method = method, time = Time.time + Math.Max(0f, time), rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour b, string method)
		{
			foreach (InvokeEntry e in s_Invokes) if (e.owner == (object)b && (method == null || e.method == method)) e.dead = true;
			s_Invokes.RemoveAll(e => e.dead);
		}
		internal static bool IsInvoking(MonoBehaviour b, string method)
		{
			foreach (InvokeEntry e in s_Invokes) if (!e.dead && e.owner == (object)b && (method == null || e.method == method)) return true;
			return false;
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.dead || e.time > Time.time) continue;
				if (e.owner.m_Destroyed) { e.dead = true; continue; }
				if (e.rate > 0f) e.time += e.rate; else if (e.rate == 0f) e.time = Time.time + FrameStep; else e.dead = true;
				CallByName(e.owner, e.method, null, false);
			}
			s_Invokes.RemoveAll(e => e.dead);
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException() { }
		public MissingReferenceException(string message) : base(message) { }
	}
}
