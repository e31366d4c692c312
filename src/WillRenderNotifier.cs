/*
 * Passes OnWillRenderObject from this renderer's object on to m_Avatar.
 */
using UnityEngine;

public class WillRenderNotifier : MonoBehaviour
{
	public CharacterEventListener m_Avatar;

	private void OnWillRenderObject()
	{
		m_Avatar.OnWillRenderObject();
	}
}
