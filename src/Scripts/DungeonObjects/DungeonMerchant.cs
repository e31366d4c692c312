using UnityEngine;
using GridEditor;

public class DungeonMerchant : DungeonEncounterBase
{
	public enum DungeonMerchantType
	{
		Normal,
		YardSale,
		Dead
	}

	private DungeonMerchantType m_MerchantType;
	
	// Override Methods ==================================================
	public override void Initialize(FTK_dungeonMiniEncounter.ID _id, MiniHexDungeon _mhd, DungeonEncounterReceiver _de)
	{
		MiniHexDungeon.RoomInfo rm_info = _mhd.GetCurrentRoom();
		string merchant_name = string.Empty;
		// The market name is the room's second encounter object. With fewer than two, the type
		// stays Normal, the enum default.
		if( rm_info.m_EncounterObjects.Count > 1 )
		{
			merchant_name = rm_info.m_EncounterObjects[1];
			m_MerchantType = GameDefinition.Instance.m_MarketLookup[ merchant_name ].m_DungeonMerchantType;
		}
		// Attached before base.Initialize so the base finds this asset's Animator.
		AttachObject( FTKHex.Instance.m_DungeonMerchantPrefabs[ m_MerchantType ] );
		
		//Initialize merchant when its asset is attached
		base.Initialize (_id, _mhd, _de);
	}
	
	// If we can interact with the encounter after the prompt text has scrolled
	public override void OnScrollComplete()
	{
		m_Animator.SetTrigger( "welcome" );
	}
	
	public override void OnPlayerInteract()
	{
		m_Animator.SetTrigger( "buy" );
	}
	
	
	// when the party proceeds into the next room
	public override void OnPartyProceed()
	{
		m_Animator.SetTrigger( "leave" );
	}
}
