using UnityEngine;
using GridEditor;

/// <summary>
/// Base for the object shown in a dungeon room slot. Subclasses override the attempt and dungeon
/// hooks. The default success finishes the encounter and reveals any linked lore.
/// </summary>
public class DungeonEncounterBase : MonoBehaviour
{

	[HideInInspector]
	public FTK_dungeonMiniEncounter.ID m_DungeonMiniEncounterID;
	[HideInInspector]
	public Animator m_Animator;
	[HideInInspector]
	public MiniHexDungeon m_Dungeon;
	[HideInInspector]
	public DungeonEncounterReceiver m_DungeonEncounter;
	[HideInInspector]
	protected GameObject m_AttachedObject;
	
	public virtual void Awake()
	{
	}
	
	public virtual void Initialize( FTK_dungeonMiniEncounter.ID _id, MiniHexDungeon _mhd, DungeonEncounterReceiver _de )
	{	
		m_DungeonMiniEncounterID = _id;
		m_DungeonEncounter = _de;
		m_Dungeon = _mhd;
		// Searches children, so a subclass whose Animator lives on its attached asset must call
		// AttachObject before this.
		m_Animator = GetComponentInChildren<Animator>();
		
		if( GetDBEntry().m_StartSound != FTK_dungeonMiniEncounter.DungeonSoundsStart.None )
			AudioManager.Instance.AudioEvent( GetDBEntry().m_StartSound.ToString() , transform.gameObject );
	}

	public virtual void AttachObject( GameObject _prefab )
	{
		// Moved to the Overlay layer, then parented and snapped to this object's origin.
		m_AttachedObject = (GameObject)Instantiate( _prefab );
		SetToOverlay( m_AttachedObject );

		m_AttachedObject.transform.SetParent( transform );
		m_AttachedObject.transform.localPosition = Vector3.zero;
		
		// disables the ground decal that some objects seem to use
		Transform t = m_AttachedObject.transform.Find( "groundDecal" );
		if( t )
			t.gameObject.SetActive( false );
	}
	
	public virtual void DisplayStaticName()
	{
		string val = FTKHub.Localized<Google2u.TextMisc>(GetDBEntry().m_DisplayName);
		uiStaticMessageHud.Instance.ShowStaticMessage( val, string.Empty );
	}
	
	public virtual string GetIDString()
	{
		return string.Empty;
	}
	
	// Test the Voted important outcome, these could be used in feedback or state change
	public virtual void Attempt( bool _passed, CharacterOverworld _cow )
	{
		if( _passed )
			AttemptSuccess( _cow );
		else
			AttemptFail( _cow );
	}
	
	// Functionality for when a dungeon encounter is successfully attempted
	public virtual void AttemptSuccess( CharacterOverworld _cow )
	{
		// Base success functionality
		EncounterFinished();

		// An empty key means no lore unlock. A non-empty key is looked up in the lore database.
		if( !string.IsNullOrEmpty( GetDBEntry().m_LoreItemUnlock ) )
        {
			FTK_statistic.ID statID = FTK_loreItemDB.Get( GetDBEntry().m_LoreItemUnlock ).GetStatisticID();
			FTK_statisticDB.Get( statID ).DoLoreReveal();
        }
		// For overriding
	}
	
	// Functionality for when a dungeon encounter is failed
	public virtual void AttemptFail( CharacterOverworld _cow )
	{
		// For overriding
	}
	
	// Functionality for when a dungeon encounter is completed
	public virtual void EncounterFinished()
	{
		EncounterSessionMC.Instance.m_VoteFSM.SendEvent( "encounterFinished" );
	}
	
	// Encounter toggle FX
	public virtual void EncounterToggleFX()
	{
		GameObject go = Instantiate( FTKHex.Instance.m_GenericPoiFlashFx, transform.position, Quaternion.identity ) as GameObject;
		SetToOverlay( go );
		AudioManager.Instance.AudioEvent("Play_gui_ex_poi_flash", null );
	}
	
	public virtual void EncounterActiveToggleFX()
	{
		GameObject go = Instantiate( FTKHex.Instance.m_PoiActiveFX, transform.position, FTKHex.Instance.m_PoiActiveFX.transform.localRotation ) as GameObject;
		// Needs AttachObject to have run first, since m_AttachedObject is only set there.
		go.transform.parent = m_AttachedObject.transform;
		go.transform.localPosition = Vector3.zero;

		SetToOverlay( go );
	}

	// HELPERS ----------------------------------------------------
	private void SetToOverlay( GameObject _go )
	{
		// The default GetComponentsInChildren skips inactive children, so they keep their own
		// layer.
		Transform[] t = _go.GetComponentsInChildren<Transform>();
		foreach( Transform T in t )
			T.gameObject.layer = LayerMask.NameToLayer( "Overlay" );
	}
	
	// DUNGEON STUFF --------------------------------------------------
	
		// If we can interact with the encounter after the prompt text has scrolled
		public virtual void OnScrollComplete()
		{
		}

		// when the player interacts with the associated receiver (click or enter)
		public virtual void OnPlayerInteract()
		{
		}


		// when the party proceeds into the next room
		public virtual void OnPartyProceed()
		{
		}


		public virtual void ResetDungeonEncounter()
		{
			if( GetDBEntry().m_StopSound != FTK_dungeonMiniEncounter.DungeonSoundsStop.None )
				AudioManager.Instance.AudioEvent( GetDBEntry().m_StopSound.ToString() , transform.gameObject );
		}

		public virtual void DisplaySlotsAndLegend( CharacterOverworld _cow )
		{
			// Initialize the Slot machine
			FTK_slotOutput.ID out_id = GetDBEntry().m_SlotRoll;
			
			// Encounters without a slot roll show no legend.
			if( out_id != FTK_slotOutput.ID.None )
			{
				FTK_slotOutput output = FTK_slotOutputDB.GetDB().GetEntry( out_id );
												
				uiSlotLegend.Instance.InitializeLegend( _cow, out_id, output.m_TestSkill );
			}
		}
	
	public FTK_dungeonMiniEncounter GetDBEntry()
	{
		// Looked up fresh on each call, so Initialize must set the ID first.
		return FTK_dungeonMiniEncounterDB.GetDB().GetEntry( m_DungeonMiniEncounterID );
	}
}
