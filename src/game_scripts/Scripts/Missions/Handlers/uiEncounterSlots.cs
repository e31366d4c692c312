/*
 * Rolls and shows the slot checks used by encounter menus. PrepareSlots draws a preview in which
 * the slots already paid for with focus appear filled. RollSlots waits for focus animations to
 * end, then decides every slot's result on this client. It passes the results to
 * "SetEncounterSlotResults" through EncounterSession.RPCAllSelf and raises "afterroll".
 * DisplaySlots then reveals the results one slot at a time and applies the outcome from the slot
 * legend. On the owning client only, it also spends the focus, grants XP and calls the active
 * sub-panel's SlotFinishedFunc.
 */
using System.Collections;
using System.Collections.Generic;
using Google2u;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiEncounterSlots : SlotSystemBase
{
	/// <summary>
	/// Invoker returned by the FTKEventManager constructor; calling it with an event name raises
	/// the listeners registered on m_Events for that name.
	/// </summary>
	private FTKEventManager.DCallEventsByName m_CallEventsByName;

	public FTKEventManager m_Events;

	public uiEncounterMenu m_Owner;

	protected override void Awake()
	{
		base.Awake();
		// "afterroll" is the only event declared, and it is raised at the end of RollSlots_CR.
		m_Events = new FTKEventManager(new List<string>
		{
			"afterroll"
		}, out m_CallEventsByName);
	}

	public void PrepareSlots(CharacterOverworld _cow, FTK_slotOutput.ID _slotOutputID, FTK_weaponStats2.SkillType _skillRoll, bool _deadSlotPreview = false)
	{
		base.gameObject.SetActive(true);
		FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(_slotOutputID);
		SetPreSlotRoll(entry.m_SlotAmount, _cow.m_CharacterStats.SpentFocus, _skillRoll.ToString(), _deadSlotPreview, true);
	}

	public void RollSlots(FTK_slotOutput.ID _slotOutputID, FTK_weaponStats2.SkillType _skillRoll, CharacterOverworld _cow)
	{
		StartCoroutine(RollSlots_CR(_slotOutputID, _skillRoll, _cow));
	}

	private IEnumerator RollSlots_CR(FTK_slotOutput.ID _slotOutputID, FTK_weaponStats2.SkillType _skillRoll, CharacterOverworld _cow)
	{
		// Focus is added to SpentFocus when a focus animation finishes, so waiting here makes sure
		// the roll counts every slot the player focused.
		while (_cow.m_UIPlayMainHud.m_FocusAnimatingCount != 0)
		{
			yield return null;
		}
		FTK_slotOutput outputEntry = FTK_slotOutputDB.GetDB().GetEntry(_slotOutputID);
		string goodSlot = _skillRoll.ToString();
		int slotAmount = outputEntry.m_SlotAmount;
		float skillMod = 0f;
		if (_cow.m_HexLand.m_POI)
		{
			skillMod = _cow.m_HexLand.m_POI.GetSkillModifier(_slotOutputID, _cow);
		}
		string[] results = new string[slotAmount];
		int slotSuccess = 0;
		bool drolled = false;
		// Trace with 3 slots and SpentFocus 1: slot 0 is a sure success and slots 1 and 2 each
		// roll the skill with skillMod. The fail cheat wins over the ace cheat.
		for (int i = 0; i < slotAmount; i++)
		{
			if (GameCheat.Instance.m_FailSkillRoll)
			{
				results[i] = "miss";
			}
			else if (i < _cow.m_CharacterStats.SpentFocus || GameCheat.Instance.m_AceSkillRoll)
			{
				results[i] = goodSlot;
				slotSuccess++;
			}
			else if (_cow.m_CharacterStats.m_SkillRoll[_skillRoll].Roll(skillMod))
			{
				// The drolled flag lets the Royal Droll take at most one slot. A slot it takes was
				// a successful roll but does not add to slotSuccess.
				if (!drolled && DidRoyalDrollTakeSlot())
				{
					results[i] = SlotSystemBase.RoyalDrollSlotValue;
					drolled = true;
				}
				else
				{
					results[i] = goodSlot;
					slotSuccess++;
				}
			}
			else
			{
				results[i] = "miss";
			}
		}
		// The results are computed once, here, and passed along together with the SpentFocus at
		// roll time, so DisplaySlots works from the same data.
		EncounterSession.Instance.RPCAllSelf("SetEncounterSlotResults", _cow.m_FTKPlayerID, _slotOutputID, results, slotSuccess, _cow.m_CharacterStats.SpentFocus);
		m_CallEventsByName("afterroll", null);
	}

	public IEnumerator DisplaySlots(CharacterOverworld _cow, FTK_slotOutput.ID _slotOutputID, string[] _results, int _slotSuccess, int _spentFocus)
	{
		FTK_slotOutput outputEntry = FTK_slotOutputDB.GetDB().GetEntry(_slotOutputID);
		FTK_weaponStats2.SkillType skillToRoll = outputEntry.m_TestSkill;
		// Only dungeons set a progression tier, and it scales the XP reward below. A MiniEncounter
		// only changes which skill is shown.
		FTK_progressionTier.ID progression = FTK_progressionTier.ID.None;
		if (_cow.GetPOI() is MiniHexDungeon)
		{
			MiniHexDungeon miniHexDungeon = (MiniHexDungeon)_cow.GetPOI();
			progression = FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfDungeon(miniHexDungeon.m_ID, miniHexDungeon.GetDungeonType(), miniHexDungeon.m_HexLand.GetRealm(), miniHexDungeon.m_Level, miniHexDungeon.m_InstanceID);
		}
		else if (_cow.GetPOI() is MiniEncounter)
		{
			MiniEncounter miniEncounter = (MiniEncounter)_cow.GetPOI();
			skillToRoll = miniEncounter.m_SkillRoll;
		}
		SetPreSlotRoll(_results.Length, _spentFocus, skillToRoll.ToString(), false, false);
		yield return new WaitForSeconds(VisualParams.Instance.m_EncounterSlotDelaySpeed);
		// When every slot was focused there is nothing left to reveal, because the preview already
		// shows them all; only the legend is highlighted.
		if (_spentFocus == _results.Length)
		{
			if (uiSlotLegend.Instance.m_LegendOn)
			{
				uiSlotLegend.Instance.HighLightLegendEntry(_slotSuccess);
			}
		}
		else
		{
			// The focused slots, below _spentFocus, are already filled by SetPreSlotRoll, so the
			// reveal starts after them.
			for (int i = _spentFocus; i < _results.Length; i++)
			{
				bool playSound = i >= _spentFocus;
				m_Slots[i].Show(this, _results[i], i == _results.Length - 1, false, false, false, false, playSound);
				if (i == _results.Length - 1 && uiSlotLegend.Instance.m_LegendOn)
				{
					uiSlotLegend.Instance.HighLightLegendEntry(_slotSuccess);
				}
				yield return new WaitForSeconds(VisualParams.Instance.m_EncounterSlotDelaySpeed);
			}
		}
		FTKGameStats.Inst.m_EncounterFocus += _cow.m_CharacterStats.SpentFocus;
		uiSlotLegend.SlotOutput slotOutputResult = uiSlotLegend.Instance.GetSlotOutputResult(_slotSuccess, _slotOutputID, progression);
		FTK_slotOutputMeaning.ID meaning = slotOutputResult.m_Meaning;
		yield return new WaitForSeconds(VisualParams.Instance.m_EncounterSlotDelaySpeed);
		ApplyQuickSlotOutputMeaning(_cow, slotOutputResult);
		// Stats change only on the owning client. The other clients only play the display and
		// reset the panel.
		if (_cow.IsOwner)
		{
			_cow.m_CharacterStats.SpentFocus -= _results.Length;
			_cow.m_CharacterStats.ResetSpentFocus(true);
			if (slotOutputResult != null)
			{
				int num = GameDefinition.Instance.GetGameStage().GetXpReward(slotOutputResult.m_XpReward, progression);
				_cow.m_CharacterStats.UpdateXP(num, true, true);
			}
		}
		yield return new WaitForSeconds(VisualParams.Instance.m_EncounterSlotFinishSpeed);
		if (_cow.IsOwner)
		{
			m_Owner.m_ActiveSubPanel.SlotFinishedFunc(_slotSuccess, _slotOutputID);
		}
		// The slot panel is cleared on every client, whether or not it owns the character.
		m_Owner.m_SlotPanel.ResetSlots();
	}
}
