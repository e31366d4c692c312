/*
 * Dungeon encounter that shows a dead adventurer. After base setup it picks an adventurer for the
 * dungeon spawn option, attaches that adventurer's art, and uses the adventurer's ID as its ID
 * string.
 */
using UnityEngine;
using GridEditor;

public class DungeonDeadAdventurer : DungeonEncounterBase
{
	public FTK_deadAdventurer.ID m_DeadAdvID;
	
	// Override Methods ==================================================
	public override void Initialize(FTK_dungeonMiniEncounter.ID _id, MiniHexDungeon _mhd, DungeonEncounterReceiver _receiver)
	{
		base.Initialize (_id, _mhd, _receiver);
		
		// Draws from the map-generation random source, so the pick advances and depends on that
		// generator's state.
		m_DeadAdvID = GameLogic.Instance.m_MiscManager.GetDeadAdventurer( FTK_deadAdventurer.SpawnOption.Dungeon, GameLogic.Instance.m_MapGenRandom );
		AttachObject( FTK_deadAdventurerDB.Get( m_DeadAdvID ).m_ArtAsset );
	}
	
	public override string GetIDString()
	{
		return m_DeadAdvID.ToString();
	}
	
	public override void DisplayStaticName()
	{
		string val = FTKHub.Localized<Google2u.TextLore>("STR_DeadAdventurerDisplay");
		uiStaticMessageHud.Instance.ShowStaticMessage( val, string.Empty );
	}
}
