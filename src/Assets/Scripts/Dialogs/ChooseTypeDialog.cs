/*
 * Shows a "Choose A Type" modal with the caller's actions plus an added Close action, which is the
 * focused button.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

public class ChooseTypeDialog : Dialog
{
	public Transform m_DialogRoot;

	public void Show(UIWidgets.DialogActions _d)
	{
		_d.Add("Close", Dialog.Close);
		
		base.Show(
			"Choose A Type",
			string.Empty,
			_d,
			"Close",
			null, null,
			true, null, new Color(0, 0, 0, 0.8f));
	}
}
