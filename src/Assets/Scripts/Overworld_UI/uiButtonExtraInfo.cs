/*
 * Clears the extra-info label whenever enabled and shows given text inside parentheses.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiButtonExtraInfo : MonoBehaviour {

	public Text m_ExtraInfo;

	void OnEnable()
	{
		m_ExtraInfo.text = string.Empty;
	}

	public void SetExtraInfo(string _extra)
	{
		m_ExtraInfo.text = "(" + _extra + ")";
	}
}
