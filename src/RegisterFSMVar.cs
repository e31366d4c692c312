using System;

// An object a hero hands to its FSMs (or to the global ones) under a variable name.
[Serializable]
public class RegisterFSMVar
{
	public string m_VariableName;
	public UnityEngine.Object m_Object;
}
