/*
 * Inspector-edited settings for realms, towns, dialog refresh and staple quests, plus two runtime
 * helpers that act on live game objects. RefreshProperties.IsActive checks a town's realm against
 * the current stage and a use cap to decide whether a refresh may be offered.
 * PoiLockToggle.DoLockToggle walks every POI of one type and locks or unlocks those whose ID
 * string matches a field of this object. It finds that field by reflection through the
 * PoiTypeHelper attribute. EnviroHealthProperties turns its environment damage type into a label
 * and a tint.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using FullInspector;

[Serializable]
public class RealmProperties
{
	[InspectorDivider]
	[InspectorHeader("General")]
	public int m_RealmSize = 6;
	public int m_TownsToSpawn = 2;
	public bool m_GenerateIslands = false;
	public int m_MapGenPriority = -1;
	public int m_BaseEnemyAmount = 10;
	[InspectorHeader("POIs")]
	public GridEditor.FTK_enemySet.ID m_BossEnemy = GridEditor.FTK_enemySet.ID.None;
	public GridEditor.FTK_dungeonEncounter.ID m_MainDungeon = GridEditor.FTK_dungeonEncounter.ID.None;
	public List<GridEditor.FTK_dungeonEncounter.ID> m_MiniDungeons = new List<GridEditor.FTK_dungeonEncounter.ID>();
	public int m_Haunts = 1;
	public int m_Sanctums = 1;
	public int m_StoneHeroes = 1;
	public int m_CultDevices = 1;
	public int m_FairyFountains = 1;
	public int m_DarkCarnivals = 1;
	public int m_GamblingDens = 0;
	public int m_NightMarkets = 1;
	public int m_StoneTables = 0;
	public bool m_HasPorts = true;
	public bool m_HasAlluringPools = true;
	[InspectorTooltip("The odds of an enemy spawning as a camp")]
	public float m_EnemyCampChance = 0.2f;
	[InspectorTooltip("The odds of an overworld treasure chest being a mimic")]
	public float m_MimicChance = 0.25f;
	public EnviroHealthProperties m_EnvironmentHealth = new EnviroHealthProperties();
	public List<GridEditor.FTK_itembase.ID> m_ExtraStapleItems;

	[InspectorDivider]
	[InspectorHeader("Economy")]
	[InspectorTooltip("All goods and services within town in realm get multiplied by this value")]
	public float m_TownCostMultiplier = 1f;
}

[Serializable]
public class TownProperties
{
	public int m_SideQuestsAvailable = 4;
}
#region dialog refresh
[Serializable]
public class RefreshProperties
{
	[InspectorTooltip("If the stage has't started yet, allow refresh?")]
	public bool m_AllowFutureStage = false;
	/// <summary>
	/// max use of refresh in a town
	/// </summary>
	public int m_MaxUse = -1;
	/// <summary>
	/// A refresh is allowed when the town's realm is in the current stage, or, with
	/// m_AllowFutureStage set, when the realm's stage is not yet completed; the use cap below is
	/// applied only after that check passes.
	/// </summary>
	public bool IsActive(MiniHexTown _t, int _refreshHistory, int _useHistory)
	{
		var _isCurrentStage = GameDefinition.Instance.GetGameStage().ContainRealm(_t.m_HexLand.GetRealm());
		var _isStageCompleted = GameDefinition.Instance.GetRealmStage(_t.m_HexLand.GetRealm()).IsCompleted;
		bool isStageReached = _isCurrentStage || (m_AllowFutureStage && !_isStageCompleted && !_isCurrentStage);

		//for conditions, see if its realm's stage is completed
		if (isStageReached)
		{
			// A negative m_MaxUse, the default -1, means no cap. With m_MaxUse = 2, use histories
			// 0 and 1 pass and 2 fails. A value of 0 blocks every use.
			if (m_MaxUse >= 0 && _useHistory >= m_MaxUse)
			{
				return false;
			}
			return true;
		}
		return false;
	}
}
#endregion dialog refresh

[Serializable]
public class StapleQuestProperties
{
	public enum AssignTo
	{
		All,
		Capitals,
		NonCapitals,
		Random
	}
	public AssignTo m_AssignTo;
	/// <summary>
	/// Read by InspectorShowIf by name, so m_RandomAmount is shown only when AssignTo is Random.
	/// </summary>
	private bool IsAssignToRandom { get { return m_AssignTo == AssignTo.Random; } }
	[InspectorShowIf("IsAssignToRandom")]
	public int m_RandomAmount;
}

public class DungeonShuffleBag
{
	public Dictionary<DungeonTypePropteries.ShuffleType, int> m_MustHave = new Dictionary<DungeonTypePropteries.ShuffleType, int>();
	public Dictionary<DungeonTypePropteries.ShuffleType, int> m_CanHave = new Dictionary<DungeonTypePropteries.ShuffleType, int>();
}

public class PoiLockToggle
{
	public MiniHexInfo.MiniHexType m_Type = MiniHexInfo.MiniHexType.None;
	public bool m_Lock = false;

	[PoiTypeHelper(MiniHexInfo.MiniHexType.Utility)]
	[InspectorShowIf("m_IsUtilityType")]
	public GridEditor.FTK_utility.ID m_UtilityType = GridEditor.FTK_utility.ID.None;

	[PoiTypeHelper(MiniHexInfo.MiniHexType.Dungeon)]
	[InspectorShowIf("m_IsDungeonType")]
	public MiniHexDungeon.DungeonType m_DungeonType;

	public GameDefinition.GameArea m_GameArea;

	/// <summary>
	/// These two properties are looked up by name from the InspectorShowIf attributes above, so
	/// each type-specific ID field appears only for its matching m_Type.
	/// </summary>
	private bool m_IsUtilityType { get { return m_Type == MiniHexInfo.MiniHexType.Utility; } }
	private bool m_IsDungeonType { get { return m_Type == MiniHexInfo.MiniHexType.Dungeon; } }

	/// <summary>
	/// Locks or unlocks every POI of m_Type whose ID matches. When m_GameArea is not All, POIs are
	/// limited to realms listed in the given stage's m_RealmsInStage.
	/// </summary>
	public void DoLockToggle(GameStage _stage)
	{
		// Works on a copy of the stage's realm list, so the stage's own list is only read here.
		List<GridEditor.FTK_realm.ID> _realmsInStage = new List<GridEditor.FTK_realm.ID>(_stage.m_RealmsInStage);
		List<MiniHexInfo> _pois = GameLogic.Instance.GetPOIList(m_Type);
		for (int i = 0; i < _pois.Count; i++)
		{
			MiniHexInfo _poi = _pois[i];
			// With m_GameArea set to All, the realm filter is skipped and POIs across the whole
			// map are considered.
			if (m_GameArea != GameDefinition.GameArea.All && !_realmsInStage.Contains(_poi.m_HexLand.GetRealm()))
			{
				continue;
			}
			if (CompareID(m_Type, _poi.GetIDString()))
			{
				_poi.LockToggleMiniHex(m_Lock);
			}
		}
	}

	/// <summary>
	/// Scans the public members of this object by reflection and keeps those tagged with
	/// PoiTypeHelper for the given type. It compares each one's value, as a string, with _id. For
	/// example, with _type Dungeon, the name of the m_DungeonType enum value is compared with the
	/// POI's ID string. It returns false when no tagged member matches or no member is tagged for
	/// that type.
	/// </summary>
	public bool CompareID(MiniHexInfo.MiniHexType _type, string _id)
	{
		foreach (var member in this.GetType().GetMembers())
		{
			PoiTypeHelper helper = (PoiTypeHelper)System.Attribute.GetCustomAttribute(member, typeof(PoiTypeHelper));
			if (helper != null)
			{
				if (_type == helper.m_Type)
				{
					var fieldInfo = member as System.Reflection.FieldInfo;
					// Tagged members are read as fields when possible; any other tagged member is
					// treated as a property.
					object value = fieldInfo != null ? fieldInfo.GetValue(this) : ((System.Reflection.PropertyInfo)member).GetValue(this, null);
					if (_id == value.ToString())
					{
						return true;
					}
				}
			}
		}
		return false;
	}
}

public class EnviroHealthProperties
{
	public WeatherManager.EnviroDamageType m_EnviroType;
	public int m_EndTurnHealthMod;

	/// <summary>
	/// Only Cold has a localized label; every other damage type shows "???".
	/// </summary>
	public string GetDisplay()
	{
		switch (m_EnviroType)
		{
			case WeatherManager.EnviroDamageType.Cold:
				return "STR_cold".Localized<Google2u.TextMisc>();
		}
		return "???";
	}

	/// <summary>
	/// Only Cold has a tint from VisualParams; every other damage type falls back to white.
	/// </summary>
	public Color GetDisplayColor()
	{
		switch (m_EnviroType)
		{
			case WeatherManager.EnviroDamageType.Cold:
				return VisualParams.Instance.m_ColorTints.m_ColdColor;
		}
		return Color.white;
	}
}
