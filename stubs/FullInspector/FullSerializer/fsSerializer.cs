// Stand-in for FullSerializer (fsSerializer): JSON of an object graph with FullSerializer's member rules, the work handed to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace FullSerializer
{
	public class fsSerializer
	{
		static readonly fsContractResolver s_Resolver = new fsContractResolver();

		readonly JsonSerializer m_Json;

		public fsSerializer() : this(false) { }

		// Stand-in-only: keepUnityReferences (a behaviour's own state, copied with it by Instantiate) keeps references to Unity objects.
		public fsSerializer(bool keepUnityReferences)
		{
			m_Json = JsonSerializer.Create(Settings(keepUnityReferences));
		}

		static JsonSerializerSettings Settings(bool keepUnityReferences) => new JsonSerializerSettings
		{
			Context = new System.Runtime.Serialization.StreamingContext(keepUnityReferences ? System.Runtime.Serialization.StreamingContextStates.Clone : System.Runtime.Serialization.StreamingContextStates.All),
			ContractResolver = s_Resolver,
			TypeNameHandling = TypeNameHandling.Auto,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			DateParseHandling = DateParseHandling.None,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			Converters = { new StringEnumConverter() },
		};

		public string Serialize(Type storageType, object value)
		{
			var text = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
			lock (m_Json)
				m_Json.Serialize(text, value, storageType);
			return text.ToString();
		}

		public object Deserialize(Type storageType, string content)
		{
			if (string.IsNullOrWhiteSpace(content))
				return null;
			try
			{
				lock (m_Json)
					return m_Json.Deserialize(new JsonTextReader(new System.IO.StringReader(content)), storageType);
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.LogError("fsSerializer: cannot read " + storageType.Name + ": " + e.Message);
				return null;
			}
		}
	}

	// Public instance fields, [SerializeField] private ones and public auto-properties; never [NonSerialized], delegates or Unity objects.
	class fsContractResolver : DefaultContractResolver
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly fsBoxConverter s_Box = new fsBoxConverter();
		static readonly fsUnityObjectConverter s_UnityObject = new fsUnityObjectConverter();

		protected override JsonContract CreateContract(Type objectType)
		{
			if (typeof(UnityEngine.Object).IsAssignableFrom(objectType))
				return new JsonObjectContract(objectType) { Converter = s_UnityObject };
			// keys that don't read back from a property name are stored as a list of {Key, Value}
			Type keyType = DictionaryKeyType(objectType);
			if (keyType != null && !(keyType == typeof(string) || keyType.IsPrimitive || keyType.IsEnum))
				return CreateArrayContract(objectType);
			return base.CreateContract(objectType);
		}

		protected override JsonObjectContract CreateObjectContract(Type objectType)
		{
			JsonObjectContract contract = base.CreateObjectContract(objectType);
			if (!objectType.IsValueType && !objectType.IsAbstract && !objectType.IsInterface && objectType.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null)
			{
				contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
				contract.DefaultCreatorNonPublic = false;
			}
			return contract;
		}

		protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
		{
			JsonDictionaryContract contract = base.CreateDictionaryContract(objectType);
			if (contract.DictionaryValueType == null || contract.DictionaryValueType == typeof(object))
				contract.ItemConverter = s_Box;
			return contract;
		}

		protected override JsonArrayContract CreateArrayContract(Type objectType)
		{
			JsonArrayContract contract = base.CreateArrayContract(objectType);
			if (contract.CollectionItemType == null || contract.CollectionItemType == typeof(object))
				contract.ItemConverter = s_Box;
			return contract;
		}

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			var members = new List<MemberInfo>();
			var names = new HashSet<string>();
			for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(CompilerGeneratedAttribute), false) || Skipped(f.FieldType))
						continue;
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && names.Add(f.Name))
						members.Add(f);
				}
				foreach (PropertyInfo p in t.GetProperties(Declared))
				{
					MethodInfo get = p.GetGetMethod(), set = p.GetSetMethod();
					if (get == null || set == null || p.GetIndexParameters().Length > 0 || Skipped(p.PropertyType))
						continue;
					if (t.GetField("<" + p.Name + ">k__BackingField", Declared) != null && names.Add(p.Name))
						members.Add(p);
				}
			}
			return members;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			property.Ignored = false;
			property.Readable = true;
			property.Writable = true;
			FieldInfo field = member as FieldInfo;
			if (field != null && (field.IsInitOnly || !field.IsPublic))
				property.ValueProvider = new ReflectionValueProvider(field);
			if (property.PropertyType == typeof(object))
				property.Converter = s_Box;
			return property;
		}

		static bool Skipped(Type type)
		{
			return typeof(Delegate).IsAssignableFrom(type) || typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsPointer;
		}

		static Type DictionaryKeyType(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
					return t.GetGenericArguments()[0];
			return null;
		}
	}

	// For slots declared object: values whose JSON would read back as another type (int, float, enum...) keep their type beside them.
	class fsBoxConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) { return true; }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null || value is UnityEngine.Object)
			{
				writer.WriteNull();
				return;
			}
			Type t = value.GetType();
			if (t == typeof(string) || t == typeof(bool) || t == typeof(long) || t == typeof(double) || !(serializer.ContractResolver.ResolveContract(t) is JsonPrimitiveContract))
			{
				serializer.Serialize(writer, value, typeof(object));
				return;
			}
			writer.WriteStartObject();
			writer.WritePropertyName("$type");
			writer.WriteValue(t.FullName + ", " + t.Assembly.GetName().Name);
			writer.WritePropertyName("$value");
			serializer.Serialize(writer, value, t);
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JToken token = JToken.ReadFrom(reader);
			JObject boxed = token as JObject;
			if (boxed != null && boxed.Count == 2 && boxed["$value"] != null && boxed["$type"] != null)
			{
				string name = (string)boxed["$type"];
				int comma = name.LastIndexOf(", ", StringComparison.Ordinal);
				Type t = serializer.SerializationBinder.BindToType(name.Substring(comma + 2), name.Substring(0, comma));
				return boxed["$value"].ToObject(t, serializer);
			}
			return token.Type == JTokenType.Null ? null : token.ToObject(typeof(object), serializer);
		}
	}

	// Unity objects are scene state, not data: written as null, read as null (a behaviour's own state keeps them as {"instanceID":N});
	// an asset given by name is the one registered at that path, else that art asset.
	class fsUnityObjectConverter : JsonConverter
	{
		readonly Dictionary<int, WeakReference<UnityEngine.Object>> m_Written = new Dictionary<int, WeakReference<UnityEngine.Object>>();

		public override bool CanConvert(Type objectType) { return typeof(UnityEngine.Object).IsAssignableFrom(objectType); }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			UnityEngine.Object o = value as UnityEngine.Object;
			if (serializer.Context.State != System.Runtime.Serialization.StreamingContextStates.Clone || !o) { writer.WriteNull(); return; }
			lock (m_Written) m_Written[o.GetInstanceID()] = new WeakReference<UnityEngine.Object>(o);
			writer.WriteStartObject();
			writer.WritePropertyName("instanceID");
			writer.WriteValue(o.GetInstanceID());
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.String) return UnityEngine.Resources.Load((string)reader.Value, objectType) ?? UnityEngine.Resources.Art((string)reader.Value, objectType);
			if (reader.TokenType != JsonToken.StartObject) { reader.Skip(); return null; }
			JToken id = JObject.Load(reader)["instanceID"];
			WeakReference<UnityEngine.Object> w;
			UnityEngine.Object o;
			lock (m_Written)
				if (id == null || !m_Written.TryGetValue((int)id, out w) || !w.TryGetTarget(out o) || !o || !objectType.IsInstanceOfType(o)) return null;
			return o;
		}
	}
}
