// Stand-in for Unity UI events (UnityEngine.Events): UnityAction delegates and UnityEvent with runtime and persistent listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	// A listener the scene sets (Unity's persistent call): the target's method, given the event's arguments, the argument object, a
	// string, bool or number argument (kept as its text), or none.
	[Serializable]
	public class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName;
		public Object m_Argument;
		public string m_StringArgument;
	}

	// Listeners added at runtime are not serialized, so Instantiate does not copy them (as in Unity); persistent ones are, and run first.
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] List<Delegate> m_Calls;
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		// Stand-in only: what the scene file holds.
		public void AddPersistentListener(Object target, string methodName, Object argument, string stringArgument = null)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_Argument = argument, m_StringArgument = stringArgument });
		}

		protected void InvokePersistent(params object[] args)
		{
			if (m_PersistentCalls == null) return;
			foreach (PersistentCall c in m_PersistentCalls.ToArray())
			{
				if (!c.m_Target) continue;
				object[] values = c.m_Argument ? new object[] { c.m_Argument } : args;
				MethodInfo m = c.m_StringArgument != null ? c.m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == c.m_MethodName && x.GetParameters().Length == 1) : null;
				if (m != null) values = new object[] { Convert.ChangeType(c.m_StringArgument, m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
				else m = c.m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == c.m_MethodName && Fits(x.GetParameters(), values))
					?? c.m_Target.GetType().GetMethod(c.m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m == null) { Debug.LogError("Invalid method " + c.m_MethodName + " on " + c.m_Target.name); continue; }
				try { m.Invoke(c.m_Target, m.GetParameters().Length == 0 ? null : values); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}

		static bool Fits(ParameterInfo[] ps, object[] values)
		{
			return ps.Length == values.Length && ps.Select((p, i) => values[i] == null || p.ParameterType.IsInstanceOfType(values[i])).All(x => x);
		}

		List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }
		protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }
		protected void RemoveCall(Delegate d) { Calls.Remove(d); }
		// A copy, so listeners added or removed while invoking take effect next time (as in Unity).
		protected Delegate[] PrepareInvoke() { return Calls.ToArray(); }

		public void RemoveAllListeners() { Calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }
		public void Invoke() { InvokePersistent(); foreach (Delegate d in PrepareInvoke()) ((UnityAction)d)(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
		public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0>)d)(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(arg0, arg1); foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokePersistent(arg0, arg1, arg2); foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); }
	}
}
