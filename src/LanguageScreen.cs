/*
 * Language picker sub-menu. Choosing a different language saves its code to PlayerPrefs under
 * "Language", flags the start screen as first-time, stops all audio and reloads the main scene.
 * Choosing the current language, or cancelling, only closes the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LanguageScreen : FTKInputFocus
{
	private void Awake()
	{
		this.m_IsOptionSubMenu = true;
		// Cancel input takes the same close path as the close button.
		this.m_Cancel = new OnCancel(this.OnCloseButton);
	}

	public override void OnSetFocus()
	{
		base.OnSetFocus();
		base.gameObject.SetActive(true);
	}

	public void OnButton(global::LanguageButton _lb)
	{
		if (_lb.m_LanguageCode != FTKHub.Instance.m_Language)
		{
			FTKHub.Instance.m_Language = _lb.m_LanguageCode;
			PlayerPrefs.SetString("Language", FTKHub.Instance.m_Language.ToString());
			uiStartGame.gIsFirstTime = true;
			AudioManager.Instance.StopAllSound();
			SceneManager.LoadScene("FTK_main");
		}
		else
		{
			this.Close();
		}
	}

	public void OnCloseButton()
	{
		this.Close();
	}

	public override void OnClose()
	{
		base.gameObject.SetActive(false);
		base.OnClose();
	}
}
