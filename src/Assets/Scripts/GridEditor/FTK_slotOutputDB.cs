/*
 * Defines slot outputs, the rows behind slot-based skill tests. Each row holds slot counts, the
 * tested skill, legend and callback settings, and a list of outcome meanings paired by index with
 * integer values. FTK_slotOutputDB stores the rows under the long ID enum, with the same
 * case-insensitive name parsing and TableManager-backed getters as the other GridEditor tables.
 * Its VerifyDB override checks every row's meanings and values against each meaning's
 * m_RequiresNonZeroValue flag. It logs each mismatch and reports whether all rows passed.
 */
using UnityEngine;
using System;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_slotOutput  : GEDataBase
	{
		//*******************************************************************/
		 public enum ID
		{
	     /// <summary>
	     /// None is -1, so sneak is 0. Members are numbered by position, so inserting one renumbers
	     /// every member after it.
	     /// </summary>
	     None = -1,
	   	sneak,
		trapProceed,
		trapDisarm,
		doorBash,
		cultDeviceA,
		cultDeviceB,
		ambush,
		wishingWell,
		fortuneTeller,
		loreToughnessChallenge1,
		loreToughnessChallenge2,
		loreToughnessChallenge3,
		loreTalentChallenge1,
		loreTalentChallenge2,
		loreTalentChallenge3,
		loreFortitudeChallenge1,
		loreFortitudeChallenge2,
		loreFortitudeChallenge3,
		enchanter,
		cave,
		ruins,
		cliff,
		stones,
		cards,
		buriedArtifact,
		deepPool,
		quicksand,
		mudpit,
		cyclone,
		carnival1,
		carnival2,
		carnival3,
		herbField,
		drinkingGame,
		pickpocket,
		kingsMazeSignPost,
		DungeonHealingFountain,
		skilledSneak,
		skilledAmbush,
		campSneak,
		fallingTree,
		whirlPool,
		DungeonGenerator,
		skilledDisarm,
		skilledDoorBash,
		skilledProceed,
		fishingSpot,
		primordialOak,
		healer,
		vexorStatue,
		enchanterGold,
		enchanterFocus,
		enchanterItem,
		gamblingDen,
		trapProceed2,
		trapDisarm2,
		eerieMist,
		abandonedVillage,
		friendlyCamper,
		embedBlade,
		campAmbush,
		skilledCampAmbush,
		gasTrapCurseProceed,
		gasTrapCurseDisarm,
		skilledGasTrapCurseProceed,
		skilledGasTrapCurseDisarm,
		carnival4,
		rocNest,
		bloodRitual,
		targetPractice,
		twistedArcher,
		guardedTreasure,
		hiddenItem,
		oldRunestone,
		chaosRift,
		helpingHand,
		carnival5,
		magicTrapProceed,
		magicTrapDisarm,
		skilledMagicTrapProceed,
		skilledMagicTrapDisarm,
		magicDoorBash,
		skilledMagicDoorBash,
		stoneDoorBash,
		skilledStoneDoorBash,
		skilledMetalDoorBash,
		metalDoorBash,
		lavaTrapProceed,
		lavaTrapDisarm,
		skilledLavaTrapProceed,
		skilledLavaTrapDisarm,
		axePoisonTrapDisarm,
		axePoisonTrapProceed,
		skilledAxePoisonTrapProceed,
		skilledAxePoisonTrapDisarm,
		cave02,
		fortuneTeller02,
		cliff02,
		deeppool02,
		herbField02,
		stones02,
		cards02,
		quietGlade,
		trickyTerrain,
		arenaRuins,
		tallGrass,
		mushrooms,
		boggedDown,
		hexedLand,
		lostKnowledge,
		buriedTreasure,
		rogueWave,
		strongWind,
		hotspring,
		poisonIvy,
		sandstorm,
		leeches,
		roadItem,
		roadsideGrave,
		cloverPatch,
		spoiledFood,
		rainbow,
		carnival6,
		carnival7,
		hollowLog,
		iceberg,
		chasm,
		thinIce,
		coldWeather,
		deepSnow,
		shelter,
		winterBerries,
		southernWind,
		avalanche,
		iceIdol,
		wreckedShip,
		fairyFountain,
		snowTrapDisarm,
		snowTrapProceed,
		skilledSnowTrapProceed,
		skilledSnowTrapDisarm,
		iceTrapDisarm,
		iceTrapProceed,
		skilledIceTrapProceed,
		skilledIceTrapDisarm,
		dungeonShortcut,
		frozenFountain,
		dungeonCatRescue,
		dungeonMonkRescue,
		axeIceTrapProceed,
		axeIceTrapDisarm,
		skilledAxeIceTrapDisarm,
		skilledAxeIceTrapProceed,
		poisonBarrelTrapProceed,
		poisonBarrelTrapDisarm,
		acidTrapDisarm,
		acidTrapProceed,
		skillAcidTrapProceed,
		skillAcidTrapDisarm,
		magnetTrapDisarm,
		magnetTrapProceed,
		skilledMagnetTrapDisarm,
		skilledMagnetTrapProceed,
		roughSea,
		ghostShip,
		heavyFog,
		wreckage,
		reef,
		bottle,
		dolphins,
		floatingChest,
		fisher,
		overboard,
		shark,
		pearlDiving,
		strongCurrent,
		distressShip,
		seaLantern,
		buoy,
		mermaids,
		}
	

		public enum SlotCategory
		{
			General,
			Enemy,
			Carnival,
			Dungeon
		}
		//*******************************************************************/
		 // construction
		 public FTK_slotOutput()
		 {
   
		 }

		 //   not a fan of this
		 public static ID GetEnum(string _id)
		 {
		 	try
		 	{
		 		return (ID)Enum.Parse(typeof(ID), _id, true);
		 	}
		 	catch (ArgumentException)
		 	{
		 		Debug.LogWarning(_id + "- not found in FTK_slotOutput");
		 		return ID.None;
		 	}
   
		 }	
		 
		 
		[PropertyPage("Legend")]
		public bool m_ShowUnknown;

		[PropertyPage("Legend")]
		public string m_AttemptTitleOverride;

		[PropertyPage("Legend")]
		public string m_LegendTitle;

		[PropertyPage("Legend")]
		public uiSlotLegend.LegendTarget m_LegendTarget;

		[EnumFilter]
		public SlotCategory m_Category;

		[PropertyPage("CallBacks")]
		public string m_PostSlotCallBack = "GeneralSkillTestCallBack";
		
		public bool m_CanFocus;

		public int m_SlotAmount;
		public int m_SlotRequired;
		public FTK_weaponStats2.SkillType m_TestSkill;
		public bool m_RandomSkill;
		public GameStage.GenericRewardTier m_SuccessXP;

		/// <summary>
		/// The meaning at index i is paired with m_Values[i], and VerifyDB checks that pairing.
		/// </summary>
		public FTK_slotOutputMeaning.ID[] m_OutputMeanings;
		public int[] m_Values;

		[PropertyPage("CallBacks")]
		public FTK_chooseReward.ID m_Choose = FTK_chooseReward.ID.None;
	}


	public class FTK_slotOutputDB : GEDataArray<FTK_slotOutput>
	{

		public FTK_slotOutputDB()
		{

		}
		public override int GetIntFromID(string _id)
		{
			try
			{
				// Unknown names map to -1 silently here, while FTK_slotOutput.GetEnum also logs a
				// warning.
				return (int)Enum.Parse(typeof(FTK_slotOutput.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return (int)FTK_slotOutput.ID.None;
			}
			
		}
		public bool IsContain(FTK_slotOutput.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public  FTK_slotOutput GetEntry(FTK_slotOutput.ID _enumID)
		{
			try
			{
				// If the base lookup throws ArgumentException, the caller gets null after a
				// warning.
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_slotOutputDB");
				return null;
			}
		}

		//
		// static helper methods 
		// 
		
		public static FTK_slotOutput Get(FTK_slotOutput.ID _id)
		{
			return TableManager.Instance.Get<FTK_slotOutputDB>().GetEntry(_id);
		}
		
		public static FTK_slotOutput Get(string _s)
		{
			// Through GetEnum, a misspelled name logs a warning and then looks up ID.None.
			return TableManager.Instance.Get<FTK_slotOutputDB>().GetEntry(FTK_slotOutput.GetEnum(_s));
		}
		
		
		public static FTK_slotOutputDB GetDB()
		{
			return TableManager.Instance.Get<FTK_slotOutputDB>();
		}

		public override bool VerifyDB()
		{
			// Verification keeps going after a problem instead of stopping, so one pass logs every
			// mismatch in the table.
			bool allGood = true;
			TableManager tableManager = TableManager.Instance;
			

			foreach(FTK_slotOutput slotMeanings in m_Array)
			{
				
				// The loop walks the meanings, not the values, so values past the end of
				// m_OutputMeanings are never checked.
				for(int i = 0; i < slotMeanings.m_OutputMeanings.Length; i++)
					
				{
					// Example: take meanings [A, B] where only A requires a non-zero value. With
					// values [5], A passes with 5, and B has no value but needs none, so the row
					// passes. With values [0, 3], both A and B fail.
					FTK_slotOutputMeaning meaning = FTK_slotOutputMeaningDB.Get (slotMeanings.m_OutputMeanings[i]);

					// A meaning that has a paired value must match its flag exactly: non-zero if
					// required, zero otherwise.
					if(i < slotMeanings.m_Values.Length)
					{
						if(meaning.m_RequiresNonZeroValue)
						{
							//if its non zero there is no issue
							if(slotMeanings.m_Values[i] == 0)
							{
								Debug.Log(slotMeanings.m_ID + ", " + slotMeanings.m_OutputMeanings[i] + " has zero value");
								allGood = false;
							}
						}
						else{
							// if its not supposed to be non zero it should be zero
							if(slotMeanings.m_Values[i] != 0)
							{
								Debug.Log(slotMeanings.m_ID + ", " + slotMeanings.m_OutputMeanings[i] + " does not have zero value");
								allGood = false;
							}
						}
					}
					else{
						// something has a requirement for a value that doesnt exeits
						if(meaning.m_RequiresNonZeroValue)
						{
							Debug.Log(slotMeanings.m_ID + ", " + slotMeanings.m_OutputMeanings[i] + " does not have a value");
							allGood = false;
						}
					}
				}

			}
			// True only when no row logged a problem.
			return allGood;
		}
	}
}
