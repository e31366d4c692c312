/*
 * Base for menu screens that take input focus. Gaining focus activates the screen and records it
 * in gCurrent. Closing deactivates it and clears gCurrent only if it is still this screen. When
 * m_ButtonOnCancel is set, the cancel input is routed to that button's click handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiScreen : FTKInputFocus
{
	/// <summary>
	/// The most recently focused screen; CloseCurrent closes it through FTKInput.
	/// </summary>
	public static uiScreen gCurrent;

	[System.NonSerialized]
	public bool m_GordMode;

	public Button m_ButtonOnCancel;

	public static void CloseCurrent()
	{
		if (gCurrent)
		{
			FTKInput.Instance.Close(gCurrent);
		}
	}

	public virtual void Show()
	{
		FTKInput.Instance.SetFocus(this, null);
	}

	public override void SetFocus(FTKSelectable _selectCurrent)
	{
		base.gameObject.SetActive(true);
		gCurrent = this;
		base.SetFocus(_selectCurrent);
		if (m_ButtonOnCancel)
		{
			m_Cancel = OnButton;
		}
	}

	public void OnButton()
	{
		m_ButtonOnCancel.onClick.Invoke();
	}

	public override void OnSetFocus()
	{
		base.OnSetFocus();
	}

	public override void OnClose()
	{
		base.gameObject.SetActive(false);
		if (gCurrent == this)
		{
			gCurrent = null;
		}
		base.OnClose();
	}
}
