/*
 * Keeps poison points of interest in the PoisonBog realm and curse points of interest in the
 * ParchedWaste realm at a target count. The target grows linearly from a start count to a final
 * count over the length of the game. On a new game, the master client spawns the start counts. On
 * load, the running counts are rebuilt from the hexes. At each new round, expired hazards are
 * moved to a new hex or detached, and then new ones are spawned until the target is reached.
 */
using UnityEngine;
using System.Collections.Generic;
using GridEditor;

public class HazardHexManager : GameLogicManagerBase
{
	/// <summary>
	/// Hazard counts at game start and at full game length; UpdateTurn interpolates between them.
	/// </summary>
	public int m_StartPoisonCount;
	public int m_FinalPoisonCount;
	/// <summary>
	/// Running tally of live poisons, stored through FTKSerialize and recounted on load.
	/// </summary>
	[FTKSerialize, System.NonSerialized]
	public int m_CurrentPoisonCount;
	/// <summary>
	/// Lifetime range for Random.Range with ints, where the upper bound is excluded: 3 and 7 give
	/// lifetimes 3 to 6.
	/// </summary>
	public int m_PoisonLifeTimeMin = 3;
	public int m_PoisonLifeTimeMax = 7;
	
	public int m_StartCurseCount;
	public int m_FinalCurseCount;
	[FTKSerialize, System.NonSerialized]
	public int m_CurrentCurseCount;
	public int m_CurseLifeTimeMin = 3;
	public int m_CurseLifeTimeMax = 7;

	public override void Initialize(bool _isLoadGame)
	{
		// When loading, counts are rebuilt by scanning each realm's hexes for a point of interest
		// of the matching type.
		if(_isLoadGame)
		{
			//Math if the MiniHex got unloaded
			m_CurrentPoisonCount = 0;
			List<HexLand> poisonHexList = GameLogic.Instance.m_HexInRealm[FTK_realm.ID.PoisonBog];
			foreach(var hex in poisonHexList)
			{
				if(hex.m_POI && hex.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Poison)
				{
					++m_CurrentPoisonCount;
				}
			}

			m_CurrentCurseCount = 0;
			List<HexLand> curseHexList = GameLogic.Instance.m_HexInRealm[FTK_realm.ID.ParchedWaste];
			foreach(var hex in curseHexList)
			{
				if(hex.m_POI && hex.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Curse)
				{
					++m_CurrentCurseCount;
				}
			}
		}
		// Only the master client creates the initial hazards; others receive them as network
		// objects.
		if(GameFlowMC.Instance.IsMasterClient)
		{
			if(!_isLoadGame)
			{
				//Get count of current hexes in realm
				int poisonHexLandSize = 0;
				int curseHexLandSize = 0;
				
				if(GameLogic.Instance.m_HexInRealm.ContainsKey(FTK_realm.ID.PoisonBog))
				{
					poisonHexLandSize = GameLogic.Instance.m_HexInRealm[FTK_realm.ID.PoisonBog].Count;
				}
				
				if(GameLogic.Instance.m_HexInRealm.ContainsKey(FTK_realm.ID.ParchedWaste))
				{
					curseHexLandSize = GameLogic.Instance.m_HexInRealm[FTK_realm.ID.ParchedWaste].Count;
				}
				
				if(poisonHexLandSize > 0)
				{
					//Create initial poison circles
					for(int i = 0; i < m_StartPoisonCount; ++i)
					{
						HexLand newLand = null;
						// Keeps drawing random hexes in the realm until one has no point of
						// interest and can be traveled.
						do
						{
							newLand = GameLogic.Instance.m_HexInRealm[FTK_realm.ID.PoisonBog][Random.Range(0, poisonHexLandSize)];
						}
						while(newLand.m_POI != null || !newLand.CanTravel());
						
						int lifeTime = UnityEngine.Random.Range(m_PoisonLifeTimeMin, m_PoisonLifeTimeMax);
						// Instantiation data carries the hex's parent index, index and lifetime;
						// the state RPC to all clients follows.
						GameObject poisonGO = PhotonNetwork.InstantiateSceneObject("MMpoison", newLand.transform.position, Quaternion.identity, 0, new object[]{false, newLand.m_ParentIndex, newLand.m_Index, lifeTime});
						poisonGO.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", new object[]{string.Empty, true});
					}
					// The tally is set to the start count once all start poisons exist.
					m_CurrentPoisonCount = m_StartPoisonCount;
				}
				
				if(curseHexLandSize > 0)
				{
					//Create initial curse circles
					for(int i = 0; i < m_StartCurseCount; ++i)
					{
						HexLand newLand = null;
						do
						{
							newLand = GameLogic.Instance.m_HexInRealm[FTK_realm.ID.ParchedWaste][Random.Range(0, curseHexLandSize)];
						}
						while(newLand.m_POI != null || !newLand.CanTravel());
						
						int lifeTime = UnityEngine.Random.Range(m_CurseLifeTimeMin, m_CurseLifeTimeMax);
						GameObject curseGO = PhotonNetwork.InstantiateSceneObject("MMcurse", newLand.transform.position, Quaternion.identity, 0, new object[]{false, newLand.m_ParentIndex, newLand.m_Index, lifeTime});
						curseGO.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", new object[]{string.Empty, true});
					}
					m_CurrentCurseCount = m_StartCurseCount;
				}
			}
		}
	}
	
	public override void UpdateTurn(bool _isNewRound)
	{
		if(_isNewRound)
		{
			// Progress through the game, from 0 to 1. For example, with 3 rounds per day and 10
			// levels, round 15 gives 0.5. A start of 4 and a final of 10 then give a target of 7,
			// with the int cast truncating.
			float percent = (float)GameFlow.Instance.m_RoundCount / (float)(GameFlow.Instance.RoundsPerDay * GameFlow.Instance.m_MaxGameLevels);
			percent = Mathf.Clamp01(percent);
			FTK_realm.ID targetRealm = FTK_realm.ID.PoisonBog;
			int targetPoisonCount = (int)Mathf.Lerp(m_StartPoisonCount, m_FinalPoisonCount, percent);
			int poisonHexLandSize = 0;
			
			if(GameLogic.Instance.m_HexInRealm.ContainsKey(targetRealm))
			{
				poisonHexLandSize = GameLogic.Instance.m_HexInRealm[targetRealm].Count;
			}
			
			if(poisonHexLandSize > 0)
			{
				//recycle poison after end of its lifetime
				List<MiniHexPoison> destroyList = new List<MiniHexPoison>();
				foreach( MiniHexPoison poison in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Poison) )
				{
					// Each poison advances its round before its lifetime is checked.
					poison.UpdateRound();
					if(poison.m_LifeTime == 0)
					{
						// An expired poison leaves the tally. If the tally is then below target,
						// the same object is moved to a fresh hex and counted again; otherwise it
						// is queued for removal.
						--m_CurrentPoisonCount;
						if(m_CurrentPoisonCount < targetPoisonCount)
						{
							HexLand newLand = null;
							if(GameLogic.Instance.m_HexInRealm.ContainsKey(targetRealm))
							{
								poisonHexLandSize = GameLogic.Instance.m_HexInRealm[targetRealm].Count;
								do
								{
									newLand = GameLogic.Instance.m_HexInRealm[targetRealm][Random.Range(0, poisonHexLandSize)];
								}
								while(newLand.m_POI != null || !newLand.CanTravel() || newLand.m_PlayersInHex.Count > 0);
								
								int lifeTime2 = UnityEngine.Random.Range(m_PoisonLifeTimeMin, m_PoisonLifeTimeMax);
								poison.RPCAllSelf("MoveTo", new object[]{newLand.m_ParentIndex, newLand.m_Index, lifeTime2});
								++m_CurrentPoisonCount;
							}
						}
						else
						{
							destroyList.Add(poison);
						}
					}
				}
				
				// Expired poisons that were not moved are detached only after the whole list has
				// been scanned.
				while(destroyList.Count > 0)
				{
					MiniHexPoison poison = destroyList[0];
					poison.RPCAllSelf("DetachPOI", new object[]{true});
					destroyList.RemoveAt(0);
				}
				//Remove after syncing instead of waiting for it to wear off
				
				while(m_CurrentPoisonCount < targetPoisonCount)
				{
					HexLand newLand = null;
					do
					{
						newLand = GameLogic.Instance.m_HexInRealm[FTK_realm.ID.PoisonBog][Random.Range(0, poisonHexLandSize)];
					}
					while(newLand.m_POI != null || !newLand.CanTravel() || newLand.m_PlayersInHex.Count > 0);
					
					int lifeTime = UnityEngine.Random.Range(m_PoisonLifeTimeMin, m_PoisonLifeTimeMax);
					GameObject poisonGO = PhotonNetwork.InstantiateSceneObject("MMpoison", newLand.transform.position, Quaternion.identity, 0, new object[]{false, newLand.m_ParentIndex, newLand.m_Index, lifeTime});
					poisonGO.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", new object[]{string.Empty, true});
					++m_CurrentPoisonCount;
				}
				
			}
				//Curses
				targetPoisonCount = (int)Mathf.Lerp(m_StartCurseCount, m_FinalCurseCount, percent);
				poisonHexLandSize = 0;
				targetRealm = FTK_realm.ID.ParchedWaste;
				
				if(GameLogic.Instance.m_HexInRealm.ContainsKey(targetRealm))
				{
					poisonHexLandSize = GameLogic.Instance.m_HexInRealm[targetRealm].Count;
				}
				
				if(poisonHexLandSize > 0)
				{
					//recycle curse after end of its lifetime
					List<MiniHexCurse> destroyCurseList = new List<MiniHexCurse>();
					foreach( MiniHexCurse curse in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Curse) )
					{
						curse.UpdateRound();
						// Expired curses are handled exactly like poisons: moved if below target,
						// otherwise detached after the scan.
						if(curse.m_LifeTime == 0)
						{
							--m_CurrentCurseCount;
							if(m_CurrentCurseCount < targetPoisonCount)
							{
								HexLand newLand = null;
								if(GameLogic.Instance.m_HexInRealm.ContainsKey(targetRealm))
								{
									poisonHexLandSize = GameLogic.Instance.m_HexInRealm[targetRealm].Count;
									do
									{
										newLand = GameLogic.Instance.m_HexInRealm[targetRealm][Random.Range(0, poisonHexLandSize)];
									}
									while(newLand.m_POI != null || !newLand.CanTravel() || newLand.m_PlayersInHex.Count > 0);
									
									int lifeTime2 = UnityEngine.Random.Range(m_CurseLifeTimeMin, m_CurseLifeTimeMax);
									curse.RPCAllSelf("MoveTo", new object[]{newLand.m_ParentIndex, newLand.m_Index, lifeTime2});
									++m_CurrentCurseCount;
								}
							}
							else
							{
								destroyCurseList.Add(curse);
							}
						}
					}
					
					while(destroyCurseList.Count > 0)
					{
						MiniHexCurse curse = destroyCurseList[0];
						curse.RPCAllSelf("DetachPOI", new object[]{true});
						destroyCurseList.RemoveAt(0);
					}
//Remove after syncing instead of waiting for it to wear off
					
					while(m_CurrentCurseCount < targetPoisonCount)
					{
						HexLand newLand = null;
						do
						{
							newLand = GameLogic.Instance.m_HexInRealm[targetRealm][Random.Range(0, poisonHexLandSize)];
						}
						while(newLand.m_POI != null || !newLand.CanTravel() || newLand.m_PlayersInHex.Count > 0);
						
						int lifeTime = UnityEngine.Random.Range(m_CurseLifeTimeMin, m_CurseLifeTimeMax);
						GameObject curseGO = PhotonNetwork.InstantiateSceneObject("MMcurse", newLand.transform.position, Quaternion.identity, 0, new object[]{false, newLand.m_ParentIndex, newLand.m_Index, lifeTime});
						curseGO.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", new object[]{string.Empty, true});
						++m_CurrentCurseCount;
					}
			}
		}
	}
}
