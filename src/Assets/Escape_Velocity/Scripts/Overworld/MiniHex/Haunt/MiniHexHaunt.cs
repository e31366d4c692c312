/*
 * Models a scourge haunt site and keeps its activation, seal and cooldown state in sync across
 * Photon clients. Awake2 reads the haunt ID from the instantiation data, attaches its art,
 * registers itself with the haunt manager under its scourge and creates a hidden FX object.
 * Activation arrives through the ActivateHex RPC and shutdown through DisableHaunt; both update
 * flags, FX, the scourge HUD and the level lock. The lock pins every enemy in the haunt's enemy
 * set to m_EnemyScaleOnActivate, with -1 meaning unlocked. UpdateTurn advances the active-turn
 * counter and counts the ability cooldown down, syncing each change.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon;
using GridEditor;


public class MiniHexHaunt : MiniHexInfo
{
	[FTKSerialize]
	[HideInInspector]
	public FTK_hauntStats.ID m_ID;

	[FTKSerialize]
	public bool m_HauntSealed = false;
	[FTKSerialize]
	public bool m_HauntActive = false;
	[ExplicitSync]
	[FTKSerialize]
	public int m_TurnsActiveFor = 0;
	[ExplicitSync]
	[FTKSerialize]
	public int m_ScourgeTurnCoolDown;
	[FTKSerialize]
	public int m_EnemyScaleOnActivate = -1;



	[HideInInspector]
	public uiScourgeStatusEntry m_ThisScourgeEntry;
	[HideInInspector]
	public int m_DifficultyLevelValue;

	[HideInInspector]
	public GameObject m_HauntFX;

	
	/// <summary>
	/// Slot 3 of the instantiation data carries the haunt ID, which is cast straight to the enum.
	/// </summary>
	public enum InstantiationDataHaunt
	{
		HauntID = 3,
		COUNT
	}

	public override void Awake2()
	{
		base.Awake2();
		m_ID = (FTK_hauntStats.ID)m_PhotonView.instantiationData[(int)InstantiationDataHaunt.HauntID];
		AttachGameObject(Instantiate(GetHauntDBEntry().m_ArtAsset), false, 0.0f);
		// One haunt per scourge is kept, so a later haunt with the same scourge overwrites this
		// entry.
		GameLogic.Instance.m_HauntManager.m_HauntDictionary[GetHauntDBEntry().m_Scourge] = this;

		// The FX is rotated -90 degrees on X, parented to this hex and kept inactive until the
		// haunt activates.
		m_HauntFX = Instantiate(FTKHex.Instance.m_hauntFX, transform.position, Quaternion.Euler(-90.0f, 0.0f, 0.0f));
		m_HauntFX.transform.parent = transform;
		m_HauntFX.gameObject.SetActive(false);
	}

	public override void Initialize()
	{
		base.Initialize();
		m_HauntFX.SetActive(m_HauntActive);
		ActiveFxToggle(!m_Deactivated, false);
		// New haunts take their hidden flag from the game definition, while deserialized ones keep
		// the saved value.
		if( !m_IsDeserializing )
		{
			m_Hidden = GameDefinition.Instance.m_HideHaunts;
		}
		// Hiding releases the enemy levels through HidePoi; a visible haunt locks them straight
		// away.
		if (m_Hidden)
			HidePoi();
		else
		{
			ToggleLockScourgeAndMinionLevel(true);
		}
		
		FTKUI.Instance.m_ScourgeStatusHud.UpdateScourgeStatus(this);
	}

	public override string GetIDString()
	{
		return m_ID.ToString();
	}

	public override string GetFoundInfoString()
	{
		return FTKHub.Localized<Google2u.TextInfo>("STR_HauntFoundInfo1");
	}

	public override MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues disp = new MenuPOIDisplayValues(this);
		disp.m_TitleColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;
		disp.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_" + this.GetIDString() + "Popup");
		disp.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_HauntLore");
		return disp;
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile p = new PoiProfile();
		p.m_Title = this.GetPOIDisplayValue();

		string hauntDesc = "<b>" + FTKHub.Localized<Google2u.TextMenu>("STR_WhenHauntActive") + "</b>";
		hauntDesc += "\n" + FTKHub.Localized<Google2u.TextInfo>("STR_" + this.GetIDString() + "Effect");
		p.m_Effect = hauntDesc;

		p.m_TitleColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;
		p.m_EffectColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;

		p.m_StateCleared = m_HauntSealed;
		p.m_StateActive = m_HauntActive;
		// Difficulty is shown only while the haunt is unsealed, using the scourge's display level.
		p.m_StateDifficulty = !m_HauntSealed;
		p.m_StateDifficultyValue = GetHauntDifficultyLevelDisplay();

		return p;
	}
	
	public int GetHauntDifficultyLevelDisplay()
	{
		return FTK_enemyCombatDB.GetDB().GetEntry(GetHauntDBEntry().m_Scourge).GetEnemyLevelDisplay();
	}

	public void ActivateHaunt()
	{
		// Runs ActivateHex on every client, including this one.
		RPCAllSelf("ActivateHex");
	}

	[PunRPC]
	public override void ActivateHex()
	{
		//Play the sound event
		AudioManager.Instance.AudioEvent(GameLogic.Instance.m_HauntManager.m_ActivateSound, null);
		base.ActivateHex();
		// A hidden haunt is revealed through FindPoi, which captures the tier scale and locks; a
		// visible one does the same directly, so both paths lock levels at the current tier.
		if (m_Hidden)
			FindPoi(true, false);
		else
		{
			m_EnemyScaleOnActivate = GameDefinition.Instance.GetGameStage().GetProgressionTierDB().m_EnemyScaleLevel;
			ToggleLockScourgeAndMinionLevel(true);
		}

		m_HauntActive = true;
		m_HauntSealed = false;
		m_Deactivated = false;
		m_HauntFX.SetActive(true);
		// Neighbouring hexes are revealed, and the manager is told about the activation after the
		// flags are set.
		m_HexLand.RevealNeighbor();
		GameLogic.Instance.m_HauntManager.ActivateHauntEvent(this);
	}
	
	public override void HidePoi()
	{
		base.HidePoi();
		ToggleLockScourgeAndMinionLevel(false);
	}

	public override void FindPoi(bool _FX = true, bool _reveal = false)
	{
		base.FindPoi(_FX, _reveal);
		
		m_EnemyScaleOnActivate = GameDefinition.Instance.GetGameStage().GetProgressionTierDB().m_EnemyScaleLevel;
		ToggleLockScourgeAndMinionLevel(true);
	}

	[PunRPC]
	public void DisableHaunt(bool _seal)
	{
		// Deactivation always happens; sealing is optional, so DisableHaunt(false) turns the haunt
		// off without marking it cleared.
		base.DeactivateHex();
		if (_seal)
		{
			m_HauntSealed = true;
			FlashPoiFx();
			GameLogic.Instance.m_HauntManager.SealHauntEvent(this);
		}
		if (m_HauntActive)
		{
			m_HauntActive = false;
			// The kill function runs only if the haunt was active, and it is invoked by name
			// through Unity's SendMessage on the haunt manager.
			if (GetHauntDBEntry().m_KillFunction.IsNotNullOrEmpty())
				GameLogic.Instance.m_HauntManager.SendMessage(GetHauntDBEntry().m_KillFunction);
		}

		m_TurnsActiveFor = 0;
		ActiveFxToggle(false, false);
		m_HauntFX.SetActive(false);
		// Unlocking resets every enemy in the set and clears the scale to -1, but with an empty
		// enemy set the scale keeps its old value.
		ToggleLockScourgeAndMinionLevel(false);
		FTKUI.Instance.m_ScourgeStatusHud.UpdateScourgeStatus(this);
	}

	public void HauntEngage()
	{
		RPCAllSelf("HauntEngageRPC");
	}

	[PunRPC]
	public void HauntEngageRPC()
	{
		// Restarts the cooldown from the DB value, so IsScourgeCooledDown stays false until
		// UpdateTurn brings it back to 0.
		m_ScourgeTurnCoolDown = GetHauntDBEntry().m_AbilityTurnCoolDown;
		m_ThisScourgeEntry.HighlightEntry();
		AudioManager.Instance.AudioEvent("Play_sfx_gui_sourage_ability");
	}

	private void ToggleLockScourgeAndMinionLevel(bool _lock)
	{
		List<string> forwardMinions = new List<string>();

		// Locks scourge and minion level for haunts.
		FTK_enemyCombat.ID[] enemyList = FTK_enemySetDB.Get(GetHauntDBEntry().m_EnemySet).GetEnemySet();
		// Each enemy in the haunt's set is locked to the captured scale, or reset when unlocking.
		foreach (FTK_enemyCombat.ID enemy in enemyList)
		{
			FTK_enemyCombat enemyDB = FTK_enemyCombatDB.Get(enemy);
			if( _lock )
			{
				enemyDB.SetLockedLevel(m_EnemyScaleOnActivate);
			}
			else
			{
				enemyDB.ResetLockedLevel();
				m_EnemyScaleOnActivate = -1;
			}
			forwardMinions.Add(enemy.ToString());
        }
	}

	public override bool ShowLocationMenu()
	{
		// Haunt06 hides its menu in demo mode; otherwise the menu shows while the haunt is
		// unsealed.
		if( m_ID == FTK_hauntStats.ID.Haunt06 )
		{
			if (GameCheat.Instance.m_DemoMode)
			{
				return false;
			}
		}
		return !m_HauntSealed;
	}

	public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		// A sealed haunt replaces the location menu with an alert naming the POI in the
		// story-quest colour.
		if (m_HauntSealed)
		{
			string txt = FTKHub.Localized<Google2u.TextMisc>("STR_GameAlert10");
			string poiDescColoredText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, GetPOIDisplayValue());
			txt = string.Format(txt, poiDescColoredText);
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, txt, 0.0f);
		}
		else
			base.PreShowLocationMenu(_cow, _isStartTurn,_cfsm);
	}

	public override void OnPlayerEnter(CharacterOverworld _cow)
	{
		base.OnPlayerEnter(_cow);
		// Walking onto a hidden haunt discovers it, which also locks the enemy levels.
		if (m_Hidden)
			FindPoi();
	}

	public override bool OnFightCheck(CharacterOverworld _cow, bool _isStartTurn)
	{
		return !m_HauntSealed;
	}

	public override bool ShowInRange()
	{
		return !m_HauntSealed;
	}

	public bool DisplayHauntWarning(CharacterOverworld _source)
	{
		// Compares the party's average level, rounded, against the display difficulty; for
		// example, levels 3, 4 and 4 average 3.67, which rounds to 4. The party list must be
		// non-empty, or the division by zero makes the average NaN.
		float _playerLevels = 0.0f;
		List<FTKPlayerID> loadPartyPlayerIDs = GetLoadPartyPlayers(_source);
		foreach (FTKPlayerID fid in loadPartyPlayerIDs)
		{
			CharacterOverworld _cow = FTKHub.Instance.GetCharacterOverworldByFID(fid);
			_playerLevels += _cow.m_CharacterStats.m_PlayerLevel;
		}
		_playerLevels /= (float)loadPartyPlayerIDs.Count;
		return (FTKUtil.RoundToInt(_playerLevels) < GetHauntDifficultyLevelDisplay());
	}

	public override void OnShowLocationMenu(CharacterOverworld _cow)
	{
		if (!m_HauntSealed )
		{
			DrawInRange(true, false);
		}
	}

	public override void OnHideLocationMenu()
	{
		DrawInRange(false, false);
	}

	public FTK_hauntStats GetHauntDBEntry()
	{
		return FTK_hauntStatsDB.GetDB().GetEntry(m_ID);
	}

	/// <summary>
	/// We need to update ourself to determine if we stay active.
	/// </summary>
	public override void UpdateTurn(bool _isNewRound)
	{
		base.UpdateTurn(_isNewRound);

		if (m_HauntActive)
		{
			// Each change is pushed with SyncMember, since these fields are marked for explicit
			// sync.
			m_TurnsActiveFor ++;
			SyncMember("m_TurnsActiveFor");
		}
		// The cooldown decreases only while it is positive, so it stops at 0.
		if (m_ScourgeTurnCoolDown > 0)
		{
			m_ScourgeTurnCoolDown --;
			SyncMember("m_ScourgeTurnCoolDown");

		}
	}

	public bool IsScourgeCooledDown()
	{
		return (m_ScourgeTurnCoolDown == 0);
	}

	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);
		// When peeking, the Fight entry is disabled; other entries keep the base appearance.
		switch (_entry.m_MethodInfo.Name)
		{
			case "OnFight":
				if( _isPeep )
					_entry.DisableButton();
				break;
		}
	}
}
