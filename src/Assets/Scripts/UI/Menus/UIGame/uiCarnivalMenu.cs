/*
 * Runs the carnival mini-encounter. GenerateMenu draws three slot outputs from the carnival
 * category, prepares the slot panel with the first of them, shows the no-focus element and removes
 * a carnival ticket from the current character's backpack. Each of the three gamble buttons rolls
 * the slots for its own option. Hovering a button previews that option's slots and legend and
 * records it, so that OnMouseOff can reset the panel afterwards. Which outputs qualify depends on
 * the game's chaos setting and its lives mode.
 */
using System.Collections.Generic;
using GridEditor;


public class uiCarnivalMenu : MiniEncounterMenuBase
{

    FTK_slotOutput m_LoadedOutput;

    /// <summary>
    /// This count of options to draw is also the index bound that the three gamble handlers rely
    /// on.
    /// </summary>
    int m_TotalCarnivalOptions = 3;

    List<FTK_slotOutput> m_CarnivalOptions = new List<FTK_slotOutput>();


    public override void GenerateMenu(uiEncounterMenu _owner)
    {
        base.GenerateMenu(_owner);
        CreateCarnivalOptions();
        if (m_CarnivalOptions.Count > 0)
        {
            // The panel is prepared only when options were drawn, but the ticket below is removed
            // either way.
            m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, FTK_slotOutput.GetEnum(m_CarnivalOptions[0].m_ID), m_CarnivalOptions[0].m_TestSkill);
        }
        m_Owner.m_NoFocus.SetActive(true);
        CurrentCow.RemoveItemRPC(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.conCarnivalTicket, true);
    }


    void CreateCarnivalOptions()
    {
        var sl = FTK_slotOutputDB.GetDB().m_Array;
        List<FTK_slotOutput> options = new List<FTK_slotOutput>();
        m_CarnivalOptions.Clear();

        // gameHasChaos ends up true only when the game has chaos and its chaos type is Chaos.
        bool gameHasChaos = true;
        bool hasInfiniteLife = true;
        if (GameFlow.Instance.GameHasChaos)
        {
            if (GameFlow.Instance.GameDifficulty.m_ChaosType != GameLogic.EventType.Chaos)
            {
                gameHasChaos = false;

            }
        }
        else
        {
            gameHasChaos = false;
        }

        // infinitehardcore doesn't have life
        if (GameFlow.Instance.IsInfiniteLives)
        {
            hasInfiniteLife = false;
        }

        foreach (FTK_slotOutput output in sl)
        {
            if (output.m_Category != FTK_slotOutput.SlotCategory.Carnival)
            {
                continue;
            }

            // no chaos or no life
            if (!gameHasChaos || !hasInfiniteLife)
            {
                // The outputs are checked meaning by meaning only when one of the two restrictions
                // applies; otherwise every carnival output qualifies.
                bool isValid = true;
                foreach (FTK_slotOutputMeaning.ID id in output.m_OutputMeanings)
                {
                    // The check matches any meaning whose enum name contains "Chaos". The continue
                    // only moves to the next meaning, and once isValid is false it stays false.
                    if (id.ToString().Contains("Chaos") && !gameHasChaos)
                    {
                        isValid = false;
                        continue;
                    }

                    // When IsInfiniteLives is set, outputs that raise or lower the life pool are
                    // excluded.
                    if (id == FTK_slotOutputMeaning.ID.LifePoolUp ||
                        id == FTK_slotOutputMeaning.ID.LifePoolDown)
                    {
                        if (!hasInfiniteLife)
                        {
                            isValid = false;
                            continue;
                        }
                    }
                }

                if (!isValid)
                {
                    continue;
                }

            }

            options.Add(output);
        }

        // With fewer than three valid outputs, the error is logged, the Leave button is shown and
        // m_CarnivalOptions stays empty, so GenerateMenu skips PrepareSlots.
        if (m_TotalCarnivalOptions > options.Count)
        {
            UnityEngine.Debug.LogError("Carnival Error");
            m_Buttons[ButtonID.Leave].gameObject.SetActive(true);
            return;
        }

        // After Shuffle, the first m_TotalCarnivalOptions entries are taken.
        options.Shuffle();

        for (int i = 0; i < m_TotalCarnivalOptions; i++)
        {
            // The count check above guarantees enough entries, so the break is only a guard.
            if (i < options.Count)
            {
                m_CarnivalOptions.Add(options[i]);
            }
            else
            {
                break;
            }
        }

    }

    public void UseGamble1Button()
    {
        // Indexes 0, 1 and 2 in these handlers are valid only after CreateCarnivalOptions has
        // filled all three options.
        m_Owner.m_SlotPanel.RollSlots(FTK_slotOutput.GetEnum(m_CarnivalOptions[0].m_ID), m_CarnivalOptions[0].m_TestSkill, CurrentCow);
    }

    public void OnMouseOverGamble1()
    {
        GambleButtonMouseOver(m_CarnivalOptions[0]);
    }

    public void UseGamble2Button()
    {
        m_Owner.m_SlotPanel.RollSlots(FTK_slotOutput.GetEnum(m_CarnivalOptions[1].m_ID), m_CarnivalOptions[1].m_TestSkill, CurrentCow);
    }

    public void OnMouseOverGamble2()
    {
        GambleButtonMouseOver(m_CarnivalOptions[1]);
    }

    public void UseGamble3Button()
    {
        m_Owner.m_SlotPanel.RollSlots(FTK_slotOutput.GetEnum(m_CarnivalOptions[2].m_ID), m_CarnivalOptions[2].m_TestSkill, CurrentCow);
    }

    public void OnMouseOverGamble3()
    {
        GambleButtonMouseOver(m_CarnivalOptions[2]);
    }

    void GambleButtonMouseOver(FTK_slotOutput _output)
    {

        // The hovered output is remembered so that OnMouseOff knows which slots to restore.
        m_LoadedOutput = _output;
        m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, FTK_slotOutput.GetEnum(_output.m_ID), _output.m_TestSkill, false);
        uiSlotLegend.Instance.InitializeLegend(CurrentCow, FTK_slotOutput.GetEnum(_output.m_ID), _output.m_TestSkill);

        // Focus is offered only when the output allows it, the character has focus points, and
        // spent focus is below the slot amount. For example, a slot amount of 3, spent focus of 2
        // and 1 focus point enables it. The flag is not cleared here; OnMouseOff clears it.
        if (_output.m_CanFocus && (CurrentCow.m_CharacterStats.m_FocusPoints > 0) && (CurrentCow.m_CharacterStats.SpentFocus < _output.m_SlotAmount))
        {
            uiToolTipFocusable.gCanFocus = true;
        }
    }


    public override void OnMouseOff()
    {
        // Nothing happens until some option has been hovered. m_LoadedOutput is never cleared, so
        // every later mouse-off repeats the reset with skill none.
        if (m_LoadedOutput != null)
        {
            m_Owner.m_SlotPanel.ResetSlots();
            m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, FTK_slotOutput.GetEnum(m_LoadedOutput.m_ID), FTK_weaponStats2.SkillType.none);
            uiSlotLegend.Instance.HideSlotLegend();
            uiToolTipFocusable.gCanFocus = false;
        }
    }
}
