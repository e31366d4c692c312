/*
 * Attribute holding a method name, which it resolves to a public method on a given type.
 */
using System;
using System.Reflection;

public class FTKMakerFieldInteractable : Attribute
{
	string m_Funcname;
	public FTKMakerFieldInteractable(string _funcname)
	{
		m_Funcname = _funcname;
	}
	
	public MethodInfo GetMethodInfo(Type _sourceObject)
	{
		return _sourceObject.GetMethod(m_Funcname);
	}
}
