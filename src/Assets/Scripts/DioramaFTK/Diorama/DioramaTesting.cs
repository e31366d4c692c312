using UnityEngine;

// Present in a scene used to try a diorama on its own: while it is enabled, effects that need the full game are skipped.
public class DioramaTesting : MonoBehaviour
{
	public static bool gIsOn;

	private void OnEnable()
	{
		gIsOn = true;
	}

	private void OnDisable()
	{
		gIsOn = false;
	}
}
