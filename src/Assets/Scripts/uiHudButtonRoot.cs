using UnityEngine;

// Root of the overworld HUD buttons; holds where the chat box goes once the game has started.
public class uiHudButtonRoot : MonoBehaviour
{
	public Transform m_ChatBoxTarget;

	private static uiHudButtonRoot gInstance;

	public static uiHudButtonRoot Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiHudButtonRoot>();
			}
			return gInstance;
		}
	}

	void Awake()
	{
		gInstance = this;
	}
}
