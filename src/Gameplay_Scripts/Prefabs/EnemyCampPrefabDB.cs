/*
 * Dictionary component on the FTKDictionary base that maps FTK_enemyCombat.EnemyCampType values to
 * GameObjects.
 */
using UnityEngine;
using GridEditor;

public class FTKDict_EnemyCamps : FTKDictionary
{
	public System.Collections.Generic.Dictionary<FTK_enemyCombat.EnemyCampType, GameObject> m_Dict = new System.Collections.Generic.Dictionary<FTK_enemyCombat.EnemyCampType, GameObject>();
}
