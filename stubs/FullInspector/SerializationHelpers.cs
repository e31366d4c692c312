// Stand-in for FullInspector (SerializationHelpers, BaseSerializer, FullSerializerSerializer): object graph to text and back through FullSerializer's stand-in.
using System;
using FullInspector.Internal;
using FullSerializer;

namespace FullInspector
{
	public abstract class BaseSerializer
	{
		public abstract string Serialize(Type storageType, object value);
		public abstract object Deserialize(Type storageType, string content);
	}

	public class FullSerializerSerializer : BaseSerializer
	{
		readonly fsSerializer m_Serializer = new fsSerializer();

		public override string Serialize(Type storageType, object value) { return m_Serializer.Serialize(storageType, value); }
		public override object Deserialize(Type storageType, string content) { return m_Serializer.Deserialize(storageType, content); }
	}

	public static class SerializationHelpers
	{
		public static string SerializeToContent<T, TSerializer>(T value) where TSerializer : BaseSerializer, new()
		{
			return SerializeToContent<TSerializer>(typeof(T), value);
		}

		public static string SerializeToContent<TSerializer>(Type storageType, object value) where TSerializer : BaseSerializer, new()
		{
			return fiSingletons.Get<TSerializer>().Serialize(storageType, value);
		}

		public static T DeserializeFromContent<T, TSerializer>(string content) where TSerializer : BaseSerializer, new()
		{
			return (T)DeserializeFromContent<TSerializer>(typeof(T), content);
		}

		public static object DeserializeFromContent<TSerializer>(Type storageType, string content) where TSerializer : BaseSerializer, new()
		{
			object value = fiSingletons.Get<TSerializer>().Deserialize(storageType, content);
			if (value == null && storageType.IsValueType)
				value = Activator.CreateInstance(storageType);
			return value;
		}
	}
}
