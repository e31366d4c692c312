using System;
using System.Reflection;
using UnityEngine;

public class uiLocationMenu : MonoBehaviour
{
	[Serializable]
	public class Entry
	{
		public string m_Method;

		public string m_CheckMethod;

		public string m_DisplayAs;
	}

	public static string SetAppearanceFunc = "SetMenuEntryAppearance";

	public Entry[] m_Entries = new Entry[0];

	public AkEventID m_ExitSoundEvent = new AkEventID();

	public void GenerateMenuEntries(uiLocationMenuDisplay _display, MiniHexInfo _hex, CharacterOverworld _cow, bool _isStartOfTurn)
	{
		foreach (Transform child in _display.m_MenuPanel.transform)
		{
			if (child.GetComponent<uiLocationMenuEntry>() != null)
			{
				child.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		foreach (Entry entry in m_Entries)
		{
			AddEntry(_display, entry, _hex, _cow, _isStartOfTurn);
		}
		if (_display.m_LeaveOrEndTurnEntry != null && !string.IsNullOrEmpty(_display.m_LeaveOrEndTurnEntry.m_Method))
		{
			AddEntry(_display, _display.m_LeaveOrEndTurnEntry, _hex, _cow, _isStartOfTurn);
		}
	}

	private void AddEntry(uiLocationMenuDisplay _display, Entry _entry, MiniHexInfo _hex, CharacterOverworld _cow, bool _isStartOfTurn)
	{
		Type hexType = _hex.GetType();
		MethodInfo method = hexType.GetMethod(_entry.m_Method, new Type[] { typeof(CharacterOverworld) });
		if (method == null)
		{
			Debug.LogError("uiLocationMenu: " + hexType.Name + " has no " + _entry.m_Method);
			return;
		}
		string checkName = string.IsNullOrEmpty(_entry.m_CheckMethod) ? _entry.m_Method + "Check" : _entry.m_CheckMethod;
		MethodInfo check = hexType.GetMethod(checkName, new Type[] { typeof(CharacterOverworld), typeof(bool) });
		if (check != null && check.ReturnType == typeof(bool) && !(bool)check.Invoke(_hex, new object[] { _cow, _isStartOfTurn }))
		{
			return;
		}
		uiLocationMenuEntry menuEntry = UnityEngine.Object.Instantiate(_display.m_EntryPrefab);
		menuEntry.transform.SetParent(_display.m_MenuPanel, false);
		menuEntry.transform.localScale = Vector3.one;
		menuEntry.gameObject.SetActive(true);
		string text = string.IsNullOrEmpty(_entry.m_DisplayAs) ? _entry.m_Method : FTKHub.Localized<Google2u.TextMenu>(_entry.m_DisplayAs);
		menuEntry.Initialize(_hex, _cow, method, text);
		MethodInfo appearance = hexType.GetMethod(SetAppearanceFunc);
		if (appearance != null)
		{
			appearance.Invoke(_hex, new object[] { _cow, _isStartOfTurn, menuEntry, _display.m_IsPeep });
		}
	}
}
