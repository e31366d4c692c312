// Stand-in for ProMouse (the Asset Store cursor plugin): moves the Unity stand-in's mouse position instead of the OS cursor.
using System;
using UnityEngine;

public class ProMouse : MonoBehaviour
{
	static ProMouse s_Instance;

	public static ProMouse Instance
	{
		get
		{
			if (s_Instance == null) s_Instance = FindObjectOfType<ProMouse>() ?? new GameObject("ProMouse").AddComponent<ProMouse>();
			return s_Instance;
		}
	}

	public bool MouseBusy { get { return false; } }

	public void SetCursorPosition(int x, int y) { Input.SetMousePosition(new Vector3(x, y, 0f)); }
}
