/*
 * Captures a new key binding for one slot of an FTKRemapButton. A click sets the polling flag, and
 * Update then runs a two-phase state machine. Phase 0 runs once, disabling the options menu, mouse
 * input and cursor and clearing the captured state. Phase 1 runs every frame, previewing held keys
 * in the label and committing on key release. Committing writes the key and modifiers into slot
 * m_Index of the shared RemapKeyInfo, then StopPolling restores everything phase 0 changed.
 */
using System;
using System.Collections.Generic;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

public class uiRemapButton : MonoBehaviour
{
	public Text m_Text;

	[NonSerialized]
	public FTKRemapButton m_RemapButton;

	[NonSerialized]
	public int m_Index;

	private bool m_IsStartPolling;

	private int m_PollingPhase;

	/// <summary>
	/// Cursor visibility from before polling, restored by StopPolling.
	/// </summary>
	private bool m_CursorVisible;

	private KeyCode m_CurrentMainKey;

	private FTKInput.FTKModifierKeyFlags m_CurrentModifiers;

	public void OnButtonClick()
	{
		this.m_IsStartPolling = true;
	}

	/// <summary>
	/// Each detector scans every KeyCode in enum order and returns the first match, or KeyCode.None
	/// when nothing matches.
	/// </summary>
	public KeyCode DetectKeyOrButton()
	{
		foreach (object obj in Enum.GetValues(typeof(KeyCode)))
		{
			KeyCode keyCode = (KeyCode)obj;
			if (Input.GetKey(keyCode))
			{
				return keyCode;
			}
		}
		return KeyCode.None;
	}

	public KeyCode DetectKeyOrButtonDown()
	{
		foreach (object obj in Enum.GetValues(typeof(KeyCode)))
		{
			KeyCode keyCode = (KeyCode)obj;
			if (Input.GetKeyDown(keyCode))
			{
				return keyCode;
			}
		}
		return KeyCode.None;
	}

	public KeyCode DetectKeyOrButtonUp()
	{
		foreach (object obj in Enum.GetValues(typeof(KeyCode)))
		{
			KeyCode keyCode = (KeyCode)obj;
			if (Input.GetKeyUp(keyCode))
			{
				return keyCode;
			}
		}
		return KeyCode.None;
	}

	private void Update()
	{
		if (!this.m_IsStartPolling)
		{
			return;
		}
		if (this.m_PollingPhase == 0)
		{
			this.m_PollingPhase = 1;
			uiOptionsMenu.Instance.m_ControlOptions.enabled = false;
			FTKInput.Instance.m_StandaloneInputModule.allowMouseInput = false;
			MouseVisibility.Instance.enabled = false;
			this.m_CursorVisible = Cursor.visible;
			Cursor.visible = false;
			string arg = FTKHub.Localized<TextMenu>("STR_bindKeyTitle");
			string arg2 = FTKHub.Localized<TextMenu>("STR_bindKeyPrompt");
			string arg3 = FTKHub.Localized<TextMenu>(this.m_RemapButton.m_RemapInfo.m_DisplayName);
			if (!this.m_RemapButton.m_IsPositive)
			{
				arg3 = FTKHub.Localized<TextMenu>(this.m_RemapButton.m_RemapInfo.m_DisplayNameNeg);
			}
			string message = string.Format(arg2, arg3);
			this.m_CurrentModifiers = FTKInput.FTKModifierKeyFlags.None;
			this.m_CurrentMainKey = KeyCode.None;
			FTKVersion.Instance.SetInteractable(false);
		}
		else if (this.m_PollingPhase == 1)
		{
			// Live preview: the modifiers captured so far, then the first held non-modifier key.
			// Actions with a negative side accept only keyboard keys; other actions also accept
			// mouse buttons.
			List<KeyCode> keyFromModifier = FTKInput.GetKeyFromModifier(this.m_CurrentModifiers);
			string text = string.Empty;
			foreach (KeyCode key in keyFromModifier)
			{
				text = text + FTKInput.Instance.m_ModKeyStrings[key] + "+";
			}
			KeyCode keyCode = KeyCode.None;
			foreach (object obj in Enum.GetValues(typeof(KeyCode)))
			{
				KeyCode keyCode2 = (KeyCode)obj;
				if (Input.GetKey(keyCode2) && !FTKInput.IsKeyCodeModifier(keyCode2))
				{
					if (this.m_RemapButton.m_RemapInfo.m_HasNegative)
					{
						if (FTKInput.IsKeyCodeKey(keyCode2))
						{
							keyCode = keyCode2;
							break;
						}
					}
					else if (FTKInput.IsKeyCodeKey(keyCode2) || FTKInput.IsKeyCodeMouse(keyCode2))
					{
						keyCode = keyCode2;
						break;
					}
				}
			}
			switch (keyCode)
			{
			// None, Escape and Return add nothing to the preview.
			case KeyCode.None:
				break;
			case KeyCode.Escape:
				break;
			default:
				if (keyCode != KeyCode.Return)
				{
					text += FTKInput.RemapKeyInfo.GetKeyDisplay(keyCode);
				}
				break;
			}
			this.m_Text.text = text;
			FTKInput.FTKModifierKeyFlags ftkmodifierKeyFlags = FTKInput.FTKModifierKeyFlags.None;
			// Capture happens on release: the key released this frame plus any modifiers still
			// held. For example, holding a modifier and releasing a letter key gives that letter
			// as the main key, with the held modifier's flag.
			KeyCode keyCode3 = this.DetectKeyOrButtonUp();
			if (FTKInput.IsKeyCodeModifier(keyCode3))
			{
				ftkmodifierKeyFlags = FTKInput.GetModifierFlagFromKey(keyCode3);
			}
			foreach (KeyCode key2 in FTKInput.ModifierKeys)
			{
				if (Input.GetKey(key2))
				{
					// Each held modifier key adds its flag to the released one's.
					ftkmodifierKeyFlags = (FTKInput.FTKModifierKeyFlags)((int)ftkmodifierKeyFlags + (int)FTKInput.GetModifierFlagFromKey(key2));
				}
			}
			this.m_CurrentMainKey = KeyCode.None;
			if (!FTKInput.IsKeyCodeModifier(keyCode3))
			{
				if (this.m_RemapButton.m_RemapInfo.m_HasNegative)
				{
					if (FTKInput.IsKeyCodeKey(keyCode3))
					{
						this.m_CurrentMainKey = keyCode3;
					}
				}
				else if (FTKInput.IsKeyCodeKey(keyCode3) || FTKInput.IsKeyCodeMouse(keyCode3))
				{
					this.m_CurrentMainKey = keyCode3;
				}
			}
			// A lone modifier can become the main key. With no negative side, releasing a modifier
			// sets its flag, so the XOR is true; the key moves from the flags into
			// m_CurrentMainKey, and if no other modifier is held the flags end empty and the check
			// below commits it.
			if (this.m_CurrentMainKey == KeyCode.None && (this.m_RemapButton.m_RemapInfo.m_HasNegative ^ (FTKInput.IsKeyCodeMouse(keyCode3) || ftkmodifierKeyFlags > FTKInput.FTKModifierKeyFlags.None)))
			{
				this.m_CurrentMainKey = keyCode3;
				FTKInput.RemoveKeyFromModifier(ref ftkmodifierKeyFlags, this.m_CurrentMainKey);
			}
			this.m_CurrentModifiers = ftkmodifierKeyFlags;
			// Commits when a non-modifier key was released, or a modifier with no other modifier
			// held.
			if (this.m_CurrentMainKey != KeyCode.None && (!FTKInput.IsKeyCodeModifier(this.m_CurrentMainKey) || (FTKInput.IsKeyCodeModifier(this.m_CurrentMainKey) && ftkmodifierKeyFlags == FTKInput.FTKModifierKeyFlags.None)))
			{
				// Return clears the slot: it is stored as KeyCode.None with no modifiers.
				if (this.m_CurrentMainKey == KeyCode.Return)
				{
					this.m_CurrentMainKey = KeyCode.None;
					ftkmodifierKeyFlags = FTKInput.FTKModifierKeyFlags.None;
				}
				// Escape cancels: the binding is untouched, but the label is still redrawn and
				// polling stops.
				if (this.m_CurrentMainKey != KeyCode.Escape)
				{
					if (this.m_RemapButton.m_IsPositive)
					{
						this.m_RemapButton.m_RemapInfo.m_PosKeys[this.m_Index] = this.m_CurrentMainKey;
						this.m_RemapButton.m_RemapInfo.m_PosMods[this.m_Index] = ftkmodifierKeyFlags;
					}
					else
					{
						this.m_RemapButton.m_RemapInfo.m_NegKeys[this.m_Index] = this.m_CurrentMainKey;
						this.m_RemapButton.m_RemapInfo.m_NegMods[this.m_Index] = ftkmodifierKeyFlags;
					}
					FTKInput.Instance.AssignKeyMouseButtons();
					FTKInput.Instance.KeyBindingChangeNotify();
					FTKInput.Instance.SaveInputMap();
				}
				this.m_RemapButton.Refresh();
				FTKVersion.Instance.SetInteractable(true);
				this.StopPolling();
			}
		}
	}

	private void StopPolling()
	{
		uiOptionsMenu.Instance.m_ControlOptions.enabled = true;
		FTKInput.Instance.m_StandaloneInputModule.allowMouseInput = true;
		MouseVisibility.Instance.enabled = true;
		Cursor.visible = this.m_CursorVisible;
		this.m_IsStartPolling = false;
		this.m_PollingPhase = 0;
	}
}
