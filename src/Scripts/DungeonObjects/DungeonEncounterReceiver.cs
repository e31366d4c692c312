/*
 * Room slot that spawns and owns the visual encounter object for an encounter ID and routes
 * slot-roll results to it. The callbacks apply m_SlotOutput to the character and then either
 * finish the encounter or, on a failed attempt, send a failure event after a delay. m_SlotOutput
 * must be set before either callback runs.
 */
using UnityEngine;
using System.Collections;
using GridEditor;

public class DungeonEncounterReceiver : MonoBehaviour 
{

	// VISIBLE VARIABLES =============================================
	[HideInInspector]
	public DungeonEncounterBase m_EncounterObject;	// A hook to the (optionally instanced) object that honors this slot
	[HideInInspector]
	public MiniHexDungeon m_Dungeon;
	[HideInInspector]
	public uiSlotLegend.SlotOutput m_SlotOutput;


	// Initialization ------------------------------------------------
	public void Initialize( FTK_dungeonMiniEncounter.ID _id, MiniHexDungeon _mhd )
	{
		m_Dungeon = _mhd;
		
		// Create a visible representation of the dungeon encounter
			m_EncounterObject = (DungeonEncounterBase)Instantiate( FTK_dungeonMiniEncounterDB.Get( _id ).m_EncounterObject, transform.position, Quaternion.identity);
			// Passes this receiver in, so the encounter can reach back to it. For example, the
			// chaos generator plays its sounds on this object.
			m_EncounterObject.Initialize( _id, _mhd, this );

		FTKHub.Instance.CheckAddAkSoundComponents( transform );
		gameObject.SetActive(true);
	}
	
	public void HideAsset()
	{
		m_EncounterObject.gameObject.SetActive( false );
	}

	/*
	 * DUNGEON STUFF --------------------------------------------------
	*/

		public void ResetDungeonEncounter()
		{
			if( m_EncounterObject != null )
			{
				// Lets the encounter play its stop sound before its object is destroyed.
				m_EncounterObject.ResetDungeonEncounter();
				Destroy( m_EncounterObject.gameObject );
			}
			
			m_SlotOutput = null;
		}
	
	//-------------------------------------------------------------------
	
	public void GeneralDungeonEncounterCallBack( CharacterOverworld _cow )
	{
		FTKUI.Instance.m_PlayerSlots.ApplyDungeonEventSlotOutputMeaning( _cow, m_SlotOutput );
		
		m_EncounterObject.EncounterFinished();
	}
	
	public void AttemptCallBack( CharacterOverworld _cow )
	{
		m_EncounterObject.Attempt( m_SlotOutput.m_Passed, _cow );
		FTKUI.Instance.m_PlayerSlots.ApplyDungeonEventSlotOutputMeaning( _cow, m_SlotOutput );

		
		// A failed attempt sends encounterFailed after one second. A passed one relies on the
		// encounter's own success path to finish.
		if( !m_SlotOutput.m_Passed )
			StartCoroutine( EncounterFailedSequence() );
	}
	
	private IEnumerator EncounterFailedSequence()
	{
		yield return new WaitForSeconds( 1.0f );
		
		EncounterSessionMC.Instance.m_VoteFSM.SendEvent( "encounterFailed" );
	}
}
