// Stand-in for PlayMaker (HutongGames.PlayMaker.Fsm* variable types): a name and a value, with PlayMaker's implicit conversion from the value.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		public string Name { get; set; }
		public abstract object RawValue { get; }
		public override string ToString() { return RawValue == null ? "None" : RawValue.ToString(); }
	}

	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }
		public override object RawValue { get { return Value; } }
		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }
		public override object RawValue { get { return Value; } }
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }
		public override object RawValue { get { return Value; } }
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}

	public class FsmString : NamedVariable
	{
		public string Value { get; set; } = string.Empty;
		public override object RawValue { get { return Value; } }
		public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }
		public override object RawValue { get { return Value; } }
		public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
	}

	public class FsmObject : NamedVariable
	{
		public Object Value { get; set; }
		public override object RawValue { get { return Value; } }
		public static implicit operator FsmObject(Object value) { return new FsmObject { Value = value }; }
	}
}
