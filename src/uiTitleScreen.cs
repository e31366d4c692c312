/*
 * Title screen actions. Choosing single player shows a preparing message, hides the option and
 * leave buttons, and sets the restart action one frame later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Google2u;

public class uiTitleScreen : MonoBehaviour
{
	public Text m_SoloText;
	public Transform m_OptionButton;
	public Transform m_LeaveButton;

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{	
	}

	public void OnSinglePlayer()
	{
		m_SoloText.text = FTKHub.Localized<TextMisc>( "STR_preparingAdventure" );

		m_OptionButton.gameObject.SetActive(false);
		m_LeaveButton.gameObject.SetActive(false);

		StartCoroutine( StartGameCoroutine() );
	}

	IEnumerator StartGameCoroutine()
	{
		// Waiting until the end of the frame lets the message and hidden buttons draw before the
		// restart action is set.
		yield return new WaitForEndOfFrame();

		GameLogic.gAction = "restart";		
	}
}
