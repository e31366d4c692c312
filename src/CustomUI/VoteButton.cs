/*
 * Drives one vote choice button in encounter voting. A left click sends the chosen VoteOption over
 * RPC. Selecting or hovering previews the item card and the dungeon slot roll tied to the option,
 * and a right click spends a focus point on that roll. ButtonSelect and VoteButtonRightClick both
 * resolve the slot output from the current dungeon door, trap or mini encounter and store it in
 * m_ButtonActionProfile, which FocusSlotAnimateFinish later reads. m_Focusing is set when the
 * focus animation starts and cleared when it finishes; while it is set, left clicks and further
 * right clicks are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VoteButton : uiFTKButton, IFocusSlotCallBack
{
    /// <summary>
    /// Holds the slot output resolved by ButtonSelect or VoteButtonRightClick;
    /// FocusSlotAnimateFinish looks it up again to charge the focus and rebuild the legend.
    /// </summary>
    public struct ButtonActionProfile
    {
        public GridEditor.FTK_slotOutput.ID m_SlotOutputID;
    }

    /// <summary>
    /// The explicit numbers matter because Unity serializes m_Option by its integer value, so
    /// renumbering changes what existing buttons hold; the value is also passed as the
    /// VoteButtonClick RPC argument.
    /// </summary>
    public enum VoteOption
    {
        Unlocked = 0,
        Open = 1,
        Collect = 2,
        Equip = 3,
        Use = 4,
        Pass = 5,
        Knockdown = 6,
        Disarm = 7,
        Proceed = 8,
        Attempt = 9,
        Ready = 10,
        Identify = 11,
        Shop = 12,
        Destroy = 13,
        PartyHeal = 14,
        DungeonRest = 15,
        Share = 16,
        AttemptNoRoll = 17
    }

    /// <summary>
    /// True from the start of a focus animation until FocusSlotAnimateFinish, and reset whenever
    /// the button is enabled.
    /// </summary>
    public bool m_Focusing;

    /// <summary>
    /// Set by FocusSlotAnimateInterrupt only while focusing; the next finish consumes it and skips
    /// the focus charge.
    /// </summary>
    public bool m_FocusInterrupt;

    public VoteOption m_Option;

    public uiPlayerMainHud m_Hud;

    /// <summary>
    /// Not serialized; it is filled at runtime each time a slot output is resolved.
    /// </summary>
    [System.NonSerialized]
    public ButtonActionProfile m_ButtonActionProfile = default(ButtonActionProfile);

    /// <summary>
    /// None means no item card is shown on select and nothing is closed on deselect.
    /// </summary>
    [HideInInspector]
    public GridEditor.FTK_itembase.ID m_AssociatedItem = GridEditor.FTK_itembase.ID.None;

    /// <summary>
    /// Wires the base button's select, deselect, left click and right click hooks to this class's
    /// handlers.
    /// </summary>
    public override void Awake()
    {
        m_OnSelect = ButtonSelect;
        m_OnDeselect = ButtonDeselect;
        AssignButtonClickAction(OnLeftClick);
        m_OnRightClick = VoteButtonRightClick;
    }

    private void OnEnable()
    {
        m_Focusing = false;
    }

    private void OnLeftClick()
    {
        // While a focus animation runs, the click does nothing, so no vote is sent and the buttons
        // stay visible.
        if (m_Focusing)
        {
            return;
        }
        FTKInput.Instance.LostFocus(EncounterSession.Instance.m_VoteInputFocus, true);
        // In single player, every character's loot collection buttons are hidden locally; in
        // multiplayer, the hide goes out as an RPC instead.
        if (GameLogic.Instance.IsSinglePlayer())
        {
            foreach (CharacterOverworld characterOverworld in FTKHub.Instance.m_CharacterOverworlds)
            {
                characterOverworld.m_UIPlayMainHud.m_LootCollectionButtons.Hide();
            }
        }
        else
        {
            // The clicking character is always in the list. For a Shop vote in a turnless dungeon,
            // every other local character whose loot buttons still show a vote type is added, so
            // all of them receive ShowVoteButton with VoteType.None.
            List<FTKPlayerID> list = new List<FTKPlayerID>();
            list.Add(m_Hud.m_Cow.m_FTKPlayerID);
            if (EncounterSession.Instance.m_IsTurnlessDungeon && EncounterSession.Instance.m_VoteType == EncounterSessionMC.VoteType.Shop && m_Option == VoteOption.Shop)
            {
                foreach (CharacterOverworld item in FTKHub.Instance.m_CharacterOverworlds)
                {
                    if (!(item == m_Hud.m_Cow) && item.m_FTKPlayerID.IsLocal() && item.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteType != EncounterSessionMC.VoteType.None)
                    {
                        list.Add(item.m_FTKPlayerID);
                    }
                }
            }
            FTKPlayerID[] arguments = FTKUtil.ListToArray(list);
            EncounterSession.Instance.RPCAllSelf("ShowVoteButton", arguments, EncounterSessionMC.VoteType.None, false);
        }
        // Sent in both modes, after the buttons have been handled.
        EncounterSessionMC.Instance.RPC("VoteButtonClick", m_Hud.m_Cow.m_FTKPlayerID, m_Option);
    }

    private void ButtonSelect()
    {
        // The character last recorded as focus owner is told about this button through
        // FocusInterrupt, and this button's character is then recorded in its place.
        if (EncounterSession.Instance.m_LastCowFocusRefund != null)
        {
            EncounterSession.Instance.m_LastCowFocusRefund.FocusInterrupt(this);
        }
        if (m_AssociatedItem != GridEditor.FTK_itembase.ID.None)
        {
            FTKUI.Instance.m_ItemCardDisplay.Show(m_AssociatedItem, base.transform, m_Hud.m_Cow, uiItemDetail.Mode.ItemDisplay, null, false, 0, null, true);
        }
        EncounterSession.Instance.m_LastCowFocusRefund = m_Hud.m_Cow;
        // Equip shows the equipped item for comparison through CheckShowEquip; every other option
        // hides it.
        switch (m_Option)
        {
            case VoteOption.Equip:
                FTKUI.Instance.m_ItemCardDisplay.CheckShowEquip(m_Hud.m_Cow);
                break;
            default:
                FTKUI.Instance.m_ItemCardDisplay.m_EquippedItem.Hide();
                break;
        }
        bool focusable = false;
        GridEditor.FTK_slotOutput.ID slot = GridEditor.FTK_slotOutput.ID.None;
        // Outside a dungeon, slot stays None, so focusable stays false and the legend is left as
        // it is.
        if (m_Hud.m_Cow.IsInDungeon())
        {
            // The POI is cast directly, so IsInDungeon must only be true when the POI is a
            // MiniHexDungeon.
            MiniHexDungeon miniHexDungeon = (MiniHexDungeon)m_Hud.m_Cow.GetPOI();
            DioramaDungeon dioramaDungeon = FTKHub.Instance.GetDioramaDungeon();
            // Only an option that matches the encounter resolves a slot and draws its slots and
            // legend, for example Knockdown on a Door or Disarm or Proceed on a trap. A matching
            // encounter with another option leaves the legend untouched, while other encounter
            // types clear it.
            switch (miniHexDungeon.m_EncounterType)
            {
                case MiniHexDungeon.EncounterType.Door:
                    if (m_Option == VoteOption.Knockdown)
                    {
                        slot = dioramaDungeon.m_DoorToBash.gameObject.GetComponent<DungeonDoor>().GetDoorBashOutput(m_Hud.m_Cow);
                        dioramaDungeon.m_DoorToBash.gameObject.GetComponent<DungeonDoor>().DoorBashSlotsAndLegend(m_Hud.m_Cow);
                    }
                    break;
                case MiniHexDungeon.EncounterType.Trap1:
                case MiniHexDungeon.EncounterType.Trap2:
                case MiniHexDungeon.EncounterType.Trap3:
                    if (m_Option == VoteOption.Disarm)
                    {
                        slot = dioramaDungeon.m_ActiveTrap.GetDisarmOutput(m_Hud.m_Cow);
                        dioramaDungeon.m_ActiveTrap.DisarmSlotsAndLegend(m_Hud.m_Cow);
                    }
                    else if (m_Option == VoteOption.Proceed)
                    {
                        slot = dioramaDungeon.m_ActiveTrap.GetProceedOutput(m_Hud.m_Cow);
                        dioramaDungeon.m_ActiveTrap.ProceedSlotsAndLegend(m_Hud.m_Cow);
                    }
                    break;
                case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
                    if (m_Option == VoteOption.Attempt || m_Option == VoteOption.Unlocked || m_Option == VoteOption.Open)
                    {
                        slot = dioramaDungeon.m_DungeonEncounter.m_EncounterObject.GetDBEntry().m_SlotRoll;
                        dioramaDungeon.m_DungeonEncounter.m_EncounterObject.DisplaySlotsAndLegend(m_Hud.m_Cow);
                    }
                    break;
                default:
                    uiSlotLegend.Instance.HideSlotLegend();
                    FTKUI.Instance.m_PlayerSlots.ResetSlots();
                    break;
            }
            if (slot != GridEditor.FTK_slotOutput.ID.None)
            {
                focusable = GridEditor.FTK_slotOutputDB.Get(slot).m_CanFocus;
                GridEditor.FTK_slotOutput fTK_slotOutput = GridEditor.FTK_slotOutputDB.Get(slot);
                m_ButtonActionProfile.m_SlotOutputID = slot;
                // Focus needs a slot marked m_CanFocus, at least one focus point, and less spent
                // focus than the slot amount. For example, 2 points with 1 spent and m_SlotAmount
                // 3 gives true, while 0 points or 3 spent gives false.
                if (focusable)
                {
                    focusable = (m_Hud.m_Cow.m_CharacterStats.m_FocusPoints > 0 && m_Hud.m_Cow.m_CharacterStats.SpentFocus < fTK_slotOutput.m_SlotAmount);
                }
            }
        }
        // Both the global tooltip flag and this button's own flag are updated, so the last
        // selected button decides the tooltip.
        uiToolTipFocusable.gCanFocus = focusable;
        m_Focusible = focusable;
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering runs the same preview as selection, before the base handler.
        ButtonSelect();
        base.OnPointerEnter(eventData);
    }

    private void ButtonDeselect()
    {
        // The equipped item panel is hidden only for Collect and Equip and only while the button
        // is active in the hierarchy; the legend is hidden every time.
        if (base.gameObject.activeInHierarchy)
        {
            switch (m_Option)
            {
                case VoteOption.Collect:
                case VoteOption.Equip:
                    FTKUI.Instance.m_ItemCardDisplay.m_EquippedItem.Hide();
                    break;
            }
        }
        uiSlotLegend.Instance.HideSlotLegend();
        if (m_AssociatedItem != GridEditor.FTK_itembase.ID.None)
        {
            FTKUI.Instance.m_ItemCardDisplay.CloseImmediately();
        }
    }

    /// <summary>
    /// Resolves the slot from m_ActiveDiorama rather than the character's POI, and only for
    /// Proceed, Disarm, Knockdown and Attempt.
    /// </summary>
    private void VoteButtonRightClick()
    {
        GridEditor.FTK_slotOutput.ID slot = GridEditor.FTK_slotOutput.ID.None;
        if (FTKHub.Instance.m_ActiveDiorama is DioramaDungeon)
        {
            DioramaDungeon dioramaDungeon = (DioramaDungeon)FTKHub.Instance.m_ActiveDiorama;
            switch (m_Option)
            {
                case VoteOption.Proceed:
                    slot = dioramaDungeon.m_ActiveTrap.GetProceedOutput(m_Hud.m_Cow);
                    break;
                case VoteOption.Disarm:
                    slot = dioramaDungeon.m_ActiveTrap.GetDisarmOutput(m_Hud.m_Cow);
                    break;
                case VoteOption.Knockdown:
                    slot = dioramaDungeon.m_DoorToBash.gameObject.GetComponent<DungeonDoor>().GetDoorBashOutput(m_Hud.m_Cow);
                    break;
                case VoteOption.Attempt:
                    slot = dioramaDungeon.m_DungeonEncounter.m_EncounterObject.GetDBEntry().m_SlotRoll;
                    break;
            }
        }
        if (slot != GridEditor.FTK_slotOutput.ID.None)
        {
            GridEditor.FTK_slotOutput entry = GridEditor.FTK_slotOutputDB.GetDB().GetEntry(slot);
            if (entry.m_CanFocus && !m_Focusing)
            {
                m_ButtonActionProfile.m_SlotOutputID = slot;
                // When focus cannot be afforded, the cursor and the tooltip focus flag are
                // switched off instead of starting the animation.
                if (m_Hud.m_Cow.m_CharacterStats.m_FocusPoints > 0 && m_Hud.m_Cow.m_CharacterStats.SpentFocus < entry.m_SlotAmount)
                {
                    m_Focusing = true;
                    m_Hud.m_Cow.m_UIPlayMainHud.AnimateUseFocus(FTKUI.Instance.m_PlayerSlots, this);
                }
                else
                {
                    VisualParams.Instance.SetCursor(false);
                    uiToolTipFocusable.gCanFocus = false;
                }
            }
        }
    }

    public void FocusSlotAnimateInterrupt()
    {
        if (m_Focusing && !m_FocusInterrupt)
        {
            m_FocusInterrupt = true;
        }
    }

    /// <summary>
    /// An interrupted run only clears both flags. Otherwise one focus is spent: with 2 points and 0
    /// spent on a slot amount of 2, it becomes 1 point and 1 spent. The next finish reaches 0
    /// points and 2 spent, which turns the focus cursor off.
    /// </summary>
    public void FocusSlotAnimateFinish(SlotSystemBase _slotSystem)
    {
        m_Focusing = false;
        if (m_FocusInterrupt)
        {
            m_FocusInterrupt = false;
            return;
        }
        GridEditor.FTK_slotOutput entry = GridEditor.FTK_slotOutputDB.GetDB().GetEntry(m_ButtonActionProfile.m_SlotOutputID);
        m_Hud.m_Cow.m_CharacterStats.SpentFocus++;
        m_Hud.m_Cow.m_CharacterStats.UpdateFocusPoints(-1, true);
        uiSlotLegend.Instance.InitializeLegend(m_Hud.m_Cow, m_ButtonActionProfile.m_SlotOutputID, entry.m_TestSkill);
        if (m_Hud.m_Cow.m_CharacterStats.m_FocusPoints == 0 || m_Hud.m_Cow.m_CharacterStats.SpentFocus == entry.m_SlotAmount)
        {
            VisualParams.Instance.SetCursor(false);
            uiToolTipFocusable.gCanFocus = false;
        }
    }

    /// <summary>
    /// Switches between the ability and generic sprite sets; the Image shows the set's pressed
    /// sprite and the label turns gold or white.
    /// </summary>
    public void SetAsCharacterAbility(bool _ability)
    {
        Button component = GetComponent<Button>();
        if (_ability)
        {
            component.spriteState = FTKUI.Instance.m_ButtonAbility;
            GetComponent<Image>().sprite = FTKUI.Instance.m_ButtonAbility.pressedSprite;
            GetComponentInChildren<Text>().color = VisualParams.Instance.m_ColorTints.m_Gold;
        }
        else
        {
            component.spriteState = FTKUI.Instance.m_ButtonGeneric;
            GetComponent<Image>().sprite = FTKUI.Instance.m_ButtonGeneric.pressedSprite;
            GetComponentInChildren<Text>().color = Color.white;
        }
    }
}
