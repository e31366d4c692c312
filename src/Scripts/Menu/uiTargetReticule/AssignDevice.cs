/*
 * Records which kind of input device a player is bound to and its controller ID. IsControllerID is
 * true only for a controller binding whose ID matches.
 */
using System;

public class AssignDevice
{
	public enum Type
	{
		None,
		Mouse,
		Controller,
		Online
	}

	private Type _type;

	private int _id;

	public Type m_Type => _type;

	public int ControllerID => _id;

	public AssignDevice(Type _t, int _controllerID = 0)
	{
		_type = _t;
		_id = _controllerID;
	}

	public bool IsControllerID(int __id)
	{
		if (_type == Type.Controller)
		{
			return _id == __id;
		}
		return false;
	}
}
