/*
 * Defines the per-realm settings record and the table of realms. Each FTK_realm carries
 * map-generation, encounter, weather and audio settings for one realm, plus the list of realms it
 * is part of. GetAssociatedRealms combines the realm's own ID with that list. FTK_realmDB provides
 * name-to-int conversion and enum or string lookups through the shared TableManager instance.
 */
using FullInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
    [Serializable]
    public class FTK_realm : GEDataBase
    {
        /// <summary>
        /// IDs run from 0 to 18 with None at -1. GetIntFromID yields -1 for names that do not
        /// parse, so a bad name and None share one key.
        /// </summary>
        public enum ID : int
        {
            None = -1,
            GoldenPlains = 0,
            GuardianForest = 1,
            ParchedWaste = 2,
            DropstoneBadlands = 3,
            PoisonBog = 4,
            BurningForest = 5,
            JungleFalls = 6,
            WaterRealm = 7,
            Arctic = 8,
            FrostbitePeak = 9,
            Tundra = 10,
            Ocean = 11,
            Harazuel = 12,
            FrozenSea = 13,
            OceanArctic = 14,
            VolcanicIsles = 15,
            ForestIsles = 16,
            SeaKing = 17,
            MidnightWoods = 18,
        }

        public enum GroundMaterial
        {
            Dirt,
            Grass,
            Stone,
            Swamp,
            Snow,
            Wood,
        }

        [PropertyPage("Misc")]
        public string m_DioramaCode;

        public bool m_CanBeStartRealm = true;
        public int m_BaseSlots = 2;
        public int m_TerrainSlots = 3;
        public bool m_DontUseAsRandom;
        public int m_CombatRadius = 2;
        public int m_FindRadius = 1;
        public int m_PoiClearRadius = 3;
        public float m_EncounterChance = 0.18f;
        /// <summary>
        /// With the defaults, m_EnemyWeight 0.72, m_DeadAdventurerWeight 0.08 and
        /// m_MiniEncounterWeight 0.2 add up to 1.0.
        /// </summary>
        public float m_EnemyWeight = 0.72f;
        public float m_DeadAdventurerWeight = 0.08f;
        public float m_MiniEncounterWeight = 0.2f;
        public float m_GenericEnemyMultiplier = 1f;
        public float m_WaterEncounterChance;
        public WeatherManager.RainType m_RainType = WeatherManager.RainType.Normal;
        [PropertyPage("MiniEncounters")]
        public float m_ChanceOfWeatherEncounter = 0.75f;
        public WeatherManager.StormType m_StormType;
        [PropertyPage("MiniEncounters")]
        public FTK_miniEncounter.ID[] m_RainEncounters;
        [PropertyPage("MapGen")]
        public bool m_HasPorts;
        [PropertyPage("MapGen")]
        public bool m_IsWater;
        [PropertyPage("MapGen")]
        public bool m_IsOcean;
        [PropertyPage("MapGen")]
        public bool m_Allocated = true;
        [PropertyPage("MapGen")]
        public bool m_SpreadOutEnemies = true;
        [PropertyPage("MapGen")]
        public HexInfo[] m_TownHexes;
        [PropertyPage("MapGen")]
        public HexInfo[] m_LandHexes;
        [PropertyPage("MapGen")]
        public GameObject[] m_WaterHexesGO;
        [PropertyPage("Other")]
        public FTK_itembase.ID[] m_TownStapleItems;
        [PropertyPage("Other")]
        public FTK_realm.ID[] m_PartOf;
        [PropertyPage("Other")]
        public string m_MusicEvent;
        [PropertyPage("Other")]
        public string m_ExploreSound;
        public GroundMaterial m_GroundMaterial;
        public GroundMaterial m_CombatGroundMaterial;

        public static ID GetEnum(string _id)
        {
            try
            {
                return (ID)System.Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_realm");
                return ID.None;
            }
        }

        /// <summary>
        /// Builds a new list on each call, with the realm's own ID first and then m_PartOf in
        /// order. For example, a realm with m_ID "Tundra" and m_PartOf {Arctic} gives [Tundra,
        /// Arctic]. Duplicates are kept, and if m_ID does not parse the first element is None after
        /// a logged warning.
        /// </summary>
        public List<ID> GetAssociatedRealms()
        {
            List<ID> out_list = new List<ID>();
            out_list.Add(GetEnum(m_ID));
            out_list.AddRange(FTKUtil.ArrayToList(m_PartOf));
            return out_list;
        }
    }

    public class FTK_realmDB : GEDataArray<FTK_realm>
    {
        /// <summary>
        /// Case-insensitive parse that returns -1 without logging when the name is unknown.
        /// </summary>
        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_realm.ID), _id, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        public bool IsContain(FTK_realm.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

        /// <summary>
        /// Returns null, with a warning, when the inherited lookup raises ArgumentException.
        /// </summary>
        public FTK_realm GetEntry(FTK_realm.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_realmDB");
                return null;
            }
        }

        public static FTK_realm Get(FTK_realm.ID _id)
        {
            return TableManager.Instance.Get<FTK_realmDB>().GetEntry(_id);
        }

        /// <summary>
        /// An unknown name goes through GetEnum, so it is logged there and then looked up as None.
        /// </summary>
        public static FTK_realm Get(string _s)
        {
            return TableManager.Instance.Get<FTK_realmDB>().GetEntry(FTK_realm.GetEnum(_s));
        }

        public static FTK_realmDB GetDB()
        {
            return TableManager.Instance.Get<FTK_realmDB>();
        }

        [InspectorButton]
        public void CopyFields()
        {
        }
    }
}
