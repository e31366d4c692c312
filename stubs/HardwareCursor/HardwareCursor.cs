// Stand-in for HardwareCursor (native cursor plugin): the controller-driven cursor moves the Unity stand-in's mouse position.
using System;
using UnityEngine;

public static class HardwareCursor
{
	// Moves the cursor by a velocity (pixels per second) for this frame.
	public static void SimulateController(float velocityX, float velocityY)
	{
		Input.SetMousePosition(Input.mousePosition + new Vector3(velocityX, velocityY, 0f) * Time.deltaTime);
	}
}
