using System;
using System.Collections.Generic;
using FullInspector;
using GridEditor;
using UnityEngine;

public class GameCheat : BaseBehavior
{
	public bool m_IsGodMode;

	public int m_GodModeMinHealth = 5;

	public bool m_DemoMode;

	public bool m_BetaMode;

	public bool m_IsDungeonAtStart;

	public bool m_LootDropCountOn;

	public int m_LootDropCount;

	public bool m_IsNight;

	public bool m_AlwaysEffect;

	public bool m_EnemyNoDamage;

	public GridEditor.FTK_proficiencyTable.ID m_CheatProficiency;

	public bool m_AceSkillRoll;

	public bool m_FailSkillRoll;

	public bool m_ShortDungeons;

	public bool m_DungeonCheatOn;

	public MiniHexDungeon.EncounterType m_DungeonEncounterType;

	public FTK_dungeonMiniEncounter.ID m_DungeonEncounterID;

	/// <summary>
	/// Three is only the starting capacity of the list, not a limit on how many enemy names it can
	/// hold.
	/// </summary>
	public List<string> m_DungeonEnemies = new List<string>(3);

	public int m_DungeonLevel = 0;

	public bool m_ForceDeadAdventurer;

	public bool m_DungeonLevelCheat = false;

	public FTK_miniEncounter.ID m_ForceMiniEncounter = FTK_miniEncounter.ID.None;

	public FTK_enemyCombat.ID m_ForceEnemyEncounter = FTK_enemyCombat.ID.None;

	public int m_AdvanceRoundCount = 1;

	private static GameCheat gGameCheat;

	/// <summary>
	/// Looks up the first active GameCheat in the scene on first access and caches it; if none
	/// exists it returns null and searches again on the next access.
	/// </summary>
	public static GameCheat Instance
	{
		get
		{
			if (gGameCheat == null)
			{
				gGameCheat = UnityEngine.Object.FindObjectOfType<GameCheat>();
			}
			return gGameCheat;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	private void Update()
	{
		// The shortcut keys act only in development builds.
		if (FTKVersion.Instance.m_IsDevelopment)
		{
			if (Input.GetKeyDown(KeyCode.F5))
			{
				// F5 hides the UI by setting canvas alpha to zero, which leaves its raycast and
				// interactable settings unchanged, and also hides the cursor.
				FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 0f;
				uiToolTipManager.Instance.GetComponent<CanvasGroup>().alpha = 0f;
				MouseVisibility.Instance.enabled = false;
				Cursor.visible = false;
			}
			// F6 undoes F5; since it is checked second, pressing both keys in one frame leaves
			// everything visible.
			if (Input.GetKeyDown(KeyCode.F6))
			{
				FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 1f;
				uiToolTipManager.Instance.GetComponent<CanvasGroup>().alpha = 1f;
				MouseVisibility.Instance.enabled = true;
				Cursor.visible = true;
			}
		}
	}

	public bool AttractorTimer()
	{
		return false;
	}

	public void AttractorOn(GameObject _screen)
	{
	}

	public void AttractorOff(GameObject _screen)
	{
	}
}
