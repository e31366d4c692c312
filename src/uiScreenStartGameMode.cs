/// <summary>
/// A screen that logs an error on gaining focus, without running the base focus handling.
/// </summary>
public class uiScreenStartGameMode : uiScreen
{
	public override void OnSetFocus()
	{
		UnityEngine.Debug.LogError("uiScreenStartGameMode");
	}
}
