/*
 * Holds one player character's stats and runs the per-turn bookkeeping around them: health, focus,
 * XP and level, gold, curses, poison, auras, immunities and derived combat values. Derived stats
 * are computed on each read. They combine base values (seeded from the class database in Awake),
 * modifier sums rebuilt from m_CharacterMods by TallyCharacterMods and TallyCharacterDefense,
 * permanent augments and difficulty bonuses, then FormatSkillValue scales them for poison and
 * curses. Changes are usually applied locally and then replicated through PunRPC calls or
 * SyncMember, while the owning CharacterOverworld supplies HUD, combat dummy and inventory access.
 * Turn flow advances through PlayMaker ContinueFSM callbacks, and Update turns XP changes into
 * level-ups. Enemy AI reads these stats by reflection through the TendencyHelper and CurseHelper
 * attributes.
 */
using Google2u;
using GridEditor;
using HutongGames.PlayMaker;
using StatsAchievements;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds on FTKNetworkNonMC, whose SyncMember, SyncMembers, RPCAllSelf, RPCAllButSelf, IsOwner and
/// m_IsDeserializing members this class uses for replication. Fields marked ExplicitSync are pushed
/// by name through SyncMember, so those names must stay in step with the string literals used
/// below.
/// </summary>
public class CharacterStats : FTKNetworkNonMC
{
    #region Helpers
    /// <summary>
    /// None is value 0 and COUNT is a sentinel. GetRandomCurse and GetRandomCurseEncounterSession
    /// draw from 1 up to but not including COUNT, so only the seven real curses can be rolled. Each
    /// real curse is tied to one skill by a CurseHelper attribute on the matching stat property.
    /// </summary>
    public enum CurseType
    {
        None,
        Feeble,
        Clumsy,
        Unwell,
        Lethargic,
        Blind,
        Foolish,
        Unlucky,

        COUNT
    }

    /// <summary>
    /// Keys of m_ActiveAuras. The stored value is a remaining round count that DecrementAllAuras
    /// lowers at each turn start.
    /// </summary>
    public enum AuraType
    {
        InfiniteFocus
    }

    /// <summary>
    /// Keys of m_StatTrack. Each kind is updated through StatTrack with either Highest or Total
    /// semantics. Within this class only GoldCollected is written, from ChangeGoldRPC.
    /// </summary>
    public enum StatTrackType
    {
        Movement, // steps walked, step the tile the highest
        HightestDamage,
        TotalDamage,
        KillCount, // monsters killed
        DeathCount, // close encounters with death
        GoldCollected, // total,
    }

    /// <summary>
    /// Highest keeps the largest value passed to StatTrack. Total adds every value, including
    /// negative ones.
    /// </summary>
    public enum StatTrackRemember
    {
        Highest,
        Total,
    }

    /// <summary>
    /// Trap changes the animations TakeSecondaryDamageNonCombatRPC plays: TrapHit instead of
    /// Damaged when the character survives, and Death instead of DeathLight when a character
    /// without a sanctum is killed.
    /// </summary>
    public enum SecondayDamageType
    {
        Default,
        Trap,
    }

    /// <summary>
    /// Enemy targeting preferences. Every value except None is matched by a TendencyHelper
    /// attribute on a field or property of this class. GetMemberTendency finds that member and
    /// CompareMemberValue compares its value across party members. None is -1, so it sits outside
    /// the range of real tendencies.
    /// </summary>
    public enum EnemyTendency
    {
        None = -1,
        AttackLeastHealth,
        AttackMostHealth,
        AttackLeastResist,
        AttackMostResist,
        AttackLeastArmor,
        AttackMostArmor,
        AttackLeastEvade,
        AttackMostEvade,
        AttackSlowest,
        AttackFastest,
        AttackMostFocus,
        AttackMostGold,
        AttackHasSanctum,
        AttackHasNoSanctum,
        AttackMostDamage,
        AttackLeastDamage,
    }
    #endregion

    #region Members
    /// <summary>
    /// Shown in the town-respawn prompt and in the aura debug message.
    /// </summary>
    public string m_CharacterName;

    [NonSerialized]
    public FTK_playerGameStart.ID m_CharacterClass;

    [NonSerialized]
    public UnityEngine.Color m_ColorMain;

    [NonSerialized]
    public UnityEngine.Color m_ColorSkin;

    [NonSerialized]
    public UnityEngine.Color m_ColorHair;

    [NonSerialized]
    public CharacterOverworld m_CharacterOverworld;

    /// <summary>
    /// Curses that RemoveAllActiveCurses can clear. m_PermaCurses is not cleared by any method
    /// here; only BroadcastAllCursesRPC replaces it as a whole. HasCurse and IsCursed check both
    /// lists.
    /// </summary>
    [FTKSerialize]
    public List<CurseType> m_ActiveCurses = new List<CurseType>();

    [FTKSerialize]
    public List<CurseType> m_PermaCurses = new List<CurseType>();

    /// <summary>
    /// Rebuilt from scratch by every TallyCharacterMods call, so an immunity added through
    /// SetNewImmunity from elsewhere lasts only until the next tally. HasImmunity checks party
    /// immunities through EncounterSession rather than through the party set below.
    /// </summary>
    protected HashSet<ProficiencyBase.Category> m_ActiveImmunities = new HashSet<ProficiencyBase.Category>();
    protected HashSet<ProficiencyBase.Category> m_ActivePartyImmunities = new HashSet<ProficiencyBase.Category>();

    /// <summary>
    /// Source list for every tally: each ID is looked up in FTK_characterModifierDB and its fields
    /// are summed. AddCharacterMod and RemoveCharacterMod keep the list free of duplicates, so a
    /// modifier counts at most once.
    /// </summary>
    protected List<FTK_characterModifier.ID> m_CharacterMods = new List<FTK_characterModifier.ID>();

    /// <summary>
    /// Rebuilt in TallyCharacterMods from the class entry's skills plus every modifier's skills.
    /// GetEquippedSkills builds the modifier-only part separately.
    /// </summary>
    [NonSerialized]
    public FTK_characterModifier.CharacterSkills m_CharacterSkills = new FTK_characterModifier.CharacterSkills();

    /// <summary>
    /// Fractional damage bonus per enemy race, summed across modifiers. GetWeaponMaxDamage adds up
    /// the bonuses for the target's races and multiplies damage by one plus that sum.
    /// </summary>
    [NonSerialized]
    public Dictionary<FTK_enemyCombat.EnemyRace, float> m_DamageAgainstBonus = new Dictionary<FTK_enemyCombat.EnemyRace, float>();

    /// <summary>
    /// One SkillRoll per skill type, created in Awake.
    /// </summary>
    public Dictionary<FTK_weaponStats2.SkillType, SkillRoll> m_SkillRoll = new Dictionary<FTK_weaponStats2.SkillType, SkillRoll>();

    /// <summary>
    /// Rounds remaining per aura. An aura counts as active only while its key is present.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public Dictionary<AuraType, int> m_ActiveAuras = new Dictionary<AuraType, int>();

    /// <summary>
    /// Hex of the overworld sanctum this character is devoted to. DeserializeSanctum treats an
    /// m_BigIndex of -1 as no overworld sanctum and falls back to m_MySanctumID, which also covers
    /// dungeon sanctums.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public HexLandID m_DevotedSanctumID = HexLandID.NullHexLandID;

    /// <summary>
    /// None means no sanctum. Any other value enables sanctum revival in TakeSecondaryDamageCombat,
    /// selects the DEATHLIGHT death animation, and makes CheckEndTurnResurrection respawn the
    /// character.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public FTK_sanctumStats.ID m_MySanctumID = FTK_sanctumStats.ID.None;

    /// <summary>
    /// Set only when AssignSanctum finds an overworld sanctum object, and cleared by RemoveSanctum.
    /// The tendency attributes let enemies prefer characters with or without one.
    /// </summary>
    [TendencyHelper(EnemyTendency.AttackHasNoSanctum, false)]
    [TendencyHelper(EnemyTendency.AttackHasSanctum, true)]
    public MiniHexSanctum m_DevotedSanctum;

    [NetworkSyncValue]
    public bool m_IsMyTurn;
    /// <summary>
    /// Guards every read of m_CharacterOverworld.m_CurrentDummy in the defense, evade, damage and
    /// focus getters. While it is true, a combat dummy must exist.
    /// </summary>
    [NetworkSyncValue]
    public bool m_IsInCombat;
    [NetworkSyncValue]
    public bool m_IsCombatTurn;

    /// <summary>
    /// Counts end-turn sequences spent poisoned. When it reaches PoisonTimeRounds the poison level
    /// drops by one and the counter resets. Any end turn without poison also resets it.
    /// </summary>
    private int m_PoisonTimeCounter;

    /// <summary>
    /// Set by UpdateXP and ResetXP and synced with the XP, so every client's Update recomputes the
    /// level from m_PlayerXP on its next frame.
    /// </summary>
    [ExplicitSync]
    private bool m_XPChanged;
    /// <summary>
    /// Local-only flag set by ChangeGoldRPC. Update consumes it, so the party gold statistic is
    /// re-tallied at most once per frame however many gold changes happen.
    /// </summary>
    private bool m_GoldChanged;

    /// <summary>
    /// Accessed through SpentFocus, which floors it at zero. It is synced alongside m_FocusPoints
    /// in UpdateFocusPoints.
    /// </summary>
    [ExplicitSync]
    private int m_SpentFocus;

    /// <summary>
    /// The m_Augmented fields are permanent additions from trainers and stat boosts.
    /// AugmentCharacterStat and AugmentCharacterOther sync them one field at a time by name, so the
    /// strings there must match these field names exactly.
    /// </summary>
    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_AugmentedDamagePhysical;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_AugmentedDamageMagic;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_AugmentedDefensePhysical;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_AugmentedDefenseMagic;

    /// <summary>
    /// A fraction added to evade, displayed multiplied by 100 in AugmentCharacterOther's HUD text.
    /// </summary>
    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public float m_AugmentedEvadeRating;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public float m_AugmentedToughness;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public float m_AugmentedAwareness;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public float m_AugmentedFortitude;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public float m_AugmentedQuickness;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public float m_AugmentedVitality;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public float m_AugmentedTalent;

    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public float m_AugmentedLuck;

    /// <summary>
    /// Added into MaxFocus along with the class base, modifiers and difficulty bonus.
    /// </summary>
    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_AugmentedMaxFocus;

    /// <summary>
    /// Added into MaxHealth unless a modifier's max-health override is active, in which case it is
    /// ignored.
    /// </summary>
    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_AugmentedMaxHealth;

    /// <summary>
    /// Clamped to 0..100 by ClampPlayerAction. At end of turn, any remaining points are added to
    /// healing when the difficulty enables m_EndTurnHealthGain.
    /// </summary>
    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_ActionPoints = 0;

    /// <summary>
    /// Kept within 0..MaxFocus by UpdateFocusPoints.
    /// </summary>
    [TendencyHelper(EnemyTendency.AttackMostFocus, true)]
    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_FocusPoints = 0;

    /// <summary>
    /// Clamped to 0..MaxHealth (or to a god-mode minimum) by SetSpecificHealthRPC and
    /// TallyCharacterHealth. The damage paths treat a result of zero or below as lethal.
    /// </summary>
    [TendencyHelper(EnemyTendency.AttackMostHealth, true)]
    [TendencyHelper(EnemyTendency.AttackLeastHealth, false)]
    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_HealthCurrent;

    /// <summary>
    /// Cumulative XP, compared against the GameFlow.m_LevelXpValues thresholds to derive the level.
    /// </summary>
    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_PlayerXP;

    /// <summary>
    /// Not synced on its own: each client derives it from m_PlayerXP in Update. Awake starts it at
    /// 0, and it is used directly as an index into m_LevelXpValues.
    /// </summary>
    [FTKSerialize]
    [HideInInspector]
    public int m_PlayerLevel;

    /// <summary>
    /// ChangeGoldRPC keeps it at zero or above.
    /// </summary>
    [TendencyHelper(EnemyTendency.AttackMostGold, true)]
    [FTKSerialize]
    [ExplicitSync]
    [HideInInspector]
    public int m_Gold;

    [NonSerialized]
    [FTKSerialize]
    public FTK_pipe.ID m_Pipe;

    /// <summary>
    /// Positive means the character is a ghost (IsGhost). Each end-turn sequence lowers it by one
    /// through UpdateGhostPoints, which only the owner applies before syncing.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public int m_GhostPoints;

    [NonSerialized]
    [FTKSerialize]
    [ExplicitSync]
    public int m_ResistDeathPoints;

    /// <summary>
    /// Inn rounds remaining. While positive it adds inn healing and focus and suppresses poison,
    /// chaos and environment damage at end of turn. It drops by one after each end-turn sequence.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int m_InnQue;

    /// <summary>
    /// Scales the stat penalty in FormatSkillValue and the end-turn damage, both per level.
    /// UpdatePoison caps it at the current progression tier's limit.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int m_PoisonLvl;

    /// <summary>
    /// Rounds spent waiting to respawn. The scavenging chance in CheckStartTurnAction grows
    /// linearly with it.
    /// </summary>
    [NonSerialized]
    [FTKSerialize]
    public int m_RoundsAbandoned;

    /// <summary>
    /// The m_Mod fields hold sums over m_CharacterMods. TallyCharacterDefense zeroes and rebuilds
    /// the defense and party-combat ones, and TallyCharacterMods rebuilds the rest. A value written
    /// to them elsewhere is lost at the next tally.
    /// </summary>
    protected int m_ModDefensePhysical;
    protected int m_ModDefenseMagic;
    protected float m_ModEvadeRating;
    protected int m_ModAttackPhysical;
    protected int m_ModAttackMagic;
    protected int m_ModAttackAll;
    /// <summary>
    /// Not read in this class. The defense getters read party totals from EncounterSession, which
    /// UpdateAllCharacterStats re-tallies right after these are rebuilt.
    /// </summary>
    [NonSerialized]
    public int m_PartyCombatArmor;
    [NonSerialized]
    public int m_PartyCombatResist;
    [NonSerialized]
    public float m_PartyCombatEvade;
    [NonSerialized]
    public int m_ReflectDamage;
    protected float m_ModCritChance;
    protected float m_ModToughness;
    protected float m_ModFortitude;
    protected float m_ModAwareness;
    /// <summary>
    /// Backing store for the m_ModQuickness property, whose setter also flags a speed change on the
    /// combat dummy.
    /// </summary>
    private float _ModQuickness;
    protected float m_ModTalent;
    protected float m_ModVitality;
    protected float m_ModLuck;
    public bool m_ImmuneAmbush;
    protected int m_ModFindRadius;
    protected float m_ModShopPrice;
    protected int m_ModExtraActions;
    protected int m_ModMaxFocus;
    protected int m_ModMaxHealth;
    protected int m_ModHealthRegen;
    protected float m_ModXp;
    protected float m_ModGold;
    /// <summary>
    /// Nonzero replaces the computed MaxHealth entirely. TallyCharacterMods keeps the smallest
    /// nonzero m_MaxHealth found among modifiers.
    /// </summary>
    protected int m_MaxHealthOverride;
    [NonSerialized]
    public int m_MaxActionsOverride;
    [NonSerialized]
    public bool m_EnemyTargetOverride;
    /// <summary>
    /// Consumed and cleared by NextDungeonCowAction, which then ends the dungeon end-turn chain at
    /// once.
    /// </summary>
    [NonSerialized]
    public bool m_SkipCheckEndTurnAction;

    /// <summary>
    /// Derived in TallyCharacterDefense from rounded Toughness and Fortitude and from Quickness, so
    /// they lag behind stat changes until the next tally.
    /// </summary>
    protected int m_BaseDefensePhysical;
    protected int m_BaseDefenseMagic;
    protected float m_BaseEvadeRating;

    /// <summary>
    /// Seeded from the class entry in Awake and synced with focus in UpdateFocusPoints, so remote
    /// clients compute the same MaxFocus.
    /// </summary>
    [ExplicitSync]
    protected int m_BaseMaxFocus;
    /// <summary>
    /// Written only by TallyCharacterHealth, from Vitality and level.
    /// </summary>
    protected int m_BaseMaxHealth;
    protected float m_BaseToughness;
    protected float m_BaseAwareness;
    protected float m_BaseFortitude;
    protected float m_BaseQuickness;
    protected float m_BaseVitality;
    protected float m_BaseTalent;

    /// <summary>
    /// Queue of living players in the same dungeon whose remote end-turn action is still pending.
    /// NextDungeonCowAction takes them one at a time from the front.
    /// </summary>
    private List<CharacterOverworld> m_DungeonCowAbility = new List<CharacterOverworld>();

    /// <summary>
    /// Saved per-character records keyed by StatTrackType. Entries are created lazily by StatTrack.
    /// </summary>
    [FTKSerialize]
    public Dictionary<StatTrackType, int> m_StatTrack = new Dictionary<StatTrackType, int>();
    #endregion

    #region Properties
    /// <summary>
    /// End-turn sequences one poison level lasts before EndTurnActionSequence lowers it by one.
    /// </summary>
    private int PoisonTimeRounds
    {
        get
        {
            return 3;
        }
    }

    /// <summary>
    /// Focus committed to the current skill test. CalculateFullSkillChance and GetSkillValue read
    /// it, and ResetSpentFocus can return it to m_FocusPoints.
    /// </summary>
    public int SpentFocus
    {
        get
        {
            return m_SpentFocus;
        }

        set
        {
            // Negative values are stored as 0. The focus effect checks the value passed in, and
            // plays only on the owner and only for a positive amount.
            m_SpentFocus = Mathf.Max(0, value);
            if (IsOwner && value > 0)
            {
                m_CharacterOverworld.FocusFX();
            }
        }
    }

    // Modifiable stats
    public int FindRadiusInRealm(FTK_realm.ID _realm)
    {
        // Realm base radius plus the modifier, plus one while airborne in an airship, and never
        // below 1. Example: a realm radius of 1 with a -2 modifier gives -1, which is raised to 1.
        FTK_realm _realmDB = FTK_realmDB.GetDB().GetEntry(_realm);
        int radius = _realmDB.m_FindRadius + m_ModFindRadius;
        if (m_CharacterOverworld.IsInAirShip() && m_CharacterOverworld.IsInAir())
        {
            radius += 1;
        }

        return Mathf.Max(1, radius);
    }

    public int ExtraActions
    {
        get
        {
            return m_ModExtraActions;
        }
    }

    public float ChanceToCrit
    {
        // baseCritChance + modCritChance
        get
        {
            return GameLogic.Instance.m_WeaponBaseCritChance + m_ModCritChance;
        }
    }

    public float ShopPriceModifier
    {
        // the percentage to add to shop price when buying, and to subtract from shop price when selling
        get
        {
            // No upper bound, but the total can't go below -0.5. Example: modifiers summing to
            // -0.7 yield -0.5.
            return Mathf.Clamp(m_ModShopPrice, -0.5f, float.PositiveInfinity);
        }
    }

    public float GoldModifier
    {
        get
        {
            // Turns the summed modifier into a multiplier: an m_ModGold of 0.25 yields 1.25, and
            // no modifiers yield 1.
            return 1.0f + m_ModGold;
        }
    }

    public float XpModifier
    {
        get
        {
            // Same form as GoldModifier: an m_ModXp of -0.1 yields 0.9.
            return 1.0f + m_ModXp;
        }
    }

    public int MaxFocus
    {
        get
        {
            // Class base, modifier, trainer augment and difficulty bonus are summed, with a floor
            // of 1 so a character always has room for at least one focus point.
            return Mathf.Clamp(m_BaseMaxFocus + m_ModMaxFocus + m_AugmentedMaxFocus + GameFlow.Instance.GameDifficulty.m_ExtraFocus, 1, int.MaxValue);
        }
    }

    public int MaxHealth
    {
        get
        {
            // A modifier's override wins outright, ignoring difficulty, augments and Vitality.
            if (m_MaxHealthOverride != 0)
            {
                return m_MaxHealthOverride;
            }

            // Without an override, the sum is clamped to at least 1. Example: difficulty -10, base
            // 57, mods 5, augment 0 gives 52.
            return Mathf.Clamp(GameFlow.Instance.GameDifficulty.m_MaxHealthMod + m_BaseMaxHealth + m_ModMaxHealth + m_AugmentedMaxHealth, 1, int.MaxValue);
        }
    }

    public int HealthRegen
    {
        get
        {
            return m_ModHealthRegen;
        }
    }

    /// <summary>
    /// The public skill properties each pass their raw sum through FormatSkillValue. The
    /// CurseHelper attribute names the curse tied to that skill, and GetWorstCurse reads it by
    /// reflection.
    /// </summary>
    [CurseHelper(CurseType.Feeble)]
    public float Toughness
    {
        get
        {
            return FormatSkillValue(FTK_weaponStats2.SkillType.toughness, RawToughness);
        }
    }

    [CurseHelper(CurseType.Foolish)]
    public float Fortitude
    {
        get
        {
            return FormatSkillValue(FTK_weaponStats2.SkillType.fortitude, RawFortitude);
        }
    }

    [CurseHelper(CurseType.Blind)]
    public float Awareness
    {
        get
        {
            return FormatSkillValue(FTK_weaponStats2.SkillType.awareness, RawAwareness);
        }
    }

    [CurseHelper(CurseType.Clumsy)]
    public float Talent
    {
        get
        {
            return FormatSkillValue(FTK_weaponStats2.SkillType.talent, RawTalent);
        }
    }

    [TendencyHelper(EnemyTendency.AttackFastest, true)]
    [TendencyHelper(EnemyTendency.AttackSlowest, false)]
    [CurseHelper(CurseType.Lethargic)]
    public float Quickness
    {
        get
        {
            return FormatSkillValue(FTK_weaponStats2.SkillType.quickness, RawQuickness);
        }
    }

    [CurseHelper(CurseType.Unwell)]
    public float Vitality
    {
        get
        {
            return FormatSkillValue(FTK_weaponStats2.SkillType.vitality, RawVitality);
        }
    }

    [CurseHelper(CurseType.Unlucky)]
    public float Luck
    {
        get
        {
            return FormatSkillValue(FTK_weaponStats2.SkillType.luck, RawLuck);
        }
    }

    private float RawToughness
    {
        get
        {
            // The raw sums ignore poison and curses and are not clamped. GetRawSkillValue and
            // IsRawSkillMaxed use these, so a cursed skill can still count as maxed.
            return m_BaseToughness + m_ModToughness + m_AugmentedToughness + GameFlow.Instance.GameDifficulty.m_StatBonus;
        }
    }

    private float RawFortitude
    {
        get
        {
            return m_BaseFortitude + m_ModFortitude + m_AugmentedFortitude + GameFlow.Instance.GameDifficulty.m_StatBonus;
        }
    }

    private float RawAwareness
    {
        get
        {
            return m_BaseAwareness + m_ModAwareness + m_AugmentedAwareness + GameFlow.Instance.GameDifficulty.m_StatBonus;
        }
    }

    private float RawTalent
    {
        get
        {
            return m_BaseTalent + m_ModTalent + m_AugmentedTalent + GameFlow.Instance.GameDifficulty.m_StatBonus;
        }
    }

    private float RawVitality
    {
        get
        {
            return m_BaseVitality + m_ModVitality + m_AugmentedVitality + GameFlow.Instance.GameDifficulty.m_StatBonus;
        }
    }

    public float RawQuickness
    {
        get
        {
            return m_BaseQuickness + m_ModQuickness + m_AugmentedQuickness + GameFlow.Instance.GameDifficulty.m_StatBonus;
        }
    }

    private float RawLuck
    {
        get
        {
            // Luck has no class base value. It starts from the game-wide m_LuckPercentValue
            // instead.
            return GameFlow.Instance.m_LuckPercentValue + m_ModLuck + m_AugmentedLuck + GameFlow.Instance.GameDifficulty.m_StatBonus;
        }
    }

    /// <summary>
    /// Applies the poison penalty, then the curse multiplier, then clamps to the game's stat range.
    /// Example, with an assumed penalty of 0.1 per level: raw 0.8 at poison level 2 becomes 0.8 ×
    /// 0.8 = 0.64, and a matching curse then multiplies that by m_CurseStatMultiplier.
    /// </summary>
    private float FormatSkillValue(FTK_weaponStats2.SkillType _s, float _raw)
    {
        // Luck is not reduced by poison, which is also why GetSkillDisplay's luck case does not
        // turn red for poison.
        if (_s != FTK_weaponStats2.SkillType.luck)
            _raw *= (1.0f - GameLogic.Instance.m_PoisonStatPenalty * m_PoisonLvl);

        // The curse that applies comes from FTKUI's m_SkillCurseAssociation table, not from the
        // CurseHelper attributes on the properties.
        if (HasCurse(FTKUI.Instance.m_SkillCurseAssociation[_s]))
        {
            _raw *= GameLogic.Instance.m_CurseStatMultiplier;
        }

        return Mathf.Clamp(_raw, GameFlow.Instance.m_MinCharacterStat, GameFlow.Instance.m_MaxCharacterStat);
    }

    public bool IsPoisoned
    {
        get
        {
            return (m_PoisonLvl > 0);
        }
    }

    public bool IsCursed
    {
        get
        {
            // True if either the clearable or the permanent list has any entry.
            return (m_ActiveCurses.Count > 0 || m_PermaCurses.Count > 0);
        }
    }

    public bool IsGhost
    {
        get
        {
            return (m_GhostPoints > 0);
        }
    }

    [TendencyHelper(EnemyTendency.AttackMostArmor, true)]
    [TendencyHelper(EnemyTendency.AttackLeastArmor, false)]
    public int DefensePhysical
    {
        get
        {
            // Adds the party armor total from EncounterSession to the character's own. In combat
            // the dummy's temporary ArmorMod is added as well.
            int defense = m_BaseDefensePhysical + m_ModDefensePhysical + m_AugmentedDefensePhysical + EncounterSession.Instance.m_TotalPartyArmor;
            if (m_IsInCombat)
            {
                defense += m_CharacterOverworld.m_CurrentDummy.ArmorMod;
            }

            // Floored at zero so combat debuffs cannot make armor negative.
            defense = Mathf.Max(defense, 0);

            return defense;
        }
    }

    [TendencyHelper(EnemyTendency.AttackMostResist, true)]
    [TendencyHelper(EnemyTendency.AttackLeastResist, false)]
    public int DefenseMagic
    {
        get
        {
            // Same structure as DefensePhysical, using resist values and the dummy's ResistMod.
            int defense = m_BaseDefenseMagic + m_ModDefenseMagic + m_AugmentedDefenseMagic + EncounterSession.Instance.m_TotalPartyResist;
            if (m_IsInCombat)
            {
                defense += m_CharacterOverworld.m_CurrentDummy.ResistMod;
            }

            defense = Mathf.Max(defense, 0);

            return defense;
        }
    }

    [TendencyHelper(EnemyTendency.AttackMostEvade, true)]
    [TendencyHelper(EnemyTendency.AttackLeastEvade, false)]
    public float EvadeRating
    {
        get
        {
            // Base evade comes from Quickness in TallyCharacterDefense. Modifiers, augments, party
            // evade and the dummy's EvadeMod add to it, and the total is floored at 0.
            float evade = m_BaseEvadeRating + m_ModEvadeRating + m_AugmentedEvadeRating + EncounterSession.Instance.m_TotalPartyEvade;
            if (m_IsInCombat)
            {
                evade += m_CharacterOverworld.m_CurrentDummy.EvadeMod;
            }

            return Mathf.Max(evade, 0.0f);
        }
    }

    public bool CanFocus()
    {
        // Focus is refused in combat while the dummy is under Darkness or Illuminated, the same
        // states in which ResetSpentFocus leaves spent focus untouched.
        if (m_IsInCombat)
        {
            if (m_CharacterOverworld.m_CurrentDummy.Darkness || m_CharacterOverworld.m_CurrentDummy.Illuminated)
            {
                return false;
            } // if (m_CurrentDummy.Darkness || m_CurrentDummy.Illuminated)
        } // if (m_IsInCombat)

        return m_FocusPoints > 0;
    }

    /// <summary>
    /// Defined as a property so that any change, including the zeroing and re-summing in
    /// TallyCharacterMods, flags the combat dummy that its speed changed.
    /// </summary>
    protected float m_ModQuickness
    {
        get
        {
            return _ModQuickness;
        }

        set
        {
            _ModQuickness = value;
            if (m_IsInCombat && m_CharacterOverworld.m_CurrentDummy)
            {
                m_CharacterOverworld.m_CurrentDummy.m_JustChangedSpeed = true;
            }
        }
    }

    #endregion

    #region Game State Save Load

    protected override void Awake()
    {
        // Runs the base network setup before any stat work.
        base.Awake();

        // Creates one SkillRoll for each SkillType value from 0 through 6, each holding the
        // current m_CharacterOverworld reference.
        for (int i = 0; i < 7; i++)
        {
            m_SkillRoll[(FTK_weaponStats2.SkillType)i] = new SkillRoll(m_CharacterOverworld, (FTK_weaponStats2.SkillType)i);
        } // for

        // Reads the entry for m_CharacterClass, so the class must be set before Awake runs. Luck
        // and max health are not seeded here: luck comes from a global value and max health from
        // TallyCharacterHealth.
        FTK_playerGameStart _dbEntry = FTK_playerGameStartDB.GetDB().GetEntry(m_CharacterClass);
        m_BaseToughness = _dbEntry._toughness;
        m_BaseFortitude = _dbEntry._fortitude;
        m_BaseVitality = _dbEntry._vitality;
        m_BaseQuickness = _dbEntry._quickness;
        m_BaseAwareness = _dbEntry._awareness;
        m_BaseTalent = _dbEntry._talent;
        m_BaseMaxFocus = _dbEntry._basefocus;
        m_PlayerXP = 0;
        m_PlayerLevel = 0;
    }

    /// <summary>
    /// Adds the starting items to the player inventory and equips what is required.
    /// </summary>
    private void GetStartItemsGoldXP()
    {
        // add the start items to the players inventory
        FTK_playerGameStart _start = FTK_playerGameStartDB.GetDB().GetEntry(m_CharacterClass);
        // Gathers the class's start weapon and items, then appends any items and extra gold
        // granted by the difficulty.
        FTK_itembase.ID _startWeapon = _start.m_StartWeapon;
        List<FTK_itembase.ID> _startItems = _start.m_StartItems.ToList();
        _startItems.AddRange(GameFlow.Instance.GameDifficulty.m_PlayerStart);
        int _startGold = _start._startinggold;
        _startGold += GameFlow.Instance.GameDifficulty.m_ExtraGold;
        int _startXp = 0;

        // Only the owning client touches the inventory. Gold, XP, stats, health, focus and pipe
        // below are set on every client that runs this method.
        if (m_CharacterOverworld.m_PhotonView.isMine)
        {
            m_CharacterOverworld.AddItemToBackpack(_startWeapon, false);
            m_CharacterOverworld.EquipItem(_startWeapon);

            foreach (FTK_itembase.ID _item in _startItems)
            {
                if (_item != FTK_itembase.ID.None)
                {
                    m_CharacterOverworld.AddItemToBackpack(_item);

                    // Anything beltable, equippable, a weapon or a shield is equipped straight
                    // away. Other items stay in the backpack.
                    if (FTK_itembase.GetItemBase(_item).m_Beltable || FTK_itembase.GetItemBase(_item).m_Equippable || FTK_itembase.GetItemBase(_item).m_IsWeapon || FTK_itembase.GetItemBase(_item).m_IsShield)
                    {
                        m_CharacterOverworld.EquipItem(_item);
                    } // if (FTK_itembase.GetItemBase(_item).m_Beltable || FTK_itembase.GetItemBase(_item).m_Equippable || FTK_itembase.GetItemBase(_item).m_IsWeapon || FTK_itembase.GetItemBase(_item).m_IsShield)
                } // if (_item != FTK_itembase.ID.None)
            } // foreach (FTK_itembase.ID _item in _startItems)

            if (GameFlow.Instance.GameDifficulty.m_TownTeleportItem)
            {
                m_CharacterOverworld.AddItemToBackpack(FTK_itembase.ID.townTeleport, false);
            } // if (GameFlow.Instance.GameDifficulty.m_TownTeleportItem)
        } // if (m_CharacterOverworld.m_PhotonView.isMine)

        // add gold and xp
        ChangeGoldRPC(_startGold, false, false);
        // Calls the RPC body directly, so the starting gold is applied only on this client and
        // without HUD text.
        m_PlayerXP = _startXp;
        // Stats are tallied before health and focus are filled, because MaxHealth and MaxFocus
        // depend on the base values rebuilt here.
        UpdateAllCharacterStats();
        m_HealthCurrent = MaxHealth;
        m_FocusPoints = MaxFocus;
        // Every character starts with pipe1, which also spawns the pipe's HUD text.
        SetNewPipe(FTK_pipe.ID.pipe1);
    }

    [PunRPC]
    public override void StateDataDeserializeDone()
    {
        // A fresh game grants the starting kit. A loaded game keeps its saved state and only
        // refreshes quick items and active effects.
        if (!m_IsDeserializing)
        {
            GetStartItemsGoldXP();
        }
        else
        {
            m_CharacterOverworld.m_UIPlayMainHud.RepopQuickItems();
            m_CharacterOverworld.ToggleActiveFX();
        }

        if (m_IsDeserializing)
        {
            // After loading, notifies the UI creator for this player's turn index that its client
            // exists, passing a player ID built from this character's PhotonID.
            uiStartGame.Instance.m_CreateUIs[m_CharacterOverworld.m_FTKPlayerID.TurnIndex].RPC_Client("PlayerClientCreatedRPC", new FTKPlayerID(0, m_CharacterOverworld.m_FTKPlayerID.PhotonID));
        }
    }

    public override void StateDataSerializePrepare()
    {
        base.StateDataSerializePrepare();
    }

    public void DeserializeSanctum()
    {
        // An overworld sanctum is resolved through its hex POI. Otherwise a stored sanctum ID, as
        // for a dungeon sanctum, is reassigned directly. AssignSanctum re-adds the sanctum
        // modifier in both cases.
        if (m_DevotedSanctumID.m_BigIndex != -1)
        {
            MiniHexSanctum _sanctum = (MiniHexSanctum)FTKHub.Instance.GetHexLand(m_DevotedSanctumID).m_POI;
            AssignSanctum(_sanctum.m_ID);
        }
        else if (m_MySanctumID != FTK_sanctumStats.ID.None)
        {
            // check for deserialize dungeon sanctum, continue in the deserialize, DungeonHex isn't done being setup in StateDataDeserializeDone
            AssignSanctum(m_MySanctumID);
        }
    }
    #endregion

    #region Character Mods
    public void UpdateAllCharacterStats(bool _byPassUiTransition = false)
    {
        TallyCharacterMods(); // tally all character mods must be first because ui is feeding off of attributes
        // Defense must come after the mod tally because it reads Toughness, Fortitude and
        // Quickness, which include the freshly summed modifiers. Health reads Vitality for the
        // same reason.
        TallyCharacterDefense();
        TallyCharacterHealth(m_PlayerLevel, true, _byPassUiTransition);
        // EncounterSession's party totals are re-tallied after this character's values are
        // rebuilt, and only then is the HUD updated.
        EncounterSession.Instance.TallyPartyBuffs();
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    public void AddCharacterMod(FTK_characterModifier.ID _mod)
    {
        // A modifier that is already present is ignored, so adding the same ID twice counts once
        // and a single RemoveCharacterMod takes it away. Both methods skip the HUD health
        // transition.
        if (!m_CharacterMods.Contains(_mod))
        {
            m_CharacterMods.Add(_mod);
            UpdateAllCharacterStats(true);
        } // if (!m_CharacterMods.Contains(_mod))
    }

    public void RemoveCharacterMod(FTK_characterModifier.ID _mod)
    {
        if (m_CharacterMods.Contains(_mod))
        {
            m_CharacterMods.Remove(_mod);
            UpdateAllCharacterStats(true);
        } // if (m_CharacterMods.Contains(_mod))
    }

    public void TallyCharacterHealth(int _level, bool _updateHud = true, bool _byPassUiTransition = false)
    {
        // Max health is the base HP plus Vitality×10, plus (Vitality×10 + 1) for each level.
        // Example: base 40, Vitality 0.5, level 2 gives 45 + 12 = 57.
        float _addativeHealth = GameFlow.Instance.m_CharacterHpBaseValue + Vitality * 10;

        float _compoundHealth = 0;
        for (int i = 0; i < _level; i++)
        {
            _compoundHealth += Vitality * 10 + 1;
        } // for

        // Each part is truncated to int separately before they are added.
        m_BaseMaxHealth = (int)_compoundHealth + (int)_addativeHealth;

        // the difficulty's max health mod is already added in MaxHealth
        m_HealthCurrent = Mathf.Clamp(m_HealthCurrent, 0, MaxHealth);

        if (_updateHud)
        {
            m_CharacterOverworld.m_UIPlayMainHud.SetHealthDisplay(m_HealthCurrent, MaxHealth, _byPassUiTransition);
        } // if (_updateHud)
    }

    /// <summary>
    /// Rebuilds only the defensive and party-combat modifier sums, then derives base armor and
    /// resist from rounded Toughness and Fortitude. Callers must run TallyCharacterMods first for
    /// the stats to be current.
    /// </summary>
    public void TallyCharacterDefense()
    {
        m_ModDefensePhysical = 0;
        m_ModDefenseMagic = 0;
        m_ModEvadeRating = 0.0f;
        m_PartyCombatArmor = 0;
        m_PartyCombatResist = 0;
        m_PartyCombatEvade = 0;
        foreach (FTK_characterModifier.ID _mod in m_CharacterMods)
        {
            FTK_characterModifier _entry = FTK_characterModifierDB.GetDB().GetEntry(_mod);
            m_ModDefensePhysical += _entry.m_ModDefensePhysical;
            m_ModDefenseMagic += _entry.m_ModDefenseMagic;
            m_ModEvadeRating += _entry.m_ModEvadeRating;
            m_PartyCombatArmor += _entry.m_PartyCombatArmor;
            m_PartyCombatResist += _entry.m_PartyCombatResist;
            m_PartyCombatEvade += _entry.m_PartyCombatEvade;
        } // foreach (FTK_characterModifier.ID _mod in m_CharacterMods)

        m_BaseDefensePhysical = FTKUtil.RoundToInt(Toughness);
        m_BaseDefenseMagic = FTKUtil.RoundToInt(Fortitude);
        // Example: Quickness 0.7 gives (0.49 − 0.1) / 3 = 0.13 base evade. A Quickness below about
        // 0.32 yields a negative base, which EvadeRating later floors at 0.
        m_BaseEvadeRating = (Quickness * Quickness - 0.1f) / 3.0f;
    }

    public void TallyCharacterMods()
    {
        // Zeroes every summed value, immunity set, race bonus and override, so the result depends
        // only on the current m_CharacterMods list.
        m_ModAttackPhysical = 0;
        m_ModAttackMagic = 0;
        m_ModAttackAll = 0;
        m_ModCritChance = 0.0f;
        m_ReflectDamage = 0;
        m_ModToughness = 0.0f;
        m_ModAwareness = 0.0f;
        m_ModFortitude = 0.0f;
        // Assigning through the property also flags a speed change on the combat dummy when in
        // combat.
        m_ModQuickness = 0.0f;
        m_ModTalent = 0.0f;
        m_ModVitality = 0.0f;
        m_ModLuck = 0.0f;
        m_ModFindRadius = 0;
        m_ModShopPrice = 0;
        m_ModExtraActions = 0;
        m_ModMaxFocus = 0;
        m_ModMaxHealth = 0;
        m_ModHealthRegen = 0;
        m_ModXp = 0;
        m_ModGold = 0;
        m_EnemyTargetOverride = false;
        m_MaxHealthOverride = 0;
        m_MaxActionsOverride = 0;
        m_ActiveImmunities.Clear();
        m_ActivePartyImmunities.Clear();
        m_DamageAgainstBonus.Clear();
        m_ImmuneAmbush = false;
        // Starts from a new CharacterSkills built from the class entry's skills. Each modifier's
        // skills are then added to it.
        m_CharacterSkills = new FTK_characterModifier.CharacterSkills(m_CharacterOverworld.GetDBEntry().m_CharacterSkills);

        foreach (FTK_characterModifier.ID _mod in m_CharacterMods)
        {
            FTK_characterModifier _entry = FTK_characterModifierDB.GetDB().GetEntry(_mod);
            m_CharacterSkills.AddSkills(_entry.m_CharacterSkills);
            m_ModAttackPhysical += _entry.m_ModAttackPhysical;
            m_ModAttackMagic += _entry.m_ModAttackMagic;
            m_ModAttackAll += _entry.m_ModAttackAll;
            m_ModCritChance += _entry.m_ModCritChance;
            m_ReflectDamage += _entry.m_ReflectDamage;
            m_ModToughness += _entry.m_ModToughness;
            m_ModAwareness += _entry.m_ModAwareness;
            m_ModFortitude += _entry.m_ModFortitude;
            m_ModQuickness += _entry.m_ModQuickness;
            m_ModTalent += _entry.m_ModTalent;
            m_ModVitality += _entry.m_ModVitality;
            m_ModLuck += _entry.m_ModLuck;
            m_ModFindRadius += _entry.m_ModFindRadius;
            m_ModShopPrice += _entry.m_ModShopPrice;
            m_ModExtraActions += _entry.m_ExtraAction;
            m_ModMaxFocus += _entry.m_ExtraFocus;
            m_ModMaxHealth += _entry.m_ExtraHealth;
            m_ModHealthRegen += _entry.m_HealthRegen;
            m_ModXp += _entry.m_ModXP;
            m_ModGold += _entry.m_ModGold;

            // Keeps the smallest nonzero cap: a 0 never sets it, the first nonzero value sets it,
            // and later values replace it only if lower. Example: caps of 30 then 50 leave 30.
            if (_entry.m_MaxHealth != 0 && m_MaxHealthOverride == 0 || (_entry.m_MaxHealth != 0 && _entry.m_MaxHealth < m_MaxHealthOverride))
            {
                m_MaxHealthOverride = _entry.m_MaxHealth;
            }

            // Same rule as the max-health cap, applied to m_MaxActions.
            if (_entry.m_MaxActions != 0 && m_MaxActionsOverride == 0 || (_entry.m_MaxActions != 0 && _entry.m_MaxActions < m_MaxActionsOverride))
            {
                m_MaxActionsOverride = _entry.m_MaxActions;
            }

            if (_entry.m_EnemyTarget)
            {
                m_EnemyTargetOverride = true;
            }

            if (_entry.m_ImmunePoison)
            {
                SetNewImmunity(ProficiencyBase.Category.Poison);
            }

            if (_entry.m_ImmuneCurse)
            {
                SetNewImmunity(ProficiencyBase.Category.Curse);
            }

            // Stun immunity also covers Dazed.
            if (_entry.m_ImmuneStun)
            {
                SetNewImmunity(ProficiencyBase.Category.Stunned);
                SetNewImmunity(ProficiencyBase.Category.Dazed);
            }

            if (_entry.m_ImmuneFire)
            {
                SetNewImmunity(ProficiencyBase.Category.Fire);
            }

            if (_entry.m_ImmuneLightning)
            {
                SetNewImmunity(ProficiencyBase.Category.Lightning);
            }

            if (_entry.m_ImmuneIce)
            {
                SetNewImmunity(ProficiencyBase.Category.Ice);
            }

            // Steal immunity covers both gold and item theft.
            if (_entry.m_ImmuneSteal)
            {
                SetNewImmunity(ProficiencyBase.Category.StealGold);
                SetNewImmunity(ProficiencyBase.Category.StealItem);
            }

            if (_entry.m_ImmuneConfuse)
            {
                SetNewImmunity(ProficiencyBase.Category.Confuse);
            }

            if (_entry.m_ImmuneScare)
            {
                SetNewImmunity(ProficiencyBase.Category.Scare);
            }

            if (_entry.m_ImmuneDeathMark)
            {
                SetNewImmunity(ProficiencyBase.Category.Death);
            }

            if (_entry.m_ImmuneAcid)
            {
                SetNewImmunity(ProficiencyBase.Category.Acid);
            }

            if (_entry.m_ImmuneWater)
            {
                SetNewImmunity(ProficiencyBase.Category.Water);
            }

            if (_entry.m_ImmuneAmbush)
            {
                m_ImmuneAmbush = true;
            }

            // Party immunities are gathered separately from personal ones. Stun and steal again
            // map to two categories each.
            if (_entry.m_PartyImmuneBleed)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.Bleed);
            }

            if (_entry.m_PartyImmuneConfuse)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.Confuse);
            }

            if (_entry.m_PartyImmuneFire)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.Fire);
            }

            if (_entry.m_PartyImmuneIce)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.Ice);
            }

            if (_entry.m_PartyImmuneLightning)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.Lightning);
            }

            if (_entry.m_PartyImmuneScare)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.Scare);
            }

            if (_entry.m_PartyImmuneSteal)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.StealGold);
                SetNewPartyImmunity(ProficiencyBase.Category.StealItem);
            }

            if (_entry.m_PartyImmuneStun)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.Stunned);
                SetNewPartyImmunity(ProficiencyBase.Category.Dazed);
            }

            if (_entry.m_PartyImmuneAcid)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.Acid);
            }

            if (_entry.m_PartyImmuneWater)
            {
                SetNewPartyImmunity(ProficiencyBase.Category.Water);
            }

            // Race bonuses from several modifiers add up per race. None marks an unused slot.
            if (_entry.m_BonusAgainstRace1 != FTK_enemyCombat.EnemyRace.None)
            {
                if (!m_DamageAgainstBonus.ContainsKey(_entry.m_BonusAgainstRace1))
                {
                    m_DamageAgainstBonus[_entry.m_BonusAgainstRace1] = 0;
                }

                m_DamageAgainstBonus[_entry.m_BonusAgainstRace1] += _entry.m_BonusAgainstRace1Value;
            }

            if (_entry.m_BonusAgainstRace2 != FTK_enemyCombat.EnemyRace.None)
            {
                if (!m_DamageAgainstBonus.ContainsKey(_entry.m_BonusAgainstRace2))
                {
                    m_DamageAgainstBonus[_entry.m_BonusAgainstRace2] = 0;
                }

                m_DamageAgainstBonus[_entry.m_BonusAgainstRace2] += _entry.m_BonusAgainstRace2Value;
            }
        } // foreach (FTK_characterModifier.ID _mod in m_CharacterMods)
    }

    /// <summary>
    /// Adds a permanent amount to one skill's augment, syncs that field alone by name, shows
    /// localized text with the value as a percentage, then re-tallies. Example: a _value of 0.05
    /// formats as 5.
    /// </summary>
    public void AugmentCharacterStat(FTK_weaponStats2.SkillType _stat, float _value)
    {
        string mod = string.Empty;
        string augmentedStatName = string.Empty;

        switch (_stat)
        {
            case FTK_weaponStats2.SkillType.awareness:
                mod = "STR_HudPlusAwareness";
                m_AugmentedAwareness += _value;
                augmentedStatName = "m_AugmentedAwareness";
                break;
            case FTK_weaponStats2.SkillType.fortitude:
                mod = "STR_HudPlusIntelligence";
                m_AugmentedFortitude += _value;
                augmentedStatName = "m_AugmentedFortitude";
                break;
            case FTK_weaponStats2.SkillType.quickness:
                mod = "STR_HudPlusSpeed";
                m_AugmentedQuickness += _value;
                augmentedStatName = "m_AugmentedQuickness";
                break;
            case FTK_weaponStats2.SkillType.talent:
                mod = "STR_HudPlusTalent";
                m_AugmentedTalent += _value;
                augmentedStatName = "m_AugmentedTalent";
                break;
            case FTK_weaponStats2.SkillType.toughness:
                mod = "STR_HudPlusStrength";
                m_AugmentedToughness += _value;
                augmentedStatName = "m_AugmentedToughness";
                break;
            case FTK_weaponStats2.SkillType.vitality:
                mod = "STR_HudPlusVitality";
                m_AugmentedVitality += _value;
                augmentedStatName = "m_AugmentedVitality";
                break;
            case FTK_weaponStats2.SkillType.luck:
                mod = "STR_HudPlusLuck";
                m_AugmentedLuck += _value;
                augmentedStatName = "m_AugmentedLuck";
                break;
        }

        // The string must equal the field's name for the sync to find it.
        SyncMember(augmentedStatName);

        string statStr = FTKHub.Localized<Google2u.TextMisc>(mod);
        statStr = string.Format(statStr, FTKUtil.RoundToInt(_value * 100).ToString());

        // The text appears over the combat dummy only when the overlay camera is active. Otherwise
        // it appears over the overworld character without broadcasting.
        if (m_CharacterOverworld.m_CurrentDummy && OverlayCamera.Instance.gameObject.activeSelf)
        {
            m_CharacterOverworld.m_CurrentDummy.SpawnHudText(statStr);
        }
        else
        {
            m_CharacterOverworld.SpawnHudText(statStr, broadcast: false);
        }

        UpdateAllCharacterStats();
    }

    /// <summary>
    /// Raises all seven skill augments by the same amount. No HUD text is shown and no SyncMember
    /// call is made.
    /// </summary>
    public void AugmentAllCharacterStats(float _value)
    {
        m_AugmentedAwareness += _value;
        m_AugmentedFortitude += _value;
        m_AugmentedQuickness += _value;
        m_AugmentedTalent += _value;
        m_AugmentedToughness += _value;
        m_AugmentedVitality += _value;
        m_AugmentedLuck += _value;
        UpdateAllCharacterStats();
    }

    public void AugmentCharacterOther(FTK_miniEncounter.TrainerType _train, float _value)
    {
        // Integer stats store the value cast to int, while the displayed text uses RoundToInt.
        string mod = string.Empty;
        string value = string.Empty;
        string augmentedStatName = string.Empty;

        switch (_train)
        {
            case FTK_miniEncounter.TrainerType.MaxFocus:
                mod = "STR_HudPlusMaxFocus";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedMaxFocus += (int)_value;
                augmentedStatName = "m_AugmentedMaxFocus";
                break;
            case FTK_miniEncounter.TrainerType.MaxHP:
                mod = "STR_HudPlusMaxHealth";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedMaxHealth += (int)_value;
                augmentedStatName = "m_AugmentedMaxHealth";
                break;
            case FTK_miniEncounter.TrainerType.PhysDef:
                mod = "STR_HudPlusArmor";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedDefensePhysical += (int)_value;
                augmentedStatName = "m_AugmentedDefensePhysical";
                break;
            case FTK_miniEncounter.TrainerType.MagDef:
                mod = "STR_HudPlusResistance";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedDefenseMagic += (int)_value;
                augmentedStatName = "m_AugmentedDefenseMagic";
                break;
            case FTK_miniEncounter.TrainerType.Evade:
                mod = "STR_HudPlusEvasion";
                // Evasion is a fraction, so it is shown multiplied by 100.
                value = FTKUtil.RoundToInt((_value * 100)).ToString();
                m_AugmentedEvadeRating += _value;
                augmentedStatName = "m_AugmentedEvadeRating";
                break;
            case FTK_miniEncounter.TrainerType.MagDmg:
                mod = "STR_HudPlusMagicDmg";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedDamageMagic += (int)_value;
                augmentedStatName = "m_AugmentedDamageMagic";
                break;
            case FTK_miniEncounter.TrainerType.PhysDmg:
                mod = "STR_HudPlusPhysDmg";
                value = FTKUtil.RoundToInt(_value).ToString();
                m_AugmentedDamagePhysical += (int)_value;
                augmentedStatName = "m_AugmentedDamagePhysical";
                break;
        }

        SyncMember(augmentedStatName);

        string statStr = FTKHub.Localized<Google2u.TextMisc>(mod);
        statStr = string.Format(statStr, value);

		// For a negative value the '+' from the localized template is stripped, so the text keeps
		// only the number's own minus sign.
		if(_value < 0)
		{
			statStr = statStr.Replace ("+", string.Empty);
		}

        if (m_CharacterOverworld.m_CurrentDummy && OverlayCamera.Instance.gameObject.activeSelf)
        {
            m_CharacterOverworld.m_CurrentDummy.SpawnHudText(statStr);
        }
        else
        {
            m_CharacterOverworld.SpawnHudText(statStr, broadcast: false);
        }

        UpdateAllCharacterStats();
    }

    /// <summary>
    /// Damage with no race bonus. The tendency attributes let enemies target the hardest or weakest
    /// hitter.
    /// </summary>
    [TendencyHelper(EnemyTendency.AttackMostDamage, true)]
    [TendencyHelper(EnemyTendency.AttackLeastDamage, false)]
    public int WeaponMaxDamage
    {
        get
        {
            return GetWeaponMaxDamage();
        }
    }

    public int GetWeaponMaxDamage(FTK_enemyCombat.EnemyRace[] _againstRaces = null)
    {
        FTK_weaponStats2 _dbEntry = FTK_weaponStats2DB.GetDB().GetEntry(m_CharacterOverworld.m_WeaponID);
        // Weapon max plus per-level gain, then typed bonuses, the all-type bonus, and the race and
        // combat multipliers. Example: max 10, gain 2, level 3, +3 physical gives 19, and a 0.2
        // race bonus makes it 22.8, which rounds to 23.
        float maxDmg = (_dbEntry._dmggain * m_PlayerLevel) + _dbEntry._maxdmg;

        // A weapon whose damage type is neither magic nor physical gets no typed bonus, only
        // m_ModAttackAll.
        if (_dbEntry._dmgtype == FTK_weaponStats2.DamageType.magic)
        {
            maxDmg += m_ModAttackMagic + m_AugmentedDamageMagic;
        } // if (_dbEntry._dmgtype == FTK_weaponStats2.DamageType.magic)
        else if (_dbEntry._dmgtype == FTK_weaponStats2.DamageType.physical)
        {
            maxDmg += m_ModAttackPhysical + m_AugmentedDamagePhysical;
        } // else if (_dbEntry._dmgtype == FTK_weaponStats2.DamageType.physical)

        maxDmg += m_ModAttackAll;

        List <FTK_enemyCombat.EnemyRace> _races = new List<FTK_enemyCombat.EnemyRace>();
        float _raceBonusMod = 0f;
        if (_againstRaces != null)
        {
            _races = FTKUtil.ArrayToList<FTK_enemyCombat.EnemyRace>(_againstRaces);
            // Bonuses for several races add before multiplying, so 0.2 and 0.3 give ×1.5 rather
            // than ×1.56.
            foreach (FTK_enemyCombat.EnemyRace _race in _againstRaces)
            {
                if (m_DamageAgainstBonus.ContainsKey(_race))
                {
                    _raceBonusMod += m_DamageAgainstBonus[_race];
                }
            } // foreach (FTK_enemyCombat.EnemyRace _race in _againstRaces)
        } // if (_againstRaces != null)

        maxDmg *= (1 + _raceBonusMod);
        if (m_IsInCombat)
        {
            // In combat the dummy's attack modifier multiplies the result after the race bonus.
            maxDmg *= (1 + m_CharacterOverworld.m_CurrentDummy.AttackDmgMod);
        } // if (m_IsInCombat)

        return FTKUtil.RoundToInt(maxDmg);
    }

    public void PlayerFullHeal2(bool _broadcast = true)
    {
        // Removes up to three poison levels and fills health. Focus and curses are untouched.
        SetPoison(-3, _broadcast, false);
        SetSpecificHealth(MaxHealth, _broadcast);
    }

    public void PlayerFullHeal4(bool _broadcast = true)
    {
        // The large focus gain is clamped to MaxFocus, so this fills focus. Only active curses are
        // cleared; permanent ones remain.
        UpdateFocusPoints(1000, _broadcast);
        RemoveAllActiveCurses(_broadcast);
        SetPoison(-3, _broadcast, false);
        SetSpecificHealth(MaxHealth, _broadcast);
    }

    public void PlayerFullHealCheat()
    {
        // Heals with broadcasting on. In combat the dummy also receives the full-cure effect on
        // all clients.
        PlayerFullHeal4(true);

        if (m_IsInCombat)
        {
            // Tell the Combat Dummy to pickup an item effect
            m_CharacterOverworld.GetCombatDummy().RPCAllSelf("AddProfToDummy", new FTK_proficiencyTable.ID[] { FTK_proficiencyTable.ID.orbFullCure });
        } // if (m_IsInCombat)
    }

    /// <summary>
    /// putting this in its own separate method because it has a name conflict with CharacterDummy
    /// SetHealth(int hp, bool _broadcast)
    /// </summary>
    public void SetSpecificHealth(int _newHp, bool _broadcast)
    {
        // always SetHealthRPC when .RPCAll then check the respopulation to see if sanctum is restored
        SetSpecificHealthRPC(_newHp);
        // The local call runs first. Other clients then get the same target value rather than a
        // delta, so every client ends at the same health.
        if (_broadcast)
        {
            RPCAllButSelf("SetSpecificHealthRPC", _newHp);
        } // if (_broadcast)
    }

    /// <summary>
    /// this is because there is a naming conflict with CharacterDummy SetSpecificHealthRPC(int hp)
    /// </summary>
    [PunRPC]
    public void SetSpecificHealthRPC(int _newHp)
    {
        // Health is floored at zero, or at the god-mode minimum while that cheat is on, and capped
        // at MaxHealth, so overheal is discarded.
        int min = 0;

        if (GameCheat.Instance.m_IsGodMode)
        {
            min = GameCheat.Instance.m_GodModeMinHealth;
        }

        m_HealthCurrent = Mathf.Clamp(_newHp, min, MaxHealth);
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    public void GainSpecificHealth(int _hpGain, bool _showHudText = true, bool _broadcast = true)
    {
        // The text shows the requested gain even when the cap makes the real gain smaller. It goes
        // over the combat dummy when the overlay camera is active and a dummy exists, and
        // otherwise over the overworld character. _broadcast picks between the SpawnHudText
        // wrapper and calling the RPC method directly.
        SetSpecificHealth(m_HealthCurrent + _hpGain, _broadcast);
        string hudText = FTKHub.Localized<Google2u.TextMisc>("STR_HudHpGain");
        hudText = string.Format(hudText, _hpGain.ToString());

        if (_showHudText)
        {
            if (OverlayCamera.Instance.gameObject.activeSelf && m_CharacterOverworld.m_CurrentDummy)
            {
                if (_broadcast)
                {
                    m_CharacterOverworld.m_CurrentDummy.SpawnHudText(hudText);
                } // if (_broadcast)
                else
                {
                    m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(hudText);
                } // else
            } // if (OverlayCamera.Instance.gameObject.activeSelf && m_CharacterOverworld.m_CurrentDummy)
            else
            {
                if (_broadcast)
                {
                    m_CharacterOverworld.SpawnHudText(hudText, broadcast: false);
                } // if (_broadcast)
                else
                {
                    m_CharacterOverworld.SpawnHudTextRPC(hudText);
                } // else
            } // else
        } // if (_showHudText)

        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    public void RemoveSanctum()
    {
        // The grand flag comes from the overworld sanctum object when one exists, and from the
        // dungeon table otherwise. It is needed because grand sanctums use a different modifier
        // ID.
        MiniHexSanctum _sanctum = GameLogic.Instance.m_SanctumManager.GetSanctumByID(m_MySanctumID);
        bool _grand = false;
        if (_sanctum)
        {
            _grand = _sanctum.m_Grand;
        }
        else
        {
            _grand = GameLogic.Instance.m_SanctumManager.GetDungeonSanctumIsGrand(m_MySanctumID);
        }

        // The modifier ID is computed from m_MySanctumID, so the ID can only be cleared after this
        // line.
        RemoveCharacterMod(MiniHexSanctum.GetSanctumModifierID(m_MySanctumID, _grand));
        m_MySanctumID = FTK_sanctumStats.ID.None;
        m_DevotedSanctum = null;
        m_DevotedSanctumID = HexLandID.NullHexLandID;
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    /// <summary>
    /// This should only be used in onStartGame() by the owner, single use assignments
    /// </summary>
    public void AssignSanctum(FTK_sanctumStats.ID _id)
    {
        // The grand flag is resolved the same way as in RemoveSanctum, so the modifier added here
        // matches the one removed there.
        m_MySanctumID = _id;
        MiniHexSanctum _sanctum = GameLogic.Instance.m_SanctumManager.GetSanctumByID(_id);
        bool _grand = false;
        if (_sanctum)
        {
            // Only an overworld sanctum object records the devoted player. Dungeon sanctums get
            // just the modifier.
            _sanctum.m_DevotedPlayer = m_CharacterOverworld.m_FTKPlayerID;
            m_DevotedSanctum = _sanctum;
            _grand = _sanctum.m_Grand;
        }
        else
        {
            _grand = GameLogic.Instance.m_SanctumManager.GetDungeonSanctumIsGrand(m_MySanctumID);
        }

        AddCharacterMod(MiniHexSanctum.GetSanctumModifierID(_id, _grand));
    }

    /// <summary>
    /// This should only be called when animating revival
    /// </summary>
    public void DioramaSanctumRevive(CharacterEventListener.CombatAnimTrigger _anim)
    {
        // Uses up the sanctum: health becomes a difficulty-set fraction of MaxHealth, focus is
        // granted, up to three poison levels and all active curses are removed. Every call passes
        // false for broadcasting. Example: MaxHealth 60 with a 0.5 fraction gives 30.
        SetSpecificHealthRPC(FTKUtil.RoundToInt(MaxHealth * GameFlow.Instance.GameDifficulty.m_ReviveMaxHealthGain));
        UpdateFocusPoints(GameFlow.Instance.GameDifficulty.m_ReviveFocusGain, false);
        SetPoison(-3, false, false);
        RemoveAllActiveCurses(false);
        // BreakSanctum receives m_MySanctumID before RemoveSanctum clears it, so this order must
        // be kept.
        GameLogic.Instance.m_SanctumManager.BreakSanctum(m_MySanctumID, true, false);
        RemoveSanctum();
        // None skips the animation and the wait to return to idle. The 'still alive' text shows in
        // either case.
        if (_anim != CharacterEventListener.CombatAnimTrigger.None)
        {
            m_CharacterOverworld.m_CurrentDummy.m_EventListener.CombatTrigger(_anim);
            m_CharacterOverworld.m_CurrentDummy.WaitReturnToIdle();
        }
        m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_StillAlive"));
    }

    /// <summary>
    /// Handles damage that isn't attunement or actual monster attack, poison combo.
    /// GameLogID is not used here, because this is included in the actual monster attack GameLogEntry.
    /// </summary>
    public bool TakeSecondaryDamageCombat(int _dmg, FTK_proficiencyTable.ID _profID)
    {
        // A character already waiting to respawn takes no further damage and reports no sanctum
        // revival.
        if (m_CharacterOverworld.m_WaitForRespawn)
        {
            return false;
        } // if (m_CharacterOverworld.m_WaitForRespawn)

        bool _respawningAtSanctum = false; // assume the worst
        // Combat automation can zero the damage. The HUD still shows the resulting '-0'.
        if (CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(m_CharacterOverworld.m_CurrentDummy).m_AllowTakeDamage)
        {
            _dmg = 0;
        } // if (CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(m_CharacterOverworld.m_CurrentDummy).m_AllowTakeDamage)

        string healthChange = "-" + _dmg.ToString();
        m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(healthChange, string.Empty, HudTextManager.HudTextID.RegularDamage, _profID);

        // Damage equal to or greater than current health is lethal, e.g. 10 damage on 10 health.
        // The outcomes are checked in order: cheat death at 1 HP, sanctum revival, or real death.
        if (m_HealthCurrent - _dmg <= 0)
        {
            // Death is cheated when the dummy resists death or when automation forbids secondary
            // deaths.
            if (m_CharacterOverworld.m_CurrentDummy.IsResistDeath || CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(m_CharacterOverworld.m_CurrentDummy).m_AllowSecondaryDie)
            {
                // we cheated death
                SetSpecificHealthRPC(1);
                m_CharacterOverworld.m_CurrentDummy.m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged);
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_StillAlive"));

                if (m_CharacterOverworld.m_CurrentDummy.IsResistDeath)
                {
                    // A resist-death point is spent only when the resist effect saved the
                    // character, not when automation did.
                    m_CharacterOverworld.m_CurrentDummy.AddResistDeathPoints(-1);
                } // if (m_CharacterOverworld.m_CurrentDummy.IsResistDeath)
            } // if (m_CharacterOverworld.m_CurrentDummy.IsResistDeath || CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(m_CharacterOverworld.m_CurrentDummy).m_AllowSecondaryDie)
            else if (m_MySanctumID != FTK_sanctumStats.ID.None) // then a sanctum resurrection is applicable
            {
                DioramaSanctumRevive(CharacterEventListener.CombatAnimTrigger.DeathRevive);
                _respawningAtSanctum = true;
            } // else if (m_MySanctumID != FTK_sanctumStats.ID.None)
            else
            {
                m_CharacterOverworld.m_CurrentDummy.m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.DeathLight);
                m_CharacterOverworld.DieRPC();
                // Only the master client records the combat death.
                if (EncounterSessionMC.Instance.IsMasterClient)
                {
                    EncounterSessionMC.Instance.CombatPlayerDie(m_CharacterOverworld.m_FTKPlayerID, FTKPlayerID.Null);
                } // if (EncounterSessionMC.Instance.IsMasterClient)
            } // else
        } // if (m_HealthCurrent - _dmg <= 0)
        else
        {
            m_CharacterOverworld.m_CurrentDummy.m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged);
            SetSpecificHealthRPC(m_HealthCurrent - _dmg);
        } // else

        EncounterSession.Instance.AddCombatEventToActiveLogEntry(m_CharacterOverworld.m_CurrentDummy.GameLogID + " takes secondary damage (" + _dmg + ") new health is " + m_HealthCurrent);
        // True only when a sanctum revival happened on this call.
        return _respawningAtSanctum;
    }

    public void TakeSecondaryDamageNonCombat(int _dmg, SecondayDamageType _damageType, bool _showHudText = true)
    {
        // Runs the RPC on every client including this one, so each client applies the damage
        // itself.
        RPCAllSelf("TakeSecondaryDamageNonCombatRPC", _dmg, _damageType, _showHudText);
    }

    #region TakeSecondaryDamageNonCombat
    [PunRPC]
    public void TakeSecondaryDamageNonCombatRPC(int _dmg, SecondayDamageType _damageType, bool _showHudText)
    {
        // Whether the overworld camera is enabled decides if text and animations go to the
        // overworld avatar or the combat dummy. On lethal damage DieRPC runs whichever animation
        // is chosen.
        if (m_CharacterOverworld.m_WaitForRespawn)
        {
            return;
        } // if (m_CharacterOverworld.m_WaitForRespawn)

        if (_showHudText)
        {
            string hudTextChange = FTKHub.Localized<Google2u.TextMisc>("STR_HudHpLose");
            // The amount is negated for the template, so 5 damage is formatted as -5.
            hudTextChange = string.Format(hudTextChange, _dmg * -1);

            if (OverworldCamera.Instance.m_Camera.enabled)
            {
                m_CharacterOverworld.SpawnHudTextRPC(hudTextChange);
            } // if (OverworldCamera.Instance.m_Camera.enabled)
            else
            {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(hudTextChange, string.Empty, HudTextManager.HudTextID.RegularDamage, FTK_proficiencyTable.ID.None);
            } // else
        } // if (_showHudText)

        if (m_HealthCurrent - _dmg <= 0)
        {
            if (!OverworldCamera.Instance.m_Camera.enabled)
            {
                if (m_MySanctumID != FTK_sanctumStats.ID.None)
                {
                    m_CharacterOverworld.m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.DeathLight);
                } // if (m_MySanctumID != FTK_sanctumStats.ID.None)
                else
                {
                    if (_damageType == SecondayDamageType.Trap)
                    {
                        m_CharacterOverworld.m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.Death);
                    } // if (_damageType == SecondayDamageType.Trap)
                    else
                    {
                        m_CharacterOverworld.m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.DeathLight);
                    } // else
                } // else
            } // if (!OverworldCamera.Instance.m_Camera.enabled)

            m_CharacterOverworld.DieRPC();
        } // if (m_HealthCurrent - _dmg <= 0)
        else
        {
            SetSpecificHealthRPC(m_HealthCurrent - _dmg);

            CharacterEventListener.CombatAnimTrigger _triggerDmg = CharacterEventListener.CombatAnimTrigger.Damaged;
            if (_damageType == SecondayDamageType.Trap)
            {
                _triggerDmg = CharacterEventListener.CombatAnimTrigger.TrapHit;
            } // if (_damageType == SecondayDamageType.Trap)

            if (!OverworldCamera.Instance.m_Camera.enabled)
            {
                m_CharacterOverworld.m_CurrentDummy.PlayAnimRPC(_triggerDmg);
            } // if (!OverworldCamera.Instance.m_Camera.enabled)

            m_CharacterOverworld.SetOverworldAnimRPC("takeDamage");
        } // else
    }
    #endregion // TakeSecondaryDamageNonCombat

    /// <summary>
    /// A focus can only be spent once, so resetting the focus applies that to the actual FocusPoints
    /// t/f - Refund. Does the spentFocus(s) get returned or renewed.
    /// </summary>
    public void ResetSpentFocus(bool _refund = false)
    {
        // Under Darkness or Illuminated, spent focus stays as it is, even when a refund is
        // requested.
        if (m_CharacterOverworld.GetCombatDummy())
        {
            CharacterDummy _dummy = m_CharacterOverworld.GetCombatDummy();
            if (_dummy.Illuminated || _dummy.Darkness)
            {
                return;
            }
        } // if (m_CharacterOverworld.GetCombatDummy())

        // Without _refund nothing changes. With it, the spent amount goes back to m_FocusPoints
        // through UpdateFocusPoints, which clamps to MaxFocus and syncs.
        if (_refund)
        {
            int saveFocus = SpentFocus;
            SpentFocus = 0;
            UpdateFocusPoints(saveFocus);
        } // if (_refund)
    }

    public void UpdateFocusPoints(int _focus, bool _broadcast = true)
    {
        // Adds a signed delta and clamps to 0..MaxFocus, so a large positive amount simply fills
        // focus.
        m_FocusPoints = Mathf.Clamp(m_FocusPoints + _focus, 0, MaxFocus);

        StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_ATTR_FOCUS, m_FocusPoints);
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
        if (_broadcast)
        {
            // m_BaseMaxFocus and m_SpentFocus are synced with the points so remote clients compute
            // the same MaxFocus and the same spent amount.
            SyncMembers("m_FocusPoints", "m_BaseMaxFocus", "m_SpentFocus");
        }
    }

    public bool HasCurse(CurseType _type)
    {
        return (m_ActiveCurses.Contains(_type) || m_PermaCurses.Contains(_type));
    }

    #region SetNewCurse
    [PunRPC]
    public void SetNewCurseRPC(CurseType _type, bool _dummyHud)
    {
        // Runs on every client, and each checks immunity locally. A curse that is already active
        // is not added twice, but its text still shows and stats are refreshed.
        if (!HasImmunity(ProficiencyBase.Category.Curse))
        {
            if (!m_ActiveCurses.Contains(_type))
            {
                m_ActiveCurses.Add(_type);
                // Lethargic lowers Quickness, so the dummy is told its speed changed.
                if (_type == CurseType.Lethargic && m_IsInCombat && m_CharacterOverworld.m_CurrentDummy)
                {
                    m_CharacterOverworld.m_CurrentDummy.m_JustChangedSpeed = true;
                } // if (m_IsInCombat)
            } // if (!m_ActiveCurses.Contains(_type))

            // The localization key is built from the lowercased enum name, e.g. STR_feeble for
            // Feeble.
            string cursedStr = FTKHub.Localized<Google2u.TextMisc>("STR_" + _type.ToString().ToLower());
            if (_dummyHud)
            {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(cursedStr);
            } // if (_dummyHud)
            else
            {
                m_CharacterOverworld.SpawnHudTextRPC(cursedStr);
            } // else

            SetCursedStatus();
        } // if (!HasImmunity(ProficiencyBase.Category.Curse))
        else
        {
            if (_dummyHud)
            {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"));
            } // if (_dummyHud)
            else
            {
                m_CharacterOverworld.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"));
            } // else
        } // else
    }

    public void SetNewCurse(CurseType _type, bool _dummyHud = false, bool _broadcast = true)
    {
        // Sent to all clients including this one.
        RPCAllSelf("SetNewCurseRPC", _type, _dummyHud);
    }
    #endregion // SetNewCurse

    public void SetNewPermaCurse(CurseType _type, bool _dummyHud = false)
    {
        // Applied locally, then BroadcastAllCurses sends the complete lists so other clients
        // replace theirs.
        if (!m_PermaCurses.Contains(_type))
        {
            m_PermaCurses.Add(_type);
        } // if (!m_PermaCurses.Contains(_type))

        string cursedStr = FTKHub.Localized<Google2u.TextMisc>("STR_" + _type.ToString().ToLower());
        if (_dummyHud)
        {
            // The '#Forever# ' prefix is added to the curse name in the HUD text.
            m_CharacterOverworld.m_CurrentDummy.SpawnHudText("#Forever# " + cursedStr);
        } // if (_dummyHud)
        else
        {
            m_CharacterOverworld.SpawnHudText("#Forever# " + cursedStr, broadcast: false);
        } // else

        SetCursedStatus();
        BroadcastAllCurses();
    }

    private void SetCursedStatus()
    {
        // Re-tallies stats so the curse penalties take effect, then turns the curse effect on or
        // off on the overworld avatar and, if present, the combat dummy.
        UpdateAllCharacterStats(true);
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
        m_CharacterOverworld.m_OverworldDummyFX.SetFollowFx(ProficiencyBase.Category.Curse, ProficiencyBase.SubCategory.None, IsCursed);
        if (m_CharacterOverworld.m_CurrentDummy)
        {
            m_CharacterOverworld.m_CurrentDummy.m_DummyFX.SetFollowFx(ProficiencyBase.Category.Curse, ProficiencyBase.SubCategory.None, IsCursed);
        } // if (m_CharacterOverworld.m_CurrentDummy)
    }

    public void BroadcastAllCurses()
    {
        // Sends the whole curse state rather than a delta. Receivers overwrite both lists.
        RPCAllButSelf("BroadcastAllCursesRPC", FTKUtil.ListToArray<CurseType>(m_ActiveCurses), FTKUtil.ListToArray<CurseType>(m_PermaCurses));
    }

    [PunRPC]
    public void BroadcastAllCursesRPC(CurseType[] _activecurses, CurseType[] _permacurse)
    {
        // _wasSlowed ends true exactly when Lethargic's presence in the active list changes, in
        // either direction. Only then is the combat dummy flagged.
        bool _wasSlowed = false;

        #region Set Activity Status
        if (m_ActiveCurses.Contains(CurseType.Lethargic))
        {
            // Set when the incoming array still contains Lethargic, in which case the flag below
            // stays false.
            bool _lethargicWasRemoved = false;
            foreach (CurseType _type in _activecurses)
            {
                if (_type == CurseType.Lethargic)
                {
                    _lethargicWasRemoved = true;
                    break;
                } // if (_type == CurseType.Lethargic)
            } // foreach (CurseType _type in _activecurses)

            if (!_lethargicWasRemoved)
            {
                _wasSlowed = true;
            } // if (!_lethargicWasRemoved)
        } // if (m_ActiveCurses.Contains(CurseType.Lethargic))
        else
        {
            bool _becomeLethargic = false;
            foreach (CurseType _type in _activecurses)
            {
                if (_type == CurseType.Lethargic)
                {
                    _becomeLethargic = true;
                    break;
                } // if (_type == CurseType.Lethargic)
            } // foreach (CurseType _type in _activecurses)

            if (_becomeLethargic)
            {
                _wasSlowed = true;
            } // if (_becomeLethargic)
        } // else
        #endregion

        if (_wasSlowed && m_IsInCombat && m_CharacterOverworld.m_CurrentDummy)
        {
            m_CharacterOverworld.m_CurrentDummy.m_JustChangedSpeed = true;
        } // if (_wasSlowed && m_IsInCombat && m_CharacterOverworld.m_CurrentDummy)

        // The lists are replaced only after the comparison, since it needs the old active list.
        m_ActiveCurses = FTKUtil.ArrayToList<CurseType>(_activecurses);
        m_PermaCurses = FTKUtil.ArrayToList<CurseType>(_permacurse);

        SetCursedStatus();
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    public void RemoveAllActiveCurses(bool _broadcast)
    {
        // Clears only the clearable list. Permanent curses remain, so IsCursed may stay true.
        m_ActiveCurses.Clear();
        SetCursedStatus();

        if (_broadcast)
        {
            BroadcastAllCurses();
        }
    }

    public void SetNewAura(AuraType _type, int _rounds)
    {
        // Overwrites any existing count, so reapplying an aura resets its duration rather than
        // adding to it.
        m_ActiveAuras[_type] = _rounds;
    }

    public void RemoveAura(AuraType _type)
    {
        if (m_ActiveAuras.ContainsKey(_type))
        {
            m_ActiveAuras.Remove(_type);
        }
        else
        {
            Debug.Log("Aura not on " + m_CharacterName);
        }
    }

    private void DecrementAuraTime(AuraType _type)
    {
        // An aura with 1 round left is removed by the next decrement, and so is any count that
        // reaches 0 or below.
        if (m_ActiveAuras.ContainsKey(_type))
        {
            m_ActiveAuras[_type] -= 1;
            if (m_ActiveAuras[_type] <= 0)
            {
                RemoveAura(_type);
            }
        }
    }

    public void DecrementAllAuras()
    {
        // Iterates over a copy of the keys because DecrementAuraTime may remove entries while the
        // loop runs.
        foreach (AuraType _aura in new List<AuraType>(m_ActiveAuras.Keys))
        {
            DecrementAuraTime(_aura);
        }
    }

    #region global poison
    /// <summary>
    /// I have to provide _hud because this isn't known when this stat is polled in player endturnaction
    /// </summary>
    public void SetPoison(int _lvl, bool _broadcast = true, bool _hud = true)
    {
        // The delta is applied locally first, then sent to other clients. Each client then applies
        // immunity and the tier cap on its own.
        UpdatePoison(_lvl, _hud);

        if (_broadcast)
        {
            RPCAllButSelf("UpdatePoison", _lvl, _hud);
        } // if (_broadcast)
    }

    [PunRPC]
    public void UpdatePoison(int _poison, bool _hud)
    {
        /* problem 
         * Calling this hud stuff on every client
         - every client will see the dummy spawn nearest to them and or the character overworld
         - if client is closes to the player this will get a bit redundant / inefficient in regards to this person: flooding the hud
         - hud needs to be centered around the dummy that is passed through..
        */

        if (_poison > 0)
        {
            // A positive delta is blocked entirely by poison immunity and shows the immune text.
            // Cures of zero or below are not checked for immunity.
            if (HasImmunity(ProficiencyBase.Category.Poison))
            {
                m_CharacterOverworld.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"));
                return;
            }

            m_PoisonLvl += _poison;
            // Capped by the current progression tier. Example: with a cap of 3, level 2 plus 2
            // gives 3.
            m_PoisonLvl = Mathf.Clamp(m_PoisonLvl, 0, GameDefinition.Instance.GetGameStage().GetProgressionTierDB().m_PoisonLevelCap);
            m_CharacterOverworld.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_poison"));
        } // if (_poison > 0)
        else
        {
            // Cures floor at zero, so removing three levels from level 1 leaves 0.
            m_PoisonLvl = Mathf.Max(0, m_PoisonLvl + _poison);
        } // else

        // Stats are re-tallied because poison scales every skill except luck.
        UpdateAllCharacterStats(true);
        if (!m_CharacterOverworld.ShouldShrinkPlayer())
        {
            // not immunity because cure poison has true > false
            m_CharacterOverworld.m_OverworldDummyFX.SetFollowFx(ProficiencyBase.Category.Poison, ProficiencyBase.SubCategory.None, IsPoisoned);
        }

        // The dummy's poison effect and HUD text are handled whenever any current dummy exists,
        // not only in combat.
        if (m_CharacterOverworld.GetCurrentDummy())
        {
            m_CharacterOverworld.GetCurrentDummy().m_DummyFX.SetFollowFx(ProficiencyBase.Category.Poison, ProficiencyBase.SubCategory.None, IsPoisoned);

            // poison will always change speed of the player when it is applied, we have to notify that speed has changed immediately after applying poison
            // because speed is calculated every turn, but poison is only given at the end of round
            // if newer systems allow for secondary effects being applied at the end of a turn (or they should) then this wouldn't be required and would probably be a bug
            m_CharacterOverworld.GetCurrentDummy().m_JustChangedSpeed = true;

            if (_hud)
            {
                m_CharacterOverworld.GetCurrentDummy().SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_poison"));
            }
        } // if (m_CharacterOverworld.GetCurrentDummy())
        else
        {
            if (_hud)
            {
                m_CharacterOverworld.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_poison"));
            }
        } // else
    }
    #endregion

    public bool HasImmunity(ProficiencyBase.Category _type)
    {
        // In combat a Wet dummy loses every immunity, personal and party alike. Otherwise a
        // personal immunity or any party immunity from EncounterSession counts.
        if (m_IsInCombat && m_CharacterOverworld.GetCombatDummy().Wet)
        {
            return false;
        }

        return (m_ActiveImmunities.Contains(_type) || EncounterSession.Instance.HasPartyImmunity(_type));
    }

    public void SetNewImmunity(ProficiencyBase.Category _type)
    {
        // Lasts only until the next TallyCharacterMods, which clears the set.
        m_ActiveImmunities.Add(_type);
    }

    public HashSet<ProficiencyBase.Category> GetAllPartyImmunities()
    {
        // Returns the live set rather than a new one, so a caller that changes it changes this
        // character's state.
        return m_ActivePartyImmunities;
    }

    public bool HasPartyImmunity(ProficiencyBase.Category _type)
    {
        return m_ActivePartyImmunities.Contains(_type);
    }

    public void SetNewPartyImmunity(ProficiencyBase.Category _type)
    {
        if (!m_ActivePartyImmunities.Contains(_type))
        {
            m_ActivePartyImmunities.Add(_type);
        }
    }

    public List<ProficiencyBase.Category> GetAllActiveImmunities()
    {
        // Union of personal and session party immunities with duplicates removed. Unlike
        // HasImmunity, the Wet state is ignored.
        HashSet<ProficiencyBase.Category> _hashCol = new HashSet<ProficiencyBase.Category>();
        _hashCol.UnionWith(m_ActiveImmunities);
        _hashCol.UnionWith(EncounterSession.Instance.GetAllPartyImmunities());

        return _hashCol.ToList();
    }

    #region Xp and Level
    public void UpdateXP(int _xp, bool _add = true, bool _broadcastSpawnText = true)
    {
        // Zero is a no-op, with no text and no sync. When _add is false the amount is negated.
        if (_xp == 0)
        {
            return;
        }

        if (!_add)
        {
            _xp = _xp * -1;
        } // if (!_add)

        m_PlayerXP += _xp;
        // XP is capped one below the threshold at index m_MaxCharacterLevels. Example: if that
        // threshold is 1000, XP stops at 999.
        m_PlayerXP = Mathf.Clamp(m_PlayerXP, 0, GameFlow.Instance.m_LevelXpValues[GameFlow.Instance.m_MaxCharacterLevels] - 1);

        // Level changes are not made here. Update handles them on the next frame on every client
        // once this flag syncs.
        m_XPChanged = true;

        string hudText = string.Empty;

        if (_xp > 0)
        {
            hudText = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudXpGain"), _xp);
        } // if (_xp > 0)
        else if (_xp < 0)
        {
            // For a loss _xp is already negative, so the template receives e.g. -20.
            hudText = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudXpLose"), _xp);
        } // else if (_xp < 0)

        // Text goes over the overworld character when the overworld camera is on. Otherwise it
        // goes over the dummy, if the overlay camera is on and a dummy exists.
        if (OverworldCamera.Instance.m_Camera.enabled)
        {
            if (_broadcastSpawnText)
            {
                m_CharacterOverworld.SpawnHudText(hudText, broadcast: false);
            } // if (_broadcastSpawnText)
            else
            {
                m_CharacterOverworld.SpawnHudTextRPC(hudText);
            } // else
        } // if (OverworldCamera.Instance.m_Camera.enabled)
        else if (OverlayCamera.Instance.m_Camera.enabled && m_CharacterOverworld.m_CurrentDummy)
        {
            if (_broadcastSpawnText)
            {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudText(hudText);
            } // if (_broadcastSpawnText)
            else
            {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(hudText);
            } // else
        } // else if (OverlayCamera.Instance.m_Camera.enabled && m_CharacterOverworld.m_CurrentDummy)

        SyncMembers("m_PlayerXP", "m_XPChanged");
    }

    public void ResetXP()
    {
        // Sets XP to zero but leaves m_PlayerLevel alone, since Update only raises the level.
        m_PlayerXP = 0;

        m_XPChanged = true;

        SyncMembers("m_PlayerXP", "m_XPChanged");
    }

    /// <summary>
    /// This should be the only way to check if the player can level.
    /// </summary>
    public int GetXpTillNextPlayerLevel()
    {
        // The next threshold is indexed by the current level. Example: at level 1 with
        // m_LevelXpValues[1] = 200 and 150 XP, it returns 50. It returns 0 at max level.
        if (m_PlayerLevel < GameFlow.Instance.m_MaxCharacterLevels)
        {
            int _xpNeededForNextLevel = GameFlow.Instance.m_LevelXpValues[m_PlayerLevel] - m_PlayerXP;
            return _xpNeededForNextLevel;
        }

        return 0;
    }
   
    // xp and Level must be separate because levels are given only when above death... above death is offline+online
    void Update()
    {
        // Batches the party gold statistic to at most once per frame.
        if (m_GoldChanged)
        {
            m_GoldChanged = false;
            FTKHub.Instance.TallyPartyGoldStatistic();
        }

        if (m_XPChanged)
        {
            m_XPChanged = false;
            int _levelCoupler = 0;

            #region If player level is behind current xp, for LEVEL lag because updating soulxp can be delayed.
            // The level is the index of the first threshold greater than current XP. Example:
            // thresholds 100, 250, 450 with 260 XP give level 2. If XP reaches every threshold,
            // _levelCoupler stays 0 and no level-up happens.
            for (int i = 0; i < GameFlow.Instance.m_LevelXpValues.Length; i++)
            {
                if (m_PlayerXP < GameFlow.Instance.m_LevelXpValues[i])
                {
                    _levelCoupler = i;
                    break;
                } // if (m_PlayerXP < GameFlow.Instance.m_LevelXpValues[i])
            }
            #endregion // if player level is behind current xp
            
            // Levels only go up. Lower XP never lowers the level.
            if (m_PlayerLevel < _levelCoupler)
            {
                // LEVEL UP!!
                m_PlayerLevel = _levelCoupler;

                // Records the new level in the player statistics.
                StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_CHARACTER_LEVEL, m_PlayerLevel);

                // Armor, resist and evade are re-derived before the new health is computed.
                TallyCharacterDefense();
                m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();

                // The missing health is kept, scaled by a difficulty factor. Example: 20 missing,
                // factor 0.5, new max 60 gives 60 − 10 = 50. The first tally updates MaxHealth
                // without the HUD and the second shows the result.
                int _hpDifference = MaxHealth - m_HealthCurrent;
                TallyCharacterHealth(m_PlayerLevel, false, false);
                m_HealthCurrent = MaxHealth - FTKUtil.RoundToInt(_hpDifference * GameFlow.Instance.GameDifficulty.m_LevelUpHealthDifference);
                TallyCharacterHealth(m_PlayerLevel);

                AudioManager.Instance.AudioEvent("Play_gui_stinger_level_up");
                m_CharacterOverworld.m_OverworldDummyFX.LevelUpFxOn();

                string _hudText = FTKHub.Localized<Google2u.TextMisc>("STR_HudLevelUp");
                if (m_IsInCombat)
                {
                    m_CharacterOverworld.m_CurrentDummy.m_DummyFX.LevelUpFxOn();
                    m_CharacterOverworld.m_CurrentDummy.SpawnHudTextRPC(_hudText);
                } // if (m_IsInCombat)
                else
                {
                    m_CharacterOverworld.SpawnHudTextRPC(_hudText);
                } // else
                // Every client runs this block, so only the owner adds the focus, which
                // UpdateFocusPoints then syncs.
                if (IsOwner)
                {
                    UpdateFocusPoints(GameFlow.Instance.GameDifficulty.m_LevelUpFocusGain);
                }
            }

            // Only the owning client re-syncs the XP value.
            if (m_CharacterOverworld.m_PhotonView.isMine)
            {
                SyncMember("m_PlayerXP");
            } // if (m_CharacterOverworld.m_PhotonView.isMine)

            m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
        }
    }

    #endregion // Xp and Level

    #region Belt Items
    public float GetXpPercent()
    {
        // Progress within the current level band. Example: thresholds 100 and 250, level 1 with
        // 175 XP gives (175 − 100) / 150 = 0.5. At level 0 the band starts at 0.
        int _xpMin = 0;
        int _xpMax = 0;
        int _xpCurrent = 0;

        if (m_PlayerLevel > 0)
        {
            _xpMin = GameFlow.Instance.m_LevelXpValues[m_PlayerLevel - 1];
            _xpMax = GameFlow.Instance.m_LevelXpValues[m_PlayerLevel] - GameFlow.Instance.m_LevelXpValues[m_PlayerLevel - 1];
        }
        else
        {
            _xpMax = GameFlow.Instance.m_LevelXpValues[m_PlayerLevel];
        }

        _xpCurrent = m_PlayerXP - _xpMin;
        return (float)_xpCurrent / (float)_xpMax;
    }

    public List<FTK_itembase.ID> GetBeltItems()
    {
        // One entry per distinct usable belt-slot item ID, whatever its stack count. IDs missing
        // from the items table are skipped.
        List<FTK_itembase.ID> _beltables = new List<FTK_itembase.ID>();
        FTK_itemsDB _db = TableManager.Instance.Get<FTK_itemsDB>();

        foreach (FTK_itembase.ID _id in m_CharacterOverworld.m_PlayerInventory.m_ContainerBackpack.m_ItemCounts.Keys)
        {
            if (_db.IsContain(_id) && _db.GetEntry(_id)._useable && 
                (_db.GetEntry(_id).m_ObjectSlot == FTK_itembase.ObjectSlot.belt))
            {
                _beltables.Add(_id);
            }
        }

        return _beltables;
    }

    public FTK_itembase.ID GetRandomPackWeapon(bool _mustBeOneHanded = false)
    {
        List<FTK_itembase.ID> _weps = new List<FTK_itembase.ID>();

        // GetPackItems lists each copy, so weapons with larger stacks are proportionally more
        // likely to be picked. Returns None when there is no weapon.
        foreach (FTK_itembase.ID _id in GetPackItems(FTK_itembase.ObjectType.none, true))
        {
            if (FTK_weaponStats2DB.GetDB().IsContain(_id))
            {
                if (_mustBeOneHanded)
                {
                    if (FTK_weaponStats2DB.GetDB().GetEntry(_id).m_ObjectSlot == FTK_itembase.ObjectSlot.oneHand)
                    {
                        _weps.Add(_id);
                    } // if (FTK_weaponStats2DB.GetDB().GetEntry(_id).m_ObjectSlot == FTK_itembase.ObjectSlot.oneHand)
                } // if (_mustBeOneHanded)
                else
                {
                    _weps.Add(_id);
                } // else
            } // if (FTK_weaponStats2DB.GetDB().IsContain(_id))
        } // foreach (FTK_itembase.ID _id in GetPackItems(FTK_itembase.ObjectType.none, true))

        if (_weps.Count == 0)
        {
            return FTK_itembase.ID.None;
        } // if (_weps.Count == 0)

        return _weps[UnityEngine.Random.Range(0, _weps.Count)];
    }

    public List<FTK_itembase.ID> GetPackItems(FTK_itembase.ObjectType _filter, bool _noQuestItem)
    {
        // One entry per copy: a stack of three yields three entries. IDs missing from the items
        // table are looked up in the weapon table. Story items can be excluded, and a filter of
        // none accepts every type.
        List<FTK_itembase.ID> _itemIds = new List<FTK_itembase.ID>();
        Dictionary<FTK_itembase.ID, int> _itemDict = m_CharacterOverworld.m_PlayerInventory.Get(PlayerInventory.ContainerID.Backpack).m_CountDictionary;
        foreach (FTK_itembase.ID _id in _itemDict.Keys)
        {
            for (int i = 0, dictionaryCount = _itemDict[_id]; i < dictionaryCount; i++)
            {
                FTK_itembase _itembase = null;
                if (FTK_itemsDB.GetDB().IsContain(_id))
                {
                    _itembase = FTK_itemsDB.Get(_id);
                }
                else
                {
                    _itembase = FTK_weaponStats2DB.Get(_id);
                }
                if (_noQuestItem && _itembase.m_ObjectType == FTK_itembase.ObjectType.story)
                {
                    continue;
                }
                if (_filter != FTK_itembase.ObjectType.none && _itembase.m_ObjectType != _filter)
                {
                    continue;
                }

                _itemIds.Add(_id);
            }
        }

        return _itemIds;
    }

    public FTK_itembase.ID GetRandomBeltItem(FTKRandom _random = null)
    {
        // A new FTKRandom is created when none is passed. The pick is uniform over distinct belt
        // item IDs.
        if (_random == null)
        {
            _random = new FTKRandom();
        }

        List<FTK_itembase.ID> _beltItems = GetBeltItems();
        if (_beltItems.Count > 0)
        {
            return _beltItems[_random.Next(0, _beltItems.Count)];
        }

        return FTK_itembase.ID.None;
    }

    public void StealBeltItem(FTK_itembase.ID _beltItem, bool _broadcast)
    {
        // None does nothing. _broadcast chooses between RemoveItem and calling RemoveItemRPC
        // directly.
        if (_beltItem == FTK_itembase.ID.None)
        {
            return;
        }

        if (_broadcast)
        {
            m_CharacterOverworld.RemoveItem(PlayerInventory.ContainerID.Backpack, _beltItem);
        } // if (_broadcast)
        else
        {
            m_CharacterOverworld.RemoveItemRPC(PlayerInventory.ContainerID.Backpack, _beltItem);
        } // else
    }
    #endregion // beltItems

    #region Equipped Items
    public FTK_itembase.ID GetRandomEquippedItem(FTKRandom _random = null)
    {
        if (_random == null)
        {
            _random = new FTKRandom();
        }

        // Each occupied equipment slot is equally likely, whatever item it holds. One item is then
        // taken from the chosen slot.
        PlayerInventory.ContainerID[] _equippedContainers = new PlayerInventory.ContainerID[] { PlayerInventory.ContainerID.LeftHand, PlayerInventory.ContainerID.RightHand, PlayerInventory.ContainerID.Head, PlayerInventory.ContainerID.Body, PlayerInventory.ContainerID.Foot, PlayerInventory.ContainerID.Trinket, PlayerInventory.ContainerID.Neck };
        List<PlayerInventory.ContainerID> _nonEmptyEquipContainers = new List<PlayerInventory.ContainerID>();

        foreach (PlayerInventory.ContainerID _id in _equippedContainers)
        {
            if (!m_CharacterOverworld.m_PlayerInventory.Get(_id).IsEmpty())
            {
                _nonEmptyEquipContainers.Add(_id);
            }
        }

        if (_nonEmptyEquipContainers.Count == 0)
        {
            return FTK_itembase.ID.None;
        }

        int _randomIndex = _random.Next(0, _nonEmptyEquipContainers.Count);
        PlayerInventory.ContainerID _randomContainer = _nonEmptyEquipContainers[_randomIndex];
        ItemContainer _itemContainer = m_CharacterOverworld.m_PlayerInventory.Get(_randomContainer);
        FTK_itembase.ID _itemID = _itemContainer.GetOne();

        if (_itemID == FTK_itembase.ID.None)
        {
            Debug.LogError("StealRandomEquippedItem");
        }

        return _itemID;
    }

    public void StealEquippedItem(FTK_itembase.ID _equippedItem, bool _broadcast)
    {
        // Slots are checked in the fixed order below, and only the first slot holding the item is
        // emptied.
        PlayerInventory.ContainerID[] _equippedContainers = new PlayerInventory.ContainerID[] { PlayerInventory.ContainerID.LeftHand, PlayerInventory.ContainerID.RightHand, PlayerInventory.ContainerID.Head, PlayerInventory.ContainerID.Body, PlayerInventory.ContainerID.Foot, PlayerInventory.ContainerID.Trinket, PlayerInventory.ContainerID.Neck };
        foreach (PlayerInventory.ContainerID _id in _equippedContainers)
        {
            if (!m_CharacterOverworld.m_PlayerInventory.Get(_id).IsEmpty())
            {
                ItemContainer _itemContainer = m_CharacterOverworld.m_PlayerInventory.Get(_id);
                if (_itemContainer.GetOne() == _equippedItem)
                {
                    if (_broadcast)
                    {
                        m_CharacterOverworld.RemoveItem(_id, _equippedItem);
                    } // if(_broadcast)
                    else
                    {
                        m_CharacterOverworld.RemoveItemRPC(_id, _equippedItem);
                    } // else

                    break;
                } // if (_itemContainer.GetOne() == _equippedItem)
            } // if (!m_CharacterOverworld.m_PlayerInventory.Get(_id).IsEmpty())
        } // foreach (PlayerInventory.ContainerID _id in _equippedContainers)
    }
    #endregion // equippedItems

    #region Choices
    public List<MultiChoose> GetEquipWeaponCombatChoices()
    {
        // Duplicates are removed by ID and the list is shuffled, then entries are dropped from the
        // front until five remain. The result is at most five random distinct weapons.
        List<FTK_itembase.ID> _all = GetPackItems(FTK_itembase.ObjectType.weapon, true);
        HashSet<FTK_itembase.ID> _weaps = new HashSet<FTK_itembase.ID>(_all);

        List<MultiChoose> _fast = new List<MultiChoose>();
        foreach (FTK_itembase.ID _id in _weaps)
        {
            _fast.Add(new MultiChoose(ChooseType.EquipItemCombat, 1, _id));
        }

        FTKUtil.Shuffle(_fast);
        while (_fast.Count > 5)
        {
            _fast.RemoveAt(0);
        }

        return _fast;
    } // private List<MultiChoose> GetWeaponCombatChoices()

    public List<MultiChoose> GetAllBoatLaunchChoices()
    {
        // Quest items are allowed here. Only boat items become launch choices, capped at five
        // after shuffling.
        List<FTK_itembase.ID> _all = GetPackItems(FTK_itembase.ObjectType.tool, false);
        HashSet<FTK_itembase.ID> _tools = new HashSet<FTK_itembase.ID>(_all); // remove dupes

        List<MultiChoose> _boatLaunchChoices = new List<MultiChoose>();
        foreach (FTK_itembase.ID _tidx in _tools)
        {
            if (FTK_itembase.IsBoatItem(_tidx))
            {
                _boatLaunchChoices.Add(new MultiChoose(ChooseType.LaunchBoatItem, 1, _tidx));
            }
        }

        FTKUtil.Shuffle(_boatLaunchChoices);
        while (_boatLaunchChoices.Count > 5)
        {
            _boatLaunchChoices.RemoveAt(0);
        }

        return _boatLaunchChoices;
    } // private List<MultiChoose> GetAllBoatLaunchChoices()

    public FTK_itembase.ID GetRandomPackItem(FTKRandom _random, bool _noQuestItem)
    {
        // _random must not be null here, unlike the belt and equipment pickers. Items with larger
        // stacks are more likely to be picked.
        List<FTK_itembase.ID> _packItems = GetPackItems(FTK_itembase.ObjectType.none, _noQuestItem);
        if (_packItems.Count > 0)
        {
            return _packItems[_random.Next(0, _packItems.Count)];
        }

        return FTK_itembase.ID.None;
    }

    public void StealPackItem(FTK_itembase.ID _packItem, bool _broadcast = true)
    {
        if (_packItem == FTK_itembase.ID.None)
        {
            return;
        }

        if (_broadcast)
        {
            m_CharacterOverworld.RemoveItem(PlayerInventory.ContainerID.Backpack, _packItem);
        } // if (_broadcast)
        else
        {
            m_CharacterOverworld.RemoveItemRPC(PlayerInventory.ContainerID.Backpack, _packItem);
        } // else
    }
    #endregion // Choices
    #endregion // Items

    #region Gold
    public bool CanAfford(int _gold)
    {
        // Having exactly the amount counts as affordable.
        if (_gold <= m_Gold)
        {
            return true;
        }

        return false;
    }

    public void CapMaxGold(ref int _cap)
    {
        // Lowers the caller's amount to what this character holds, e.g. 50 requested with 30 gold
        // becomes 30.
        _cap = Mathf.Min(_cap, m_Gold);
    }

    #region ChangeGold
    public void ChangeGold(int _amount, bool _refreshMenus = false, bool _hud = true, bool _statTrack = false)
    {
        // Sent to all clients including this one, so every copy applies the same delta.
        RPCAllSelf("ChangeGoldRPC", _amount, _refreshMenus, _hud, _statTrack);
    }

    [PunRPC]
    public void ChangeGoldRPC(int _amount, bool _refreshMenus = false, bool _hud = true, bool _statTrack = false)
    {
        // Losses beyond current gold are absorbed: 30 gold minus 50 leaves 0.
        m_Gold = Mathf.Max(0, m_Gold + _amount);
        FTKGameStats.Inst.UpdateGold();
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();

        if (_refreshMenus)
        {
            if (uiLocationMenuDisplay.Instance.IsShowing())
            {
                uiLocationMenuDisplay.Instance.Refresh();
            } // if (uiLocationMenuDisplay.Instance.IsShowing())

            if (FTKUI.Instance.m_EncounterMenu.m_MenuOn)
            {
                // A revival menu refreshes with true, any other encounter panel with false.
                if (FTKUI.Instance.m_EncounterMenu.m_ActiveSubPanel is uiRevivalMenu)
                {
                    FTKUI.Instance.m_EncounterMenu.MenuRefresh(true);
                }
                else
                {
                    FTKUI.Instance.m_EncounterMenu.MenuRefresh(false);
                }
            } // if (FTKUI.Instance.m_EncounterMenu.m_MenuOn)
        } // if (_refreshMenus)

        if (_hud)
        {
            if (_amount != 0)
            {
                string hudText;
                if (_amount > 0)
                {
                    hudText = FTKHub.Localized<Google2u.TextMisc>("STR_HudGoldGain");
                } // if (_amount > 0)
                else
                {
                    hudText = FTKHub.Localized<Google2u.TextMisc>("STR_HudGoldSteal");
                } // else
                // For a negative amount the minus sign comes from the number itself in the steal
                // template.
                hudText = string.Format(hudText, _amount.ToString());

                string sfx = "Play_gui_ex_coin_pickup";
                if (m_CharacterOverworld.GetCurrentDummy())
                {
                    m_CharacterOverworld.GetCurrentDummy().SpawnHudTextRPC(hudText, sfx, HudTextManager.HudTextID.CombatCommentary);
                } // if (m_CharacterOverworld.GetCurrentDummy())
                else
                {
                    m_CharacterOverworld.SpawnHudTextRPC(hudText, sfx);
                } // else
            } // if (_amount != 0)
        } // if (_hud)

        if (_statTrack)
        {
            // The signed amount is added, so a tracked loss lowers the GoldCollected total.
            StatTrack(StatTrackType.GoldCollected, StatTrackRemember.Total, _amount);
        } // if (_statTrack)

        // Update picks this up to refresh the party gold statistic.
        m_GoldChanged = true;
    }
    #endregion // ChangeGold
    #endregion // Gold

    #region Pipe
    [PunRPC]
    public void SetNewPipe(FTK_pipe.ID _id)
    {
        m_Pipe = _id;
        // The full-pipe achievement is granted once no next pipe exists after the new one is set.
        if (FTK_pipeDB.GetDB().GetNextPipe(m_CharacterOverworld) == FTK_pipe.ID.None)
        {
            StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_FULL_PIPE, true);
        }
        FTK_itembase.ID _item = FTK_pipeDB.Get(m_Pipe).m_PipeItem;
        string hudText = "+" + FTKHub.Instance.GetItemDisplayName(_item);
        if (m_CharacterOverworld.GetCurrentDummy())
        {
            m_CharacterOverworld.GetCurrentDummy().SpawnHudTextRPC(hudText);
        } // if (m_CharacterOverworld.GetCurrentDummy())
        else
        {
            m_CharacterOverworld.SpawnHudTextRPC(hudText);
        } // else
    }

    public bool HasMaxPipe()
    {
        // Compares against pipe4 only.
        return (m_Pipe == FTK_pipe.ID.pipe4);
    }
    #endregion // Pipe

    #region actions
    // 1 if i am greater than input; -1 if i am smaller than input; 0 if equal
    public int ComparePlayerActionWith(int _pts)
    {
        // Returns 0 when equal, 1 when this character has more points, -1 otherwise.
        if (m_ActionPoints == _pts)
        {
            return 0;
        } // if (m_ActionPoints == _pts)
        else if (m_ActionPoints > _pts)
        {
            return 1;
        } // else if (m_ActionPoints > _pts)

        return -1;
    } // public int ComparePlayerActionWith(int _pts)

    public void ClampPlayerAction()
    {
        // Keeps action points within 0..100.
        m_ActionPoints = Mathf.Clamp(m_ActionPoints, 0, 100);
    } // public void ClampPlayerAction()

    /* all the player needs to do, is check to see if they are in combat or not, because they are already aware of the key
     * since the player is currently not able to be interacted with in combat (isResurrection) */
    private void RespawnTownOption()
    {
        // Opens the town-respawn menu. Confirming it continues the current sub-FSM with
        // respawnYes.
        Fsm _currentSubFSM = FTKUtil.GetCurrentSubFSM(m_CharacterOverworld.m_TurnEngage);
        FTKUI.Instance.m_ChooseRewardMenu.InitializeTownRespawn(m_CharacterOverworld, new ContinueFSM(_currentSubFSM, "respawnYes"));
    }

    public void CheckStartTurnAction(ContinueFSM _cfsm)
    {
        // Sends endTurnNoDisplay when the party is dead or a waiting character cannot respawn in
        // town, and respawnOption with a prompt for other waiting characters. Otherwise it sends
        // endTurn when HUD work exists, or Continue.
        if (FTKHub.Instance.IsPartyDead())
        {
            _cfsm.Continue("endTurnNoDisplay");
            return;
        }

        FTKUI.Instance.EnableEndTurnButton(false, m_CharacterOverworld);

        // if hud stuff needs to happen, don't let the fsm know, to skip to endTurn.  
        // otherwise if there are only upkeep things to take care of, then let the fsm know.
        bool _hudText = false;

        // Aura rounds tick at each turn start once the party-dead check has passed.
        DecrementAllAuras();
        // While the disciple haunt is active, the character's current hex is revealed again.
        if (HauntManager.IsDiscipleActive(false))
        {
            // update any hexes..
            GameLogic.Instance.RevealHexLand(m_CharacterOverworld.m_HexLand, 0);
        }

        if (m_CharacterOverworld.m_WaitForRespawn)
        {
            _hudText = true;

            // now scavenge for loot on respn
            m_RoundsAbandoned++;
            // The chance grows by m_BaseScavengeChance for each abandoned round. Example: 0.1
            // gives a 30% chance on the third round.
            bool _scavengeSuccess = false;

            float _chance = GameFlow.Instance.GameDifficulty.m_BaseScavengeChance * m_RoundsAbandoned;
            if (UnityEngine.Random.value < _chance)
            {
                string _scavengeText = string.Empty;
                // Scavengers take gold first, then a belt item, then any non-quest pack item,
                // taking from only one source per success.
                if (m_Gold > 0)
                {
                    _scavengeSuccess = true;

                    int _gold = GameDefinition.Instance.GetGameStage().GetGoldReward(GameStage.GenericRewardTier.Mid, FTK_progressionTier.ID.None);
                    // The amount is capped at current gold and negated so ChangeGold removes it.
                    CapMaxGold(ref _gold);
                    _gold = _gold * -1;
                    _scavengeText = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudGoldSteal"), _gold);
                    ChangeGold(_gold, false, false);
                } // if (m_Gold > 0)
                else if (GetBeltItems().Count > 0)
                {
                    _scavengeSuccess = true;

                    FTK_itembase.ID _scavengedItem = GetRandomBeltItem();
                    if (_scavengedItem != FTK_itembase.ID.None)
                    {
                        _scavengeText = "-" + FTKHub.Instance.GetItemDisplayName(_scavengedItem);
                        StealBeltItem(_scavengedItem, true);
                    }
                } // else if (GetBeltItems().Count > 0)
                else if (GetPackItems(FTK_itembase.ObjectType.none, true).Count > 0)
                {
                    _scavengeSuccess = true;
                    FTK_itembase.ID _scavengedItem = GetRandomPackItem(new FTKRandom(), true);
                    if (_scavengedItem != FTK_itembase.ID.None)
                    {
                        _scavengeText = "-" + FTKHub.Instance.GetItemDisplayName(_scavengedItem);
                        StealPackItem(_scavengedItem, true);
                    }
                } // if (GetPackItems().Count > 0)

                if (_scavengeSuccess)
                {
                    m_CharacterOverworld.SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_HudScavenged") + "\n" + _scavengeText, broadcast: false);
                } // if (_scavengeSuccess)
            } // if (UnityEngine.Random.value < _chance)

            // Permadeath or being in a dungeon rules out the town-respawn choice.
            if (GameFlow.Instance.IsPermaDeath || m_CharacterOverworld.IsInDungeon())
            {
                _cfsm.Continue("endTurnNoDisplay");
            } // if (GameFlow.Instance.IsPermaDeath || m_CharacterOverworld.IsInDungeon())
            else
            {
                m_CharacterOverworld.SetCameraTarget(true);
                // The FSM moves to respawnOption while the choice waits. Yes opens the town menu
                // and no continues with respawnNo.
                _cfsm.Continue("respawnOption");
                ContinueFSM _yes = new ContinueFSM(new System.Action(RespawnTownOption));
                ContinueFSM _no = new ContinueFSM(_cfsm, "respawnNo");

                string _messageStr = FTKHub.Localized<Google2u.TextMisc>("STR_RespawnInTown");
                string _nameStr = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, m_CharacterName);
                string _xpPenaltyStr = m_CharacterOverworld.GetTownRespawnXpPenalty().ToString();

                _messageStr = string.Format(_messageStr, _nameStr, _xpPenaltyStr);

                FTKUI.Instance.m_GlobalMessage.InitializeChoiceMessage(_messageStr, _yes, _no, 0.5f);
            } // else

            // Returning here skips the inn and haunt checks for a waiting character.
            return;
        } // if (m_CharacterOverworld.m_WaitForRespawn)

        if ( m_InnQue > 0)
        {
            _hudText = true;
        }

        // if all things have been checked and nothing requires showing the hud, then just go through with endTurn animation
        if (!m_CharacterOverworld.IsInDungeon() && !_hudText && HauntManager.IsOldOneActive(true))
        {
            // Outside dungeons, with no other HUD work, the old-one haunt adds a skip-turn entry,
            // which the next check then treats as HUD work.
            m_CharacterOverworld.AddSkipTurnsSync(FTK_enemyCombatDB.GetDB().GetEntry(FTK_enemyCombat.ID.scourgeE).GetEnemyDisplay());
        } // if (HauntManager.IsOldOneActive(true))

        if (!m_CharacterOverworld.IsInDungeon() && m_CharacterOverworld.m_SkipTurnHistory.Count > 0)
        {
            _hudText = true;
        } // if (m_CharacterOverworld.m_SkipTurnHistory.Count > 0)

        if (_hudText)
        {
            _cfsm.Continue("endTurn");
        } // if (_hudText)
        else
        {
            _cfsm.Continue("Continue");
        } // else
    } // public void StartTurnAction()

    public void DisablePlayerUiElements()
    {
        // Runs on every client, hiding the action label and the end-turn button and refreshing the
        // portraits.
        RPCAllSelf("DisablePlayerUiElementsRPC", null);
    }

    [PunRPC]
    public void DisablePlayerUiElementsRPC()
    {
        uiActionPointLabel.Instance.Hide();
        if ((m_CharacterOverworld.m_HexLand.m_POI) && (m_CharacterOverworld.m_HexLand.m_PortraitHolder) && (m_CharacterOverworld.m_HexLand.m_PortraitHolder))
        {
            m_CharacterOverworld.m_HexLand.m_PortraitHolder.UpdateDisplay();
        }
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud(); // container
        FTKUI.Instance.EnableEndTurnButton(false, m_CharacterOverworld);
    }

    public void SetIsMyTurn(bool _value)
    {
        m_IsMyTurn = _value;
    } // public void SetIsMyTurn(bool _value)

    public void CheckEndTurnAction(ContinueFSM _cfsm)
    {
        // The dungeon queue is reset at the start of each end turn.
        m_DungeonCowAbility = new List<CharacterOverworld>();

        if (m_CharacterOverworld.IsInDungeon())
        {
            MiniHexDungeon _dungeon = (MiniHexDungeon)m_CharacterOverworld.GetPOI();
            // In a dungeon, each living player inside runs its own end-turn action on its owner,
            // one after another. Outside a dungeon the local coroutine runs instead.
            m_DungeonCowAbility = _dungeon.GetAlivePlayersInside();

            NextDungeonCowAction();
        } // if (m_CharacterOverworld.IsInDungeon())
        else
        {
            StartCoroutine(EndTurnActionSequence(_cfsm));
        } // else
    }

    private void NextDungeonCowAction()
    {
        // Each remote action's continuation calls this method again until the queue is empty, then
        // actionComplete goes to the turn FSM. m_SkipCheckEndTurnAction cuts the chain short and
        // is cleared once used.
        if (m_DungeonCowAbility.Count == 0 || m_SkipCheckEndTurnAction)
        {
            if (m_SkipCheckEndTurnAction)
            {
                m_SkipCheckEndTurnAction = false;
            }

            ContinueFSM _actioncomplete = new ContinueFSM(m_CharacterOverworld.m_TurnEngage.Fsm,"actionComplete");
            _actioncomplete.Continue();
        } // if (m_DungeonCowAbility.Count == 0 || m_SkipCheckEndTurnAction)
        else
        {
            CharacterOverworld _cow = m_DungeonCowAbility[0];
            m_DungeonCowAbility.RemoveAt(0);

            ContinueFSM _cfsm = new ContinueFSM(NextDungeonCowAction);
            _cow.RPCOwner("DoRemoteEndTurnAction", _cfsm);
        } // else
    }

    public IEnumerator EndTurnActionSequence(ContinueFSM _cfsm)
    {
        #region Find New Stuff
        // Runs in order: abilities, ghost decay, focus refund, collecting health changes, applying
        // their sum, waiting for a death animation, then inn and poison countdowns, then
        // continuing the FSM.
        bool _success = false;
        float wait = 0f;

        // The wait is overwritten rather than summed. FindTreasure is checked last, so its 1.5 s
        // stands whenever it fires.
        if (!m_CharacterOverworld.m_WaitForRespawn)
        {
            if (CharacterAbility.FindHerb(m_CharacterOverworld))
            {
                _success = true;
                wait = 0.75f;
            } // if (m_CharacterOverworld.FindHerb())

            if (CharacterAbility.Entertain(m_CharacterOverworld))
            {
                _success = true;
                wait = 0.75f;
            } // if(m_CharacterOverworld.Entertain())

            if (CharacterAbility.Refocus(m_CharacterOverworld))
            {
                _success = true;
                wait = 0.75f;
            } // if (CharacterAbility.Refocus(m_CharacterOverworld))

            if (CharacterAbility.Inspire(m_CharacterOverworld))
            {
                _success = true;
                wait = 0.75f;
            } // if (CharacterAbility.Inspire(m_CharacterOverworld))

            if (CharacterAbility.FindTreasure(m_CharacterOverworld))
            {
                _success = true;
                wait = 1.5f;
            } // if(m_CharacterOverworld.FindTreasure())
        }

        if (_success && m_CharacterOverworld.IsInDungeon())
        {
            // Dungeon results get an extra 0.4 s.
            wait += 0.4f;
        } // if (_success && m_CharacterOverworld.IsInDungeon())

        yield return new WaitForSeconds(wait);
        #endregion // Find New Stuff

        #region Ghost
        if (IsGhost)
        {
            // Ghost status wears off by one point per end turn.
            UpdateGhostPoints(-1);
        } // if (IsGhost)
        #endregion

        ResetSpentFocus(true);

        bool _skipHealthSteps = false;
        Dictionary<string, int> endTurnHealthChange = new Dictionary<string, int>();

        // Health steps are skipped for characters at zero health or waiting to respawn.
        if (m_HealthCurrent <= 0)
        {
            _skipHealthSteps = true;
        }
        if (!_skipHealthSteps)
        {
            ResetSpentFocus(true);
            if (m_CharacterOverworld.m_WaitForRespawn)
            {
                _skipHealthSteps = true;
            } // if (m_CharacterOverworld.m_WaitForRespawn)
        }

        if (!_skipHealthSteps)
        {
            #region Regeneration
            // Regeneration from modifiers, plus one HP per remaining action point on difficulties
            // that enable it.
            int _totalGain = 0;
            _totalGain += m_ModHealthRegen;
            if (GameFlow.Instance.GameDifficulty.m_EndTurnHealthGain)
            {
                _totalGain += m_ActionPoints;
            }

            // inn healing
            if (m_InnQue > 0)
            {
                // Inn rounds add inn healing and a difficulty-set amount of focus.
                _totalGain += m_CharacterOverworld.GetInnHealAmount();
                int _focus = GameFlow.Instance.GameDifficulty.m_InnFocusGain;
                UpdateFocusPoints(_focus);
            }

            string healthEndTurn = FTKUI.GetCharacterEndTurnHealthModDisplay(string.Empty, _totalGain, Color.white);
            // Entries are keyed by their display text and carry a signed health change.
            endTurnHealthChange.Add(healthEndTurn, _totalGain);
            #endregion

            #region Poison
            // Poison
            if (m_PoisonLvl > 0)
            {
                // Poison time still advances at an inn, but inn rounds deal no poison damage.
                m_PoisonTimeCounter++;
                if (m_InnQue == 0)
                {
                    // Damage scales with poison level. Example: 2 per level at level 3 gives −6.
                    int _poison = -(GameLogic.Instance.m_PoisonDmgPerLvl * m_PoisonLvl);
                    string poisonEndTurn = FTKUI.GetCharacterEndTurnHealthModDisplay(FTKHub.Localized<Google2u.TextMisc>("STR_poison"), _poison, VisualParams.Instance.m_ColorTints.m_PoisonColor);
                    endTurnHealthChange.Add(poisonEndTurn, _poison);
                } // if (m_InnQue == 0)
            } // if (m_PoisonLvl > 0)
            else
            {
                m_PoisonTimeCounter = 0;
            } // else
            #endregion

            #region Chaos
            // Full chaos drains health outside dungeons and inns.
            if (GameFlow.Instance.FullChaos && !m_CharacterOverworld.IsInDungeon() && m_InnQue == 0)
            {
                int _chaos = -GameDefinition.Instance.GetGameStage().GetHealthAmount(GameStage.GenericRewardTier.VeryLow, FTK_progressionTier.ID.None);
                string healthChaos = FTKUI.GetCharacterEndTurnHealthModDisplay(FTKHub.Localized<Google2u.TextMisc>("STR_chaos"), _chaos, VisualParams.Instance.m_ColorTints.m_ChaosColor);
                endTurnHealthChange.Add(healthChaos, _chaos);
            }
            #endregion

            #region Enviro Health
            EnviroHealthProperties _enviroHealth = GameDefinition.Instance.GetEnviroHealth(m_CharacterOverworld.m_HexLand.GetRealm());
            // Environment damage depends on the realm and is skipped at inns, in dungeons, safe
            // camps and towns.
            if (m_InnQue == 0 && !m_CharacterOverworld.IsInDungeon() && _enviroHealth.m_EnviroType != WeatherManager.EnviroDamageType.None)
            {
                HexLand _currentHex = m_CharacterOverworld.m_HexLand;
                bool _ignore = false;
                if (m_CharacterOverworld.IsInSafeCamp() || m_CharacterOverworld.IsInTown() || m_CharacterOverworld.IsInDungeon())
                {
                    _ignore = true;
                } // if (m_CharacterOverworld.IsInSafeCamp() || m_CharacterOverworld.IsInTown() || m_CharacterOverworld.IsInDungeon())

                if (!_ignore)
                {
                    string frostCookie = FTKUI.GetCharacterEndTurnHealthModDisplay(_enviroHealth.GetDisplay(), _enviroHealth.m_EndTurnHealthMod, _enviroHealth.GetDisplayColor());
                    endTurnHealthChange.Add(frostCookie, _enviroHealth.m_EndTurnHealthMod);

                    FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.FrostMechanic, false);
                }
            }
            #endregion
        }

        // Action points are reset only for living characters.
        if (m_HealthCurrent > 0)
        {
            m_CharacterOverworld.ResetPlayerAction();
        }

        int healthChangeSum = 0;
        // Zero entries are skipped. The rest are shown and summed, so a single net change is
        // applied. Example: regen +3 and poison −6 gives −3.
        foreach (KeyValuePair<string, int> _effect in endTurnHealthChange)
        {
            if (_effect.Value == 0)
            {
                continue;
            }
            healthChangeSum += _effect.Value;
            if (m_CharacterOverworld.IsInDungeon())
            {
                m_CharacterOverworld.m_CurrentDummy.SpawnHudText(_effect.Key);
            }
            else
            {
                m_CharacterOverworld.SpawnHudText(_effect.Key, broadcast: false);
            }
        } // foreach (KeyValuePair<string, int> _effect in endTurnHealthChange)

        // if there was any health changes, wait for the text to spawn and apply health change, wait for change to register
        if (healthChangeSum != 0)
        {
            yield return new WaitForSeconds(0.5f);
            // Net damage goes through TakeSecondaryDamageNonCombat so that a lethal total triggers
            // death on all clients.
            if (healthChangeSum > 0)
            {
                GainSpecificHealth(healthChangeSum, false);
            }
            else
            {
                TakeSecondaryDamageNonCombat(-healthChangeSum, SecondayDamageType.Default, false);
            }
            yield return new WaitForSeconds(0.25f);
        }

        // resurrection, sanctum has priority beacuse the player will already be waiting
        #region Determine Resurrection
        if (m_CharacterOverworld.m_WaitForRespawn)
        {
            // For a waiting character, waits until its death animation is far enough along before
            // moving on.
            bool _inOverworld = OverworldCamera.Instance.m_Camera.enabled;
            Animator _anim = null;
            string _deathState = null;

            if (_inOverworld)
            {
                _anim = m_CharacterOverworld.m_Avatar.m_Animator;
                _deathState = "Death";
            } // if (_inOverworld)
            else
            {
                _anim = m_CharacterOverworld.m_CurrentDummy.m_EventListener.m_Animator;
                if (m_MySanctumID != FTK_sanctumStats.ID.None)
                {
                    _deathState = "DEATHLIGHT";
                } // if (m_MySanctumID != FTK_sanctumStats.ID.None)
                else
                {
                    _deathState = "DEATH";
                } // else
            } // else

            if (_anim.isActiveAndEnabled)
            {
                // The combat DEATH state is not waited for. The overworld Death and combat
                // DEATHLIGHT states are waited on until 80% played.
                if (_inOverworld || _deathState != "DEATH" )
                {
                    AnimatorStateInfo _animInfo = _anim.GetCurrentAnimatorStateInfo(0);
                    // Yields every frame until the animator enters the death state.
                    while (!_animInfo.IsName(_deathState))
                    {
                        yield return null;
                        _animInfo = _anim.GetCurrentAnimatorStateInfo(0);
                    }

                    bool _waited = false;
                    while (_animInfo.normalizedTime < 0.8f)
                    {
                        _waited = true;
                        yield return null;
                        _animInfo = _anim.GetCurrentAnimatorStateInfo(0);
                    }

                    // The death tutorials appear only in the overworld and only if the coroutine
                    // actually had to wait.
                    if (_inOverworld)
                    {
                        if (_waited)
                        {
                            if (FTKHub.Instance.IsPartyDead())
                            {
                                FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.PartyDeath);
                            } // if(FTKHub.Instance.IsPartyDead())
                            else
                            {
                                FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Death);
                            } // else(FTKHub.Instance.IsPartyDead())
                        } // if (_waited)
                    } // if (_inOverworld)
                } // if (_inOverworld || _deathState != "DEATH" )
            } // if (_anim.isActiveAndEnabled)
        } // if (m_CharacterOverworld.m_WaitForRespawn)
        #endregion // Determine Resurrection

        if (m_InnQue > 0)
        {
            // The inn countdown drops only after healing has been applied.
            m_InnQue--;
        }

        // Poison drops one level on all clients every PoisonTimeRounds poisoned end turns.
        // Example: level 2 lasts six such turns.
        if (m_PoisonLvl > 0 && m_PoisonTimeCounter >= PoisonTimeRounds)
        {
            RPCAllSelf("UpdatePoison", -1, false);
            m_PoisonTimeCounter = 0;
        }

        // Continues the FSM that was passed in once all steps are done.
        _cfsm.Continue();
    } // public IEnumerator EndTurnActionSequence()

    public void CheckEndTurnResurrection()
    {
        if (m_CharacterOverworld.m_WaitForRespawn)
        {
            // Without a sanctum, the FSM is told resurrection is complete right away. With one,
            // RespawnRPC runs on all clients and completion is signalled once every client
            // continues.
            if (m_MySanctumID == FTK_sanctumStats.ID.None)
            {
                m_CharacterOverworld.m_TurnEngage.SendEvent("resurrectionComplete");
            } // if (m_MySanctumID == FTK_sanctumStats.ID.None)
            else
            {
                HexLand _lastHex = m_CharacterOverworld.m_HexLand;
                // Avoids respawning on an enemy hex. It tries the current hex, then the previous
                // one, then the first land hex within range 5 of the previous that has no POI or a
                // non-enemy POI. If none is found, the previous hex is used.
                if (_lastHex.GetPOI() && _lastHex.GetPOI() is MiniHexEnemy)
                {
                    _lastHex = m_CharacterOverworld.m_LastHexLand;
                    if (_lastHex.GetPOI() && _lastHex.GetPOI() is MiniHexEnemy)
                    {
                        List<HexLand> _neighbors = new List<HexLand>();
                        _lastHex.GetRange(5, HexLand.SelectType.Land, _neighbors);
                        foreach (HexLand _neighbor in _neighbors)
                        {
                            if (_neighbor.GetPOI())
                            {
                                if (!(_neighbor.GetPOI() is MiniHexEnemy))
                                {
                                    _lastHex = _neighbor;
                                    break;
                                }
                            }
                            else
                            {
                                _lastHex = _neighbor;
                                break;
                            }
                        }
                    }
                }

                ContinueFSM _cfsm = new ContinueFSM(new System.Action(CheckEndTurnResurrectionComplete), ContinueFSM.WaitClients.All);
                m_CharacterOverworld.RPCAllSelf("RespawnRPC", _lastHex.GetHexLandID(), CharacterOverworld.ResurrectionType.Sanctum, _cfsm);
            } // else
        } // if (m_CharacterOverworld.m_WaitForRespawn)
        else
        {
            CheckEndTurnResurrectionComplete();
        } // else
    }

    private void CheckEndTurnResurrectionComplete()
    {
        m_CharacterOverworld.m_TurnEngage.SendEvent("resurrectionComplete");
    }
    #endregion // actions

    #region skill tests

    public void UpdateGhostPoints(int _points)
    {
        // Applied only on the owner, floored at zero, then synced.
        if (m_CharacterOverworld.m_PhotonView.isMine)
        {
            m_GhostPoints += _points;
            m_GhostPoints = Mathf.Max(0, m_GhostPoints);

            SyncMember("m_GhostPoints");

            m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
        }
    } // public void UpdateGhostPoints(int _points)

    public float CalculateFullSkillChance(FTK_weaponStats2.SkillType _skill, int _slots, float _slotModify)
    {
        // The chance that all slots succeed. The per-slot value, focus bonus included, is raised
        // to the number of slots focus does not cover. Example: skill 0.7, 3 slots, 1 focus gives
        // 0.8² = 0.64. When focus equals the slot count, the chance is 1.
        float _calculatedTestSkill = Mathf.Pow(GetSkillValue(_skill, true, _slotModify), _slots - SpentFocus);
        // Rounded to two decimals and kept within 0..1.
        _calculatedTestSkill = Mathf.Round(_calculatedTestSkill * 100.0f) / 100.0f;
        _calculatedTestSkill = Mathf.Clamp(_calculatedTestSkill, 0f, 1f);
        return _calculatedTestSkill;
    }

    public float GetRawSkillValue(FTK_weaponStats2.SkillType _skill)
    {
        // Returns the unclamped sum without poison or curses. Any other skill type returns 0.
        switch (_skill)
        {
            case FTK_weaponStats2.SkillType.awareness:
                return RawAwareness;
            case FTK_weaponStats2.SkillType.quickness:
                return RawQuickness;
            case FTK_weaponStats2.SkillType.talent:
                return RawTalent;
            case FTK_weaponStats2.SkillType.fortitude:
                return RawFortitude;
            case FTK_weaponStats2.SkillType.toughness:
                return RawToughness;
            case FTK_weaponStats2.SkillType.vitality:
                return RawVitality;
            case FTK_weaponStats2.SkillType.luck:
                return RawLuck;
        }

        return 0;
    }

    public bool IsRawSkillMaxed(FTK_weaponStats2.SkillType _skill)
    {
        // A cursed or poisoned skill still counts as maxed if its raw sum reaches the cap.
        float _raw = GetRawSkillValue(_skill);
        return _raw >= GameFlow.Instance.m_MaxCharacterStat;
    }

    public float GetSkillValue(FTK_weaponStats2.SkillType _skill, bool _focusMod, float _modified = 0f)
    {
        // The focus bonus halves with each spent point: 0.1, 0.05, 0.025, so three points add
        // 0.175. _modified is added on top.
        float _grandTotal = 0f;
        if (_focusMod)
        {
            for (int i = 0; i < SpentFocus; i++)
            {
                float _eval = Mathf.Pow(0.5f, i);
                float _val = 0.1f; // 10%
                if (_eval > 0f)
                {
                    _val *= _eval;
                } // if (_eval > 0f)

                _grandTotal += _val;
            } // for(int i = 0; i < SpentFocus; i++)
        } // if (_focusMod)

        _grandTotal += _modified;

        float _total = 0;
        switch (_skill)
        {
            case FTK_weaponStats2.SkillType.awareness:
                _total = Awareness;
                break;

            case FTK_weaponStats2.SkillType.quickness:
                _total = Quickness;
                break;

            case FTK_weaponStats2.SkillType.talent:
                _total = Talent;
                break;

            case FTK_weaponStats2.SkillType.fortitude:
                _total = Fortitude;
                break;

            case FTK_weaponStats2.SkillType.toughness:
                _total = Toughness;
                break;

            case FTK_weaponStats2.SkillType.vitality:
                _total = Vitality;
                break;

            case FTK_weaponStats2.SkillType.luck:
                _total = Luck;
                break;
        } // switch (_skill)

        // The upper bound here is 1.0 rather than m_MaxCharacterStat because the value is used as
        // a probability. The result is rounded to two decimals.
        double _returnVal = Mathf.Clamp(_total + _grandTotal, GameFlow.Instance.m_MinCharacterStat, 1.0f);
        return (float)System.Math.Round(_returnVal, 2);
    }

    /// <summary>
    /// Display text and tint for one skill in the UI.
    /// </summary>
    public struct SkillDisplay
    {
        public string m_Value;
        public Color m_Color;
    }

    public SkillDisplay GetSkillDisplay(FTK_weaponStats2.SkillType _skill)
    {
        SkillDisplay _sd = new SkillDisplay();
        // The text is the formatted skill without focus, multiplied by 100.
        _sd.m_Value = (GetSkillValue(_skill, false) * 100f).ToString();
        _sd.m_Color = Color.white;
        _sd.m_Color.a = 255f;

        int _direction = 0;
        // Red for a negative modifier-plus-augment total, the skill's curse, or poison (luck
        // excepted). Green for a positive total. The red checks take priority.
        switch (_skill)
        {
            case FTK_weaponStats2.SkillType.awareness:
                if (m_ModAwareness + m_AugmentedAwareness < 0f || HasCurse(CurseType.Blind) || m_PoisonLvl > 0)
                    _direction = -1;
                else if (m_ModAwareness + m_AugmentedAwareness > 0f)
                    _direction = 1;
                break;

            case FTK_weaponStats2.SkillType.quickness:
                if (m_ModQuickness + m_AugmentedQuickness < 0f || HasCurse(CurseType.Lethargic) || m_PoisonLvl > 0)
                    _direction = -1;
                else if (m_ModQuickness + m_AugmentedQuickness > 0f)
                    _direction = 1;
                break;

            case FTK_weaponStats2.SkillType.talent:
                if (m_ModTalent + m_AugmentedTalent < 0f || HasCurse(CurseType.Clumsy) || m_PoisonLvl > 0)
                    _direction = -1;
                else if (m_ModTalent + m_AugmentedTalent > 0f)
                    _direction = 1;
                break;

            case FTK_weaponStats2.SkillType.fortitude:
                if (m_ModFortitude + m_AugmentedFortitude < 0f || HasCurse(CurseType.Foolish) || m_PoisonLvl > 0)
                    _direction = -1;
                else if (m_ModFortitude + m_AugmentedFortitude > 0f)
                    _direction = 1;
                break;

            case FTK_weaponStats2.SkillType.toughness:
                if (m_ModToughness + m_AugmentedToughness < 0f || HasCurse(CurseType.Feeble) || m_PoisonLvl > 0)
                    _direction = -1;
                else if (m_ModToughness + m_AugmentedToughness > 0f)
                    _direction = 1;
                break;

            case FTK_weaponStats2.SkillType.vitality:
                if (m_ModVitality + m_AugmentedVitality < 0f || HasCurse(CurseType.Unwell) || m_PoisonLvl > 0)
                    _direction = -1;
                else if (m_ModVitality + m_AugmentedVitality > 0f)
                    _direction = 1;
                break;

            case FTK_weaponStats2.SkillType.luck:
                if (m_ModLuck + m_AugmentedLuck < 0f || HasCurse(CurseType.Unlucky))
                    _direction = -1;
                else if (m_ModLuck + m_AugmentedLuck > 0f)
                    _direction = 1;
                break;
        } // switch (_skill)

        // A positive total on a skill whose raw value is already at the cap is shown in gold.
        if (_direction > 0 && IsRawSkillMaxed(_skill))
        {
            _direction = 2;
        } // if (_direction > 0)

        if (_direction == -1)
        {
            _sd.m_Color = VisualParams.Instance.m_ColorTints.m_BadStatColor;
        } // if (_direction == -1)
        else if (_direction == 1)
        {
            _sd.m_Color = VisualParams.Instance.m_ColorTints.m_GoodStatColor;
        } // else if (_direction == 1)
        else if (_direction == 2)
        {
            _sd.m_Color = VisualParams.Instance.m_ColorTints.m_Gold;
        } // else if (_direction == 1)

        return _sd;
    }
    #endregion // skill tests
    
    #region generic tests
    public bool TestSkillValue(float _skill)
    {
        // Succeeds when the random value does not exceed _skill, so the chance is about _skill.
        if (UnityEngine.Random.value > _skill)
        {
            return false;
        }

        return true;
    }
    #endregion // generic tests

    #region auto choose targets
    public bool HaveEncounterInitiative(string _enemyType)
    {
        // Full chaos and the kraken head always deny initiative.
        if (GameFlow.Instance.FullChaos)
        {
            return false;
        }

		if(_enemyType == FTK_enemyCombat.ID.krakenHead.ToString())
		{
			return false;
		}

        // The base chance is Awareness minus the enemy's awareness modifier, clamped to 0..1.
        // Example: 0.7 against 0.2 gives 0.5.
        float _weight = Mathf.Clamp01(Awareness - FTK_enemyCombatDB.GetDB().GetEntryByStringID(_enemyType).m_AwarenessMod);

        // Ghosts and ambush-immune characters always get initiative, whatever the roll.
        if (UnityEngine.Random.value < _weight || IsGhost || m_ImmuneAmbush)
        {
            return true;
        }

        // A counter-attack skill gets a second roll against plain Awareness, and plays its ability
        // event on success.
        if (m_CharacterSkills.m_CounterAttack && UnityEngine.Random.value < Awareness)
        {
            m_CharacterOverworld.PlayCharacterAbilityEvent(FTKHub.Localized<Google2u.TextMisc>("STR_HudCounterAttack"), "Play_exp_abi_counter_attack");
            return true;
        }

        return false;
    } // public bool HaveEncounterInitiative(string _enemyType)
    #endregion // auto choose targets

    public override void OnSyncMember()
    {
        // Refreshes the HUD whenever a synced member arrives.
        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    public void StatTrack(StatTrackType _t, StatTrackRemember _r, int _value)
    {
        // The entry is created at 0 on first use, so Highest records a value only once it exceeds
        // 0.
        if (!m_StatTrack.ContainsKey(_t))
        {
            m_StatTrack.Add(_t, 0);
        } // if (!m_StatTrack.ContainsKey(_t))

        if (_r == StatTrackRemember.Highest)
        {
            if (_value > m_StatTrack[_t])
            {
                m_StatTrack[_t] = _value;
            } // if (_value > m_StatTrack[_t])
        } // if (_r == StatTrackRemember.Highest)
        else if (_r == StatTrackRemember.Total)
        {
            m_StatTrack[_t] += _value;
        } // else if (_r == StatTrackRemember.Total)
    } // public void StatTrack(StatTrackType _t, StatTrackRemember _r, int _value)

    #region CharacterStats statics
    // this is for when all stats are known
    public static CurseType GetRandomCurseEncounterSession()
    {
        // Draws from the encounter's random generator, while GetRandomCurse uses Unity's. Both
        // ranges exclude None and COUNT.
        return (CurseType)EncounterSession.Instance.m_Random.Next(1, (int)CurseType.COUNT);
    } // public static int GetRandomCurseEncounterSession()

    public static CurseType GetRandomCurse()
    {
        return (CurseType)UnityEngine.Random.Range(1, (int)CurseType.COUNT);
    } // public static int GetRandomCurse()

    public CurseType GetWorstCurse()
    {
        // Looks through public members carrying CurseHelper and returns the curse tied to the
        // highest current skill value, so the curse strikes the strongest stat. Ties keep the
        // first member found. If every value is 0 or less, it returns None.
        float _worst = 0;
        CurseType _returnCurse = CurseType.None;
        MemberInfo[] _infos = this.GetType().GetMembers();
        foreach (MemberInfo _mInfo in _infos)
        {
            CurseHelper _ch = (CurseHelper)Attribute.GetCustomAttribute(_mInfo, typeof(CurseHelper));
            if (_ch != null)
            {
                // The cast relies on CurseHelper sitting only on float properties.
                PropertyInfo _info = (PropertyInfo)_mInfo;
                float _value = (float)_info.GetValue(this, null);

                if (_value > _worst)
                {
                    _worst = _value;
                    _returnCurse = _ch.m_Curse;
                } // if(_value > _worst)
            } // if (_ch != null)
        } // foreach (MemberInfo _mInfo in _infos)

        return _returnCurse;
    } // public static CurseType GetWorstCurseEncounterSession()

    /// <summary>
    /// member info, isHighest
    /// </summary>
    public object[] GetMemberTendency(EnemyTendency _tendency)
    {
        // Returns {MemberInfo, highest flag} for the first public member whose TendencyHelper
        // matches, or null. GetMembers returns public members only, so the attributes count only
        // on public fields and properties.
        MemberInfo[] _myInfo = this.GetType().GetMembers();
        foreach (MemberInfo _mInfo in _myInfo)
        {
            TendencyHelper[] _th = (TendencyHelper[])Attribute.GetCustomAttributes(_mInfo, typeof(TendencyHelper));
            foreach (TendencyHelper _helper in _th)
            {
                if (_helper.m_Tendency == _tendency)
                {
                    return new object[] { _mInfo, _helper.m_Highest };
                }
            } // foreach (TendencyHelper _helper in _th)
        } // foreach (MemberInfo _mInfo in _myInfo)

        return null;
    } // public MemberInfo GetMemberTendency(EnemyTendency _tendency)

    public void CompareMemberValue(EnemyTendency _tendency, List<CharacterOverworld> _possibleTargets, ref float _lastValue)
    {
        // Called once per candidate with a shared list and running value. The first candidate, or
        // one that ties, is added; a strictly better one replaces the list. Example: health 30,
        // 20, 20 under AttackLeastHealth leaves the two at 20.
        object[] _information = GetMemberTendency(_tendency);
        if (_information != null)
        {
            MemberInfo _mInfo = (MemberInfo)_information[0];
            bool _isHighest = (bool)_information[1];
            object _memberValue = null;

            if (_mInfo.MemberType == MemberTypes.Field)
            {
                FieldInfo _info = (FieldInfo)_mInfo;
                _memberValue = _info.GetValue(this);
            } // if (_mInfo.MemberType == MemberTypes.Field)
            else if (_mInfo.MemberType == MemberTypes.Property)
            {
                PropertyInfo _info = (PropertyInfo)_mInfo;
                _memberValue = _info.GetValue(this, null);
            } // if (_mInfo.MemberType == MemberTypes.Property)

            if (_memberValue != null)
            {
                float _value = 0f;
                // int and float values are compared as floats.
                if (_memberValue.GetType() == typeof(float))
                {
                    _value = (float)_memberValue;
                } // if (_memberValue.GetType() == typeof(float))
                else if (_memberValue.GetType() == typeof(int))
                {
                    _value = (int)_memberValue;
                } // else if (_memberValue.GetType() == typeof(float))
                else
                {
                    Debug.Log("Bad Request");
                }

                if (_possibleTargets.Count == 0 || _value == _lastValue)
                {
                    _possibleTargets.Add(m_CharacterOverworld);
                    _lastValue = _value;
                } // if (_possibleTargets.Count == 0 || _value == _lastValue)
                else if (_isHighest && _value > _lastValue || !_isHighest && _value < _lastValue)
                {
                    _lastValue = _value;
                    _possibleTargets.Clear();
                    _possibleTargets.Add(m_CharacterOverworld);
                } // else if (_isHighest && _value > _lastValue || !_isHighest && _value < _lastValue)
            } // if (_memberValue != null)
            else
            {
                Debug.Log("Could not get value");
            } // else
        } // if (_information != null)
    } // public CharacterOverworld FindEnemyTarget(EnemyTendency _tendency, List<CharacterOverworld> _possibleTargets)
    #endregion // static

    public string GetXpDisplayString()
    {
        string _returnString = string.Empty;

        // Below max level, shows current XP over the next threshold. At max level, the threshold
        // is shown over itself.
        if (m_CharacterOverworld.m_CharacterStats.m_PlayerLevel < GameFlow.Instance.m_MaxCharacterLevels)
        {
            _returnString = m_CharacterOverworld.m_CharacterStats.m_PlayerXP.ToString() + " / " + GameFlow.Instance.m_LevelXpValues[m_CharacterOverworld.m_CharacterStats.m_PlayerLevel];
        } // if (m_CharacterOverworld.m_CharacterStats.m_PlayerLevel < GameFlow.Instance.m_MaxCharacterLevels)
        else
        {
            _returnString = GameFlow.Instance.m_LevelXpValues[m_CharacterOverworld.m_CharacterStats.m_PlayerLevel] + " / " + GameFlow.Instance.m_LevelXpValues[m_CharacterOverworld.m_CharacterStats.m_PlayerLevel];
        } // else

        return _returnString;
    }

    public string GetHealthDisplayString()
    {
        return m_HealthCurrent + " / " + MaxHealth;
    }

    public string GetFocusDisplayString()
    {
        return m_FocusPoints + " / " + MaxFocus;
    }

    public FTK_characterModifier.CharacterSkills GetEquippedSkills()
    {
        // Collects skills from modifiers only, without the class's own skills that
        // TallyCharacterMods starts from.
        FTK_characterModifier.CharacterSkills _equipped = new FTK_characterModifier.CharacterSkills();

        foreach (FTK_characterModifier.ID _mod in m_CharacterMods)
        {
            FTK_characterModifier _entry = FTK_characterModifierDB.Get(_mod);
            _equipped.AddSkills(_entry.m_CharacterSkills);
        }

        return _equipped;
    }
}
