/*
 * Builds and shows the slot legend, which lists one row per possible number of successful slots
 * with that count's outcome and chance. InitializeLegendLocal looks up the slot output, prepares
 * the matching slot panel and computes a SlotOutput for each success count through
 * GetSlotOutputResult. DisplayEachOutput then clones the hidden template row for each result and
 * fills in binomial chances from the character's skill value. HighLightLegendEntry later marks the
 * rolled row. The public Initialize and Hide calls go through MessageCoordinator, while the Local
 * variants and DisengageSlotLegend change the display directly.
 */
using System.Collections.Generic;
using FullInspector;
using Google2u;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiSlotLegend : BaseBehavior
{
	public enum LegendTarget
	{
		MiniEncounter,
		ScreenLeft,
		ScreenRight,
		ScreenMiddle
	}

	/// <summary>
	/// Outcome for one success count: the meaning to display, a signed amount, whether the roll
	/// reached the required slots, whether the outcome stays hidden until rolled, and the XP tier
	/// earned on a pass.
	/// </summary>
	public class SlotOutput
	{
		public FTK_slotOutputMeaning.ID m_Meaning;

		public int m_Value;

		public bool m_Passed;

		public bool m_Unknown;

		public GameStage.GenericRewardTier m_XpReward;

		public SlotOutput(SlotOutput _copyFrom)
		{
			m_Meaning = _copyFrom.m_Meaning;
			m_Value = _copyFrom.m_Value;
			m_Passed = _copyFrom.m_Passed;
			m_XpReward = _copyFrom.m_XpReward;
		}

		public SlotOutput()
		{
		}

		public string GetDisplayName(bool _true = false)
		{
			// Hidden outcomes show "?????" unless _true asks for the real text. Positive values
			// get a "+" prefix, negative ones keep their minus sign and zero shows no number; 5
			// gives "+5 " and -3 gives "-3 ".
			if (_true || !m_Unknown)
			{
				string valuePrefix = string.Empty;
				if (m_Value > 0)
				{
					valuePrefix = "+" + m_Value + " ";
				}
				else if (m_Value < 0)
				{
					valuePrefix = m_Value + " ";
				}
				return valuePrefix + FTKHub.Localized<TextMisc>(FTK_slotOutputMeaningDB.Get(m_Meaning).m_Display);
			}
			return "?????";
		}
	}

	/// <summary>
	/// Clones of m_MasterEntry currently shown, indexed by success count; ClearDisplayEntries
	/// replaces them.
	/// </summary>
	public uiSlotLegendEntry[] m_Entries = new uiSlotLegendEntry[0];

	/// <summary>
	/// Legend positions by target; InitializeLegendLocal needs a key here for the output's legend
	/// target.
	/// </summary>
	public Dictionary<LegendTarget, RectTransform> m_LegendTargets = new Dictionary<LegendTarget, RectTransform>();

	/// <summary>
	/// Outcomes indexed by success count; after InitializeLegendLocal they run parallel to
	/// m_Entries.
	/// </summary>
	public SlotOutput[] m_AllSlotOutputs;

	public bool m_LegendOn;

	public RectTransform m_DisplayRoot;

	public Text m_DisplayTitle;

	public Text m_DisplayContent;

	public uiSlotLegendEntry m_MasterEntry;

	private static uiSlotLegend guiSlotLegend;

	private CharacterOverworld m_Cow;

	public static uiSlotLegend Instance => guiSlotLegend;

	protected override void Awake()
	{
		base.Awake();
		// The static instance is whichever legend woke last.
		guiSlotLegend = this;
		// The template row stays hidden; only its clones are displayed.
		m_MasterEntry.gameObject.SetActive(false);
		DisengageSlotLegend();
	}

	public void InitializeLegendDungeonEncounterText(CharacterOverworld _cow, FTK_dungeonMiniEncounter.ID _id, object[] _o)
	{
		MessageCoordinator.Instance.ShowSlotLegendDungeonEncounterText(true, _cow, _id, _o);
	}

	public void InitializeLegendDungeonEncounterTextLocal(string _displayTitle, string _content)
	{
		// Shows a title and free text with no outcome rows, used for dungeon encounter text.
		m_LegendOn = true;
		m_DisplayRoot.gameObject.SetActive(true);
		ResetSlotOutput();
		ClearDisplayEntries();
		m_DisplayTitle.text = _displayTitle;
		m_DisplayContent.gameObject.SetActive(true);
		m_DisplayContent.text = _content;
	}

	public void InitializeLegend(CharacterOverworld _cow, FTK_slotOutput.ID _outputID, FTK_weaponStats2.SkillType _skill)
	{
		MessageCoordinator.Instance.ShowSlotLegend(true, _cow, _outputID, _skill);
	}

	public void InitializeLegendLocal(bool _close, FTKPlayerID _cowID, int _spentFocus, FTK_slotOutput.ID _output, FTK_weaponStats2.SkillType _skill)
	{
		CharacterOverworld cow = _cowID.GetCow();
		m_Cow = cow;
		FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(_output);
		FTK_progressionTier.ID progressionTier = FTK_progressionTier.ID.None;
		// Dungeon outputs need the character's POI to be a MiniHexDungeon and take their
		// progression tier from it. The other categories keep the tier at None and use the
		// encounter menu's slot panel.
		switch (entry.m_Category)
		{
		case FTK_slotOutput.SlotCategory.Dungeon:
		{
			MiniHexDungeon miniHexDungeon = (MiniHexDungeon)m_Cow.GetPOI();
			progressionTier = FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfDungeon(miniHexDungeon.m_ID, miniHexDungeon.GetDungeonType(), miniHexDungeon.m_HexLand.GetRealm(), miniHexDungeon.m_Level, miniHexDungeon.m_InstanceID);
			FTKUI.Instance.m_PlayerSlots.SetPreSlotRoll(entry.m_SlotAmount, _spentFocus, _skill.ToString(), false);
			break;
		}
		case FTK_slotOutput.SlotCategory.General:
		case FTK_slotOutput.SlotCategory.Enemy:
		case FTK_slotOutput.SlotCategory.Carnival:
			FTKUI.Instance.m_EncounterMenu.m_SlotPanel.SetPreSlotRoll(entry.m_SlotAmount, _spentFocus, _skill.ToString(), false);
			break;
		default:
			Debug.LogError("No good");
			break;
		}
		ResetSlotOutput();
		FTK_slotOutput legendOutput = FTK_slotOutputDB.GetDB().GetEntry(_output);
		string legendTitle = FTKHub.Localized<TextMisc>(legendOutput.m_LegendTitle);
		m_DisplayTitle.text = legendTitle;
		// There is one outcome per possible success count, from zero to m_SlotAmount inclusive, so
		// 3 slots give 4 outcomes.
		int outputCount = legendOutput.m_SlotAmount + 1;
		m_AllSlotOutputs = new SlotOutput[outputCount];
		m_LegendOn = true;
		m_DisplayRoot.gameObject.SetActive(true);
		for (int i = 0; i < m_AllSlotOutputs.Length; i++)
		{
			m_AllSlotOutputs[i] = GetSlotOutputResult(i, _output, progressionTier);
		}
		float skillModifier = 0f;
		// The skill modifier comes from the hex's POI and is zero when the hex has none.
		if (m_Cow.m_HexLand.m_POI)
		{
			skillModifier = m_Cow.m_HexLand.m_POI.GetSkillModifier(_output, m_Cow);
		}
		DisplayEachOutput(m_AllSlotOutputs, m_Cow.m_CharacterStats.GetSkillValue(_skill, true, skillModifier), _spentFocus);
		m_DisplayRoot.transform.localPosition = m_LegendTargets[legendOutput.m_LegendTarget].transform.localPosition;
	}

	public SlotOutput GetSlotOutputResult(int _successfulSlots, FTK_slotOutput.ID _slotOutputId, FTK_progressionTier.ID _progression)
	{
		FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(_slotOutputId);
		SlotOutput slotOutput = new SlotOutput();
		// An outcome passes when at least m_SlotRequired slots succeeded, and only a passing
		// outcome carries the success XP tier.
		if (_successfulSlots < entry.m_SlotRequired)
		{
			slotOutput.m_Passed = false;
		}
		else
		{
			slotOutput.m_Passed = true;
			slotOutput.m_XpReward = entry.m_SuccessXP;
		}
		// Counts beyond the configured meanings return early with the default meaning and a value
		// of zero.
		if (_successfulSlots >= entry.m_OutputMeanings.Length)
		{
			return slotOutput;
		}
		slotOutput.m_Meaning = entry.m_OutputMeanings[_successfulSlots];
		FTK_slotOutputMeaning meaningEntry = FTK_slotOutputMeaningDB.GetDB().GetEntry(entry.m_OutputMeanings[_successfulSlots]);
		slotOutput.m_Unknown = entry.m_ShowUnknown;
		GameStage gameStage = GameDefinition.Instance.GetGameStage();
		// When no value is configured for this count, the value stays zero.
		if (_successfulSlots < entry.m_Values.Length)
		{
			int outputValue = entry.m_Values[_successfulSlots];
			// A nonzero configured value is converted according to its meaning. For the gold, XP
			// and health meanings it is a reward tier resolved against the game stage and
			// progression tier. The gambling den treats it as a percentage of the encounter's
			// value, and all other meanings keep the raw number.
			if (entry.m_Values[_successfulSlots] != 0)
			{
				FTK_slotOutputMeaning.ID meaning = FTK_slotOutputMeaning.GetEnum(meaningEntry.m_ID);
				if (entry.m_ID == FTK_slotOutput.ID.gamblingDen.ToString())
				{
					MiniEncounter miniEncounter = (MiniEncounter)m_Cow.GetPOI();
					// Example: a configured 50 with an encounter value of 200 gives 0.5 × 200 =
					// 100.
					float valueFraction = (float)entry.m_Values[_successfulSlots] * 0.01f;
					outputValue = FTKUtil.RoundToInt((float)miniEncounter.m_ArbitraryValue * valueFraction);
				}
				else if (meaning == FTK_slotOutputMeaning.ID.GainGold)
				{
					outputValue = gameStage.GetGoldReward((GameStage.GenericRewardTier)entry.m_Values[_successfulSlots], _progression);
				}
				else if (meaning == FTK_slotOutputMeaning.ID.LoseGold)
				{
					outputValue = gameStage.GetGoldReward((GameStage.GenericRewardTier)entry.m_Values[_successfulSlots], _progression);
					// Losses reuse the gain lookup and flip the sign, so the value reads as
					// negative.
					outputValue *= -1;
				}
				else if (meaning == FTK_slotOutputMeaning.ID.GainXP)
				{
					outputValue = gameStage.GetXpReward((GameStage.GenericRewardTier)entry.m_Values[_successfulSlots], _progression);
				}
				else if (meaning == FTK_slotOutputMeaning.ID.LoseXP)
				{
					outputValue = gameStage.GetXpReward((GameStage.GenericRewardTier)entry.m_Values[_successfulSlots], _progression);
					outputValue *= -1;
				}
				else if (meaning == FTK_slotOutputMeaning.ID.GainHP || meaning == FTK_slotOutputMeaning.ID.Damage || meaning == FTK_slotOutputMeaning.ID.PartyDamage)
				{
					// Healing, damage and party damage share the health-amount lookup.
					outputValue = gameStage.GetHealthAmount((GameStage.GenericRewardTier)entry.m_Values[_successfulSlots], _progression);
				}
			}
			slotOutput.m_Value = outputValue;
			return slotOutput;
		}
		slotOutput.m_Value = 0;
		return slotOutput;
	}

	private void ResetSlotOutput()
	{
		// Uses an empty array rather than null, so code that loops over it sees zero outcomes.
		m_AllSlotOutputs = new SlotOutput[0];
	}

	public void DisengageSlotLegend()
	{
		m_LegendOn = false;
		ClearDisplayEntries();
		m_DisplayRoot.gameObject.SetActive(false);
		m_DisplayContent.gameObject.SetActive(false);
	}

	public void HideSlotLegend()
	{
		if (m_LegendOn)
		{
			// The hide request is sent only while the legend is on, and it carries no character,
			// output or skill.
			MessageCoordinator.Instance.ShowSlotLegend(false, (CharacterOverworld)null, FTK_slotOutput.ID.None, FTK_weaponStats2.SkillType.none);
		}
	}

	private void DisplayEachOutput(SlotOutput[] _entries, float _skillRoll, int _spentFocus)
	{
		ClearDisplayEntries();
		m_Entries = new uiSlotLegendEntry[_entries.Length];
		for (int i = 0; i < m_Entries.Length; i++)
		{
			m_Entries[i] = Object.Instantiate(m_MasterEntry);
			m_Entries[i].transform.SetParent(m_MasterEntry.transform.parent, worldPositionStays: false);
			m_Entries[i].transform.localScale = Vector3.one;
			m_Entries[i].m_Index = i;
			float chance = 0f;
			// Success counts below the spent focus are unreachable, so their chance stays 0. The
			// focus slots count as successes and only the remaining slots are rolled, giving a
			// binomial chance C(n,k)·p^k·(1-p)^(n-k).
			if (i >= _spentFocus)
			{
				int rolledSlots = m_Entries.Length - 1 - _spentFocus;
				int rolledSuccesses = i - _spentFocus;
				// Example: 4 rows, 1 focus and skill 0.6 give n = 2. Row 1 is 0.4² = 16%, row 2 is
				// 2·0.6·0.4 = 48%, row 3 is 0.6² = 36% and row 0 is 0%.
				chance = (float)Combination(rolledSlots, rolledSuccesses) * Mathf.Pow(_skillRoll, rolledSuccesses) * Mathf.Pow(1f - _skillRoll, rolledSlots - rolledSuccesses);
			}
			m_Entries[i].SetEntryDisplay(_entries[i].GetDisplayName(_true: false), m_Entries[i].m_Index, FTKUtil.RoundToInt(chance * 100f));
			// Each new clone moves to the front of its siblings, so the rows end in reverse index
			// order with the highest count first.
			m_Entries[i].transform.SetSiblingIndex(0);
			m_Entries[i].gameObject.SetActive(true);
		}
	}

	private float Combination(int _n, int _k)
	{
		// Binomial coefficient n!/(k!(n-k)!); for example, C(3,1) = 6/(1·2) = 3.
		return (float)Factorial(_n) / (float)(Factorial(_k) * Factorial(_n - _k));
	}

	private int Factorial(int i)
	{
		// Returns 1 for 0 and 1, and also for negative input.
		if (i <= 1)
		{
			return 1;
		}
		return i * Factorial(i - 1);
	}

	private void ClearDisplayEntries()
	{
		uiSlotLegendEntry[] entries = m_Entries;
		foreach (uiSlotLegendEntry entry in entries)
		{
			Object.Destroy(entry.gameObject);
		}
		m_Entries = new uiSlotLegendEntry[0];
	}

	public void HighLightLegendEntry(int _index)
	{
		for (int i = 0; i < m_Entries.Length; i++)
		{
			// Every row receives the outcome at _index, but only the matching row is highlighted
			// and the others are dimmed. _index must be within m_AllSlotOutputs.
			m_Entries[i].HighlightEntry(i == _index, m_AllSlotOutputs[_index]);
		}
	}
}
