/*
 * Describes one popup entry: a component name, the kind of member, the member name, its type's
 * assembly-qualified name and the display key built from them.
 */
using UnityEngine;
using System;

public enum ReflectionTargetType
{
	None,
	Property,
	Field,
	Method,
}

[System.Serializable]
public class PopupLine
{
	public string component;
	public ReflectionTargetType type;
	public string target;
	public string targetTypeStr;
	public string key;


	private const string POPUPLINE_EMPTY = "Nothing";

	private const string PATH_FIELDS = "/Fields/";
	private const string PATH_PROPERTIES = "/Properties/";
	private const string PATH_METHODS = "/Methods/";

	public PopupLine() : this( POPUPLINE_EMPTY ){}

	public PopupLine(string keyStr)
	{
		component = string.Empty;
		type = ReflectionTargetType.None;
		target = string.Empty;
		targetTypeStr = string.Empty;
		key = keyStr;
	}

	public PopupLine(string compoName, ReflectionTargetType typ,string targName,System.Type targType)
	{
		component = compoName;
		type = typ;
		target = targName;
        // The assembly-qualified name is what targetType later resolves through Type.GetType.
        targetTypeStr = targType == null ? "NULL" : targType.AssemblyQualifiedName;

		string tmptageName = targType == null ? String.Empty : targType.Name;

		// Example: "Rigidbody", Property, "mass", float gives "Rigidbody/Properties/Single mass".
		// Method puts the type after the name, as in "... (Single)". With None, key stays null.
		switch (type)
		{
		case ReflectionTargetType.Property:
			key = component + PATH_PROPERTIES + tmptageName + " " + target; break;
		case ReflectionTargetType.Field:
			key = component + PATH_FIELDS + tmptageName + " " + target; break;
		case ReflectionTargetType.Method:
			key = component + PATH_METHODS + target + " (" + tmptageName + ")"; break;
		}
	}

	public System.Type targetType { get { return System.Type.GetType( targetTypeStr ); } }

	public static PopupLine Empty { get { return new PopupLine( POPUPLINE_EMPTY ); } }

}
