using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class uiLocationMenuEntry : uiFTKButton
{
	public Text m_Text0;

	public CanvasGroup m_CanvasGroup;

	[NonSerialized]
	public MethodInfo m_MethodInfo;

	[NonSerialized]
	public MiniHexInfo m_MiniHexInfo;

	[NonSerialized]
	public CharacterOverworld m_Cow;

	[NonSerialized]
	public bool m_Disabled;

	private bool m_ClickAssigned;

	public override void Awake()
	{
		base.Awake();
		if (m_Text0 == null)
		{
			m_Text0 = GetComponentInChildren<Text>();
		}
		if (m_CanvasGroup == null)
		{
			m_CanvasGroup = GetComponent<CanvasGroup>();
		}
		if (!m_ClickAssigned && GetComponent<Button>() != null)
		{
			AssignButtonClickAction(OnClick);
			m_ClickAssigned = true;
		}
	}

	public void Initialize(MiniHexInfo _hex, CharacterOverworld _cow, MethodInfo _method, string _text)
	{
		m_MiniHexInfo = _hex;
		m_Cow = _cow;
		m_MethodInfo = _method;
		m_Disabled = false;
		m_Text0.text = _text;
		Button button = GetComponent<Button>();
		if (button != null)
		{
			button.interactable = true;
		}
		if (m_CanvasGroup != null)
		{
			m_CanvasGroup.alpha = 1f;
		}
	}

	public void DisableButton()
	{
		m_Disabled = true;
		Button button = GetComponent<Button>();
		if (button != null)
		{
			button.interactable = false;
		}
		if (m_CanvasGroup != null)
		{
			m_CanvasGroup.alpha = 0.5f;
		}
	}

	public void OnClick()
	{
		if (m_Disabled || m_MethodInfo == null || m_MiniHexInfo == null)
		{
			return;
		}
		m_MethodInfo.Invoke(m_MiniHexInfo, new object[] { m_Cow });
	}
}
