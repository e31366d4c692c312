/*
 * Base for encounter sub panels shown inside a uiEncounterMenu. GenerateMenu must run before most
 * other members, because it sets m_Owner; it builds the buttons once from this panel's
 * m_ButtonInfos and the owner's defaults, registers them with an FTKInputFocus added to this
 * object, and shows either Leave or End Turn. Buttons and slot results are dispatched by method
 * name through SendMessage on this object. SubPanelBase<T> adds typed access to the owner's mini
 * hex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubPanelBaseBase : MonoBehaviour, IFocusSlotCallBack
{
    public enum ButtonID
    {
        Fight,
        Ambush,
        Defend,
        Sneak,
        Engage,
        Retreat,
        Loot,
        Journal,
        Leave,
        EndTurn,
        Revive0,
        Revive1,
        Collect,
        Drink,
        ThrowCoins,
        Train,
        GetHealed,
        BuyIn,
        Attempt,
        Investigate,
        ViewWares,
        UpgradePipe,
        Gamble1,
        Gamble2,
        Gamble3,
        Gamble4,
        Gamble5,
        Gamble6,
        Gamble7,
        Gamble8,
        Gamble9,
        Gamble10,
        Gamble11,
        Gamble12,
        Rest,
        Meditate,
        Secure,
        Enter,
        PartyEnter,
        SealHaunt,
        Tribute,
        Devote,
        Give
    }

    /// <summary>
    /// m_Func, m_EnterFunc and m_ExitFunc hold method names; here only m_EnterFunc is invoked, by
    /// SendMessage in RemoteButtonSelected.
    /// </summary>
    [System.Serializable]
    public class ButtonInfo
    {
        [System.Serializable]
        public class ButtonArguments
        {
            public int m_Int;
        }
        public ButtonID m_ButtonType;
        public string m_DisplayAs;
        public string m_Func;
        public string m_EnterFunc;
        public string m_ExitFunc;
        public bool m_SendArgument;
        public bool m_SlotButton;
        public ButtonArguments m_Arguments;
        public AkEventID m_ClickSound;
    }

    public struct DeliverLootType
    {
        public MiniHexDungeon.EncounterType m_Type;
        public string m_ID;
    }

    public bool m_Focusing = false;
    public bool m_FocusInterrupt = false;

    /// <summary>
    /// One button per id; a later entry with the same id replaces the earlier one in the
    /// dictionary.
    /// </summary>
    public Dictionary<ButtonID, uiPoiButton> m_Buttons = new Dictionary<ButtonID, uiPoiButton>();
    [System.NonSerialized] public uiEncounterMenu m_Owner;
    [System.NonSerialized] public bool m_ZoomFinished = false;
    [System.NonSerialized] public List<string> m_ActiveButtonText = new List<string>();

    public AkEventID m_EncounterSound = new AkEventID();

    public ButtonInfo[] m_ButtonInfos;
    public DeliverLootType m_CollectLootType;

    /// <summary>
    /// Keeps the buttons from being rebuilt, although GenerateMenu runs every time the panel opens.
    /// </summary>
    private bool m_ButtonsGenerated = false;

    [System.NonSerialized] public GameObject m_CurrentSelected;

    [System.NonSerialized] public FTKInputFocus m_InputFocus;

    public CharacterOverworld CurrentCow
    {
        get
        {
            return GameLogic.Instance.GetCurrentCOW();
        }
    }

    public virtual void GenerateMenu(uiEncounterMenu _owner)
    {
        m_Owner = _owner;
        CurrentCow.m_UIPlayMainHud.RefreshQuickItems();

        //Reset the view sub panels
        m_Owner.m_ActiveSubPanel = this;
        uiToolTipFocusable.gCanFocus = false;

        m_Owner.m_MultipleEnemies.SetActive(false);
        m_Owner.m_NoFocus.SetActive(false);
        ToggleSlots(false);

        // Created on first use in InGameUI mode, making the uiGameMain canvas group
        // non-interactive while this panel has focus.
        if (m_InputFocus == null)
        {
            m_InputFocus = gameObject.AddComponent<FTKInputFocus>();
            m_InputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
            m_InputFocus.m_SetNonInteract.Add(new CanvasGroupID("uiGameMain"));
        }
        if (!m_ButtonsGenerated)
        {
            m_InputFocus.m_Selectables.Clear();
            //Generate all buttons as a component of this panel
            for (int i = 0; i < m_ButtonInfos.Length; ++i)
            {
                ButtonID id = m_ButtonInfos[i].m_ButtonType;
                m_Buttons[id] = InstantiatePoiButton(m_ButtonInfos[i]);
                if (m_ButtonInfos[i].m_ClickSound != null)
                {
                    m_Buttons[id].GetComponent<uiFTKButton>().m_ClickSound = m_ButtonInfos[i].m_ClickSound;
                }
                m_InputFocus.AddSelectables(m_Buttons[id].GetComponent<FTKSelectable>());
            }
            // After this loop m_Buttons must hold Leave and EndTurn from one of the two lists, or
            // the lookups below throw KeyNotFoundException.
            for (int i = 0; i < m_Owner.m_DefaultButtons.Length; ++i)
            {
                ButtonID id = m_Owner.m_DefaultButtons[i].m_ButtonType;
                m_Buttons[id] = InstantiatePoiButton(m_Owner.m_DefaultButtons[i]);
                if (m_Owner.m_DefaultButtons[i].m_ClickSound != null)
                {
                    m_Buttons[id].GetComponent<uiFTKButton>().m_ClickSound = m_Owner.m_DefaultButtons[i].m_ClickSound;
                }
                m_InputFocus.AddSelectables(m_Buttons[id].GetComponent<FTKSelectable>());
            }
            m_ButtonsGenerated = true;
        }

        SetAllButtonLock(false);
        // Leave shows while the character has action points or auto end turn is off; with 0 points
        // and auto end turn on, only End Turn shows.
        if (CurrentCow.m_CharacterStats.m_ActionPoints > 0 || !GameFlow.Instance.m_AutoEndTurnOverworld)
        {
            m_Buttons[ButtonID.Leave].gameObject.SetActive(true);
            m_Buttons[ButtonID.EndTurn].gameObject.SetActive(false);
            m_InputFocus.AddSelectables(m_Buttons[ButtonID.Leave].GetComponent<FTKSelectable>());
        }
        else
        {
            m_Buttons[ButtonID.Leave].gameObject.SetActive(false);
            m_Buttons[ButtonID.EndTurn].gameObject.SetActive(true);
            m_InputFocus.AddSelectables(m_Buttons[ButtonID.EndTurn].GetComponent<FTKSelectable>());
        }

        foreach (KeyValuePair<ButtonID, uiPoiButton> kvp in m_Buttons)
        {
            kvp.Value.m_ButtonText.gameObject.SetActive(true);
            kvp.Value.SetTextDisplay();
        }

        // Controller focus starts on the first registered selectable, the first panel button, or
        // the first default button when the panel has none.
        m_InputFocus.m_FirstSelected = m_InputFocus.m_Selectables[0];
    }


    public virtual void FocusSlotAnimateFinish(SlotSystemBase _ssb)
    {

    }

    public virtual void FocusSlotAnimateInterrupt()
    {

    }

    public void ToggleSlots(bool _toggle)
    {
        m_Owner.m_SlotPanel.gameObject.SetActive(_toggle);
    }

    public virtual void Close()
    {
        // Focus is released before the object is deactivated.
        FTKInput.Instance.LostFocus(m_InputFocus, false);
        gameObject.SetActive(false);
        VisualParams.Instance.SetCursor(false);
        uiSlotLegend.Instance.HideSlotLegend();
    }

    public void SendSubPanelFinishedEvent()
    {
        // Sent through RPCAllSelf, so every client, this one included, reopens the encounter menu.
        MessageCoordinator.Instance.RPCAllSelf("ShowEncounterMenu", false, false, null, uiEnemyPoiMenu.Mode.AmbushedByEnemy, null);
    }

    public uiPoiButton InstantiatePoiButton(ButtonInfo _bi)
    {
        uiPoiButton poiButton = Object.Instantiate(FTKUI.Instance.m_PoiButtonPrefab);
        poiButton.m_Owner = this;
        poiButton.m_ButtonInfo = _bi;
        // Parenting without keeping the world position preserves the prefab's local layout; scale
        // is then forced back to one.
        poiButton.transform.SetParent(transform, false); poiButton.transform.localScale = Vector3.one;

        return poiButton;
    }

    public virtual void UseLeaveOrEndTurnButton()
    {
        FTKUI.Instance.m_EncounterMenu.LeaveOrEndTurn();
        SendSubPanelFinishedEvent();
    }

    public void SetAllButtonLock(bool _lock)
    {
        foreach (uiPoiButton pb in m_Buttons.Values)
        {
            pb.SetButtonLock(_lock);
        }
    }

    public void SetGoldCostDisplay(int _cost, bool _display)
    {
        if (_display)
        {
            m_Owner.m_Cost.text = _cost.ToString();
        }
        m_Owner.m_CostRoot.gameObject.SetActive(_display);
    }

    /// <summary>
    /// The dungeon tier is used only when the character is inside a dungeon, otherwise None. The
    /// legend result goes to the method named by the output's post-slot callback, and an empty name
    /// skips it.
    /// </summary>
    public virtual void SlotFinishedFunc(int _slotSuccess, GridEditor.FTK_slotOutput.ID _slotOutput)
    {
        GridEditor.FTK_slotOutput output = GridEditor.FTK_slotOutputDB.GetDB().GetEntry(_slotOutput);
        GridEditor.FTK_progressionTier.ID tierID = GridEditor.FTK_progressionTier.ID.None;
        if (CurrentCow.GetPOI() is MiniHexDungeon)
        {
            MiniHexDungeon dungeon = (MiniHexDungeon)CurrentCow.GetPOI();
            tierID = GridEditor.FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfDungeon(dungeon.m_ID, dungeon.GetDungeonType(), dungeon.m_HexLand.GetRealm(), dungeon.m_Level, dungeon.m_InstanceID);
        }
        uiSlotLegend.SlotOutput so = uiSlotLegend.Instance.GetSlotOutputResult(_slotSuccess, _slotOutput, tierID);
        if (!string.IsNullOrEmpty(output.m_PostSlotCallBack))
        {
            SendMessage(output.m_PostSlotCallBack, so);
        }
    }

    public virtual void FocusSlot(){}

    /// <summary>
    /// Only the owning player gets input; other clients have the other panel's canvas group made
    /// non-interactive and not blocking raycasts.
    /// </summary>
    public void ZoomInFinished()
    {
        m_ZoomFinished = true;
        if (CurrentCow.IsOwner)
        {
            FTKInput.Instance.SetFocus(m_InputFocus, null, false, null, false);
        }
        else
        {
            CanvasGroup cg = uiCanvasGroupOtherPanel.Instance.GetComponent<CanvasGroup>();
            cg.interactable = false;
            cg.blocksRaycasts = false;
        }
    }

    /// <summary>
    /// Runs the selected button's enter function and hides the text of every other button,
    /// mirroring a choice made elsewhere.
    /// </summary>
    public void RemoteButtonSelected(ButtonID _id)
    {
        foreach (KeyValuePair<ButtonID, uiPoiButton> kvp in m_Buttons)
        {
            if (kvp.Key == _id)
            {
                if (!string.IsNullOrEmpty(kvp.Value.m_ButtonInfo.m_EnterFunc))
                {
                    kvp.Value.m_Owner.SendMessage(kvp.Value.m_ButtonInfo.m_EnterFunc);
                }
            }
            else
            {
                kvp.Value.m_ButtonText.gameObject.SetActive(false);
            }
        }
    }
}

public class SubPanelBase<T> : SubPanelBaseBase where T : MiniHexInfo
{
    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
    }

    /// <summary>
    /// The cast throws InvalidCastException when the owner's mini hex is not a T.
    /// </summary>
    public T ThisHex()
    {
        return (T)m_Owner.m_ThisMiniHex;
    }
}
