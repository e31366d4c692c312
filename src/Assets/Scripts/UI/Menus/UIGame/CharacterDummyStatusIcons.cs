using UnityEngine;

// The row of status icons shown over a combat dummy.
public class CharacterDummyStatusIcons : MonoBehaviour
{
	public GameObject[] m_Icons;

	public void AllIconsOff()
	{
		if (m_Icons == null)
			return;
		foreach (GameObject icon in m_Icons)
		{
			if (icon)
				icon.SetActive(false);
		}
	}
}
