using UnityEngine;
using UnityEngine.UI;

// The game settings page of the options menu; kept in PlayerPrefs.
public class uiOptionsGame : FTKInputFocus
{
	public Toggle m_LockCursor;
	public Toggle m_IgnoreControllers;

	private void Awake()
	{
		m_IsOptionSubMenu = true;
		m_Cancel = Close;
		LoadSetting();
		m_LockCursor.onValueChanged.AddListener(OnToggleLockCursor);
		m_IgnoreControllers.onValueChanged.AddListener(OnToggleIgnoreControllers);
	}

	public void LoadSetting()
	{
		m_LockCursor.isOn = PlayerPrefs.GetInt("LockCursor", 0) == 1;
		m_IgnoreControllers.isOn = PlayerPrefs.GetInt("IgnoreControllers", 0) == 1;
	}

	public override void OnSetFocus()
	{
		base.OnSetFocus();
		gameObject.SetActive(true);
		LoadSetting();
	}

	public void OnToggleLockCursor(bool _v)
	{
		PlayerPrefs.SetInt("LockCursor", _v ? 1 : 0);
		if (!_v)
		{
			Cursor.lockState = CursorLockMode.None;
		}
	}

	public void OnToggleIgnoreControllers(bool _v)
	{
		PlayerPrefs.SetInt("IgnoreControllers", _v ? 1 : 0);
	}

	public override void OnClose()
	{
		gameObject.SetActive(false);
		base.OnClose();
	}
}
