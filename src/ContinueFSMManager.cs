/*
 * Holds every continuation handle, keyed first by caller player ID and then by continuation ID,
 * and is the Photon RPC endpoint that resumes them. Register gives locally made handles IDs from a
 * counter, while Add stores handles whose IDs came from another machine.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContinueFSMManager : FTKNetworkNonMC
{
    static ContinueFSMManager gContinueFSMManager;
    /// <summary>
    /// On first use, finds the scene object and caches it.
    /// </summary>
    public static ContinueFSMManager Instance
    {
        get
        {
            if (gContinueFSMManager == null)
            {
                gContinueFSMManager = FindObjectOfType<ContinueFSMManager>();
            }
            return gContinueFSMManager;
        }
    }

    /// <summary>
    /// Logs and ignores unknown pairs. After Continue, the entry is removed only once its wait
    /// count reaches zero, so a handle waiting on All stays until every player has answered.
    /// </summary>
    [PunRPC]
    public void ContinueRPC(int _callerID, int _continueID, object _continueResult)
    {
        if (!m_ContinueFSMs.ContainsKey(_callerID) )
        {
            Debug.LogError("ContinueRPC no " + _callerID);
            return;
        }
        if (!m_ContinueFSMs[_callerID].ContainsKey(_continueID))
        {
            Debug.LogError("ContinueRPC no " + _callerID +"-"+_continueID);
			return;
        }
        ContinueFSM fsm = m_ContinueFSMs[_callerID][_continueID];
        fsm.Continue(_continueResult);
        if (fsm.m_WaitCount == 0)
        {
            m_ContinueFSMs[_callerID].Remove(_continueID);
        }
    }

    /// <summary>
    /// This counter is local to each machine, so IDs are unique only per caller; that is why the
    /// caller ID forms the outer key.
    /// </summary>
    int m_NextContinueID = 0;
	[System.NonSerialized]
    public Dictionary<int, Dictionary<int, ContinueFSM>> m_ContinueFSMs = new Dictionary<int, Dictionary<int, ContinueFSM>>();
    /// <summary>
    /// Takes the next counter value and the local player ID, marks the handle local, and creates
    /// the inner dictionary on first use.
    /// </summary>
    public void Register(ContinueFSM _cfsm)
    {
        _cfsm.m_ID = m_NextContinueID++;
        _cfsm.m_CallerID = PhotonNetwork.player.ID;
        _cfsm.m_IsLocal = true;
        if (!m_ContinueFSMs.ContainsKey(_cfsm.m_CallerID))
        {
            m_ContinueFSMs[_cfsm.m_CallerID] = new Dictionary<int, ContinueFSM>();
        }
        m_ContinueFSMs[_cfsm.m_CallerID][_cfsm.m_ID] = _cfsm;
    }

    /// <summary>
    /// Stores the handle under the IDs it already carries and overwrites any entry with the same
    /// pair.
    /// </summary>
    public void Add(ContinueFSM _cfsm)
    {
        if (!m_ContinueFSMs.ContainsKey(_cfsm.m_CallerID))
        {
            m_ContinueFSMs[_cfsm.m_CallerID] = new Dictionary<int, ContinueFSM>();
        }
        m_ContinueFSMs[_cfsm.m_CallerID][_cfsm.m_ID] = _cfsm;
    }
}
