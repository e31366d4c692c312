/// <summary>
/// Helper class for encoding and decoding unique player save game ID's.
/// Format is A B where... 
/// A is a single character that determines the type of ID.  See Type for mapping.
/// B is the actual ID.
/// </summary>
public class PlayerSaveGameID
{
	public enum Type
	{
		None = -1,
		SteamUID = 0,
		OnlineName = 1,
	}
	
	private static TypeCharCode[] gCharCodes = new TypeCharCode[]
	{
		new TypeCharCode(Type.SteamUID,'s'),
		new TypeCharCode(Type.OnlineName,'n'),
	};
	
	private struct TypeCharCode
	{
		public Type m_Type;
		public char m_Char;
		
		public TypeCharCode(Type _type, char _char)
		{
			m_Type = _type;
			m_Char = _char;
		}
	}
	
	public Type   m_Type;
	public string m_ID;
	
	public PlayerSaveGameID()
	{
		m_Type = Type.None;
		m_ID = string.Empty;
	}
	
	public PlayerSaveGameID(Type _t, string _id)
	{
		m_Type = _t;
		m_ID = _id;
	}
	
	public PlayerSaveGameID(string _s)
	{
		// _s must be non-empty. The first character is the type code and the rest is the ID, so
		// "s123" gives SteamUID and "123".
		char[] c = _s.ToCharArray(0,1);
		m_Type = CodeToType(c[0]);
		m_ID = _s.Substring(1);
	}
	
	public static Type CodeToType(char _char)
	{
		foreach (TypeCharCode tcc in gCharCodes)
		{
			if (tcc.m_Char == _char)
			{
				return tcc.m_Type;
			}
		}
		// An unknown code character decodes as OnlineName.
		return Type.OnlineName;
	}
	
	private static char TypeToCode(Type _type)
	{
		foreach (TypeCharCode tcc in gCharCodes)
		{
			if (tcc.m_Type == _type)
			{
				return tcc.m_Char;
			}
		}
		// None, or any unmapped type, encodes as 's', so it decodes back as SteamUID.
		return gCharCodes[0].m_Char;
	}
	
	public string GetEncodedString()
	{
		return TypeToCode(m_Type) + m_ID;
	}
}
