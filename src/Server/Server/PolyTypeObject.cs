using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// KISS version of an object that holds a value. Can hold primitive types like int, float, bool.
/// Supports implicit cast to related primitive types
/// Holding an UnityEngine.Object is supported
/// Supports Unity struct : Color, Rect, Vector, Quaternion
/// </summary>
[System.Serializable]
public class PolyTypeObject
{
    [System.Serializable]
    public class PolyEnum
    {
        public string type;
        public string value;

        public PolyEnum(): this(null, String.Empty) {}

        public PolyEnum(Type enumType, string enumValue)
        {
            type = enumType == null ? String.Empty : enumType.AssemblyQualifiedName;
            value = enumValue;
        }
        
        public Type systemType { get { return Type.GetType( type ); } }
        /// <summary>
        /// Null when no type is stored or when no member's ToString name equals value.
        /// </summary>
        public Enum toEnum { get {
                if (String.IsNullOrEmpty( type )) { return null; }
                Array enumVals = Enum.GetValues( systemType );
                Enum[] enumItems = new Enum[enumVals.Length];
                for (int i = 0; i < enumItems.Length; ++i)
                {
                    enumItems[i] = (Enum)enumVals.GetValue( i );
                }
                Enum sel = enumItems.FirstOrDefault( e => e.ToString() == value );
                return sel;
            }}
    }

	/// <summary>
	/// Unity serializes this enum by integer value, so new members go at the end. Reordering would
	/// change what saved objects hold.
	/// </summary>
	public enum PolyType
	{
		String = 0,
        Enum,
		Integer,
		Float,
		Bool,
		Color,
		Vec2,
		Vec3,
		Vec4,
		Unity,
		None,
        Quaternion,
	}

	/// <summary>
	/// Every kind has its own field. Only the field named by current is returned by value.
	/// </summary>
	public string strValue;
    public PolyEnum enumValue;
	public int intValue;
	public float floatValue;
	public bool boolValue;
	public Color colorValue;
	public Vector2 vec2Value;
	public Vector3 vec3Value;
	public Vector4 vec4Value;
    public Quaternion quatValue;
	public UnityEngine.Object objValue;


	public PolyType current = PolyType.None;
	

	/// <summary>
	/// Default constructor.
	/// </summary>
	public PolyTypeObject()
	{
		// current stays None, so value reads null until a SetValue call. boolValue true and
		// colorValue white are what the casts return when their kind was never set.
		strValue = String.Empty;
        enumValue = new PolyEnum();
		intValue = 0;
		floatValue = 0f;
		boolValue = true;
		colorValue = Color.white;
		vec2Value = Vector2.zero;
		vec3Value = Vector3.zero;
		vec4Value = Vector4.zero;
        quatValue = Quaternion.identity;
		objValue = null;
		current = PolyType.None;
	}


    /// <summary>
    /// Does not chain to the default constructor, so unset fields keep CLR defaults (null strValue
    /// and enumValue). Types match exactly: an enum type or a UnityEngine.Object subclass falls
    /// through and leaves current at None.
    /// </summary>
    public PolyTypeObject(Type t)
    {
        if (t == typeof(string)) SetValue( String.Empty );
        // Can't set an Enum here without known type
        else if (t == typeof(PolyEnum)) SetValue( new PolyEnum() );
        else if (t == typeof(int)) SetValue( 0 );
        else if (t == typeof(float)) SetValue( 0f );
        else if (t == typeof(bool)) SetValue( false );
        else if (t == typeof(Color)) SetValue( Color.white );
        else if (t == typeof(Vector2)) SetValue( Vector2.zero );
        else if (t == typeof(Vector3)) SetValue( Vector3.zero );
        else if (t == typeof(Vector4)) SetValue( Vector4.zero );
        else if (t == typeof(Quaternion)) SetValue( Quaternion.identity );
        else if (t == typeof(UnityEngine.Object)) SetValue( (UnityEngine.Object)null );
    }

	/// <summary>
	/// Construct from string.
	/// </summary>
	/// <param name="strVal">String value.</param>
	public PolyTypeObject(string strVal) : this()
	{
		SetValue(strVal);
	}

	/// <summary>
	/// Construct from enumVal.
	/// </summary>
	/// <param name="enumVal">Enum value.</param>
	public PolyTypeObject(PolyEnum enumVal) : this()
	{
		SetValue(enumVal);
	}
	
	/// <summary>
	/// Construct from integer.
	/// </summary>
	/// <param name="intVal">Integer value.</param>
	public PolyTypeObject(int intVal) : this()
	{
		SetValue(intVal);
	}

	/// <summary>
	/// Construct flom float.
	/// </summary>
	/// <param name="floatVal">Float value.</param>
	public PolyTypeObject(float floatVal) : this()
	{
		SetValue(floatVal);
	}

	/// <summary>
	/// Construct from bool.
	/// </summary>
	/// <param name="boolVal">Bool value.</param>
	public PolyTypeObject(bool boolVal) : this()
	{
		SetValue(boolVal);
	}

	/// <summary>
	/// Construct from Color.
	/// </summary>
	/// <param name="colorVal">Color value.</param>
	public PolyTypeObject(Color colorVal) : this()
	{
		SetValue(colorVal);
	}

	/// <summary>
	/// Construct from Vector2.
	/// </summary>
	/// <param name="vec2Val">Vector2 value.</param>
	public PolyTypeObject(Vector2 vec2Val) : this()
	{
		SetValue(vec2Val);
	}

	/// <summary>
	/// Construct from Vector3.
	/// </summary>
	/// <param name="vec3Val">Vector3 value.</param>
	public PolyTypeObject(Vector3 vec3Val) : this()
	{
		SetValue(vec3Val);
	}

	/// <summary>
	/// Construct from Vector4.
	/// </summary>
	/// <param name="vec4Val">Vector4 value.</param>
	public PolyTypeObject(Vector4 vec4Val) : this()
	{
		SetValue(vec4Val);
	}

	/// <summary>
	/// Construct from Quaternion.
	/// </summary>
	/// <param name="quatVal">Quaternion value.</param>
	public PolyTypeObject(Quaternion quatVal) : this()
	{
		SetValue(quatVal);
	}

	/// <summary>
	/// Construct from UnityEngine.Object.
	/// </summary>
	/// <param name="objVal">Object value.</param>
	public PolyTypeObject(UnityEngine.Object objVal) : this()
	{
		SetValue(objVal);
	}

	/// <summary>
	/// Current value.
	/// </summary>
	public object value
	{
		get {
			switch (current)
			{
			case PolyType.None:
				return null;
			case PolyType.String:
                return strValue;
            case PolyType.Enum:
                return enumValue.toEnum;
			case PolyType.Integer:
				return intValue;
			case PolyType.Float:
				return floatValue;
			case PolyType.Bool:
				return boolValue;
			case PolyType.Color:
				return colorValue;
			case PolyType.Vec2:
				return vec2Value;
			case PolyType.Vec3:
				return vec3Value;
			case PolyType.Vec4:
				return vec4Value;
            case PolyType.Quaternion:
                return quatValue;
			case PolyType.Unity:
                // IsNull uses Unity's overloaded ==, so a destroyed object reads as null.
                return !IsNull(objValue) ? objValue : null;
			}

			return null;
		}
	}


    /// <summary>
    /// Get the System.Type of the current value.
    /// </summary>
    public Type type
    {
        get {
            switch (current)
            {
            case PolyType.None:
                return null;
            case PolyType.String:
                return typeof(string);
            case PolyType.Enum:
                // For Enum this is typeof(PolyEnum), not the type of the enum held.
                return enumValue.GetType();
            case PolyType.Integer:
                return typeof(int);
            case PolyType.Float:
                return typeof(float);
            case PolyType.Bool:
                return typeof(bool);
            case PolyType.Color:
                return typeof(Color);
            case PolyType.Vec2:
                return typeof(Vector2);
            case PolyType.Vec3:
                return typeof(Vector3);
            case PolyType.Vec4:
                return typeof(Vector4);
            case PolyType.Quaternion:
                return typeof(Quaternion);
            case PolyType.Unity:
                // Unity's == applies here too, so a destroyed object yields null.
                return objValue != null ? objValue.GetType() : null;
            }

            return null;
        }
    }

	/// <summary>
	/// Sets string value
	/// </summary>
	private void SetValue(string strVal)
	{
		// Each SetValue changes only its own field and current. Other fields keep their old
		// values.
		strValue = strVal;
		current = PolyType.String;
	}
	
    /// <summary>
    /// Sets enum value
    /// </summary>
    private void SetValue(PolyEnum enumVal)
    {
        enumValue = enumVal;
        current = PolyType.Enum;
    }
    
    /// <summary>
    /// Sets int value
    /// </summary>
	private void SetValue(int intVal)
	{
		intValue = intVal;
		current = PolyType.Integer;
	}
	
    /// <summary>
    /// Sets float value
    /// </summary>
	private void SetValue(float floatVal)
	{
		floatValue = floatVal;
		current = PolyType.Float;
	}
	
    /// <summary>
    /// Sets bool value
    /// </summary>
	private void SetValue(bool boolVal)
	{
		boolValue = boolVal;
		current = PolyType.Bool;
	}
	
    /// <summary>
    /// Sets Color value
    /// </summary>
	private void SetValue(Color colorVal)
	{
		colorValue = colorVal;
		current = PolyType.Color;
	}
	
    /// <summary>
    /// Sets Vector2 value
    /// </summary>
	private void SetValue(Vector2 vec2Val)
	{
		vec2Value = vec2Val;
		current = PolyType.Vec2;
	}
	
    /// <summary>
    /// Sets Vector3 value
    /// </summary>
	private void SetValue(Vector3 vec3Val)
	{
		vec3Value = vec3Val;
		current = PolyType.Vec3;
	}
	
    /// <summary>
    /// Sets Vector4 value
    /// </summary>
	private void SetValue(Vector4 vec4Val)
	{
		vec4Value = vec4Val;
		current = PolyType.Vec4;
	}

    /// <summary>
    /// Sets Quaternion value
    /// </summary>
    private void SetValue(Quaternion quatVal)
    {
        quatValue = quatVal;
        current = PolyType.Quaternion;
    }

    /// <summary>
    /// Sets Object value
    /// </summary>
	private void SetValue(UnityEngine.Object objVal)
	{
		objValue = objVal;
		current = PolyType.Unity;
	}
	
    /// <summary>
    /// String cast overload
    /// </summary>
	public static implicit operator string(PolyTypeObject st)
	{ return st.strValue; }

    /// <summary>
    /// String cast overload
    /// </summary>
	public static implicit operator PolyTypeObject(string arg)
	{ return new PolyTypeObject(arg); }
	
    /// <summary>
    /// Enum cast overload
    /// </summary>
    public static implicit operator PolyEnum(PolyTypeObject st)
    { return st.enumValue; }
    
    /// <summary>
    /// Enum cast overload
    /// </summary>
    public static implicit operator PolyTypeObject(PolyEnum arg)
    { return new PolyTypeObject(arg); }
	
    /// <summary>
    /// Int cast overload
    /// </summary>
	public static implicit operator int(PolyTypeObject st)
	{ return st.intValue; }
	
    /// <summary>
    /// Int cast overload
    /// </summary>
	public static implicit operator PolyTypeObject(int arg)
	{ return new PolyTypeObject(arg); }

    /// <summary>
    /// Float cast overload
    /// </summary>
    public static implicit operator float(PolyTypeObject st)
    { return st.floatValue; }
    
    /// <summary>
    /// Float cast overload
    /// </summary>
    public static implicit operator PolyTypeObject(float arg)
    { return new PolyTypeObject(arg); }

    /// <summary>
    /// Bool cast overload
    /// </summary>
    public static implicit operator bool(PolyTypeObject st)
    { return st.boolValue; }
    
    /// <summary>
    /// Bool cast overload
    /// </summary>
    public static implicit operator PolyTypeObject(bool arg)
    { return new PolyTypeObject(arg); }

    /// <summary>
    /// Color cast overload
    /// </summary>
    public static implicit operator Color(PolyTypeObject st)
    { return st.colorValue; }
    
    /// <summary>
    /// Color cast overload
    /// </summary>
    public static implicit operator PolyTypeObject(Color arg)
    { return new PolyTypeObject(arg); }

    /// <summary>
    /// Vector2 cast overload
    /// </summary>
    public static implicit operator Vector2(PolyTypeObject st)
    { return st.vec2Value; }
    
    /// <summary>
    /// Vector2 cast overload
    /// </summary>
    public static implicit operator PolyTypeObject(Vector2 arg)
    { return new PolyTypeObject(arg); }

    /// <summary>
    /// Vector3 cast overload
    /// </summary>
    public static implicit operator Vector3(PolyTypeObject st)
    { return st.vec3Value; }
    
    /// <summary>
    /// Vector3 cast overload
    /// </summary>
    public static implicit operator PolyTypeObject(Vector3 arg)
    { return new PolyTypeObject(arg); }

    /// <summary>
    /// Vector4 cast overload
    /// </summary>
    public static implicit operator Vector4(PolyTypeObject st)
    { return st.vec4Value; }
    
    /// <summary>
    /// Vector4 cast overload
    /// </summary>
    public static implicit operator PolyTypeObject(Vector4 arg)
    { return new PolyTypeObject(arg); }

    /// <summary>
    /// Quaternion cast overload
    /// </summary>
    public static implicit operator Quaternion(PolyTypeObject st)
    { return st.quatValue; }
    
    /// <summary>
    /// Quaternion cast overload
    /// </summary>
    public static implicit operator PolyTypeObject(Quaternion arg)
    { return new PolyTypeObject(arg); }

    /// <summary>
    /// Unity object cast overload
    /// </summary>
    public static implicit operator UnityEngine.Object(PolyTypeObject st)
    { return st.objValue; }
    
    /// <summary>
    /// Unity object cast overload
    /// </summary>
    public static implicit operator PolyTypeObject(UnityEngine.Object arg)
    { return new PolyTypeObject(arg); }


	/// <summary>
	/// Lerp type a to b with t ratio for given type
	/// </summary>
	public static object Lerp(object a, object b, float t, PolyType type)
	{
		// Discrete kinds snap halfway: t 0.49 returns a and t 0.5 returns b. They are handled
		// before the null check, so a null endpoint is returned as is.
		switch (type)
		{
		case PolyType.None:
			return null;
		case PolyType.String:
            return t < 0.5f ? a : b;
        case PolyType.Unity:
            return t < 0.5f ? a : b;
        case PolyType.Bool:
            return t < 0.5f ? a : b;
        case PolyType.Enum:
            return t < 0.5f ? a : b;
		}

        // Interpolating kinds need both endpoints. If either is null the result is null.
        if (a == null || b == null) return null;

		// Unity's Lerp and Slerp clamp t to 0..1, so eases that overshoot do not extrapolate.
		switch (type)
		{
        case PolyType.Integer:
            // Convert.ToSingle accepts any boxed number. For example, a 0, b 10, t 0.26 gives 2.6,
            // which rounds to 3.
            return Mathf.RoundToInt(Mathf.Lerp(Convert.ToSingle(a), Convert.ToSingle(b), t));
		case PolyType.Float:
			// Unboxing needs exactly a boxed float; a boxed int or double throws
			// InvalidCastException.
			return Mathf.Lerp((float)a, (float)b, t);
		case PolyType.Color:
			return Color.Lerp((Color)a, (Color)b, t);
		case PolyType.Vec2:
			return Vector2.Lerp((Vector2)a, (Vector2)b, t);
		case PolyType.Vec3:
			return Vector3.Lerp((Vector3)a, (Vector3)b, t);
		case PolyType.Vec4:
			return Vector4.Lerp((Vector4)a, (Vector4)b, t);
        case PolyType.Quaternion:
            return Quaternion.Slerp((Quaternion)a, (Quaternion)b, t);
		}

        return null;
    }

	/// <summary>
	/// Is the current value tweenable.
	/// </summary>
    public bool CanBeTweened()
    {
        // True exactly for the kinds that Lerp interpolates. The other kinds only snap.
        switch (current)
        {
        case PolyType.None:
            return false;
        case PolyType.String:
            return false;
        case PolyType.Enum:
            return false;
        case PolyType.Bool:
            return false;
        case PolyType.Unity:
            return false;
        case PolyType.Integer:
            return true;
        case PolyType.Float:
            return true;
        case PolyType.Color:
            return true;
        case PolyType.Vec2:
            return true;
        case PolyType.Vec3:
            return true;
        case PolyType.Vec4:
            return true;
        case PolyType.Quaternion:
            return true;
        }

        return false;
    }

    /// <summary>
    /// The constraint binds == to UnityEngine.Object's operator, which also treats destroyed
    /// objects as null.
    /// </summary>
    private bool IsNull<T>(T obj) where T : UnityEngine.Object
    {
        return obj == null;
    }
}
