// Stand-in for PlayMaker (HutongGames.PlayMaker.FsmVariables): named variables of an FSM or the globals, made on first use so values set are read back.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public class FsmVariables
	{
		public static FsmVariables GlobalVariables { get; } = new FsmVariables();

		readonly List<NamedVariable> m_Variables = new List<NamedVariable>();

		public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
		public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
		public FsmObject GetFsmObject(string name) { return Get<FsmObject>(name); }

		public NamedVariable[] GetAllNamedVariables() { return m_Variables.ToArray(); }

		public NamedVariable FindVariable(string name)
		{
			foreach (NamedVariable v in m_Variables)
				if (v.Name == name)
					return v;
			return null;
		}

		T Get<T>(string name) where T : NamedVariable, new()
		{
			foreach (NamedVariable v in m_Variables)
				if (v.Name == name && v is T)
					return (T)v;
			T made = new T();
			made.Name = name;
			m_Variables.Add(made);
			return made;
		}
	}
}
