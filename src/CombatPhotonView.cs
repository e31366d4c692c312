using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks which clients still have to acknowledge a wait ID. When the last one answers, the master
/// invokes m_InvokeMethod on m_Owner.
/// </summary>
public class WaitForClientAcknowledge
{
	public List<int> m_WaitList;
	public FTKPlayerID[] m_AllClients;

	public string m_WaitID;
	public string m_InvokeMethod; 
	public MonoBehaviour m_Owner;


	public WaitForClientAcknowledge(int[] _waitList,FTKPlayerID[] _allClient,string _waitID,string _invoke,MonoBehaviour _owner)
	{
		m_Owner = _owner;
		m_WaitList = FTKUtil.ArrayToList(_waitList);
		m_AllClients = _allClient;
		m_WaitID = _waitID;
		m_InvokeMethod = _invoke;
	}

	public WaitForClientAcknowledge(FTKPlayerID[] _playIDs,MonoBehaviour _owner)
	{
		m_Owner = _owner;

		// eliminates all the same photonId to get off the list
		// easier than check every time if the Client already got in the list
		Dictionary<int,int> temp = new Dictionary<int,int>();
		for( int i=0;i<_playIDs.Length;i++ )
		{
			// A repeated PhotonID overwrites its earlier entry, so each client appears once and
			// its last TurnIndex wins.
			temp[_playIDs[i].PhotonID] = _playIDs[i].TurnIndex;
		}

		m_AllClients = new FTKPlayerID[temp.Keys.Count];  // universal set
		int j=0;
		foreach( int key in temp.Keys )
		{
			// The arguments go in as turn index first, then Photon ID.
			m_AllClients[j] = new FTKPlayerID(temp[key],key);
			j++;
		}
	}

	/**
	 * do RPC to all clients, they should call back with ack using AcknowledgeReceived
	 */
	public void Wait(string _func,string _waitID)
	{


		// Lazy Initiatlization
		if( m_WaitList != null )
		{
			// A reused instance drops any IDs left over from a previous wait.
			m_WaitList.Clear();
		}else
		{
			m_WaitList = new List<int>(m_AllClients.Length);
		}
		

		foreach( FTKPlayerID id in m_AllClients)
		{
			m_WaitList.Add(id.PhotonID);
		}
		
		m_WaitID = _waitID;
		m_InvokeMethod = _func;
		
		// Check queue for any acks that might have come in before Wait was called
		for (int i = 0; i < m_AcknowledgeQueue.Count; )
		{
			AcknowledgeItem ai = m_AcknowledgeQueue[i];
			if (ai.m_AckID == _waitID)
			{
				Acknowledge(ai.m_AckID, ai.m_ID);
				m_AcknowledgeQueue.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}		   
	}

	public class AcknowledgeItem
	{
		public string m_AckID;
		public int m_ID;
		
		public AcknowledgeItem(string _str, int _id)
		{
			m_AckID = _str;
			m_ID = _id;
		}
	}
	/// <summary>
	/// This queue is static and shared by all instances. Items for other wait IDs stay here until a
	/// Wait with a matching ID runs.
	/// </summary>
	private static List<AcknowledgeItem> m_AcknowledgeQueue = new List<AcknowledgeItem>();
	
	public static bool AcknowledgeReceived(WaitForClientAcknowledge _waitFor,string _ackID,int _id)
	{
		// We can occasionally get responses which we are waiting on before we actually 
		// create the instance of WaitForClientAcknowledge on the master
		// So we keep a queue of these and handle them once we finish the Wait call.
		if (_waitFor != null)
		{
			return _waitFor.Acknowledge(_ackID, _id);
		}
		else
		{
			// A queued ack is not counted until Wait runs, so this call always returns false.
			m_AcknowledgeQueue.Add(new AcknowledgeItem(_ackID, _id));
			return false;
		}
	}
    private bool Acknowledge(string _ackID, int _id)
	{
		if ( m_WaitList.Count > 0 )
		{
			// Removing an id that is not in the list changes nothing, so a repeated or unknown ack
			// has no effect.
			m_WaitList.Remove(_id);
			// Only the ack that empties the list returns true. Any ack after that takes the error
			// branch.
			if ( m_WaitList.Count == 0 )
			{
				if (PhotonNetwork.isMasterClient == true)
				{
					// Only master does this call... so we make sure we target correct object
					m_Owner.Invoke(m_InvokeMethod,0);
				}
				return true;
			}
		}
		else
		{
			if (PhotonNetwork.isMasterClient == true)
			{
                Debug.LogError("WaitForClientAcknowledge: " + _ackID + " " + _id.ToString());
			}
		}
		return false;	
	}
};
