/*
 * Controls options panel: three toggles pick the input device, and each is stored as a PlayerPrefs
 * int. A list of remap entries is built from FTKInput's remappable keys. Show loads the toggles,
 * switches to the keyboard view and builds the entries. Restoring defaults destroys and rebuilds
 * the entries, and closing destroys them. Controller up/down navigation is chained from the header
 * buttons through each entry row to the restore-default button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiOptionsControl : FTKInputFocus
{
	public enum InputDevice
	{
		MouseController,
		MouseOnly,
		ControllerOnly
	}

	public Toggle m_MouseController;

	public Toggle m_MouseOnly;

	public Toggle m_ControllerOnly;

	public Transform m_Controller;

	public Transform m_Keyboard;

	public Transform m_Keyboard2;

	public Transform m_KeyButton;

	public Transform m_ControllerButton;

	public Transform m_BackButton;

	public Transform m_RestoreDefaultButton;

	public Transform m_EntryRootOverworld;

	public Transform m_EntryRootCombat;

	public FTKRemapButton m_RemapEntryPrefab;

	/// <summary>
	/// Holds every entry that GenerateRemapButtons instantiates; OnClose and OnRestoreDefault
	/// destroy exactly these objects, so an entry must be added here to be cleaned up.
	/// </summary>
	private List<FTKRemapButton> m_RemapList;

	private void Awake()
	{
		m_IsOptionSubMenu = true;
		// Loading here makes the toggles reflect the stored prefs before the panel is first shown.
		LoadSetting();
		m_Cancel = Close;
	}

	/// <summary>
	/// The first stored option that is on wins, in the order MouseController, MouseOnly,
	/// ControllerOnly. Missing keys default to 1, so with no saved prefs MouseController is on and
	/// the other two are off. Example: MouseController=0, MouseOnly=0, ControllerOnly=1 turns on
	/// only ControllerOnly.
	/// </summary>
	public void LoadSetting()
	{
		m_MouseController.isOn = PlayerPrefs.GetInt("MouseController", 1) == 1;
		if (m_MouseController.isOn)
		{
			m_MouseOnly.isOn = false;
			m_ControllerOnly.isOn = false;
		}
		else
		{
			m_MouseOnly.isOn = PlayerPrefs.GetInt("MouseOnly", 1) == 1;
			if (m_MouseOnly.isOn)
			{
				m_ControllerOnly.isOn = false;
			}
			else
			{
				m_ControllerOnly.isOn = PlayerPrefs.GetInt("ControllerOnly", 1) == 1;
			}
		}
	}

	/// <summary>
	/// Checks the toggles in the same order as LoadSetting and falls back to ControllerOnly, so it
	/// returns ControllerOnly even when no toggle is on.
	/// </summary>
	public InputDevice GetInputOption()
	{
		if (m_MouseController.isOn)
		{
			return InputDevice.MouseController;
		}
		if (m_MouseOnly.isOn)
		{
			return InputDevice.MouseOnly;
		}
		return InputDevice.ControllerOnly;
	}

	private void GenerateRemapButtons()
	{
		m_RemapList = new List<FTKRemapButton>();
		// Each key gets an entry for its positive direction, and a second one for its negative
		// direction when m_HasNegative is set. Combat keys go under the combat root and all other
		// keys under the overworld root.
		foreach (FTKInput.RemapKeyInfo remappableKey in FTKInput.Instance.m_RemappableKeys)
		{
			Transform parent = m_EntryRootOverworld;
			if (remappableKey.m_InCombat)
			{
				parent = m_EntryRootCombat;
			}
			FTKRemapButton fTKRemapButton = UnityEngine.Object.Instantiate(m_RemapEntryPrefab);
			m_RemapList.Add(fTKRemapButton);
			// Passing false keeps the prefab's local layout under the new parent instead of
			// preserving its world position.
			fTKRemapButton.transform.SetParent(parent, worldPositionStays: false);
			fTKRemapButton.AssignInput(remappableKey.m_ActionName, remappableKey, _isPositive: true);
			if (!remappableKey.m_HasNegative)
			{
				continue;
			}
			fTKRemapButton = UnityEngine.Object.Instantiate(m_RemapEntryPrefab);
			m_RemapList.Add(fTKRemapButton);
			fTKRemapButton.transform.SetParent(parent, worldPositionStays: false);
			fTKRemapButton.AssignInput(remappableKey.m_ActionName, remappableKey, _isPositive: false);
		}
		// The array holds the two key-button transforms of the previous entry, so each column can
		// be linked to the entry above it.
		int num = 0;
		Transform[] array = new Transform[2];
		foreach (FTKRemapButton remapButton in m_RemapList)
		{
			// The first entry is linked to the header: the back and controller buttons lead to its
			// first remap button, and the keyboard button leads to both key buttons.
			if (num == 0)
			{
				uiItemIcon.SetNavigatePairUpDown(m_BackButton.transform, remapButton.m_KeyButtons[0].m_RemapButton.transform);
				uiItemIcon.SetNavigatePairUpDown(m_ControllerButton.transform, remapButton.m_KeyButtons[0].m_RemapButton.transform);
				uiItemIcon.SetNavigatePairUpDown(m_KeyButton.transform, remapButton.m_KeyButtons[0].transform);
				uiItemIcon.SetNavigatePairUpDown(m_KeyButton.transform, remapButton.m_KeyButtons[1].transform);
			}
			else
			{
				uiItemIcon.SetNavigatePairUpDown(array[0], remapButton.m_KeyButtons[0].transform);
				uiItemIcon.SetNavigatePairUpDown(array[1], remapButton.m_KeyButtons[1].transform);
			}
			array[0] = remapButton.m_KeyButtons[0].transform;
			array[1] = remapButton.m_KeyButtons[1].transform;
			num++;
		}
		// After the loop the array holds the last entry's buttons, which lead down to
		// restore-default; with no remappable keys both slots are still null here.
		uiItemIcon.SetNavigatePairUpDown(array[0], m_RestoreDefaultButton);
		uiItemIcon.SetNavigatePairUpDown(array[1], m_RestoreDefaultButton);
	}

	public override void OnSetFocus()
	{
		base.OnSetFocus();
		gameObject.SetActive(true);
	}

	public void Show()
	{
		// The keyboard view is the default each time the panel opens, and the entries are built
		// fresh from the current bindings.
		LoadSetting();
		OnKeyboard();
		GenerateRemapButtons();
	}

	public override void OnClose()
	{
		gameObject.SetActive(false);
		foreach (FTKRemapButton remapButton in m_RemapList)
		{
			UnityEngine.Object.Destroy(remapButton.gameObject);
		}
		base.OnClose();
	}

	public void OnRestoreDefault()
	{
		// Resets FTKInput's bindings and notifies listeners, then replaces the old entries with
		// new ones built from the restored keys.
		FTKInput.Instance.RestoreDefaultInputMap();
		FTKInput.Instance.AssignKeyMouseButtons();
		FTKInput.Instance.KeyBindingChangeNotify();
		foreach (FTKRemapButton remapButton in m_RemapList)
		{
			UnityEngine.Object.Destroy(remapButton.gameObject);
		}
		GenerateRemapButtons();
	}

	public void OnController()
	{
		m_Controller.gameObject.SetActive(true);
		m_Keyboard.gameObject.SetActive(false);
		m_Keyboard2.gameObject.SetActive(false);
	}

	public void OnKeyboard()
	{
		m_Controller.gameObject.SetActive(false);
		m_Keyboard.gameObject.SetActive(true);
		m_Keyboard2.gameObject.SetActive(true);
	}

	/// <summary>
	/// These handlers only persist the choice; LoadSetting and GetInputOption read the toggles
	/// themselves.
	/// </summary>
	public void OnToggleMouseController(bool _v)
	{
		PlayerPrefs.SetInt("MouseController", _v ? 1 : 0);
	}

	public void OnToggleMouseOnly(bool _v)
	{
		PlayerPrefs.SetInt("MouseOnly", _v ? 1 : 0);
	}

	public void OnToggleControllerOnly(bool _v)
	{
		PlayerPrefs.SetInt("ControllerOnly", _v ? 1 : 0);
	}
}
