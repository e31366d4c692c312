// Stand-in for MouseVisibility (cursor plugin component): shows or hides the cursor while enabled.
using System;
using UnityEngine;

public class MouseVisibility : MonoBehaviour
{
	static MouseVisibility s_Instance;

	public static MouseVisibility Instance
	{
		get
		{
			if (s_Instance == null) s_Instance = FindObjectOfType<MouseVisibility>() ?? new GameObject("MouseVisibility").AddComponent<MouseVisibility>();
			return s_Instance;
		}
	}

	public void ShowMouseCursor(bool show)
	{
		if (enabled) Cursor.visible = show;
	}
}
