/*
 * Base Photon behaviour that finds its PhotonView and, in Awake, uses reflection to build three
 * field tables from attributes. NetworkSyncValue fields are streamed on each serialize tick,
 * FTKSerialize fields are packed into one string for full-state transfer, and ExplicitSync fields
 * are pushed to other peers on demand. Full state goes from StateDataSerialize through
 * SendGameData to StateDataDeserialize on the target client. Explicit syncs go from SyncMember or
 * SyncMembers to the matching RPC, which ends in OnSyncMember. Awake must run first.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using FullInspector;
using FullInspector.Internal;

public class FTKNetworkObject : Photon.PunBehaviour {
	[HideInInspector]
	public PhotonView m_PhotonView;

	public bool m_IsSyncMembers;

	[HideInInspector]
	public bool m_IsSerialize;

	/// <summary>
	/// Pairs a field with the last value sent for it, so OnPhotonSerializeView can skip fields that
	/// have not changed.
	/// </summary>
	class FieldInfoValue {
		public FieldInfo	m_FieldInfo;
		public object		m_Value;

		public FieldInfoValue(FieldInfo _f, object _v) {
			m_FieldInfo = _f;
			m_Value = _v;
		}
	}
	Dictionary<string, FieldInfoValue> m_SyncFields;
	protected Dictionary<string, FieldInfo> m_SerializeFields;
	/// <summary>
	/// Stays null when no field carries ExplicitSync, because Awake creates it only when at least
	/// one is found.
	/// </summary>
	protected Dictionary<string, FieldInfo> m_ExplicitSyncFields;
	
	/// <summary>
	/// Indexes into the photon view's instantiation data; COUNT is the minimum length Awake needs
	/// before reading slot 0.
	/// </summary>
	public enum InstantiationData {
		IsDeserializing,
		
		COUNT
	};
	[HideInInspector]
	public bool m_IsDeserializing;
	
	protected override void Awake() {
		base.Awake ();

		//find PhotonView 
		//doesn't expect FTKNetworkObject to be on a different go 
		PhotonView[] pvs = GetComponents<PhotonView>();
		// Picks the view whose observed components include this script; break leaves only the
		// inner loop, so if several views observe it, the last one wins.
		foreach (PhotonView pv in pvs) {
			if (pv.ObservedComponents != null) {
				foreach(Component c in pv.ObservedComponents) {
					if (c == this) {
						m_PhotonView = pv; 
						break;
					}
				}
			}
		}
		if (m_IsSyncMembers && m_PhotonView == null) {
			Debug.LogError("FTKNetworkObject Awake Error");
		}
		if (m_PhotonView == null && pvs.Length > 0) {
			m_PhotonView = pvs[0];
		}

		// GetFields with NonPublic skips private fields declared in base classes, so attributes on
		// those are not seen.
		System.Type t = GetType ();

		//get the sync fields
		FieldInfo[] fs = t.GetFields (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		List<FieldInfo> temp = new List<FieldInfo> ();
		foreach (FieldInfo f in fs) {
			object[] attris = f.GetCustomAttributes (typeof(NetworkSyncValue), false);
			if (attris != null && attris.Length > 0) {
				temp.Add(f);
			}
		}

		m_SyncFields = new Dictionary<string, FieldInfoValue>(temp.Count);
		foreach (FieldInfo f in temp) {
			// Snapshots each field's value at Awake; the first serialize write sends only fields
			// that differ from this.
			m_SyncFields[f.Name] = new FieldInfoValue(f, f.GetValue(this));
		}

		{
			List<FieldInfo> temp2 = new List<FieldInfo> ();
			m_IsSerialize = false;
			foreach (FieldInfo f in fs) {
				object[] attris = f.GetCustomAttributes (typeof(FTKSerialize), false);
				if (attris != null && attris.Length > 0) {
					temp2.Add (f);
					m_IsSerialize = true;
				}
			}

			if (m_IsSerialize) {
				m_SerializeFields = new Dictionary<string, FieldInfo> (temp2.Count);
				foreach (FieldInfo f in temp2) {
					m_SerializeFields [f.Name] = f;
				}

				// The slot is unboxed straight to bool, so the instantiating side must put a bool
				// at index 0.
				if (m_PhotonView.instantiationData != null && m_PhotonView.instantiationData.Length >= (int)InstantiationData.COUNT)
					m_IsDeserializing = (bool)m_PhotonView.instantiationData [(int)InstantiationData.IsDeserializing];
			}
		}

		{
			List<FieldInfo> temp3 = new List<FieldInfo> ();
			foreach (FieldInfo f in fs) {
				object[] attris = f.GetCustomAttributes (typeof(ExplicitSync), false);
				if (attris != null && attris.Length > 0) {
					temp3.Add (f);
				}
			}

			if(temp3.Count > 0) {
				m_ExplicitSyncFields = new Dictionary<string, FieldInfo> (temp3.Count);
				foreach (FieldInfo f in temp3) {
					m_ExplicitSyncFields [f.Name] = f;
				}
			}
		}
	}

	[PunRPC]
	public void SendGameData(int _clientID) {
		string translateData = StateDataSerialize (true);

		// This only logs; the string is still sent below.
		if (translateData.Length > 30000) {
			// won't send 30,000 to 32,000 ?
			Debug.Log("SendGameData");

		}

		// Wraps _clientID in an FTKPlayerID to get the PhotonPlayer to address; the receiver runs
		// StateDataDeserialize with _callDone true.
		FTKPlayerID fid = new FTKPlayerID (0, _clientID);
		m_PhotonView.RPC ("StateDataDeserialize", fid.m_PhotonPlayer, new object[]{translateData,true});
	}

	public bool IsMasterClient {
		get {
			return PhotonNetwork.isMasterClient;
		}
	}
	
	public bool IsOwner {
		get {
			// A scene view has no player owner, so the master client counts as owner.
			if (m_PhotonView.isSceneView)
				return PhotonNetwork.isMasterClient;
			else
				return m_PhotonView.ownerId == PhotonNetwork.player.ID;
		}
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			Dictionary<string, object> _temp = new Dictionary<string, object>();
			foreach (KeyValuePair<string, FieldInfoValue> pair in m_SyncFields) {
				FieldInfoValue f = pair.Value;
				// Operator != here compares object references; the snapshot is then updated, so
				// the next tick compares against what was just sent.
				if (f.m_Value != f.m_FieldInfo.GetValue (this)) {
					_temp[pair.Key] = f.m_FieldInfo.GetValue(this);
					f.m_Value = f.m_FieldInfo.GetValue(this);
				}
			}
			
			if (_temp.Count > 0) {
				stream.SendNext(_temp);
			}
		} else {
			// Each received key must name a NetworkSyncValue field here, or the indexer throws.
			Dictionary<string, object> _temp = (Dictionary<string,object>)stream.ReceiveNext();
			foreach (KeyValuePair<string, object> pair in _temp) {
				FieldInfoValue f = m_SyncFields [pair.Key];
				f.m_FieldInfo.SetValue (this, pair.Value);
			}
		}
	}

	/// <summary>
	/// Hook that lets subclasses update fields before StateDataSerialize reads them.
	/// </summary>
	public virtual void StateDataSerializePrepare() {
		
	}
	public virtual string StateDataSerialize(bool _prep=true) {
		// Returns before the prepare hook runs when no field carries FTKSerialize.
		if (m_IsSerialize == false)
			return string.Empty;
		
		if (_prep)
			StateDataSerializePrepare ();

		Dictionary<string, object> tempComp = new Dictionary<string, object> ();
		foreach (KeyValuePair<string, FieldInfo> pair in m_SerializeFields) {
			FieldInfo f = m_SerializeFields [pair.Key];
			object value = f.GetValue (this);
			tempComp [pair.Key] = value;
		}
		
		// FullSerializer turns the whole name-to-value map into one string, the form
		// StateDataDeserialize reads back.
		string ret = SerializationHelpers.SerializeToContent<Dictionary<string, object>, FullSerializerSerializer>(tempComp);
		return ret;
	}

	[PunRPC]
	public virtual void StateDataDeserializeDone() {
		
	}
	[PunRPC]
	public virtual void StateDataDeserialize(string _s, bool _callDone = true) {
		if(m_IsSerialize == false)
			return;
		
		// An empty string skips field loading but still reaches the done hook.
		if (_s != string.Empty) {
			Dictionary<string, object> load = SerializationHelpers.DeserializeFromContent <Dictionary<string, object>, FullSerializerSerializer> (_s);

			// Walks this object's fields, not the loaded keys: a field missing from the data keeps
			// its value and is logged, and keys with no matching field are ignored.
			foreach (KeyValuePair<string, FieldInfo> pair in m_SerializeFields) {
				bool found = false;
				try {
					if (load.ContainsKey (pair.Key)) {
						found = true;
					} else {
						Debug.Log("New serialize field found: " + pair.Key);
					}
				} catch(System.NullReferenceException ) {
					Debug.LogFormat("FTKNetworkObject StateDataDeserialize Error: {0} - {1}", pair.Key, GetType());
				}
				if (found) {
					FieldInfo f = m_SerializeFields [pair.Key];
					f.SetValue (this, load [pair.Key]);
				}
			}
		} 
		
		if(_callDone)
			StateDataDeserializeDone ();
	}

	//provide phototon calls
	protected void RPC(string _func, PhotonTargets _targets, params object[] param) {
		m_PhotonView.RPC (_func, _targets, param);
	}

	protected void RPC(string _func, PhotonPlayer _players, params object[] param) {
		m_PhotonView.RPC(_func, _players, param);
	}

	public void RPCAllViaServer(string _func, params object[] _param) {
		RPC(_func, PhotonTargets.AllViaServer, _param);
	}

	/// <summary>
	/// PhotonTargets.Others excludes the sender, so every Sync call below updates only the other
	/// peers and never the local copy.
	/// </summary>
	public void RPCAllButSelf(string _func, params object[] _param) {
		RPC(_func, PhotonTargets.Others, _param);
	}

	public void SyncMember(string _memberName) {
		// Sends the field's current value as is, with none of the list or dictionary handling of
		// SyncMember(object).
		if (m_ExplicitSyncFields.ContainsKey (_memberName)) {
			FieldInfo f = m_ExplicitSyncFields [_memberName];
			RPCAllButSelf ("SyncMemberRPC", new object[]{_memberName, f.GetValue(this)});
		} else {
			Debug.LogError ("FTKNetworkObject SyncMember error: member " + _memberName + " not found");
		}
	}

	/// <summary>
	/// Names and values travel as two parallel arrays in the same order, and each name must be an
	/// ExplicitSync field or the indexer throws.
	/// </summary>
	public void SyncMembers(params string[] _memberNames) {
		object[] values = new object[_memberNames.Length];
		int temp = 0;
		foreach (string v in _memberNames) {
			FieldInfo f = m_ExplicitSyncFields [v];
			values [temp] = f.GetValue (this);
			temp++;
		}

		RPCAllButSelf ("SyncMembersRPC", new object[]{ _memberNames, values });
	}

	[PunRPC]
	public void SyncMembersRPC(string[] _memberNames, object[] _values) {
		for (int x = 0; x < _memberNames.Length; x++) {
			m_ExplicitSyncFields[_memberNames[x]].SetValue(this, _values[x]);
		}
		OnSyncMember ();
	}

	// very expensive function. better to use "SyncMember(string _memberName)". Only use this to when adding / removeing item from list. 
	public void SyncMember(object _obj) {
		// find object
		bool found = false;
		string name = string.Empty;
		// Matches by reference against every ExplicitSync field; with no break, the last matching
		// field's name is used.
		foreach (KeyValuePair<string, FieldInfo> pair in m_ExplicitSyncFields) {
			if (pair.Value.GetValue(this) == _obj) {
				name = pair.Key;
				found = true;
			}
		}

		if (found) {
			System.Type t = _obj.GetType ();
			// A List<T> is copied into a T[] of the same length, which SyncMemberRPC turns back
			// into a new list of the field's type.
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>)) {

				// only support 1 generic argument
				System.Type subType = t.GetGenericArguments () [0];
				System.Collections.IList list = (System.Collections.IList)_obj;

				System.Array objs = System.Array.CreateInstance (subType, list.Count);
				int _i = 0;
				foreach (var item in list) {
					objs.SetValue (item, _i++);
				}

				RPCAllButSelf ("SyncMemberRPC", new object[]{ name, objs });
			} else if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(Dictionary<,>)) {
				// if dictionary. do deep copy
				string fullString = SerializationHelpers.SerializeToContent <FullSerializerSerializer> (_obj.GetType (), _obj);

				RPCAllButSelf ("SyncMemberUsingStringRPC", new object[]{ name, fullString });

			} else {
				RPCAllButSelf ("SyncMemberRPC", new object[]{ name, _obj });
			}
		} else {
			Debug.LogError ("FTKNetworkObject SyncMember error");
		}
	}

	[PunRPC]
	public void SyncMemberRPC(string _memberName, object _obj) {
		if (m_ExplicitSyncFields.ContainsKey (_memberName)) {
			FieldInfo f = m_ExplicitSyncFields [_memberName];
			System.Type t = f.FieldType;
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>)) {
				// if list. convert array to list
				System.Array originalList = (System.Array)_obj;

				System.Collections.IList list = (System.Collections.IList)System.Activator.CreateInstance(t);

				for (int x= 0; x < originalList.Length; x++) {
					list.Add (originalList.GetValue (x));
				}

				f.SetValue (this, list);
			} else {
				object currentF = f.GetValue(this);
				// When the field's current object has a registered custom function, that function
				// gets the incoming value and the field is not reassigned.
				if (currentF != null && m_ExplicitSyncFieldsCustomFunc.ContainsKey(currentF)) {
					CustomSyncFunc func = m_ExplicitSyncFieldsCustomFunc[currentF];
					func(currentF, _obj);
				} else {
					f.SetValue (this, _obj);
				}
			}
		} else {
			Debug.LogError("FTKNetworkObjectRPC SyncMember error");
		}

		OnSyncMember ();
	}

	[PunRPC]
	public void SyncMemberUsingStringRPC(string _memberName, string _str) {
		// Unknown names are skipped without a log, but OnSyncMember still runs.
		if (m_ExplicitSyncFields.ContainsKey (_memberName)) {
			FieldInfo f = m_ExplicitSyncFields [_memberName];
			System.Type t = f.FieldType;
			
			object newObj = SerializationHelpers.DeserializeFromContent <FullSerializerSerializer> (t, _str);

			f.SetValue(this, newObj);
		}

		OnSyncMember ();
	}

	protected delegate void CustomSyncFunc(object o, object _val);
	/// <summary>
	/// Keyed by the field's current object rather than its name, so an entry stays tied to that
	/// instance; a replaced field object has no entry.
	/// </summary>
	protected Dictionary<object, CustomSyncFunc> m_ExplicitSyncFieldsCustomFunc = new Dictionary<object, CustomSyncFunc> ();
	/// <summary>
	/// Hook called after every incoming explicit sync, including SyncMemberRPC calls whose name was
	/// not found.
	/// </summary>
	public virtual void OnSyncMember() {
		
	}
}
