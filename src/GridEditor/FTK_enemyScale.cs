using System;
using UnityEngine;

namespace GridEditor
{
	// per-level stats of an enemy that scales with the game's progression; the row's m_ID is the enemy's ID.
	// Each array is indexed by the enemy level (FTK_enemyCombat.GetEnemyLevel).
	[Serializable]
	public class FTK_enemyScale : GEDataBase
	{
		public int[] m_Level;
		public int[] m_HealthTotal;
		public int[] m_BaseDefPhys;
		public int[] m_BaseDefMag;
		public float[] m_MaxDamage;
		public GameStage.GenericRewardTier m_GoldReward;
		public GameStage.GenericRewardTier m_XpReward;

		public FTK_enemyScale()
		{
		}
	}
}
