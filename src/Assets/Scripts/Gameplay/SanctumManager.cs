/*
 * Tracks dungeon sanctums and stone heroes and runs the claim, unclaim and break sequences for
 * sanctum POIs. On a new game, Initialize records which dungeon sanctums are grand, randomly
 * assigns stone hero types and syncs all four members; on a loaded game they are left as they are.
 * GetNewDungeonSanctum and GetNewDungeonStoneHero deal from shuffled lists that are rebuilt from
 * the lookup keys when empty, so each ID comes up once per pass. ClaimSanctum broadcasts
 * ClaimSanctumRPC, whose coroutine updates devotion, the character's stats and visuals; breaking a
 * claimed sanctum ends in UnclaimSanctum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GridEditor;

public class SanctumManager : GameLogicManagerBase
{
    // SERIALIZED
    [FTKSerialize][ExplicitSync]
    private List<FTK_sanctumStats.ID> m_AvailableDungeonSanctums = new List<FTK_sanctumStats.ID>();
    [FTKSerialize][ExplicitSync]
    private Dictionary<FTK_sanctumStats.ID,bool> m_DungeonSanctumGrandLookUp = new Dictionary<FTK_sanctumStats.ID, bool>();

    [FTKSerialize][ExplicitSync]
    private List<FTK_stoneHero.ID> m_AvailableDungeonStoneHeroes = new List<FTK_stoneHero.ID>();
    [FTKSerialize][ExplicitSync]
    private Dictionary<FTK_stoneHero.ID,MiniHexStoneHero.StoneHeroType> m_DungeonStoneHeroTypeLookup = new Dictionary<FTK_stoneHero.ID, MiniHexStoneHero.StoneHeroType>();

    public override void Initialize(bool _isLoadGame)
    {
        // Only new games build and sync these members.
        if (!_isLoadGame)
        {
            InitDungeonSanctumGrandDictionary();
            InitDungeonStoneHeroTypeDictionary();

            SyncMember(m_AvailableDungeonSanctums);
            SyncMember(m_DungeonSanctumGrandLookUp);

            SyncMember(m_AvailableDungeonStoneHeroes);
            SyncMember(m_DungeonStoneHeroTypeLookup);
        }
    }

    public override void UpdateTurn(bool _isNewRound)
    {
        // does not do anything
    }


    // Sanctum //
    private void InitDungeonSanctumGrandDictionary()
    {
        m_DungeonSanctumGrandLookUp = new Dictionary<FTK_sanctumStats.ID, bool>();
        foreach (FTK_sanctumStats entry in FTK_sanctumStatsDB.GetDB().m_Array)
        {
            if (entry.m_Ignore) continue;
            if (entry.m_Spawn == FTK_sanctumStats.SpawnOption.Overworld) continue;
            FTK_sanctumStats.ID sanctum = FTK_sanctumStats.GetEnum(entry.m_ID);
            m_DungeonSanctumGrandLookUp[sanctum] = FTK_lorePoisDB.GetDB().IsGrandSanctumTypeUnlocked(sanctum);
        }
    }

    // Stone Heroes //
    private void InitDungeonStoneHeroTypeDictionary()
    {
        List<FTK_stoneHero.ID> stoneHeros = new List<FTK_stoneHero.ID>();
        foreach(FTK_stoneHero entry in FTK_stoneHeroDB.GetDB().m_Array)
        {
            if (entry.m_Ignore) continue;
            stoneHeros.Add(FTK_stoneHero.GetEnum(entry.m_ID));
        }
    
        List<MiniHexStoneHero.StoneHeroType> stoneHeroTypeValues = new List<MiniHexStoneHero.StoneHeroType>();
        // Casts the ints 0 to 3 to StoneHeroType, so only the first four enum values are checked
        // for unlocks.
        for (int i = 0; i < 4; ++i)
        {
            MiniHexStoneHero.StoneHeroType stoneHeroTypeUnlocked = (MiniHexStoneHero.StoneHeroType)i;
            if(FTK_lorePoisDB.GetDB().IsStoneHeroTypeUnlocked(stoneHeroTypeUnlocked))
            {
                stoneHeroTypeValues.Add(stoneHeroTypeUnlocked);
            }
        }


        // Pads the types with StoneHeroRegular until there is one per hero: with 6 heroes and 2
        // unlocked types, 4 regulars are added.
        while (stoneHeroTypeValues.Count != stoneHeros.Count)
        {
           stoneHeroTypeValues.Add(MiniHexStoneHero.StoneHeroType.StoneHeroRegular);
        }

        // Both lists are shuffled with the session's random generator and then paired by index, so
        // each unlocked special type goes to a random hero and the others get regular.
        FTKUtil.Shuffle(stoneHeros, EncounterSession.Instance.m_Random);
        FTKUtil.Shuffle(stoneHeroTypeValues, EncounterSession.Instance.m_Random);

        m_DungeonStoneHeroTypeLookup = new Dictionary<FTK_stoneHero.ID, MiniHexStoneHero.StoneHeroType>();
        for (int i = 0; i < stoneHeros.Count; ++i)
        {
            m_DungeonStoneHeroTypeLookup[stoneHeros[i]] = stoneHeroTypeValues[i];
        }
    }

    private void CreateDungeonStoneHeroList()
    {
        m_AvailableDungeonStoneHeroes = new List<FTK_stoneHero.ID>();
        // The deck is rebuilt from the lookup keys and reshuffled, so a new pass starts in a new
        // order.
        foreach(FTK_stoneHero.ID stoneHero in m_DungeonStoneHeroTypeLookup.Keys)
        {
            m_AvailableDungeonStoneHeroes.Add(stoneHero);
        }
        FTKUtil.Shuffle(m_AvailableDungeonStoneHeroes, EncounterSession.Instance.m_Random);
    }

    // Sanctum //
    private void CreateDungeonSanctumList()
    {
        m_AvailableDungeonSanctums = new List<FTK_sanctumStats.ID>();
        foreach(FTK_sanctumStats.ID sanctum in m_DungeonSanctumGrandLookUp.Keys)
        {
            m_AvailableDungeonSanctums.Add(sanctum);
        }
        FTKUtil.Shuffle(m_AvailableDungeonSanctums, EncounterSession.Instance.m_Random);
    }

    // Sanctums //
    public bool GetDungeonSanctumIsGrand(FTK_sanctumStats.ID _id)
    {
        // Unknown IDs return false instead of throwing.
        return m_DungeonSanctumGrandLookUp.ContainsKey(_id) && m_DungeonSanctumGrandLookUp[_id];
    }

    // Sanctums //
    public FTK_sanctumStats.ID GetNewDungeonSanctum()
    {
        // make new list
        if (m_AvailableDungeonSanctums.Count == 0)
        {
            // If the lookup is empty, the rebuilt list is still empty and reading index 0 below
            // throws.
            CreateDungeonSanctumList();
        }

        // Deals from the front and removes the entry, so each ID comes up once until the list is
        // rebuilt.
        FTK_sanctumStats.ID result = m_AvailableDungeonSanctums[0];
        m_AvailableDungeonSanctums.RemoveAt(0);

        return result;
    }

    // Stone Heroes //
    public MiniHexStoneHero.StoneHeroType GetDungeonStoneHeroType(FTK_stoneHero.ID _id)
    {
        if (m_DungeonStoneHeroTypeLookup.ContainsKey(_id))
        {
            return m_DungeonStoneHeroTypeLookup[_id];
        }

        // Heroes outside the lookup default to regular.
        return MiniHexStoneHero.StoneHeroType.StoneHeroRegular;
    }

    // Stone Heroes //
    public FTK_stoneHero.ID GetNewDungeonStoneHero()
    {
        // make new list
        if (m_AvailableDungeonStoneHeroes.Count == 0)
        {
            CreateDungeonStoneHeroList();
        }

        FTK_stoneHero.ID result = m_AvailableDungeonStoneHeroes[0];
        m_AvailableDungeonStoneHeroes.RemoveAt(0);
        return result;
    }

    // Shrines //
    public MiniHexSanctum GetSanctumByID(FTK_sanctumStats.ID _id)
    {
        // Linear scan of sanctum POIs; returns null when no sanctum has this ID.
        List<MiniHexInfo>sanctums = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Sanctum);
        
        foreach (MiniHexSanctum sanctum in sanctums)
        {
            if (sanctum.m_ID == _id)
            {
                return sanctum;
            }
        }
        return null;
    }

    // Shrines //
    [PunRPC]
    public void BreakSanctum(FTK_sanctumStats.ID _id, bool _alert, bool _isScourgeDestruction)
    {
        // The RPC only starts the coroutine, so the waits in the sequence run over later frames.
        StartCoroutine(BreakSanctumSequence(_id, _alert, _isScourgeDestruction));
    }
    IEnumerator BreakSanctumSequence(FTK_sanctumStats.ID _id, bool _alert, bool _isScourgeDestruction = false)
    {
        MiniHexSanctum mhs = GetSanctumByID(_id);

        // With no matching POI the visual steps are skipped, but the alert below still plays.
        if (mhs)
        {
            if(!mhs.m_Deactivated) mhs.DeactivateHex();
            
            // The camera pans only when alerting and the sanctum is already revealed, then waits 1
            // second.
            if (_alert && mhs.IsRevealed())
            {
                mhs.m_FollowHelper.SetCameraTarget(true);
                yield return new WaitForSeconds(1);
            }

            // A hidden sanctum is revealed before it breaks; the extra second is waited only when
            // alerting.
            if (mhs.m_Hidden)
            {
                mhs.FindPoi(_alert, false);
                if(_alert) yield return new WaitForSeconds(1);
            }
            

            mhs.DoBreakSanctum();
        }

        // alert function for sanctum destruction
        if (_alert)
        {
            AudioManager.Instance.AudioEvent("Play_plc_exp_san_destroy", null);
            FTKHub.Instance.m_CameraShakeManager.CameraShake(2, FTKHub.Instance.m_OverworldCamera);
            string msgDestroyShrine = FTKHub.Localized<Google2u.TextMisc>("STR_sanctumCrumbles");
            msgDestroyShrine = string.Format(msgDestroyShrine, MiniHexInfo.GetPOIDisplayValue(_id.ToString()));
            FTKUI.Instance.DisplayMessageAlert(new string[] { msgDestroyShrine, string.Empty });
        }

        // A claimed sanctum is unclaimed 1.5 seconds after breaking, which clears the devoted
        // player's sanctum and resets its visuals.
        if (mhs && mhs.m_SanctumClaimed)
        {
            yield return new WaitForSeconds(1.5f);
            UnclaimSanctum(_id);
        }
    }


    // Shrines //
    public void ClaimSanctum(FTK_sanctumStats.ID _id, FTKPlayerID _player, bool _isClaim)
	{
		// Sends the claim or unclaim to every client including this one; _isClaim false unclaims
		// without the coroutine.
		RPCAllSelf("ClaimSanctumRPC", _id, _player, _isClaim);
	}
	
    // Shrines //
	[PunRPC]
    public void ClaimSanctumRPC(FTK_sanctumStats.ID _id, FTKPlayerID _player, bool _isClaim)
	{
		if(_isClaim) StartCoroutine(ClaimSanctumSequence(_id, _player));
		else UnclaimSanctum(_id);
	}
	
	// Shrines //
    IEnumerator ClaimSanctumSequence(FTK_sanctumStats.ID _id, FTKPlayerID _player)
    {
		MiniHexSanctum mhs = GetSanctumByID(_id);

        // Wait for reveal animation
        yield return new WaitForSeconds(0.25f);

        // Each claim raises the sanctum's devotion count by one, even when no POI is found.
        MiniHexSanctum.SetDevoteCount(_id, MiniHexSanctum.GetDevoteCount(_id) + 1);

        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_player);
        // The character's stats are assigned the sanctum before any visuals, and this happens even
        // if the POI lookup returned null.
        cow.m_CharacterStats.AssignSanctum(_id);

        if (mhs)
        {
            SanctumVisualOn(mhs.m_ID, mhs.m_MeshRenderer, mhs.m_SanctumLight);
            mhs.FlashPoiFx();
            mhs.DeactivateHex();
            mhs.ActiveFxToggle(false, false);
            mhs.m_SanctumClaimed = true;
        }

        cow.m_CharacterStats.PlayerFullHeal4(false);
	}

    public void UnclaimSanctum(FTK_sanctumStats.ID _id)
    {
        MiniHexSanctum mhs = GetSanctumByID(_id);
        // Stats are cleared only when a devoted player is recorded; the visuals and claim flags
        // are reset whenever the POI exists.
        if (mhs && mhs.m_DevotedPlayer != FTKPlayerID.Null)
        {
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(mhs.m_DevotedPlayer);
            cow.m_CharacterStats.RemoveSanctum();
        }

        if (mhs)
        {
            SanctumVisualOff(mhs.m_ID, mhs.m_MeshRenderer, mhs.m_SanctumLight);
            mhs.m_SanctumClaimed = false;
            mhs.m_DevotedPlayer = FTKPlayerID.Null;
            mhs.ActiveFxToggle(true, false);
        }
	}
	
	// Shrines //
    public void SanctumVisualOn(FTK_sanctumStats.ID _id, Renderer _renderer, Light _light)
	{
		FTK_sanctumStats shrine = FTK_sanctumStatsDB.Get(_id);
		
		// Tints the renderer's second material, so the mesh needs at least two materials.
		// Renderer.materials returns this renderer's own instances, so only this sanctum changes;
		// the GI updates carry the new emission into global lighting.
		_renderer.materials[1].EnableKeyword("_EMISSION");
		_renderer.materials[1].SetColor("_Color", shrine.m_SanctumColor);
		_renderer.materials[1].SetColor("_EmissionColor", shrine.m_SanctumColor);
		_renderer.UpdateGIMaterials();
		DynamicGI.UpdateEnvironment();
		_light.gameObject.SetActive(true);
	}
	
	// Shrines //
    public void SanctumVisualOff(FTK_sanctumStats.ID _id, Renderer _renderer, Light _light)
	{
		FTK_sanctumStats shrine = FTK_sanctumStatsDB.Get(_id);
		
		// Emission stays enabled, so the inactive color still glows; only the color and the light
		// differ from SanctumVisualOn.
		_renderer.materials[1].EnableKeyword("_EMISSION");
		_renderer.materials[1].SetColor("_Color", shrine.m_SanctumInactiveColor);
		_renderer.materials[1].SetColor("_EmissionColor", shrine.m_SanctumInactiveColor);
		_renderer.UpdateGIMaterials();
		DynamicGI.UpdateEnvironment();
		_light.gameObject.SetActive(false);
	}


    // Sanctum //
    public void DeserializeSanctum()
    {
        // Forwards to every overworld character's stats, which restore their own sanctum state.
        foreach (CharacterOverworld _cow in FTKHub.Instance.m_CharacterOverworlds)
        {
            _cow.m_CharacterStats.DeserializeSanctum();
        }
    }

}
