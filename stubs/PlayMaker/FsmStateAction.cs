// Stand-in for PlayMaker (HutongGames.PlayMaker.FsmStateAction and the action attributes): base of the game's custom actions; nothing runs them but a caller.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; set; }
		public GameObject Owner { get { return Fsm != null ? Fsm.GameObject : null; } }
		public bool Finished { get; private set; }

		public virtual void Reset() { }
		public virtual void OnEnter() { }

		public void Finish() { Finished = true; }
	}

	public enum UIHint { None, Variable }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public readonly string Category;
		public ActionCategoryAttribute(string category) { Category = category; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public readonly UIHint Hint;
		public UIHintAttribute(UIHint hint) { Hint = hint; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute { }
}
