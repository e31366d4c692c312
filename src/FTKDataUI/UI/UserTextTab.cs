/*
 * Holds inspector references to a tab's list root and text input.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserTextTab : MonoBehaviour
{

	public GameObject m_ListRoot;

	public InputField m_InputText;
    
}
