/*
 * Each turn advances every volcano and starts a very slow decay on any volcano that meets either
 * of its two cleanup conditions; DestroyAllVolcanoes starts the same decay on every volcano.
 */
using UnityEngine;
using System.Collections.Generic;
using GridEditor;

public class VolcanoManager : GameLogicManagerBase
{
	// GUI STUFF ======
	public int m_EruptionMin;
	public int m_EruptionMax;
	// GUI STUFF ======

    public override void Initialize(bool _isLoadGame)
    {
    }

    public override void UpdateTurn(bool _isNewRound)
    {
		MiniHexHaunt scourge = HauntManager.GetHaunt(FTK_enemyCombat.ID.scourgeH);
		List<MiniHexInfo>volcanoes = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Volcano);
		foreach(MiniHexVolcano volcano in volcanoes)
		{
			volcano.UpdateTurn(_isNewRound);
			// Either condition is enough: m_Destroy or m_OrDestroy.
			if (GameLogic.Instance.IsCleanUpHex(volcano.m_Destroy, volcano, _isNewRound) || GameLogic.Instance.IsCleanUpHex(volcano.m_OrDestroy, volcano, _isNewRound))
			{
	        	volcano.RPCAllSelf("DecayHexRPC", FTK_hexDecayTime.ID.VerySlow);
			}
		}
    }


	public void DestroyAllVolcanoes()
	{
		// Only the owner sends the decay RPC, and RPCAllSelf delivers it to every client including
		// this one.
		if (IsOwner)
		{
	        List<MiniHexInfo>volcanoes = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Volcano);
	        foreach(MiniHexVolcano volcano in volcanoes)
	        {
	        	volcano.RPCAllSelf("DecayHexRPC", FTK_hexDecayTime.ID.VerySlow);
	        }
		}
	}
}
