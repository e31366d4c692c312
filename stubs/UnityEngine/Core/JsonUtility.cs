// Stand-in for Unity (UnityEngine.JsonUtility): JSON of the public and [SerializeField] fields, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> r = new List<MemberInfo>();
				foreach (FieldInfo f in Cloner.SerializedFields(objectType)) if (f.DeclaringType != typeof(Behaviour)) r.Add(f);
				return r;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				Type t = ((FieldInfo)member).FieldType;
				if (typeof(Object).IsAssignableFrom(t)) p.Converter = s_Refs;
				else if ((t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType())) || (t.IsGenericType && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]))) p.ItemConverter = s_Refs;
				return p;
			}
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (c.DefaultCreator == null && !objectType.IsAbstract) c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
				return c;
			}
		}

		// A reference to a Unity object is written as {"instanceID":N}, as Unity does, and read back to the same live object;
		// an asset written as a name is the one registered at that path (a prefab), else a sprite or texture of that name (Resources.Art).
		class RefConverter : JsonConverter
		{
			readonly Dictionary<int, WeakReference<Object>> m_Written = new Dictionary<int, WeakReference<Object>>();
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				Object o = value as Object;
				int id = o ? o.GetInstanceID() : 0;
				if (id != 0) lock (m_Written) m_Written[id] = new WeakReference<Object>(o);
				writer.WriteStartObject();
				writer.WritePropertyName("instanceID");
				writer.WriteValue(id);
				writer.WriteEndObject();
			}
			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null) return null;
				if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, objectType) ?? Resources.Art((string)reader.Value, objectType);
				JToken id = JObject.Load(reader)["instanceID"];
				WeakReference<Object> w;
				Object o;
				lock (m_Written)
					if (id == null || !m_Written.TryGetValue((int)id, out w) || !w.TryGetTarget(out o) || !o || !objectType.IsInstanceOfType(o)) return null;
				return o;
			}
		}
		static readonly RefConverter s_Refs = new RefConverter();

		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MaxDepth = 12,
			FloatFormatHandling = FloatFormatHandling.DefaultValue,
		};

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			if (obj is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)obj).OnBeforeSerialize();
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			return JsonConvert.DeserializeObject(json, type, s_Settings);
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
			JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
			if (objectToOverwrite is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)objectToOverwrite).OnAfterDeserialize();
		}
	}
}
