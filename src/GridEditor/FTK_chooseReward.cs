/*
 * Reward definition data whose GetChoices flattens the nonzero reward fields into a list of
 * MultiChoose options, plus a parser from text names to ID values.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace GridEditor
{
	[Serializable]
	public class FTK_chooseReward : GEDataBase
	{
		public enum ID
		{
			None = -1,
			CultDevice1,
			Chaos1,
			Chaos2,
			ChaosGenerator1,
			FishMarket,

		}

		public int					m_Chaos;
		public int					m_Life;
		public int					m_Scourge;
		public GameStage.LoreTier			m_Lore;

		public GameStage.GenericRewardTier	    m_Gold;
		public GameStage.GenericRewardTier	    m_XP;
		
		public FTK_itembase.ID[]	m_Items;


		public FTK_chooseReward()
		{

		}

		/// <summary>
		/// Order is fixed: Chaos, Life, Scourge, then Lore, then one entry per item. E.g. Chaos 2,
		/// Life 0, Scourge -1, no lore and items [a, a] give Chaos 2, Scourge -1, Item a, Item a;
		/// negatives and duplicates are kept.
		/// </summary>
		public List<MultiChoose>		GetChoices()
		{
			List<MultiChoose> choices = new List<MultiChoose>();

			if (m_Chaos != 0)
				choices.Add( new MultiChoose( ChooseType.Chaos, m_Chaos, FTK_itembase.ID.None ) );
			if (m_Life != 0)
				choices.Add( new MultiChoose( ChooseType.Life, m_Life, FTK_itembase.ID.None ) );
			if (m_Scourge != 0)
				choices.Add( new MultiChoose( ChooseType.Scourge, m_Scourge, FTK_itembase.ID.None ) );

			// Lore is not stored as a number but resolved through the current game stage from the
			// tier, and only a positive amount adds a choice.
			int amt = GameDefinition.Instance.GetGameStage().GetLoreAmount(m_Lore, FTK_progressionTier.ID.None);
			if (amt > 0)
				choices.Add( new MultiChoose( ChooseType.Lore, amt, FTK_itembase.ID.None) );	

			foreach ( FTK_itembase.ID itemId in m_Items )
				choices.Add( new MultiChoose( ChooseType.Item, 1, itemId ) );

			return choices;
		}

		public static FTK_chooseReward.ID GetEnum(string _id)
		{
			try
			{
				return (FTK_chooseReward.ID)Enum.Parse(typeof(FTK_chooseReward.ID), _id, true);
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _id + "- not found in FTK_chooseReward" );
				return FTK_chooseReward.ID.None;
			}
		}
	}//

}//namespace
