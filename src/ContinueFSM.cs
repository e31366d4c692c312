/*
 * A continuation handle that, once enough Continue calls have arrived, calls a callback or sends
 * an event to a PlayMaker FSM. Each instance registers with ContinueFSMManager as it is built and
 * gets the local player's ID as caller and a fresh ID. Serialize and Deserialize pack just those
 * two ints, so the handle can travel over Photon. On the caller's machine Continue counts down
 * m_WaitCount; on any other machine it forwards the call to the caller through the ContinueRPC
 * RPC.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ExitGames.Client.Photon;

public class ContinueFSM {

    /// <summary>
    /// Chooses how many Continue calls must arrive before the handle completes; SetWaitCount turns
    /// it into m_WaitCount.
    /// </summary>
    public enum WaitClients
    {
        None,
        Self,
        All,
        AllButSelf
    };

    public int          m_CallerID = -1;
    public int          m_ID = -1;
    public Fsm          m_FSM;
    /// <summary>
    /// Fallback value: it is passed to the one-argument callback when Continue gets null, and it is
    /// used as the FSM event name when it is a string.
    /// </summary>
    object              m_ContinueObject;        // string or object
    System.Action       m_CompleteDelegate;
    System.Action<object> m_CompleteDelegate_1;

    public WaitClients  m_WaitClients = WaitClients.Self;
    /// <summary>
    /// A starting value of 1 matches the Self default; every constructor resets it through
    /// SetWaitCount.
    /// </summary>
    public int          m_WaitCount = 1;

    /// <summary>
    /// Lets Continue run locally when the Photon player ID is -1, as well as when this player is
    /// the caller.
    /// </summary>
    public bool         m_IsLocal = false;


    #region Constructor

    public ContinueFSM(WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        SetWaitCount(_waitClients);
    }

    public ContinueFSM(Fsm _fsm,string _event, WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        SetWaitCount(_waitClients);
        m_FSM = _fsm;
        m_ContinueObject = _event;
    }

    /// <summary>
    /// Borrows the FSM of another handle, but gets its own ID, event and wait count.
    /// </summary>
    public ContinueFSM(ContinueFSM _cfsm, string _event, WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        SetWaitCount(_waitClients);
        m_FSM = _cfsm.m_FSM;
        m_ContinueObject = _event;
    }

    public ContinueFSM(System.Action<object> _action, WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        SetWaitCount(_waitClients);
        m_CompleteDelegate_1 = _action;
    }

    public ContinueFSM(System.Action _action, WaitClients _waitClients = WaitClients.Self)
    {
        ContinueFSMManager.Instance.Register(this);
        SetWaitCount(_waitClients);
        m_CompleteDelegate = _action;
    }

    #endregion

    /// <summary>
    /// Sets the count from the current Photon player list. For example, with 4 players All gives 4
    /// and AllButSelf gives 3, while None gives 0.
    /// </summary>
    public void SetWaitCount( WaitClients _waitClients )
    {
        m_WaitClients = _waitClients;
        switch (m_WaitClients)
        {
            case WaitClients.None: m_WaitCount = 0; break;
            case WaitClients.Self: m_WaitCount = 1; break;
            case WaitClients.AllButSelf: m_WaitCount = PhotonNetwork.playerList.Length - 1; break;
            case WaitClients.All: m_WaitCount = PhotonNetwork.playerList.Length; break;
        }
    }

    public void MakeWaitAllClient()
    {
        SetWaitCount(WaitClients.All);
    }

    /// <summary>
    ///  ContinueFSM::Continue
    /// </summary>
    /// <param name="_v">event to be sent or Action Param</param>
    public void Continue( object _v = null )
    {
		if( m_ID == -1 )
		{
			// This continue was never registered
			return;
		}

        if (m_CallerID == PhotonNetwork.player.ID ||
            (PhotonNetwork.player.ID == -1 && m_IsLocal ))
        {
            // With None the count is never decremented and stays 0, so every Continue call
            // completes the handle again.
            if( m_WaitClients != WaitClients.None )
            {
                m_WaitCount--;
            }
            if( m_WaitCount < 0 )
            {
                Debug.Log("ContinueFSM::Continue(object _v) m_WaitCount is less than 0");
            }
            // Only one target fires, in this order of priority: the one-argument callback, then
            // the plain callback, then the FSM.
            if (m_WaitCount == 0)
            {
                // The argument passed in wins over m_ContinueObject. When both are null the
                // callback still runs, with null.
                if (m_CompleteDelegate_1 != null)
				{
					if( _v != null )
					{
                        m_CompleteDelegate_1.Invoke(_v);
					}
					else if( m_ContinueObject != null )
					{
						m_CompleteDelegate_1.Invoke(m_ContinueObject);
					}
					else
					{
						m_CompleteDelegate_1.Invoke(null);
					}
				}
                else if (m_CompleteDelegate != null)
                {
                    m_CompleteDelegate.Invoke();
                }
				else if( m_FSM != null )
				{
					// Only strings can become FSM events. A non-string argument falls through to
					// m_ContinueObject.
					if( _v != null && _v.GetType() == typeof(string) )
					{
                        m_FSM.Event(_v.ToString());
					}
					else if( m_ContinueObject != null && m_ContinueObject.GetType() == typeof(string) )
					{
                        m_FSM.Event(m_ContinueObject.ToString());
					}
					else
					{
                        Debug.Log("ContinueFSM::Continue(object _v) _v is null and has m_FSM");
					}				
				} 
            }
        }
        else
        {
            // Not the caller: sends the caller ID, the handle ID and the value to the caller's
            // player, where ContinueRPC finds the same handle and runs Continue there.
            ContinueFSMManager.Instance.RPC_Client("ContinueRPC", new FTKPlayerID( 0, m_CallerID ), m_CallerID, m_ID, _v);
        }
    }

    public void SetEvent( string _event )
    {
        m_ContinueObject = _event;
    }

    public void SetObject( object _v )
    {
        m_ContinueObject = _v;
    }

    #region Serialize
    /// <summary>
    /// Writes two 4-byte ints, caller ID first, into an 8-byte buffer. Deserialize reads them back
    /// in the same order.
    /// </summary>
    public static byte[] Serialize(object customobject)
    {
        ContinueFSM cfsm = (ContinueFSM)customobject;
        byte[] bytes = new byte[8];
        int index = 0;
        Protocol.Serialize(cfsm.m_CallerID, bytes, ref index);
        Protocol.Serialize(cfsm.m_ID, bytes, ref index);
        return bytes;
    }
    #endregion
    #region Deserialize
    public static object Deserialize(byte[] bytes)
    {
        int index = 0;
        int callerID;
        Protocol.Deserialize(out callerID, bytes, ref index);
        int id;
        Protocol.Deserialize(out id, bytes, ref index);

        // When the pair is already known and belongs to this player, the original handle comes
        // back, so its callbacks fire on this machine.
        ContinueFSM cfsm = null;
        if (ContinueFSMManager.Instance.m_ContinueFSMs.ContainsKey(callerID) &&
            ContinueFSMManager.Instance.m_ContinueFSMs[callerID].ContainsKey(id))
        {
            cfsm = ContinueFSMManager.Instance.m_ContinueFSMs[callerID][id];
            if (cfsm.m_CallerID == PhotonNetwork.player.ID)
            {
                return cfsm;
            }
        }

        // Otherwise a proxy is built. Its constructor first registers it under the local player
        // with a new counter ID; the received IDs then overwrite its fields, and Add files it
        // under the received pair.
        cfsm = new ContinueFSM(WaitClients.Self);
        cfsm.m_CallerID = callerID;
        cfsm.m_ID = id;
        // Reached when the pair was not found locally but names this player as caller, so Continue
        // on the proxy runs locally.
        if (callerID == PhotonNetwork.player.ID)
        {
            cfsm.m_IsLocal = true;
        }
        
        ContinueFSMManager.Instance.Add(cfsm);
        return cfsm;
    }
    #endregion
}
