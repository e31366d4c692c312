// Stand-in for Photon (ExitGames.Client.Photon.Protocol): big-endian primitives at an offset, and a type-coded binary form of the values Photon sends (custom types via PhotonPeer.RegisterType).
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
	public static class Protocol
	{
		const byte Any = 0, Null = 42, Dict = 68, StringArray = 97, Byte = 98, Custom = 99, Double = 100, Float = 102,
			Table = 104, Integer = 105, Short = 107, Long = 108, IntegerArray = 110, Boolean = 111, String = 115,
			ByteArray = 120, Array = 121, ObjectArray = 122;

		class CustomType
		{
			public Type m_Type;
			public byte m_Code;
			public SerializeMethod m_Serialize;
			public DeserializeMethod m_Deserialize;
		}
		static readonly Dictionary<Type, CustomType> s_ByType = new Dictionary<Type, CustomType>();
		static readonly Dictionary<byte, CustomType> s_ByCode = new Dictionary<byte, CustomType>();

		internal static bool TryRegisterType(Type type, byte code, SerializeMethod ser, DeserializeMethod deser)
		{
			if (s_ByType.ContainsKey(type) || s_ByCode.ContainsKey(code)) return false;
			CustomType ct = new CustomType { m_Type = type, m_Code = code, m_Serialize = ser, m_Deserialize = deser };
			s_ByType[type] = ct;
			s_ByCode[code] = ct;
			return true;
		}

		public static void Serialize(short value, byte[] target, ref int targetOffset) { BinaryPrimitives.WriteInt16BigEndian(target.AsSpan(targetOffset), value); targetOffset += 2; }
		public static void Serialize(int value, byte[] target, ref int targetOffset) { BinaryPrimitives.WriteInt32BigEndian(target.AsSpan(targetOffset), value); targetOffset += 4; }
		public static void Serialize(float value, byte[] target, ref int targetOffset) { BinaryPrimitives.WriteSingleBigEndian(target.AsSpan(targetOffset), value); targetOffset += 4; }
		public static void Deserialize(out short value, byte[] source, ref int offset) { value = BinaryPrimitives.ReadInt16BigEndian(source.AsSpan(offset)); offset += 2; }
		public static void Deserialize(out int value, byte[] source, ref int offset) { value = BinaryPrimitives.ReadInt32BigEndian(source.AsSpan(offset)); offset += 4; }
		public static void Deserialize(out float value, byte[] source, ref int offset) { value = BinaryPrimitives.ReadSingleBigEndian(source.AsSpan(offset)); offset += 4; }

		public static byte[] Serialize(object obj)
		{
			MemoryStream ms = new MemoryStream();
			Write(ms, obj);
			return ms.ToArray();
		}

		public static object Deserialize(byte[] serializedData)
		{
			int pos = 0;
			return Read(serializedData, ref pos);
		}

		// ---------- writing ----------
		static void Put(MemoryStream ms, byte b) { ms.WriteByte(b); }
		static void PutShort(MemoryStream ms, int v) { byte[] b = new byte[2]; int o = 0; Serialize((short)v, b, ref o); ms.Write(b, 0, 2); }
		static void PutInt(MemoryStream ms, int v) { byte[] b = new byte[4]; int o = 0; Serialize(v, b, ref o); ms.Write(b, 0, 4); }
		static void PutString(MemoryStream ms, string s) { byte[] b = Encoding.UTF8.GetBytes(s); PutShort(ms, b.Length); ms.Write(b, 0, b.Length); }

		static void Write(MemoryStream ms, object v)
		{
			if (v == null) { Put(ms, Null); return; }
			Type t = v.GetType();
			CustomType ct;
			if (s_ByType.TryGetValue(t, out ct))
			{
				byte[] b = ct.m_Serialize(v);
				Put(ms, Custom); Put(ms, ct.m_Code); PutShort(ms, b.Length); ms.Write(b, 0, b.Length);
				return;
			}
			byte[] buf = new byte[8];
			switch (Type.GetTypeCode(t))	// an enum goes as its underlying type
			{
				case TypeCode.Boolean: Put(ms, Boolean); Put(ms, (byte)((bool)v ? 1 : 0)); return;
				case TypeCode.Byte: Put(ms, Byte); Put(ms, Convert.ToByte(v)); return;
				case TypeCode.Int16: Put(ms, Short); PutShort(ms, Convert.ToInt16(v)); return;
				case TypeCode.Int32: Put(ms, Integer); PutInt(ms, Convert.ToInt32(v)); return;
				case TypeCode.Int64: Put(ms, Long); BinaryPrimitives.WriteInt64BigEndian(buf, Convert.ToInt64(v)); ms.Write(buf, 0, 8); return;
				case TypeCode.Single: Put(ms, Float); BinaryPrimitives.WriteSingleBigEndian(buf, (float)v); ms.Write(buf, 0, 4); return;
				case TypeCode.Double: Put(ms, Double); BinaryPrimitives.WriteDoubleBigEndian(buf, (double)v); ms.Write(buf, 0, 8); return;
				case TypeCode.String: Put(ms, String); PutString(ms, (string)v); return;
			}
			if (t == typeof(byte[])) { byte[] a = (byte[])v; Put(ms, ByteArray); PutInt(ms, a.Length); ms.Write(a, 0, a.Length); return; }
			if (t == typeof(int[])) { int[] a = (int[])v; Put(ms, IntegerArray); PutInt(ms, a.Length); foreach (int i in a) PutInt(ms, i); return; }
			if (t == typeof(string[])) { string[] a = (string[])v; Put(ms, StringArray); PutShort(ms, a.Length); foreach (string s in a) PutString(ms, s ?? ""); return; }
			if (t == typeof(object[])) { object[] a = (object[])v; Put(ms, ObjectArray); PutShort(ms, a.Length); foreach (object o in a) Write(ms, o); return; }
			if (t.IsArray)
			{
				System.Array a = (System.Array)v;
				Put(ms, Array); PutShort(ms, a.Length); WriteType(ms, t.GetElementType());
				foreach (object o in a) Write(ms, o);
				return;
			}
			if (v is Hashtable)
			{
				Hashtable h = (Hashtable)v;
				Put(ms, Table); PutShort(ms, h.Count);
				foreach (KeyValuePair<object, object> kv in h) { Write(ms, kv.Key); Write(ms, kv.Value); }
				return;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary d = (IDictionary)v;
				Type[] ga = t.GetGenericArguments();
				Put(ms, Dict); WriteType(ms, ga[0]); WriteType(ms, ga[1]); PutShort(ms, d.Count);
				foreach (DictionaryEntry e in d) { Write(ms, e.Key); Write(ms, e.Value); }
				return;
			}
			throw new Exception("cannot serialize(): " + t);
		}

		static void WriteType(MemoryStream ms, Type t)
		{
			CustomType ct;
			if (t == typeof(object)) { Put(ms, Any); return; }
			if (s_ByType.TryGetValue(t, out ct)) { Put(ms, Custom); Put(ms, ct.m_Code); return; }
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.Boolean: Put(ms, Boolean); return;
				case TypeCode.Byte: Put(ms, Byte); return;
				case TypeCode.Int16: Put(ms, Short); return;
				case TypeCode.Int32: Put(ms, Integer); return;
				case TypeCode.Int64: Put(ms, Long); return;
				case TypeCode.Single: Put(ms, Float); return;
				case TypeCode.Double: Put(ms, Double); return;
				case TypeCode.String: Put(ms, String); return;
			}
			if (t == typeof(byte[])) { Put(ms, ByteArray); return; }
			if (t == typeof(int[])) { Put(ms, IntegerArray); return; }
			if (t == typeof(string[])) { Put(ms, StringArray); return; }
			if (t == typeof(object[])) { Put(ms, ObjectArray); return; }
			if (t == typeof(Hashtable)) { Put(ms, Table); return; }
			if (t.IsArray) { Put(ms, Array); WriteType(ms, t.GetElementType()); return; }
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				Put(ms, Dict); WriteType(ms, t.GetGenericArguments()[0]); WriteType(ms, t.GetGenericArguments()[1]);
				return;
			}
			throw new Exception("cannot serialize(): " + t);
		}

		// ---------- reading ----------
		static short GetShort(byte[] b, ref int pos) { short v; Deserialize(out v, b, ref pos); return v; }
		static int GetInt(byte[] b, ref int pos) { int v; Deserialize(out v, b, ref pos); return v; }
		static string GetString(byte[] b, ref int pos) { int n = GetShort(b, ref pos); string s = Encoding.UTF8.GetString(b, pos, n); pos += n; return s; }

		static object Read(byte[] b, ref int pos)
		{
			byte code = b[pos++];
			switch (code)
			{
				case Null: return null;
				case Boolean: return b[pos++] != 0;
				case Byte: return b[pos++];
				case Short: return GetShort(b, ref pos);
				case Integer: return GetInt(b, ref pos);
				case Long: { long v = BinaryPrimitives.ReadInt64BigEndian(b.AsSpan(pos)); pos += 8; return v; }
				case Float: { float v; Deserialize(out v, b, ref pos); return v; }
				case Double: { double v = BinaryPrimitives.ReadDoubleBigEndian(b.AsSpan(pos)); pos += 8; return v; }
				case String: return GetString(b, ref pos);
				case ByteArray: { int n = GetInt(b, ref pos); byte[] a = new byte[n]; System.Array.Copy(b, pos, a, 0, n); pos += n; return a; }
				case IntegerArray: { int[] a = new int[GetInt(b, ref pos)]; for (int i = 0; i < a.Length; i++) a[i] = GetInt(b, ref pos); return a; }
				case StringArray: { string[] a = new string[GetShort(b, ref pos)]; for (int i = 0; i < a.Length; i++) a[i] = GetString(b, ref pos); return a; }
				case ObjectArray: { object[] a = new object[GetShort(b, ref pos)]; for (int i = 0; i < a.Length; i++) a[i] = Read(b, ref pos); return a; }
				case Array:
				{
					int n = GetShort(b, ref pos);
					System.Array a = System.Array.CreateInstance(ReadType(b, ref pos), n);
					for (int i = 0; i < n; i++) a.SetValue(Read(b, ref pos), i);
					return a;
				}
				case Table:
				{
					int n = GetShort(b, ref pos);
					Hashtable h = new Hashtable(n);
					for (int i = 0; i < n; i++) { object k = Read(b, ref pos); h[k] = Read(b, ref pos); }
					return h;
				}
				case Dict:
				{
					Type kt = ReadType(b, ref pos), vt = ReadType(b, ref pos);
					IDictionary d = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(kt, vt));
					int n = GetShort(b, ref pos);
					for (int i = 0; i < n; i++) { object k = Read(b, ref pos); d[k] = Read(b, ref pos); }
					return d;
				}
				case Custom:
				{
					byte c = b[pos++];
					int n = GetShort(b, ref pos);
					byte[] a = new byte[n];
					System.Array.Copy(b, pos, a, 0, n);
					pos += n;
					CustomType ct;
					if (!s_ByCode.TryGetValue(c, out ct)) throw new Exception("cannot deserialize(): custom type code " + c + " is not registered");
					return ct.m_Deserialize(a);
				}
			}
			throw new Exception("cannot deserialize(): type code " + code);
		}

		static Type ReadType(byte[] b, ref int pos)
		{
			byte code = b[pos++];
			switch (code)
			{
				case Any: return typeof(object);
				case Boolean: return typeof(bool);
				case Byte: return typeof(byte);
				case Short: return typeof(short);
				case Integer: return typeof(int);
				case Long: return typeof(long);
				case Float: return typeof(float);
				case Double: return typeof(double);
				case String: return typeof(string);
				case ByteArray: return typeof(byte[]);
				case IntegerArray: return typeof(int[]);
				case StringArray: return typeof(string[]);
				case ObjectArray: return typeof(object[]);
				case Table: return typeof(Hashtable);
				case Array: return ReadType(b, ref pos).MakeArrayType();
				case Dict: { Type k = ReadType(b, ref pos); return typeof(Dictionary<,>).MakeGenericType(k, ReadType(b, ref pos)); }
				case Custom:
				{
					CustomType ct;
					if (!s_ByCode.TryGetValue(b[pos++], out ct)) throw new Exception("cannot deserialize(): custom type code " + b[pos - 1] + " is not registered");
					return ct.m_Type;
				}
			}
			throw new Exception("cannot deserialize(): type code " + code);
		}
	}
}
