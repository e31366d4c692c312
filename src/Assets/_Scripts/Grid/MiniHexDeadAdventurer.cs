/*
 * A mini hex holding a dead adventurer's corpse that can be encountered and looted once. Its
 * corpse type is a serialized database ID; the art, the terrain it appears as, and any lore it
 * unlocks are all read from that ID's database entry.
 */
using UnityEngine;

public class MiniHexDeadAdventurer : MiniHexInfo
{
	public enum InstantiationDataDeadAdventurer
	{
		/// <summary>
		/// Names slot 3 of the instantiation data for the corpse ID; COUNT is one past it.
		/// </summary>
		CorpseID = 3,
		COUNT = 4
	}

	[ExplicitSync]
	[FTKSerialize]
	public bool m_Looted;

	[FTKSerialize]
	public GridEditor.FTK_deadAdventurer.ID m_CorpseID = GridEditor.FTK_deadAdventurer.ID.None;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Initialize()
	{
		base.Initialize();
		// The condition reduces to: choose a corpse unless deserializing with an ID already set,
		// so a restored corpse keeps its type. Sea hexes draw from the ocean pool and others from
		// the overworld pool, both using the map-generation random source.
		if ((m_IsDeserializing && m_CorpseID == GridEditor.FTK_deadAdventurer.ID.None) || !m_IsDeserializing)
		{
			m_CorpseID = GameLogic.Instance.m_MiscManager.GetDeadAdventurer((m_HexLand.m_Type != HexLand.Type.Sea) ? GridEditor.FTK_deadAdventurer.SpawnOption.Overworld : GridEditor.FTK_deadAdventurer.SpawnOption.Ocean, GameLogic.Instance.m_MapGenRandom);
		}
		AttachGameObject(Object.Instantiate(GetDBEntry().m_ArtAsset, base.transform.position, Quaternion.identity), false, 0f);
		AppearHex(GridEditor.FTK_hexDecayTime.ID.Average, false);
	}

	public override bool IsEncounterable()
	{
		return true;
	}

	public override MiniHexInfo.PoiProfile GetPOIProfile()
	{
		MiniHexInfo.PoiProfile obj = new MiniHexInfo.PoiProfile();
		obj.m_Title = GetPOIDisplayValue();
		obj.m_Effect = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Effect");
		obj.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[GridEditor.FTK_characterModifier.ModType.StatMod];
		// The point of interest shows as cleared once the corpse has been looted.
		obj.m_StateCleared = m_Looted;
		return obj;
	}

	public GridEditor.FTK_deadAdventurer GetDBEntry()
	{
		return GridEditor.FTK_deadAdventurerDB.GetDB().GetEntry(m_CorpseID);
	}

	public override HexLand.Type AppearAs()
	{
		return GetDBEntry().m_AppearAs;
	}

	[PunRPC]
	public void LootCorpse()
	{
		m_Looted = true;
		StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(GridEditor.FTK_statistic.ID.STAT_DEAD_ADVENTURER, 1);
		// Lore is revealed only when the entry names an unlock; the name is mapped to a statistic
		// ID first.
		if (!string.IsNullOrEmpty(GetDBEntry().m_LoreUnlock))
		{
			GridEditor.FTK_statistic.ID enum2 = GridEditor.FTK_statistic.GetEnum(GetDBEntry().m_LoreUnlock);
			GridEditor.FTK_statisticDB.Get(enum2).DoLoreReveal();
		}
	}

	public override void UpdateTurn(bool _isNewRound)
	{
		base.UpdateTurn(_isNewRound);
	}
}
