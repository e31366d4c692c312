/*
 * Dungeon encounter for a stone hero. Initialize takes a new dungeon stone hero ID and its type
 * from the sanctum manager, attaches the hero's art, and re-skins it with the material for that
 * type. A successful attempt flashes, pays tribute for the type, and 1.5 seconds later runs the
 * base success that finishes the encounter.
 */
using UnityEngine;
using System.Collections;
using GridEditor;

public class DungeonStoneHero : DungeonEncounterBase
{
	
	public FTK_stoneHero.ID m_StoneHeroID;
    private MiniHexStoneHero.StoneHeroType m_StoneHeroType;
	
	// Override Methods ==================================================
	public override void Initialize(FTK_dungeonMiniEncounter.ID _id, MiniHexDungeon _mhd, DungeonEncounterReceiver _receiver)
	{
		base.Initialize (_id, _mhd, _receiver);
        m_StoneHeroID = GameLogic.Instance.m_SanctumManager.GetNewDungeonStoneHero();
        m_StoneHeroType = GameLogic.Instance.m_SanctumManager.GetDungeonStoneHeroType(m_StoneHeroID);

        AttachObject(GridEditor.FTK_stoneHeroDB.Get(m_StoneHeroID).m_ArtAsset);

        MeshRenderer rend = m_AttachedObject.GetComponentInChildren<MeshRenderer>();
        // Every material slot of the first MeshRenderer found gets the one material for this type.
        // The array is edited and then assigned back, because Unity's materials getter returns a
        // copy and editing that alone changes nothing.
        Material[] mats = (Material[])rend.materials.Clone();
        for (int i = 0; i < mats.Length; i++)
        {
            mats[i] = FTKHex.Instance.m_StoneHeroMaterials[m_StoneHeroType];
        }
        rend.materials = mats;
	}
	
	public override void DisplayStaticName()
    {
        string val = MiniHexInfo.GetPOIDisplayValue( m_StoneHeroType.ToString() );
        uiStaticMessageHud.Instance.ShowStaticMessage( val, string.Empty );
    }
	
	// Test the Voted important outcome, these could be used in feedback or state change
	public override void AttemptSuccess( CharacterOverworld _cow )
	{
		StartCoroutine( TributeSequence( _cow ) );
	}
	
	private IEnumerator TributeSequence( CharacterOverworld _cow )
	{
		yield return new WaitForSeconds( 0.3f );
		
		EncounterToggleFX();
		MiniHexStoneHero.TributeStoneHero( GameDefinition.Instance, _cow, m_StoneHeroType );
		yield return new WaitForSeconds( 1.5f );
		
		// encounter finished will go next
		base.AttemptSuccess( _cow );
	}

	
	public override string GetIDString()
	{
		return m_StoneHeroID.ToString();
	}

    public override void DisplaySlotsAndLegend( CharacterOverworld _cow )
    {
        uiSlotLegend.Instance.InitializeLegendDungeonEncounterText(_cow, m_DungeonMiniEncounterID, new object[] {m_StoneHeroType});
    }
}
