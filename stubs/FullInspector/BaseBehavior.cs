// Stand-in for FullInspector (FullInspector.BaseBehavior, BaseObject): fields Unity does not serialize (dictionaries, Guid, plain classes...) kept as FullSerializer text in the serialized state, as Full Inspector does.
using System;
using System.Collections.Generic;
using System.Reflection;
using FullSerializer;
using UnityEngine;

namespace FullInspector
{
	public class BaseBehavior : MonoBehaviour, ISerializationCallbackReceiver
	{
		[SerializeField]
		List<string> _serializedStateKeys;
		[SerializeField]
		List<string> _serializedStateValues;

		static readonly fsSerializer s_Serializer = new fsSerializer(true);
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		protected virtual void Awake() { }

		static FieldInfo[] StateFields(Type type)
		{
			FieldInfo[] r;
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out r)) return r;
				List<FieldInfo> l = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(BaseBehavior); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !Cloner.IsSerializable(f.FieldType))
							l.Add(f);
				s_Fields[type] = r = l.ToArray();
			}
			return r;
		}

		public void OnBeforeSerialize()
		{
			_serializedStateKeys = new List<string>();
			_serializedStateValues = new List<string>();
			foreach (FieldInfo f in StateFields(GetType()))
			{
				_serializedStateKeys.Add(f.Name);
				_serializedStateValues.Add(s_Serializer.Serialize(f.FieldType, f.GetValue(this)));
			}
		}

		public void OnAfterDeserialize()
		{
			if (_serializedStateKeys == null || _serializedStateValues == null) return;
			FieldInfo[] fields = StateFields(GetType());
			for (int i = 0; i < _serializedStateKeys.Count && i < _serializedStateValues.Count; i++)
				foreach (FieldInfo f in fields)
					if (f.Name == _serializedStateKeys[i])
					{
						object v = s_Serializer.Deserialize(f.FieldType, _serializedStateValues[i]);
						if (v != null || !f.FieldType.IsValueType) f.SetValue(this, v);
					}
		}
	}

	[Serializable]
	public class BaseObject { }
}
