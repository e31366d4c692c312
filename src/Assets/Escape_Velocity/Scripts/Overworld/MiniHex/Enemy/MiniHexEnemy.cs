/*
 * Represents an overworld enemy point of interest and supplies what combat and the UI need from
 * it. It reads the enemy type string from the Photon instantiation data, then Awake2 looks up the
 * combat entry and builds the hex's model. Every other member reads that cached entry: the display
 * name, the profile card, the decay decision each turn and the daytime cleanup roll.
 * GetEnemiesForCombat fills parallel caller-owned lists, so each enemy name in nearbyEnemiesList
 * has a matching HexLandID at the same index in hexLandIDList.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Photon;
using GridEditor;

public class MiniHexEnemy : MiniHexInfo
{
	/// <summary>
	/// Key for the combat DB lookup and for localization keys of the form "STR_" + m_EnemyType; it
	/// is also the name added to combat rosters, so it must be set before Awake2 runs.
	/// </summary>
	public string m_EnemyType;
	[NonSerialized]
	public FTK_enemyCombat m_EnemyCombat;
	/// <summary>
	/// Animator of the attached enemy model; it is assigned only when the real prefab is attached,
	/// not the Demis placeholder.
	/// </summary>
	Animator m_Controller;
	[HideInInspector]
	public bool m_IsDemisVisual = false;

	/// <summary>
	/// Slot 3 of the instantiation data array carries the enemy type string, and COUNT follows it
	/// as 4.
	/// </summary>
	public enum InstantiationDataEnemy
	{
		EnemyType = 3,
		COUNT
	}

	protected override void ResolveInstantiationData()
	{
		// A direct cast, so a non-string value in slot 3 throws InvalidCastException.
		m_EnemyType = (string)m_PhotonView.instantiationData[(int)InstantiationDataEnemy.EnemyType];
	}

	public override void Awake2()
	{
		base.Awake2();
		// The entry must be loaded before GenerateEnemyHexAsset, which reads m_EnemyCombat for its
		// ID, randomization flag and controller.
		m_EnemyCombat = TableManager.Instance.Get<FTK_enemyCombatDB>().GetEntryByStringID(m_EnemyType);
		GenerateEnemyHexAsset(true);

		// A fresh hex (not restored from a save) spawned before the game has started gets decay
		// turned off.
		if (!m_IsDeserializing && !uiStartGame.Instance.m_GameStarted)
			m_AllowDecay = false;
	}

	public override bool IsEncounterable()
	{
		return true;
	}

	public override MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues disp = new MenuPOIDisplayValues(this);
		disp.m_Bottom = FTKHub.Localized<Google2u.TextEnemyDescription>("STR_" + m_EnemyType);

		// Bosses and scourges get the scourge tint on the menu title; other enemies keep the
		// default.
		if (m_EnemyCombat.m_IsBoss || m_EnemyCombat.m_IsScourge)
			disp.m_TitleColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;

		return disp;
	}

	public void GenerateEnemyHexAsset(bool _playIntro)
	{
		// Tearing down the old attachment first lets this method be called again to swap visuals
		// without stacking models.
		if (m_AttachedObject != null)
			Destroy(m_AttachedObject);

		// demisVisual stays true only when the real enemy prefab is attached, which selects the
		// Animator and listener setup below.
		bool demisVisual = true;
		m_IsDemisVisual = false;
		// The placeholder is used only when the Demis haunt is active and this enemy's entry
		// allows randomization.
		if (HauntManager.IsDemisActive(false) && m_EnemyCombat.CanBeRandomized())
		{
			demisVisual = false;
			m_IsDemisVisual = true;
			AttachGameObject(Instantiate(FTKHex.Instance.m_DemisEnemyPlaceHolderPrefab), false, 0.0f);
		}
		else
		{
			AttachGameObject(Instantiate(FTKHub.Instance.GetEnemyPrefab(m_EnemyCombat.m_ID)), false, 0.0f);
		}
		if (demisVisual)
		{
			// The real enemy prefab must carry both an Animator and a CharacterEventListener,
			// because the lines below use them without null checks.
			m_Controller = m_AttachedObject.GetComponent<Animator>();
			CharacterEventListener charEvent = m_AttachedObject.GetComponent<CharacterEventListener>();
			charEvent.m_EnemyID = FTK_enemyCombat.GetEnum(m_EnemyType);
			charEvent.m_MiniHexInfo = this;
			// The listener's single m_OverworldScale value is applied uniformly on all three axes.
			m_AttachedObject.transform.localScale = new Vector3(charEvent.m_OverworldScale, charEvent.m_OverworldScale, charEvent.m_OverworldScale);
			charEvent.InitializeOverworldHex(m_EnemyType, true);
			// A per-entry overworld controller, when one is assigned, replaces the prefab's own
			// animator controller.
			if ((m_EnemyCombat.m_OverworldController))
				charEvent.GetComponent<Animator>().runtimeAnimatorController = m_EnemyCombat.m_OverworldController;

			// Awake2 passes true, so a newly spawned enemy plays the Appear trigger and sound;
			// other callers can regenerate the model silently.
			if (_playIntro)
			{
				m_Controller.SetTrigger("Appear");
				charEvent.PlayOverworldAppearSound();
			}
		}
		AppearHex(FTK_hexDecayTime.ID.Average, false);
	}

    public override string GetPOIDisplayValue()
    {
		string finalName = string.Empty;
		if (m_IsDemisVisual)
			finalName = FTKHub.Localized<Google2u.TextEnemy>("STR_UnknownEnemy");
		else
			finalName = FTKHub.Localized<Google2u.TextEnemy>("STR_" + m_EnemyType);

		// Camps wrap the name in a ship or camp template unless the entry sets m_DontUseCampName.
		// Such a camp, like any non-camp crew enemy, falls through to the swarm template if
		// m_OverworldCrew is set. Otherwise the bare name is returned.
		if (this is MiniHexEnemyCamp && !m_EnemyCombat.m_DontUseCampName)
		{
			MiniHexEnemyCamp camp = (MiniHexEnemyCamp)this;
			if (camp.IsBoat())
				finalName = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_enemyShip"), finalName);
			else
				finalName = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_enemyCamp"),finalName);
		}
		else if (m_EnemyCombat.m_OverworldCrew)
		{
			finalName = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_enemySwarm"), finalName);
		}
        return finalName;
    }

	public string GetEnemyDisplayValueForEncounterCard()
	{
		// Always returns the real enemy name, even while the Demis placeholder is hiding it on the
		// map.
		return FTKHub.Localized<Google2u.TextEnemy>("STR_" + m_EnemyType);
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile p = new PoiProfile();
		p.m_Title = GetPOIDisplayValue();
		p.m_StateDifficulty = true;
		p.m_StateDifficultyValue = m_EnemyCombat.GetEnemyLevel();
		// Camps and crew enemies are flagged as multi-enemy and use the EnemyCamp effect text;
		// single enemies use the Enemy effect text.
		p.m_StateMultiEnemy = (this is MiniHexEnemyCamp || m_EnemyCombat.m_OverworldCrew);
		
		if (this is MiniHexEnemyCamp || m_EnemyCombat.m_OverworldCrew)
			p.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_" + MiniHexType.EnemyCamp + "Effect");
		else
			p.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_" + MiniHexType.Enemy + "Effect");

		p.m_EffectColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;

		if (m_EnemyCombat.m_IsScourge || m_EnemyCombat.m_IsBoss)
			p.m_TitleColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;

		return p;
	}

	public override void UpdateTurn(bool _isNewRound)
	{
		base.UpdateTurn(_isNewRound);
		// A hex that is a destination for any quest never decays through this path.
		if (m_DestForQuests != null && m_DestForQuests.Count > 0)
			return;

		FTK_enemyCombat.DestroyHex hexDestroyer = m_EnemyCombat.m_DestroyHex;
		// Full chaos overrides the entry's destroy rule: dungeon spawners last until HalfDay, and
		// every other enemy goes at EndOfTurn.
		if (GameFlow.Instance.FullChaos)
		{
			if (m_EnemyCombat.m_SpawnDungeon)
				hexDestroyer = FTK_enemyCombat.DestroyHex.HalfDay;
			else
				hexDestroyer = FTK_enemyCombat.DestroyHex.EndOfTurn;			
		}

		if (GameLogic.Instance.IsCleanUpHex(hexDestroyer, this, _isNewRound))
			RPCAllSelf("DecayHexRPC", m_EnemyCombat.m_DecayTime);
	}

    public override void OnMouseOver()
    {
        base.OnMouseOver();
    }

    public override void OnMouseOff()
    {
        // Unlike OnMouseOver, base is not called here; only the in-range overlay is cleared, and
        // only if it is currently drawn.
        if (m_HexLand.m_InRangeDrawer.IsOn)
            DrawInRange(false, false);
    }

	public override bool ShowInRange()
	{
		return true;
	}

	public override int GetInRangeRadius(bool _enemyAmbushed)
	{
		// An ambushed enemy projects no combat range; otherwise the radius depends on the realm of
		// the hex it stands on.
		if (_enemyAmbushed)
			return 0;

		return GameLogic.Instance.GetCombatRadius(m_HexLand.m_HexInfo.m_Realm);
	}

	public override bool GetInRangeBonus(bool _enemyAmbushed)
	{
		return !_enemyAmbushed;
	}

	public void EnemyDayTimeCleanup()
	{
		// Only non-scourge NightTime enemies that carry no quest markers are eligible for removal.
		if (!m_EnemyCombat.m_IsScourge && m_EnemyCombat.m_DestroyHex == FTK_enemyCombat.DestroyHex.NightTime && m_QuestMarkers.Count == 0)
		{
			// The chance is 1/(rounds till night × 3); for example, 2 rounds gives 6, so the
			// chance is 1/6 ≈ 0.17. A product of zero or less keeps the chance at 1.
			int numNightsTillNonNight = FTKHub.Instance.m_TimeOfDayProperties.GetRoundsTillNight() * 3;
			float decayChance = 1.0f;
			if( numNightsTillNonNight > 0 )
			{
				decayChance = 1.0f / numNightsTillNonNight;
			}
			// Enemies below the current tier's minimum overworld difficulty are culled on nearly
			// every roll.
			if( m_EnemyCombat.GetEnemyLevel() < GameDefinition.Instance.GetGameStage().GetProgressionTierDB().m_OverworldMinDifficulty)
			{
				decayChance = 1.0f;
			}

			if (UnityEngine.Random.value < decayChance)
				RPCAllSelf("DecayHexRPC", m_EnemyCombat.m_DecayTime);
		}
	}

	/// <summary>
	/// Adds combatants to the caller's lists. enemyCount is the number of open slots, and each
	/// added name is paired with a HexLandID at the same index.
	/// </summary>
	public virtual void GetEnemiesForCombat(GameFlow.CombatType _initiatives, List<HexLand> nearbyHex, ref int enemyCount,
		List<MiniHexEnemy> _enemyPOI, List<string> nearbyEnemiesList, List<HexLandID> hexLandIDList, bool _hideCrew, ref string _encounterBase, out bool _includeParty, out bool _includeAllParty)
	{
		_includeParty = false;
		_includeAllParty = false;

		// The chaos beast replaces any roster gathered so far, fights alone on the "baseCH"
		// encounter base and pulls in the whole party.
		bool chaosBeastOverride = false;
		if (m_EnemyCombat.m_ID == FTK_enemyCombat.ID.chaosBeast.ToString())
		{
			_encounterBase = "baseCH";
			_includeParty = true;
			_includeAllParty = true;
			chaosBeastOverride = true;
		}

		if (chaosBeastOverride)
		{
			nearbyEnemiesList.Clear();
			nearbyEnemiesList.Add(m_EnemyType);
			hexLandIDList.Add(new HexLandID(m_HexLand));
			enemyCount = 0;
			_enemyPOI.Add(this);
		}
		else if (m_EnemyCombat.m_ID == FTK_enemyCombat.ID.krakenHead.ToString())
		{
			nearbyEnemiesList.Add(m_EnemyType);
			hexLandIDList.Add(new HexLandID(m_HexLand));
			nearbyEnemiesList.Add(FTK_enemyCombat.ID.krakenTentacle.ToString());
			hexLandIDList.Add(new HexLandID(m_HexLand));
			nearbyEnemiesList.Add(FTK_enemyCombat.ID.krakenTentacleMirror.ToString());
			hexLandIDList.Add(new HexLandID(m_HexLand));
			enemyCount = 0;
			_enemyPOI.Add(this);
		}
		else if (m_EnemyCombat.m_ID == FTK_enemyCombat.ID.seaKing.ToString())
		{
			nearbyEnemiesList.Add(m_EnemyType);
			hexLandIDList.Add(new HexLandID(m_HexLand));
			nearbyEnemiesList.Add(FTK_enemyCombat.ID.seaKingTentacleA.ToString());
			hexLandIDList.Add(new HexLandID(m_HexLand));
			nearbyEnemiesList.Add(FTK_enemyCombat.ID.seaKingTentacleB.ToString());
			hexLandIDList.Add(new HexLandID(m_HexLand));
			enemyCount = 0;
			_enemyPOI.Add(this);
		}
		else
		{
			switch(_initiatives)
			{
				case GameFlow.CombatType.Fight:
				case GameFlow.CombatType.FightSolo:
				case GameFlow.CombatType.FightDefend:
					// Each in-range non-camp enemy fills one open slot; camps are skipped, and the
					// loop keeps running but adds nothing once enemyCount reaches 0.
					foreach (HexLand hexLandInRange in nearbyHex)
					{
						if (enemyCount > 0 && hexLandInRange.HasPOI())
						{
							if (hexLandInRange.m_POI is MiniHexEnemy && !(hexLandInRange.m_POI is MiniHexEnemyCamp))
							{
								MiniHexEnemy enemyInRange = (MiniHexEnemy)hexLandInRange.m_POI;
								nearbyEnemiesList.Add(enemyInRange.m_EnemyType);
								hexLandIDList.Add(new HexLandID(hexLandInRange));
								_enemyPOI.Add(enemyInRange);
								enemyCount--;
							}
						}
					}
					bool hangmanActive = HauntManager.IsHangManActive(false);

					if (enemyCount != 0)
					{
						// Slots left open are filled with crew: up to 2 from the entry's crew
						// (levels L-1 to L for enemy level L), or up to 1 hangman enemy at the
						// tier's maximum difficulty. For example, 3 open slots on a crew enemy
						// spawn 2 crew and leave enemyCount at 1.
						int spawnCrewCount = 0;
						List<FTK_enemyCombat.ID> crewToSpawn = new List<FTK_enemyCombat.ID>();
						if (m_EnemyCombat.m_OverworldCrew)
						{
							spawnCrewCount = 2;
							crewToSpawn = m_EnemyCombat.GetCrew(3, m_EnemyCombat.GetEnemyLevel() - 1, m_EnemyCombat.GetEnemyLevel());
						}
						else if (hangmanActive)
						{
							spawnCrewCount = 1;
							int diff = GameDefinition.Instance.GetGameStage().GetProgressionTierDB().m_OverworldMaxDifficulty;
							crewToSpawn = GameLogic.Instance.m_HauntManager.GetHangManEnemiesToSpawn( diff, diff+1 );
						}

						if (spawnCrewCount > 0)
						{
							while (enemyCount != 0 && spawnCrewCount != 0)
							{
								bool hideThisCone = _hideCrew;
								// crewToSpawn must be non-empty here, because Random.Range(0, 0)
								// returns 0 and indexing an empty list throws.
								FTK_enemyCombat.ID spawnCrew = crewToSpawn[UnityEngine.Random.Range(0, crewToSpawn.Count)];

								if( _hideCrew )
								{
									// Hangman enemies stay visible even when crew are hidden; any
									// other hidden crew slot is listed as None.
									if ( hangmanActive && GameLogic.Instance.m_HauntManager.m_HangManEnemies.Contains(spawnCrew) )
									{
										hideThisCone = false;
									}
								}

								if (hideThisCone)
									nearbyEnemiesList.Add(FTK_enemyCombat.ID.None.ToString());
								else
									nearbyEnemiesList.Add(spawnCrew.ToString());

								// Spawned crew reuse the first hex ID, so hexLandIDList must
								// already hold at least one entry when this runs.
								hexLandIDList.Add(hexLandIDList[0]);
								enemyCount--;
								spawnCrewCount--;
							}
						}
					}
					break;

				default:
					// Other combat types add just this enemy and leave enemyCount unchanged.
					nearbyEnemiesList.Add(m_EnemyType);
					hexLandIDList.Add(new HexLandID(m_HexLand));
					_enemyPOI.Add(this);
					break;
			}
		}
	}
}
