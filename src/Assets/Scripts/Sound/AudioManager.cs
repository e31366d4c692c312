using UnityEngine;
using System.Collections.Generic;
using FullInspector;
using GridEditor;
using ID = GridEditor.FTK_realm.ID;

public class AudioManager : BaseBehavior
{
    public bool m_IsGame = true;

    private static AudioManager _gInstance;

    [InspectorRange(0, 100)]
    public float m_MusicVolume;

    public float m_DefaultMusicVolume = 100;

    [InspectorRange(0, 100)]
    public float m_FXVolume;

    public float m_DefaultFXVolume = 100;

    public AkEventID m_GameStartMusic;

    public AkEventID m_CloudDisappearSound;

    public AkEventID m_ArrowHit;
    public AkEventID m_ArrowMiss;

    public AkEventID m_TextChangeSound;

    public enum BattleLevel
    {
        Encounter,
        Low,
        Mid,
        High,
        End,
        EndDefeat,
        EndTotalDefeat,
    };

    public enum CombatLevel
    {
        Easy,
        Normal,
        Boss,
        HarazuelArrival,
        Naval
    };

    public Dictionary<BattleLevel, int> m_BattleLevelTable = new Dictionary<BattleLevel, int>();

    public ID m_Realm;

    [System.NonSerialized]
    [HideInInspector]
    public BattleLevel m_BattleLevel;

    public Dictionary<FTK_realm.GroundMaterial, AkFootStepID> m_FootSteps = new Dictionary<FTK_realm.GroundMaterial, AkFootStepID>();
    public Dictionary<FTK_realm.GroundMaterial, AkBodyFallID> m_BodyFall = new Dictionary<FTK_realm.GroundMaterial, AkBodyFallID>();

    public Dictionary<Weapon.WeaponType, AkEventID> m_WeaponImpactOneHand = new Dictionary<Weapon.WeaponType, AkEventID>();
    public Dictionary<Weapon.WeaponType, AkEventID> m_WeaponImpactTwoHands = new Dictionary<Weapon.WeaponType, AkEventID>();

    public enum LootLevel
    {
        Small,
        Medium,
        Big,
    };

    public Dictionary<LootLevel, AkEventID> m_LootStingerLevels = new Dictionary<LootLevel, AkEventID>();

    public static AudioManager Instance
    {
        get
        {
            if (_gInstance == null)
            { _gInstance = FindObjectOfType<AudioManager>(); }
            return _gInstance;
        }
    }

    public PlayMakerFSM m_CombatFSM;

    private float m_LastMusicVolume;
    private float m_LastFXVolume;

    private bool m_CombatPlayerVictory;
    private bool m_CombatEnemyVictory;
    public float m_CombatTenseHealth = 0.7f;
    public float m_CombatCriticalHealth = 0.1f;

    public AkEventID m_FocusSound = new AkEventID();

    [System.NonSerialized]
    public float m_HeightRTPC = 0;

    public float m_RTPCSpeed = 0.8f;

    [System.NonSerialized]
    public Dictionary<ID, List<float>> m_RealmHexDist = new Dictionary<ID, List<float>>();

    [System.NonSerialized]
    public Dictionary<ID, List<float>> m_RealmHexScale = new Dictionary<ID, List<float>>();

    [System.NonSerialized]
    public Dictionary<ID, float> m_RealmRTPC = new Dictionary<ID, float>();

    protected override void Awake()
    {
        base.Awake();

        if (m_CombatFSM)
        {
            m_CombatFSM.enabled = false;
        }

        System.Array realmArray = System.Enum.GetValues(typeof(ID));
        foreach (ID id in realmArray)
        {
            m_RealmHexDist[id] = new List<float>(20);
            m_RealmHexScale[id] = new List<float>(20);
            m_RealmRTPC[id] = 0.0f;
        }
        m_HeightRTPC = 0;
    }

    /////////////////////////////////////////////////////////////////
    /// Preferences
    ///
    private static string PREF_MUSIC_VOLUME = "Music_Volume";
    private static string PREF_FX_VOLUME = "FX_Volume";
    public void LoadPreferences()
    {
        m_MusicVolume = PlayerPrefs.GetFloat(PREF_MUSIC_VOLUME, m_DefaultMusicVolume);
        m_FXVolume = PlayerPrefs.GetFloat(PREF_FX_VOLUME, m_DefaultFXVolume);
        m_LastMusicVolume = -1f;
        m_LastFXVolume = -1f;
    }

    private void Start()
    {
        if (m_IsGame)
        {
            AudioEvent(m_GameStartMusic, null);
        }
    }

    private void Update()
    {
        if (m_LastMusicVolume != m_MusicVolume)
        {
            AkSoundEngine.SetRTPCValue("MUSIC_MASTER_VOLUME", (float)m_MusicVolume);
            m_LastMusicVolume = m_MusicVolume;
            PlayerPrefs.SetFloat(PREF_MUSIC_VOLUME, m_MusicVolume);
        }

        if (m_LastFXVolume != m_FXVolume)
        {
            AkSoundEngine.SetRTPCValue("SFX_MASTER_VOLUME", (float)m_FXVolume);
            m_LastFXVolume = m_FXVolume;
            PlayerPrefs.SetFloat(PREF_FX_VOLUME, m_FXVolume);
        }
    }

    public void StopAllSound()
    {
        AudioManager.Instance.StopMainMenuMusic();
        AudioManager.Instance.SetInGameMusic(false);
        AudioManager.Instance.StopBoatMoveSound();
        AudioManager.Instance.PlayAirShipMoveSound(false);

        if (GameLogic.Instance.m_WeatherManager.m_IsRainSoundOn)
        {
            Instance.AudioEvent((int)AK.EVENTS.STOP_AMB_EX_SPC_RAIN, null);
            GameLogic.Instance.m_WeatherManager.m_IsRainSoundOn = false;
        }

        OverworldCamera.Instance.TurnOffRealmAmbient();
        AudioManager.Instance.AudioEvent("Stop_all_diorama_sound");
    }

    public void SetInGameMusic(bool _en)
    {
        if (_en)
        {
            AkSoundEngine.PostEvent("Play_Music", gameObject);
            AkSoundEngine.SetState("Music", "new_game_start");
        }
        else
        {
            AkSoundEngine.PostEvent("Stop_Music", gameObject);
        }
    }

    public void MainMenuToGameStartMusic()
    {
        StartCoroutine(MainMenuToGameStartMusicSequence());
    }

    private System.Collections.IEnumerator MainMenuToGameStartMusicSequence()
    {
        AudioManager.Instance.StopMainMenuMusic();
        yield return new WaitForSeconds(0.35f);
        AudioManager.Instance.SetInGameMusic(true);
    }
        
    public void StartCombatMusic()
    {
        EncounterSession.Instance.InitializeCombatMusicInfo();

        SetBattleLevel(BattleLevel.Low);
        m_CombatPlayerVictory = false;
        m_CombatEnemyVictory = false;

        m_CombatFSM.enabled = false;
        m_CombatFSM.enabled = true;
    }

    public void PlayDungeonMusic()
    {
        string musicEvent; 
        if (GameDefinition.Instance.m_ModeType == GameDefinition.ModeType.EndlessDungeon)
        {
            musicEvent = "dungeon_endless_dungeon";
        }
        else
        {
            FTK_dungeonEncounter.ID dungeon = EncounterSession.Instance.GetCurrentDungeon();
            FTK_dungeonEncounter dungeonInfo = FTK_dungeonEncounterDB.Get(dungeon);
            musicEvent = "dungeon_" + dungeonInfo.m_MusicState;
        }

        AkSoundEngine.SetState("Music", musicEvent);
        Debug.Log("Dungeon Music: " + musicEvent);
    }

    /////////////////////////////////////////////////////////////////
    /// Music Events from Killing Enemy Units
    ///
    public void SetCombatPlayerVictory()
    {
        m_CombatPlayerVictory = true;
    }

    public void SetCombatEnemyVictory()
    {
        m_CombatEnemyVictory = true;
    }

    public void CombatLowUpdate()
    {
        if (CheckCombatStatus() == false)
        {
            if (EncounterSession.Instance.m_HasEnemyAttacked || EncounterSession.Instance.m_CombatRoundCount >= 2)
            {
                EncounterSession.Instance.m_CombatRoundCount = 0;
                SetBattleLevel(BattleLevel.Mid);
                m_CombatFSM.SendEvent("StepUp");
            }
        }
    }

    public void CombatMidUpdate()
    {
        if (CheckCombatStatus() == false)
        {
            if (EncounterSession.Instance.m_CombatRoundCount >= 2 ||
                EncounterSession.Instance.IsAllHealthBelow(m_CombatTenseHealth) ||
                EncounterSession.Instance.IsAnyPlayerHealthBelow(m_CombatCriticalHealth))
            {
                SetBattleLevel(BattleLevel.High);
                m_CombatFSM.SendEvent("StepUp");
            }
        }
    }

    public bool CheckCombatStatus()
    {
        if (m_CombatPlayerVictory)
        {
            m_CombatFSM.SendEvent("PlayerVictory");
            return true;
        }
        else if (m_CombatEnemyVictory)
        {
            bool hasLivingCharacter = false;
            foreach (CharacterOverworld hexFriend in FTKHub.Instance.m_CharacterOverworlds)
            {
                if (hexFriend.m_WaitForRespawn == false )
                {
                    hasLivingCharacter = true;
                }
            }

            if (!hasLivingCharacter)
            {
                m_CombatFSM.SendEvent("TotalDefeat");
                return true;
            }
            else
            {
                m_CombatFSM.SendEvent("EnemyVictory");
                return true;
            }           
        }
        return false;
    }

    public void CombatHiUpdate()
    {   
        CheckCombatStatus();
    }

    /////////////////////////////////////////////////////////////////
    /// Music Events from Plymaker Behavior
    ///
    public void CombatPlayerVictory()
    {
        Instance.SetBattleLevel(BattleLevel.End);
        if (EncounterSession.Instance.m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon
            && !EncounterSession.Instance.IsKillVexorBattle())
        {
            StartCoroutine(TriggerDungeonMusicDelay(DUNGEON_MUSIC_DELAY));
        }
    }

    public void CombatEnemyVictory()
    {
        Instance.SetBattleLevel(BattleLevel.EndDefeat);
        if (EncounterSession.Instance.m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon)
        {
            StartCoroutine(TriggerDungeonMusicDelay(DUNGEON_MUSIC_DELAY));
        }
    }

    public void CombatTotalDefeat()
    {
        Instance.SetBattleLevel(BattleLevel.EndTotalDefeat);
    }

    private static float DUNGEON_MUSIC_DELAY = 5.0f;

    private System.Collections.IEnumerator TriggerDungeonMusicDelay(float _sec)
    {
        yield return new WaitForSeconds(_sec);
        Instance.PlayDungeonMusic();
    }

    public void PlayEnemyEncounter()
    {
        SetBattleLevel(BattleLevel.Encounter);
    }

    /////////////////////////////////////////////////////////////////
    /// Music States
    ///

    private void SetBattleLevel(BattleLevel _lvl)
    {
        m_BattleLevel = _lvl;

        string battleLevel;
        string combatMusicLevel = "combat_1";
        if (EncounterSession.Instance.GetCombatMusicLevel() == CombatLevel.Normal)
        {
            combatMusicLevel = "combat_2";
        }
        else if (EncounterSession.Instance.GetCombatMusicLevel() == CombatLevel.Boss)
        {
            combatMusicLevel = "combat_3";
        }
        else if (EncounterSession.Instance.GetCombatMusicLevel() == CombatLevel.HarazuelArrival)
        {
            combatMusicLevel = "combat_harazuel_arrival";
        }
        else if (EncounterSession.Instance.GetCombatMusicLevel() == CombatLevel.Naval)
        {
            combatMusicLevel = "combat_naval";
        }

        switch (_lvl)
        {
            case BattleLevel.Encounter:
                battleLevel = "encounter";
                break;

            case BattleLevel.Low:
                battleLevel = "low";
                break;

            case BattleLevel.Mid:
                battleLevel = "med";
                break;

            case BattleLevel.High:
                battleLevel = "high";
                break;

            case BattleLevel.End:
                if ( EncounterSession.Instance.IsKillVexorBattle() )
                {
                    battleLevel = "end_vexor_defeated";
                }
                else
                {
                    battleLevel = "end";
                }
                break;

            case BattleLevel.EndDefeat:
                battleLevel = "end_defeat";
                break;

            case BattleLevel.EndTotalDefeat:
                battleLevel = "end_total_defeat";
                break;

            default:
                battleLevel = "encounter";
                break;
        }

        AkSoundEngine.SetState("Music", combatMusicLevel + "_" + battleLevel);
    }

    public void PlayHarauelExplode()
    {
        AkSoundEngine.SetState("Music", "harazuel_explode");
    }

    public void PlayCreditMusic()
    {
        AkSoundEngine.SetState("Music", "endgame_credits");
    }

    public void PlayFanFareMusic()
    {
        AkSoundEngine.SetState("Music", "end_fanfare");
    }

    /////////////////////////////////////////////////////////////////
    /// Music Events
    ///
    public void PlayExplorationMusic()
    {
        if (GameLogic.Instance.m_WeatherManager.IsItChaosWeather())
        {
            AkSoundEngine.SetState("Music", "explore_high_chaos");
            return;
        }

        if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
        {
            AkSoundEngine.SetState("Music", "explore_nightfall");
        }
        else
        {
            FTK_realm fr = FTK_realmDB.Get(m_Realm);
            string realmMusic = fr.m_MusicEvent.ToLower();
            AkSoundEngine.SetState("Music", realmMusic);
        }
    }

    public void ChangeRealm(ID _rl)
    {
        m_Realm = _rl;
        PlayExplorationMusic();
    }

    public void StopMainMenuMusic()
    {
        AkSoundEngine.PostEvent("Stop_menu_amb_plains_lp", gameObject);
    }

    public void ArrowMissEvent(GameObject _go = null)
    {
        if (_go == null)
        {
            _go = gameObject;
        }
        AudioEvent(m_ArrowMiss, _go);
    }

    public void AudioEventPlaymaker(string _eventName, GameObject _go = null)
    {
        AudioEvent(_eventName, _go);
    }

    public void AudioEvent(string _eventName, GameObject _go = null)
    {
        if (_go == null)
        {
            _go = gameObject;
        }
        AkSoundEngine.PostEvent(_eventName, _go);
    }

    public void AudioEvent(int _eventID, GameObject _go = null)
    {
        if (_go == null)
        {
            _go = gameObject;
        }
        AkSoundEngine.PostEvent((uint)_eventID, _go);
    }

    public void AudioEvent(AkEventID _eventID, GameObject _go = null)
    {
        if (_go == null)
        {
            _go = gameObject;
        }
        AkSoundEngine.PostEvent((uint)_eventID.m_EventID, _go);
    }

    public void MainMenuButtonClick()
    {
        AkSoundEngine.PostEvent("Play_gui_main_menu_click", gameObject);
    }

    public void MainMenuButtonOver()
    {
        AkSoundEngine.PostEvent("Play_gui_main_menu_highlight", gameObject);
    }
        
    public void SetState(string _state, string _val)
    {
        AkSoundEngine.SetState(_state, _val);
    }

    public void SetSwitch(string _group, string _val, GameObject _go)
    {
        AkSoundEngine.SetSwitch(_group, _val, _go);
    }

    public void SetSwitch(uint _group, uint _val, GameObject _go)
    {
        AkSoundEngine.SetSwitch(_group, _val, _go);
    }

    public void GetSwitch(uint _group, GameObject _go, out AKRESULT _res, out uint _switch)
    {
        _res = AkSoundEngine.GetSwitch(_group, _go, out _switch);
    }

    public void AssignWeaponImpactSound( Weapon _weapon )
    {
        _weapon.m_ImpactSound = m_WeaponImpactOneHand[_weapon.m_WeaponType];

        FTK_weaponStats2DB db = FTK_weaponStats2DB.GetDB();

        if (_weapon.m_ImpactSoundOverride != null && _weapon.m_ImpactSoundOverride.m_EventID != 0)
        {
            _weapon.m_ImpactSound = _weapon.m_ImpactSoundOverride;
        }
        else
        {
            foreach (FTK_weaponStats2 ws2 in db.m_Array)
            {
                if (ws2.m_Prefab == _weapon)
                {
                    if (ws2.m_WeaponHands == 1)
                    {
                        _weapon.m_ImpactSound = m_WeaponImpactOneHand[_weapon.m_WeaponType];
                    }
                    else if (ws2.m_WeaponHands == 2)
                    {
                        _weapon.m_ImpactSound = m_WeaponImpactTwoHands[_weapon.m_WeaponType];
                    }
                    break;
                }
            }
        }
    }

    public void AssignWeaponImpactSound(Weapon _weapon, FTK_itembase.ID _wid)
    {
        if (_weapon.m_ImpactSoundOverride != null && _weapon.m_ImpactSoundOverride.m_EventID != 0)
        {
            _weapon.m_ImpactSound = _weapon.m_ImpactSoundOverride;
        }
        else
        {
            FTK_weaponStats2 ws = FTK_weaponStats2DB.Get(_wid);

            if (ws.m_WeaponHands == 1)
            {
                _weapon.m_ImpactSound = m_WeaponImpactOneHand[_weapon.m_WeaponType];
            }
            else if (ws.m_WeaponHands == 2)
            {
                _weapon.m_ImpactSound = m_WeaponImpactTwoHands[_weapon.m_WeaponType];
            }
        }
    }

    public void PlayLootStinger(LootLevel _lootLevel)
    {
        AudioEvent(m_LootStingerLevels[_lootLevel]);
    }

    public void PlayFocusSound()
    {
        AudioEvent(m_FocusSound);
    }

    /////////////////////////////////////////////////////////////////
    /// RTPC
    ///

    public void PreUpdateOverworldSound()
    {
        foreach (ID key in m_RealmHexDist.Keys)
        {
            m_RealmHexDist[key].Clear();
        }
    }

    public void UpdateOverworldSound()
    {
        float maxDist = float.NegativeInfinity;
        foreach (ID key in m_RealmHexDist.Keys)
        {
            foreach (float f in m_RealmHexDist[key])
            {
                if (f > maxDist)
                    maxDist = f;
            }
        }
        maxDist *= 1.01f;

        foreach (ID key in m_RealmHexDist.Keys)
        {
            m_RealmHexScale[key].Clear();
            foreach (float f in m_RealmHexDist[key])
            {
                m_RealmHexScale[key].Add(maxDist - f);
            }
        }

        Dictionary<ID, float> realmAverages = new Dictionary<ID, float>();
        float scaleSum = 0.0f;
        foreach (ID key in m_RealmHexDist.Keys)
        {
            float average = 0.0f;
            foreach (float f in m_RealmHexScale[key])
            {
                average += f;
            }
            realmAverages[key] = average;

            scaleSum += average;
        }

        foreach (ID key in m_RealmHexDist.Keys)
        {
            float percent = realmAverages[key] / scaleSum;
            percent *= 100.0f;

            m_RealmRTPC[key] = (m_RealmRTPC[key] * (1.0f - m_RTPCSpeed)) + (m_RTPCSpeed * percent);
        }
        AkSoundEngine.SetRTPCValue("AMB_BURNING_FOREST_VOLUME", (float)m_RealmRTPC[ID.BurningForest]);
        AkSoundEngine.SetRTPCValue("AMB_DROPSTONE_BADLANDS_VOLUME", (float)m_RealmRTPC[ID.DropstoneBadlands]);
        AkSoundEngine.SetRTPCValue("AMB_GOLDEN_PLAINS_VOLUME", (float)m_RealmRTPC[ID.GoldenPlains]);
        AkSoundEngine.SetRTPCValue("AMB_GUARDIAN_FOREST_VOLUME", (float)m_RealmRTPC[ID.GuardianForest]);
        AkSoundEngine.SetRTPCValue("AMB_JUNGLE_VOLUME", (float)m_RealmRTPC[ID.JungleFalls]);
        AkSoundEngine.SetRTPCValue("AMB_PARCHED_WASTE_VOLUME", (float)m_RealmRTPC[ID.ParchedWaste]);
        AkSoundEngine.SetRTPCValue("AMB_SEA_VOLUME", (float)m_RealmRTPC[ID.WaterRealm]);

        float snow = Mathf.Max((float)m_RealmRTPC[ID.Arctic], (float)m_RealmRTPC[ID.Tundra]);
        AkSoundEngine.SetRTPCValue("AMB_SNOW_VOLUME", snow);

        AkSoundEngine.SetRTPCValue("AMB_SWAMP_VOLUME", (float)m_RealmRTPC[ID.PoisonBog]);

        AkSoundEngine.SetRTPCValue("Amb_Forest_Isles_Volume", (float)m_RealmRTPC[ID.ForestIsles]);
        AkSoundEngine.SetRTPCValue("Amb_Volcanic_Isles_Volume", (float)m_RealmRTPC[ID.VolcanicIsles]);

        float hv = ((OverworldCamera.Instance.m_RtsCamera.Distance - OverworldCamera.Instance.m_RtsCamera.MinDistance) / (OverworldCamera.Instance.m_RtsCamera.MaxDistance - OverworldCamera.Instance.m_RtsCamera.MinDistance)) * 100.0f;
        m_HeightRTPC = (m_HeightRTPC * (1.0f - m_RTPCSpeed)) + (m_RTPCSpeed * hv);
        AkSoundEngine.SetRTPCValue("AMB_HIGH_CLOUDS_VOLUME", m_HeightRTPC);
    }

    public void TextEnterSound()
    {
        Instance.AudioEvent(m_TextChangeSound.m_EventID);
    }

    public void PlayInvalidActionSound()
    {
        AudioEvent("Play_gui_ex_invalid_action");
    }

    [System.NonSerialized]
    private bool m_BoatMoveSoundPlaying = false;

    public void PlayBoatMoveSound( BoatPrefab _bp )
    {
        if ( !m_BoatMoveSoundPlaying )
        {
            _bp.PlayMoveSound();
            m_BoatMoveSoundPlaying = true;
        }
    }

    public void StopBoatMoveSound()
    {
        AudioEvent("Stop_sfx_ship_all_lps");
        m_BoatMoveSoundPlaying = false;
    }

    [System.NonSerialized]
    private bool m_AirshipMoveSoundPlaying = false;

    public void PlayAirShipMoveSound(bool _en)
    {
        if (_en)
        {
            if (!m_AirshipMoveSoundPlaying)
            {
                AudioEvent("Play_sfx_airship_travel_start");
                m_AirshipMoveSoundPlaying = true;
            }
        }
        else
        {
            if (m_AirshipMoveSoundPlaying)
            {
                AudioEvent("Stop_sfx_airship_travel_stop");
                m_AirshipMoveSoundPlaying = false;
            }
        }
    }
}
