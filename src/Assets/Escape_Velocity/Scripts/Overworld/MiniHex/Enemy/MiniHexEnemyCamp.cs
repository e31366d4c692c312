/*
 * Specializes the overworld enemy for camps and enemy ships. Awake2 attaches a boat model on sea
 * hexes that have a boat entry; on land it parents a camp prefab, falling back to the Human camp
 * type. m_BoatID is set only in the boat branch, and IsBoat reads it to choose the ship or camp
 * naming. The GetEnemiesForCombat override keeps the same parallel-list contract but fills the
 * slots from this camp alone.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Photon;
using GridEditor;

public class MiniHexEnemyCamp : MiniHexEnemy
{
	/// <summary>
	/// Stays None for land camps and for sea camps without a boat entry, so IsBoat is true only
	/// after a boat model was attached.
	/// </summary>
	FTKDict_EnemyBoats.EnemyBoats m_BoatID = FTKDict_EnemyBoats.EnemyBoats.None;

	public override void Awake2()
	{
		base.Awake2();
		if (m_HexLand.m_Type == HexLand.Type.Sea)
		{
			if (m_EnemyCombat.m_Boat != FTKDict_EnemyBoats.EnemyBoats.None)
			{
				m_BoatID = m_EnemyCombat.m_Boat;
				FTKDict_EnemyBoats boats = TableManager.Instance.GetDictionary<FTKDict_EnemyBoats>();
				BoatPrefab boat = Instantiate(boats.m_Dict[m_EnemyCombat.m_Boat]);
				// The boat gets a random yaw between 0 and 360 degrees.
				AttachGameObject(boat.gameObject, true, UnityEngine.Random.Range(0.0f, 360.0f));
			}
		}
		else
		{
			FTK_enemyCombat.EnemyCampType campType = m_EnemyCombat.m_Camp;
			// A missing camp type falls back to the Human camp, and a log line is written.
			if (campType == FTK_enemyCombat.EnemyCampType.None)
			{
				campType = FTK_enemyCombat.EnemyCampType.Human;
				Debug.Log("No camp ID assigned, check parameters");
			}
			FTKDict_EnemyCamps enemyCampsDictionary = TableManager.Instance.GetDictionary<FTKDict_EnemyCamps>();
			GameObject camp = Instantiate(enemyCampsDictionary.m_Dict[campType]);
			// The camp model is parented directly at zero local offset and rotation instead of
			// going through AttachGameObject.
			camp.transform.SetParent(transform);
			camp.transform.localPosition = Vector3.zero;
			camp.transform.localRotation = Quaternion.identity;


		}
	}

	public bool IsBoat()
	{
		return !(m_BoatID == FTKDict_EnemyBoats.EnemyBoats.None);
	}

	public override void GetEnemiesForCombat(GameFlow.CombatType _initiatives, List<HexLand> nearbyHex, ref int enemyCount, 
		List<MiniHexEnemy> _enemyPOI, List<string> nearbyEnemiesList, List<HexLandID> hexLandIDList, bool _hideCrew, ref string _encounterBase, out bool _includeParty, out bool _includeAllParty)
	{
		_includeParty = false;
		_includeAllParty = false;

		bool biffCampAmbush = false;
		Quest biffQuest = null;
		// The first Bounty quest among this hex's quest destinations takes over the roster; each
		// destination index is looked up in the quest table.
		foreach (int dest in m_DestForQuests)
		{
			Quest quest = GameLogic.Instance.m_QuestTable[dest];
			if (quest.m_Type == Quest.Type.Bounty)
			{
				biffQuest = quest;
				biffCampAmbush = true;
				break;
			}
		}

		if (biffCampAmbush)
		{
			// For a bounty, every quest enemy is added on this hex; only the first is always
			// named, and the rest are listed as None when crew are hidden. enemyCount is not
			// consulted or changed.
			for (int enemyCampPosition = 0; enemyCampPosition < biffQuest.m_Enemies.Length; enemyCampPosition++)
			{
				if (enemyCampPosition == 0)
				{
					nearbyEnemiesList.Add(biffQuest.m_Enemies[enemyCampPosition].ToString());
				}
				else if (_hideCrew)
				{
					nearbyEnemiesList.Add(FTK_enemyCombat.ID.None.ToString());
				}
				else
				{
					nearbyEnemiesList.Add(biffQuest.m_Enemies[enemyCampPosition].ToString());
				}
				hexLandIDList.Add(new HexLandID(m_HexLand));
				_enemyPOI.Add(this);
			}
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
			// Fills enemyCount slots with slot 0 as the camp leader. Only later slots add POI
			// entries, so 3 slots give 3 names, 3 hex IDs and 2 POI entries, and 0 slots add
			// nothing.
			for (int enemyPosition = 0; enemyPosition < enemyCount; enemyPosition++)
			{
				hexLandIDList.Add(new HexLandID(m_HexLand));

				if (enemyPosition == 0)
				{
					nearbyEnemiesList.Add(m_EnemyType);
				}
				else
				{
					_enemyPOI.Add(this);

					if (_hideCrew)
					{
						nearbyEnemiesList.Add(FTK_enemyCombat.ID.None.ToString());
					}
					else
					{
						if (m_EnemyCombat.HasCrew())
						{
							// The crew pool is rebuilt for each slot, and one member is picked at
							// random each time.
							List<FTK_enemyCombat.ID> currCrew = m_EnemyCombat.GetCrew(2, m_EnemyCombat.GetEnemyLevel() - 1, m_EnemyCombat.GetEnemyLevel());
							nearbyEnemiesList.Add(currCrew[UnityEngine.Random.Range(0, currCrew.Count)].ToString());
						}
						else
						{
							nearbyEnemiesList.Add(m_EnemyType);
						}
					}
				}
			}
		}
	}
}
