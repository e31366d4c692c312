/*
 * Dungeon encounter for a sanctum. Initialize takes a new dungeon sanctum ID from the sanctum
 * manager, attaches the normal or grand art, and switches its renderer and light to the off
 * visual. A successful attempt runs a timed coroutine that plays the devote animation, claims the
 * sanctum for the acting player, and turns the visual on with flash and active effects. Only after
 * that does it call the base success, which finishes the encounter.
 */
using UnityEngine;
using System.Collections;
using GridEditor;

public class DungeonSanctum : DungeonEncounterBase
{
	
	public FTK_sanctumStats.ID m_SanctumID;
	
	private bool m_IsGrand;
	
	private Renderer m_MeshRenderer;
	private Light m_SanctumLight;
	
	// Override Methods ==================================================
	public override void Initialize(FTK_dungeonMiniEncounter.ID _id, MiniHexDungeon _mhd, DungeonEncounterReceiver _receiver)
	{
		base.Initialize (_id, _mhd, _receiver);
		
		m_SanctumID = GameLogic.Instance.m_SanctumManager.GetNewDungeonSanctum();
		m_IsGrand = GameLogic.Instance.m_SanctumManager.GetDungeonSanctumIsGrand( m_SanctumID );
		
		// Grand sanctums use m_ArtAssetGrand; all others use m_ArtAsset.
		AttachObject( !m_IsGrand ? FTK_sanctumStatsDB.Get( m_SanctumID ).m_ArtAsset : FTK_sanctumStatsDB.Get( m_SanctumID ).m_ArtAssetGrand );
		
		m_MeshRenderer = m_AttachedObject.GetComponentInChildren<Renderer>();
		m_SanctumLight = m_AttachedObject.GetComponentInChildren<Light>();
		// The renderer and light are cached so DevoteSequence can turn this same visual on later.
		GameLogic.Instance.m_SanctumManager.SanctumVisualOff( m_SanctumID, m_MeshRenderer, m_SanctumLight );
	}
	
	// Test the Voted important outcome, these could be used in feedback or state change
	public override void AttemptSuccess( CharacterOverworld _cow )
	{
		StartCoroutine( DevoteSequence( _cow ) );
	}
	
	private IEnumerator DevoteSequence( CharacterOverworld _cow )
	{
		yield return new WaitForSeconds( 0.3f );
		
		// Our Character Devotes
		_cow.m_CurrentDummy.PlayCharacterAbilityEventRPC( CharacterEventListener.CombatAnimTrigger.ItemUse, false, string.Empty, string.Empty );
		
		// Each of the player will claim a sanctum individually.
		GameLogic.Instance.m_SanctumManager.ClaimSanctumRPC( m_SanctumID, _cow.m_FTKPlayerID, true ); // all players call this.
		GameLogic.Instance.m_SanctumManager.SanctumVisualOn( m_SanctumID, m_MeshRenderer, m_SanctumLight );
		
		EncounterToggleFX();
		EncounterActiveToggleFX();
		
		// Waits 1.5 seconds so the claim effects can play before the base success sends
		// encounterFinished.
		yield return new WaitForSeconds( 1.5f );
		
		// encounter finished will go next
		base.AttemptSuccess( _cow );
	}
	
	public override void DisplayStaticName()
    {
		string val = MiniHexSanctum.GetSanctumPOIDisplayValue(m_SanctumID, m_IsGrand);
        uiStaticMessageHud.Instance.ShowStaticMessage( val, string.Empty );
 
    }
	
	public override string GetIDString()
	{
		return m_SanctumID.ToString();
	}
	
	public override void EncounterToggleFX()
	{
		base.EncounterToggleFX();
	}

    public override void OnScrollComplete()
    {
		AudioManager.Instance.AudioEvent( FTK_sanctumStatsDB.Get( m_SanctumID ).m_SoundID, null );
    }

    public override void DisplaySlotsAndLegend( CharacterOverworld _cow )
    {
		// Passes the sanctum ID and grand flag as legend text arguments instead of a slot roll.
		uiSlotLegend.Instance.InitializeLegendDungeonEncounterText(_cow, m_DungeonMiniEncounterID, new object[]{m_SanctumID, m_IsGrand});
    }
}
