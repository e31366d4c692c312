/*
 * Defines special quest templates, hand-built rows that each describe one quest by its type, tier,
 * destination distance scale and reward. Generate fills a caller-supplied Quest by handing it to
 * the QuestGenerator routine for the template's type. Only if that routine marks the quest as
 * generated properly does Generate copy the reward onto it, build its description and register it
 * with GameLogic. FTK_questTemplateSpecialDB stores the rows under the ID enum, with the same name
 * parsing and TableManager-backed getters as the other GridEditor tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_questTemplateSpecial  : GEDataBase
	{
		//*******************************************************************/
		 public enum ID
		{
	     /// <summary>
	     /// Members are numbered by position, not by the tier in their names. Inserting or
	     /// reordering members therefore changes the int that Generate stores in m_QuestTemplateID.
	     /// </summary>
	     None = -1,
	   	tier1D1,
		tier1D2,
		tier2D1,
	  	tier2V2,                     
		tier4B1,
        tier4B2,
		tier3F1,
		tier2F1,
		tier5F4,
		tier4F5,
		tier1D3,
		tier1D4,
		tier1D5,
		tier1B1,
		tier1B2,
		tier1B3,
		tier2B1,
		tier1B4,
		tier2B2,
		tier1B5,
		tier2D2,
		tier3F2,
		reduceChaos1,
		reduceChaos2,
		reduceChaos3,
		lifeQuest1,
		tier5V1,
		tier2B3,
		reduceChaos4,
		reduceChaos5,
		reduceChaos6,
		tier1F1,
		tier2F3,
		tier3F4,
		lifeQuest2,
		lifeQuest3,
		lifeQuest4,
		lifeQuest5,
		lifeQuest6,
		tier6F1,
		tier6B1,
		tier3B1,
		tier3B2
		}
		//*******************************************************************/
		// construction
		public FTK_questTemplateSpecial()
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
				Debug.LogWarning(_id + "- not found in FTK_questTemplateSpecial");
				return ID.None;
			}

		}

		[EnumFilter]
		[PropertyPage("*")]
		public Quest.Type m_Type;



		[PropertyPage("*")]
		public FTK_progressionTier.ID m_Tier;
		[PropertyPage("*")]
		public int m_DestDistScale;
		[PropertyPage("*")]
		public bool m_Ignore;
		
		public bool m_IsDestWater;
		
		[PropertyPage("*")]
		public bool	m_StapleQuest;

		[EnumFilter]
		[PropertyPage("*")]
		public Quest.Reward m_RewardType;

		/// <summary>
		/// Pool for Item rewards. Generate picks one entry at random, so the pool must not be empty
		/// when m_RewardType is Item.
		/// </summary>
		[EnumFilterIf("m_RewardType", "Item")]
		public FTK_itembase.ID[] m_RewardItems;
	
		/// <summary>
		/// Copied unchanged onto the quest for Gold, XP, Life and Chaos rewards.
		/// </summary>
		[EnumFilterIf("m_RewardType", "Gold")]
		[EnumFilterIf("m_RewardType", "XP")]
		[EnumFilterIf("m_RewardType", "Life")]
		[EnumFilterIf("m_RewardType", "Chaos")]
		public int m_RewardAmount;


		[LocalizationTable(typeof(Google2u.TextQuest))]
		public string m_QuestOneLineID;

		/// <summary>
		/// Passed to both the delivery and the fetch generators.
		/// </summary>
		[EnumFilterIf("m_Type", "Fetch")]
		[EnumFilterIf("m_Type", "Fetch2")]
		[EnumFilterIf("m_Type", "Delivery")]
		public bool m_RemoveGivenItems = true;
		
		[EnumFilterIf("m_Type", "Fetch")]
		[EnumFilterIf("m_Type", "Fetch2")]
		[EnumFilterIf("m_Type", "Delivery")]
		public FTK_itembase.ID	m_DeliverItem 	= FTK_itembase.ID.None;

		[EnumFilterIf("m_Type", "Bounty")]
		public FTK_enemySet.ID m_Bounty = FTK_enemySet.ID.None;

		public void Generate(Quest _q, GameStage _stage, List<int> _currentQuests, Quest.Reward _assignStaple)
		{
			// Only Visit, Delivery, Fetch, Fetch2 and Bounty call a generator. Any other type goes
			// straight to the m_GeneratedProperly check.
			switch(m_Type)
			{
				case Quest.Type.Visit:
				{
					QuestGenerator.GenerateVisitQuest(_q, m_DestDistScale, _currentQuests, _stage);
					break;
				}
				case Quest.Type.Delivery:
				{
					QuestGenerator.GenerateDeliveryQuest(_q, m_DestDistScale, m_RemoveGivenItems, _currentQuests, _stage, m_DeliverItem);
					break;
				}
				case Quest.Type.Fetch:
				case Quest.Type.Fetch2:
				{
					// Fetch and Fetch2 share one generator, and the flag passed is true only for
					// Fetch2.
					QuestGenerator.GenerateFetchQuest(_q, m_DestDistScale, m_RemoveGivenItems, _currentQuests, (m_Type == Quest.Type.Fetch2), _stage, m_DeliverItem);
					break;
				}
				case Quest.Type.Bounty:
				{ 
					QuestGenerator.GenerateBountyQuest(_q, this, _currentQuests, _stage);
					
					break;
				}
			}

			if(_q.m_GeneratedProperly)
			{
				// The stored template number is this row's ID parsed from m_ID. If m_ID names no
				// member, it becomes -1 after a warning.
				_q.m_QuestTemplateID = (int)GetEnum(m_ID);
				_q.m_IsSpecialQuestTemplate = true;
				_q.m_RewardType = this.m_RewardType;
				// Any reward other than None marks the quest as a staple, regardless of this
				// template's own m_StapleQuest.
				_q.m_IsStapleQuest = ( _assignStaple != Quest.Reward.None ); //I know its a bit silly.. need this to push it back to the factory to know it was a staple.

				switch(m_RewardType)
				{
					case Quest.Reward.Gold:
					case Quest.Reward.XP:
					case Quest.Reward.Life:
					case Quest.Reward.Chaos:
					{
						_q.m_RewardAmount = m_RewardAmount;
						break;
					}
					case Quest.Reward.Item:
					{
						// Random.Range with int arguments excludes the upper bound, so with three
						// items the index is 0, 1 or 2.
						_q.m_RewardItem = m_RewardItems[UnityEngine.Random.Range(0,m_RewardItems.Length)];
						// A reward the player has not unlocked is swapped for lockedRubbish.
						if(!FTK_itemsDB.GetDB().IsItemUnlocked(_q.m_RewardItem))
						{
							_q.m_RewardItem = FTK_itembase.ID.lockedRubbish;
						}
						break;
					}
				}
				_q.m_ShowLootsWhenComplete = true; // we can set this for all the special quest templates
				// The description is assigned only after the reward fields are set, and
				// registration comes last.
				_q.AssignDescription();

				GameLogic.Instance.RegisterQuest(_q);
			}
				
			else
			{
				// A failed generation is only logged, and the quest is not registered.
				Debug.LogError("Generate Quest Failed " + m_ID);
			}
		}
	}

	//****************************************************************************************************************
	// class
	// ID specific methods to hide it from the rest of the game
	//*****************************************************************************************************************
	
	public class FTK_questTemplateSpecialDB : GEDataArray<FTK_questTemplateSpecial>
	{

		public FTK_questTemplateSpecialDB()
		{

		}
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_questTemplateSpecial.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return (int)FTK_questTemplateSpecial.ID.None;
			}
			
		}
		public bool IsContain(FTK_questTemplateSpecial.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public  FTK_questTemplateSpecial GetEntry(FTK_questTemplateSpecial.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_questTemplateSpecialDB");
				return null;
			}
		}

		//
		// static helper methods 
		// 
		
		public static FTK_questTemplateSpecial Get(FTK_questTemplateSpecial.ID _id)
		{
			return TableManager.Instance.Get<FTK_questTemplateSpecialDB>().GetEntry(_id);
		}
		
		public static FTK_questTemplateSpecial Get(string _s)
		{
			return TableManager.Instance.Get<FTK_questTemplateSpecialDB>().GetEntry(FTK_questTemplateSpecial.GetEnum(_s));
		}
		
		
		public static FTK_questTemplateSpecialDB GetDB()
		{
			return TableManager.Instance.Get<FTK_questTemplateSpecialDB>();
		}
	}
}
