/*
 * Debug helper that spawns the enemy named in a UI text field on a random neighbour of the
 * overworld character's hex, through the same SpawnEnemyHex RPC that EnemyManager uses.
 */
using UnityEngine;
using UnityEngine.UI;


public class FTKDebug : MonoBehaviour {

	public Text m_ForceEnemyType;
	static FTKDebug gFTKDebug;
	public static FTKDebug Instance
	{
		get 
		{
			if( gFTKDebug == null )
			{
				gFTKDebug = FindObjectOfType<FTKDebug>();
			}
			return gFTKDebug;
		}
	}

	/// <summary>
	/// Finds the character through the PlayMaker global object goOverworld and sends its
	/// neighbour's parent index and index with the typed enemy name.
	/// </summary>
	public void PlaceRandomEnemy()
	{
		CharacterOverworld co = FTKUtil.GetPlaymakerGlobalGameObject("goOverworld").GetComponent<CharacterOverworld>();
		HexLand hex = co.m_HexLand;
		hex = hex.GetRandomNeighbor(true);
		GameFlowMC.Instance.RPC("SpawnEnemyHex", 			hex.m_ParentIndex, hex.m_Index, m_ForceEnemyType.text);
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
