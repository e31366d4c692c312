using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

// The character creation screen: the slots the create-character UIs sit in, the buttons under them
// (back, randomize party, start), the join prompts of free slots and the way back to the main menu.
public class uiCharacterCreateRoot : FTKInputFocus
{
    public uiQuickPlayerCreate m_CreateUIPrefab;
    public Transform[] m_CreateUITargets;
    public Transform[] m_SelectSlotPrompts;
    public Transform m_UIRoot;
    public Transform m_StartButton;
    public Transform m_BackButton;
    public Transform m_RandomizeButton;
    public Transform m_CoopButtons;
    public Transform m_OneCharacterWarning;
    public GameObject m_PressSpacePrompt;
    public uiDidYouKnow m_DidyYouKnow;

    [System.NonSerialized]
    public List<uiQuickPlayerCreate> m_Players = new List<uiQuickPlayerCreate>();
    [System.NonSerialized]
    public bool m_AcceptEscape = true;

    private uiQuickPlayerCreate m_SavedUI;
    private FTKInputFocus m_SavedFocus;
    private FTKSelectable m_SavedSelected;

    public void Show()
    {
        gameObject.SetActive(true);
        enabled = true;
        m_Players.Clear();
        m_AcceptEscape = true;
        m_UIRoot.gameObject.SetActive(false);
        m_DidyYouKnow.gameObject.SetActive(true);
        m_OneCharacterWarning.gameObject.SetActive(false);
        m_PressSpacePrompt.SetActive(false);
        m_StartButton.gameObject.SetActive(true);
        m_BackButton.gameObject.SetActive(true);
        m_RandomizeButton.gameObject.SetActive(true);
        foreach (Transform prompt in m_SelectSlotPrompts)
        {
            prompt.gameObject.SetActive(false);
        }
        m_Cancel = Back;
        UpdateSelectables();
    }

    // FTKInput's input modes turn every player's ClassSelect map off (the keyboard's seat taking the focus, a name typed): a pad's
    // seat that navigates keeps its own maps on, as SetSimulNavFocus set them.
    protected override void Update()
    {
        foreach (uiQuickPlayerCreate ui in uiStartGame.Instance.m_CreateUIs)
        {
            if (ui && ui.m_InputFocus.m_IsMPCharacterSelectMode && ui.m_InputFocus.m_IsMPCharacterSelectModeOn)
            {
                FTKInput.Instance.SetMPCSMapping(ui.m_InputFocus);
            }
        }
        base.Update();
    }

    // Creates the create-character UI of a slot on every machine; its settings start from what this
    // machine last used for the slot, or from a saved run's player (_serialized).
    public uiQuickPlayerCreate CreateUI(int _slot, string _label, string _serialized)
    {
        object[] data = new object[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.COUNT];
        data[0] = false;
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.TurnIndex] = _slot;
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.PlayerName] = _label;
        bool usePrefs = !GameLogic.Instance.IsMultiplayer();
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.Class] = GetElitePref(_slot, uiQuickPlayerCreate.gKeyClass, usePrefs);
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.MainColorIndex] = GetElitePref(_slot, uiQuickPlayerCreate.gKeyMainColor, usePrefs);
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.SkinColorIndex] = GetElitePref(_slot, uiQuickPlayerCreate.gKeySkinColor, usePrefs);
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.HairColorIndex] = GetElitePref(_slot, uiQuickPlayerCreate.gKeyHairColor, usePrefs);
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.SkinIDIndex] = GetPref(_slot, uiQuickPlayerCreate.gKeySkinID, usePrefs);
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.ArmorIDIndex] = GetPref(_slot, uiQuickPlayerCreate.gKeyArmorID, usePrefs);
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.HelmetIDIndex] = GetPref(_slot, uiQuickPlayerCreate.gKeyHelmetID, usePrefs);
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.BackpackIDIndex] = GetPref(_slot, uiQuickPlayerCreate.gKeyBackpackID, usePrefs);
        data[(int)uiQuickPlayerCreate.InstantiationDataQuickPlayerCreate.PlayerSerializedData] = _serialized ?? string.Empty;
        GameObject go = PhotonNetwork.Instantiate(m_CreateUIPrefab.name, Vector3.zero, Quaternion.identity, 0, data);
        return go.GetComponent<uiQuickPlayerCreate>();
    }

    private static string PrefKey(int _slot, string _key)
    {
        return uiQuickPlayerCreate.gPlayerPrefix + _slot.ToString() + _key;
    }

    private static int GetElitePref(int _slot, string _key, bool _use)
    {
        string key = PrefKey(_slot, _key);
        return _use && PlayerPrefs.HasKey(key) ? PlayerPrefsElite.GetInt(key) : -1;
    }

    private static int GetPref(int _slot, string _key, bool _use)
    {
        return _use ? PlayerPrefs.GetInt(PrefKey(_slot, _key), -1) : -1;
    }

    public uiQuickPlayerCreate GetTurnIndex(int _turnIndex)
    {
        foreach (uiQuickPlayerCreate ui in m_Players)
        {
            if (ui && ui.m_TurnIndex == _turnIndex)
            {
                return ui;
            }
        }
        return null;
    }

    // Shows the join prompt on the next free slot while this machine can still claim one.
    public void ShowSelectSlot()
    {
        uiStartGame sg = uiStartGame.Instance;
        bool multi = !GameLogic.Instance.IsSinglePlayer();
        int next = sg.GetNextUnclaimSlot();
        bool canClaim = multi && next < sg.m_ActualMaxCharCount && sg.GetNumLocalPlayer() < sg.GetMaxLocalSlot();
        for (int i = 0; i < m_SelectSlotPrompts.Length; i++)
        {
            m_SelectSlotPrompts[i].gameObject.SetActive(canClaim && i == next);
        }
        m_CoopButtons.gameObject.SetActive(multi);
        UpdateSelectables();
    }

    // Randomizes the classes of the characters set up with the same device as _ui that are not ready.
    public void MultipleRandomize(uiQuickPlayerCreate _ui)
    {
        foreach (uiQuickPlayerCreate ui in uiStartGame.Instance.m_CreateUIs)
        {
            if (ui.m_ClaimDevice.m_Type == _ui.m_ClaimDevice.m_Type && ui.m_ClaimDevice.ControllerID == _ui.m_ClaimDevice.ControllerID && !ui.m_IsReady && ui.m_SerializedData == null)
            {
                ui.RandomClass();
            }
        }
    }

    // The start button (single player): readies the characters and enters Fahrul.
    public void OnStart()
    {
        foreach (uiQuickPlayerCreate ui in uiStartGame.Instance.m_CreateUIs)
        {
            if (!ui.m_IsReady)
            {
                ui.SetPlayerReady();
            }
        }
        uiStartGame.Instance.EnterFahrul();
    }

    public void OnRandomizeParty()
    {
        foreach (uiQuickPlayerCreate ui in uiStartGame.Instance.m_CreateUIs)
        {
            if (!ui.m_IsReady && ui.m_SerializedData == null && ui.m_PhotonID == PhotonNetwork.player.ID)
            {
                ui.RandomClass();
            }
        }
    }

    // Remembers where input was (a create UI editing its name, or asking to leave) to come back to it; till then neither that
    // UI's pad nor another seat's focus that has the input (the keyboard's seat) takes the selection.
    public void SaveState(uiQuickPlayerCreate _ui)
    {
        m_SavedUI = _ui;
        m_SavedFocus = FTKInput.Instance.InputFocus;
        if (m_SavedFocus && m_SavedFocus.m_IsMPCharacterSelectMode)
        {
            m_SavedFocus = null;
        }
        m_SavedSelected = m_SavedFocus ? m_SavedFocus.m_CurrentSelected : null;
        if (_ui.m_InputFocus.m_IsMPCharacterSelectMode)
        {
            _ui.m_InputFocus.m_IsMPCharacterSelectModeOn = false;
        }
        if (m_SavedFocus != _ui.m_InputFocus)
        {
            FTKInput.Instance.LostFocus(m_SavedFocus);
        }
    }

    public void RestoreState()
    {
        if (m_SavedUI == null)
        {
            return;
        }
        FTKInputFocus focus = m_SavedUI.m_InputFocus;
        if (focus.m_IsMPCharacterSelectMode)
        {
            focus.m_IsMPCharacterSelectModeOn = true;
        }
        if (m_SavedFocus)
        {
            FTKInput.Instance.SetFocus(m_SavedFocus, m_SavedSelected);
        }
        m_SavedUI = null;
        m_SavedFocus = null;
        m_SavedSelected = null;
    }

    // Asks whether to go back to the main menu.
    public void Back()
    {
        if (m_SavedUI)
        {
            m_SavedUI.m_InputFocus.m_IsMPCharacterSelectModeOn = false;
            uiSystemDialog.Instance.SetCreateCharacterUI(true, m_SavedUI);
        }
        uiSystemDialog.Instance.Show(FTKHub.Localized<Google2u.TextMenu>("STR_ReturnToMain"), FTKHub.Localized<Google2u.TextMenu>("STR_ReturnToMain2"), string.Empty,
            FTKHub.Localized<Google2u.TextMenu>("STR_buttonYes"), FTKHub.Localized<Google2u.TextMenu>("STR_buttonNo"),
            new ContinueFSM(BackConfirmed, ContinueFSM.WaitClients.Self), new ContinueFSM(BackCancelled, ContinueFSM.WaitClients.Self), true);
    }

    private void BackConfirmed()
    {
        uiSystemDialog.Instance.SetCreateCharacterUI(false, null);
        m_SavedUI = null;
        uiStartGame.Instance.CharacterBackToMain();
    }

    private void BackCancelled()
    {
        uiSystemDialog.Instance.SetCreateCharacterUI(false, null);
        RestoreState();
        m_AcceptEscape = false;
    }

    // Escape (keyboard) asks to go back, unless that escape just ended editing a name or answered the question.
    public bool CheckEscapeKey()
    {
        if (!m_AcceptEscape)
        {
            if (!Input.GetKey(KeyCode.Escape) && !(FTKInput.GetSelectable() is FTKInputFieldSelectable))
            {
                m_AcceptEscape = true;
            }
            return false;
        }
        if (Input.GetKeyDown(KeyCode.Escape) && !uiSystemDialog.Instance.m_DialogRoot.gameObject.activeInHierarchy)
        {
            Back();
            return true;
        }
        return false;
    }

    // Cancel from a controller on its create UI asks to go back.
    public bool CheckEscapeKey(uiQuickPlayerCreate _ui, Player _player)
    {
        if (!m_AcceptEscape || uiSystemDialog.Instance.m_DialogRoot.gameObject.activeInHierarchy)
        {
            m_AcceptEscape = true;
            return false;
        }
        SaveState(_ui);
        Back();
        return true;
    }
}
