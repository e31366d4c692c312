/*
 * Sends a click on a yes or no button of the global message to that message's matching handler,
 * chosen by m_ButtonType.
 */
using UnityEngine.EventSystems;

public class uiGlobalMessageHudChoiceButton : uiFTKButton, IPointerClickHandler
{
	public enum ChoiceType
	{
		Yes = 0,
		No = 1
	}

	public ChoiceType m_ButtonType;

	public override void Awake()
	{
		base.Awake();
		// Registers UseButton as the click action once base setup is done.
		base.AssignButtonClickAction(UseButton);
	}

	public void UseButton()
	{
		switch (m_ButtonType)
		{
			case ChoiceType.Yes:
				FTKUI.Instance.m_GlobalMessage.UseYesButton();
				break;
			case ChoiceType.No:
				FTKUI.Instance.m_GlobalMessage.UseNoButton();
				break;
		}
	}
}
