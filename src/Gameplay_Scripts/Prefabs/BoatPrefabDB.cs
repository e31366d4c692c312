/*
 * Maps EnemyBoats values to BoatPrefab objects. None is -1, so Pirate is 0 and the later values
 * count up from it.
 */
using UnityEngine;

public class FTKDict_EnemyBoats : FTKDictionary
{
	public enum EnemyBoats {
		None = -1,
		Pirate,
		Undead,
		Ghost,
		Tribal,
		Cultist,
		Gold,
		Beastman,
		Goblin,
	}

	public System.Collections.Generic.Dictionary<EnemyBoats, BoatPrefab> m_Dict = new System.Collections.Generic.Dictionary<EnemyBoats, BoatPrefab>();
}
