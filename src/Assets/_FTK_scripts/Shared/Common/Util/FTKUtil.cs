/*
 * Gathers static helpers used across the game: parsing key=value command-line arguments,
 * depth-first searches over Unity transform hierarchies, lookups and event sending for PlayMaker
 * state machines and their nested sub-FSMs, Photon color serialization, player-ID list handling,
 * price and probability math, and building the combat timeline of fight-order entries. Most
 * methods keep no state; the one shared piece is the static event target, which the sub-FSM
 * senders reset before each send. ExpandFightOrderList relies on GetQuicknessToTime to turn
 * quickness into the time between turns. FTKHelper exposes several helpers as extension methods,
 * and RoomSoFarInfo pairs a room with its generator.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Linq;

using System.Data;
using Mono.Data.Sqlite;

public class FTKUtil : MonoBehaviour 
{
	public FTKUtil()
	{
	}
	
	/// <summary>
	/// One instance is reused by the sub-FSM event methods; each overwrites its target mode before
	/// sending, so no setting carries over from one call to the next.
	/// </summary>
	static HutongGames.PlayMaker.FsmEventTarget gEventTarget = new HutongGames.PlayMaker.FsmEventTarget(); 
	
	/// <summary>
	/// Parses arguments of the form key=value into a dictionary once, in the constructor; arguments
	/// without a value part are dropped.
	/// </summary>
	public class CommandLineParametersReader
	{
		/// <summary>
		/// Keys are lower-cased unless isCaseSesnive is true, and Get folds lookup keys the same
		/// way so both sides match.
		/// </summary>
		public CommandLineParametersReader(string[] args, bool isCaseSesnive=false)
		{
			if (args == null)
				throw new Exception("args should not be null");
			
			this._args = args;
			this.CaseSensitive = isCaseSesnive;		
			_dict = new Dictionary<string, string>();
			this.Process();
		}
		
		readonly char SepChar='=';
		string[] _args{get;set;}
		Dictionary<string, string> _dict { get;set;}
		bool CaseSensitive {get;set;}
		
		public List<string> GetKeys() { return _dict.Keys.ToList(); }
		
		void Process()
		{
			foreach(string a in this._args)
			{
				string s = a.Trim();
				// Splits at the first '=' only, so 'name=a=b' gives key 'name' and value 'a=b';
				// with RemoveEmptyEntries, '=x' or 'k=' leave a single piece and are skipped
				// below.
				string[] aux = s.Split(new char[] { SepChar }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (aux.Length <= 1)
					continue;
				
				string k = aux[0];
				if (!CaseSensitive)
					k = k.ToLower();
				
				string v = aux[1];
				
				// Indexer assignment, so a repeated key keeps its last value instead of throwing.
				this._dict[k] = v;
			}
		}
		
		/// <summary>
		/// Returns defaultvalue, which is an empty string unless one is passed, when the key was
		/// never parsed.
		/// </summary>
		public string Get(string key, string defaultvalue="")
		{
			if (!CaseSensitive)
				key = key.ToLower();
			if (!this._dict.ContainsKey(key)) 
				return defaultvalue;
			return this._dict[key];
		}
		
	}

	//the transform itself or any descendant with the name passed in as _name
	public static Transform FindTransformRecursive(Transform _t, string _name)
	{
		// Depth-first, pre-order: the node is checked before its children, and children in index
		// order, so the first match in that order wins.
		if(_t.name == _name)
		{
			return _t;
		}
		
		for(int i = 0; i < _t.childCount; i++)
		{
			Transform t = FindTransformRecursive(_t.GetChild(i), _name);
			
			// Unity's implicit bool conversion on Transform is false for null, so a miss in this
			// branch moves on to the next child.
			if(t)
			{
				return t;
			}
		}
		
		return null;
	}

    /// <summary>
    /// Same search order as FindTransformRecursive, but it matches when _name is a substring of the
    /// node's name; an empty _name matches _t itself.
    /// </summary>
    public static Transform FindTransformRecursiveContainsName(Transform _t, string _name)
    {
        if (_t.name.Contains(_name))
        {
            return _t;
        }

        for (int i = 0; i < _t.childCount; i++)
        {
            Transform t = FindTransformRecursiveContainsName(_t.GetChild(i), _name);

            if (t)
            {

                return t;
            }
        }

        return null;
    }

    //the transform itself and all descendants with the name passed in as _name
    public static void FindAllTransformRecursive(Transform _t, string _name, List<Transform> _list)
	{
		// Appends without clearing, so callers can collect several searches in one list; results
		// come in pre-order.
		if(_t.name == _name)
		{
			_list.Add(_t);
		}
		
		for(int i = 0; i < _t.childCount; i++)
		{
			FindAllTransformRecursive(_t.GetChild(i), _name, _list);
		}
	}
	
	//the transform itself and all descendants whose name starts with _startWith
	public static void FindAllTransformRecursiveStartWith(Transform _t, string _startWith, List<Transform> _list)
	{
		// An empty _startWith matches every node, filling _list with the whole hierarchy.
		if(_t.name.StartsWith(_startWith))
		{
			_list.Add(_t);
		}
		
		for(int i = 0; i < _t.childCount; i++)
		{
			FindAllTransformRecursiveStartWith(_t.GetChild(i), _startWith, _list);
		}
	}
	
	/// <summary>
	/// Looks only at direct children, unlike the recursive finders, and returns the first child
	/// with that exact name or null.
	/// </summary>
	public static Transform FindChildWithName(Transform _t, string _s)
	{
		for(int i = 0; i < _t.childCount; i++)
		{
			if(_t.GetChild(i).name == _s)
			{
				return _t.GetChild(i);
			}
		}		
		return null;		
	}
	
	/// <summary>
	/// A GameObject can carry several PlayMakerFSM components; they are told apart by FsmName, and
	/// the first match is returned.
	/// </summary>
	public static PlayMakerFSM GetPlaymakerFSMByName(GameObject _go, string _n)
	{
		PlayMakerFSM[] fsms = _go.GetComponents<PlayMakerFSM>();
		foreach(PlayMakerFSM fsm in fsms)
		{
			if(fsm.FsmName == _n)
			{
				return fsm;
			}
		}
		return null;
	}
	
	//get the playmaker fsm by name from a global gameobject
	public static PlayMakerFSM GetPlaymakerFSMByName(string _goName, string _n)
	{
		// Resolves the GameObject from a PlayMaker global variable first, then searches its FSMs
		// as the other overload does.
		GameObject go = FTKUtil.GetPlaymakerGlobalGameObject(_goName);
		
		if(go == null)
		{
			Debug.LogError("GameObject variable '" + _goName + "' not found");
		}
		
		PlayMakerFSM[] fsms = go.GetComponents<PlayMakerFSM>();
		foreach(PlayMakerFSM fsm in fsms)
		{
			if(fsm.FsmName == _n)
			{
				return fsm;
			}
		}
		return null;
	}
	
	//gets the Game Object stored to one of the playmaker's globals
	public static GameObject GetPlaymakerGlobalGameObject(string _varName)
	{
		FsmGameObject gameObject = FsmVariables.GlobalVariables.GetFsmGameObject(_varName);
		return gameObject.Value;
	}
	
	//gets the Object stored to one of the playmaker's globals
	public static UnityEngine.Object GetPlaymakerGlobalObject(string _varName)
	{
		FsmObject ob = FsmVariables.GlobalVariables.GetFsmObject(_varName);
		return ob.Value;
	}
	
	/// <summary>
	/// Array list proxies are identified by referenceName; the first match wins, and null is
	/// returned if none matches.
	/// </summary>
	public static PlayMakerArrayListProxy GetPlaymakerListByName(GameObject _go, string _listName)
	{
		PlayMakerArrayListProxy[] pms = _go.GetComponents<PlayMakerArrayListProxy>();
		
		foreach(PlayMakerArrayListProxy pm in pms)
		{
			if(pm.referenceName == _listName)
			{
				return pm;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Here _go is the name of a PlayMaker global variable that holds the GameObject, not the
	/// object's own name.
	/// </summary>
	public static PlayMakerArrayListProxy GetPlaymakerListByName(string _go, string _listName)
	{
		GameObject go = FTKUtil.GetPlaymakerGlobalGameObject(_go);
		return FTKUtil.GetPlaymakerListByName(go, _listName);
	}
	
	public static PlayMakerHashTableProxy GetPlaymakerHashTableByName(GameObject _go, string _hashName)
	{
		PlayMakerHashTableProxy[] pms = _go.GetComponents<PlayMakerHashTableProxy>();
		
		foreach(PlayMakerHashTableProxy pm in pms)
		{
			if(pm.referenceName == _hashName)
			{
				return pm;
			}
		}
		
		return null;
	}

    //sets playmaker's Game Object stored to one of the playmaker's globals
    public static void SetFSMGlobalGameObject(string _varName, GameObject _go)
	{
		// Writes into the shared global, so every FSM reading that variable afterwards sees _go.
		FsmGameObject gameObject = FsmVariables.GlobalVariables.GetFsmGameObject(_varName);
		if(gameObject == null)
		{
			Debug.LogError("FSM Global Variable '" + _varName + "' doesn't exist.");
		}
		gameObject.Value = _go;
	}
	
	public static void SetFSMGlobalObject(string _varName, UnityEngine.Object _obj)
	{
		FsmObject ob = FsmVariables.GlobalVariables.GetFsmObject(_varName);
		if(ob == null)
		{
			Debug.LogError("FSM Global Variable '" + _varName + "' doesn't exist.");
		}
		ob.Value = _obj;
	}
	
	public static void SendEventSubFSM(PlayMakerFSM _fsm, string _event)
	{
		// SubFSMs mode routes the event from _fsm to its sub-FSMs rather than to _fsm itself.
		gEventTarget.target = FsmEventTarget.EventTarget.SubFSMs;
		_fsm.Fsm.Event(gEventTarget, _event);
	}

	/// <summary>
	/// Walks a path of sub-FSM names from _fsm downward and sends the event to the last one only;
	/// e.g. {"Combat","Attack"} means the sub-FSM named Combat, then its sub-FSM named Attack.
	/// </summary>
	public static void SendEventSubFSM(PlayMakerFSM _fsm, string[] subFSMs, string _event)
	{
		gEventTarget.target = FsmEventTarget.EventTarget.SubFSMs;

		//first get the topmost sub fsm with the name of subFSMs[0]
		Fsm subFsm = _fsm.Fsm;
		int i = 0;
		do {
			// Each step searches the current level by name whether or not that sub-FSM is active;
			// the do-while reads subFSMs[0] before any check, so subFSMs needs at least one
			// element.
			subFsm = subFsm.SubFsmList.Find(x => x.Name == subFSMs[i]);
			i++;
			if (subFsm == null)
			{
				break;
			}
		}
		while (i < subFSMs.Length);


		// Both checks are needed: a break on a missing name leaves i short of the length, while a
		// miss at the last step leaves i equal to the length but subFsm null.
		if (subFsm != null && i == subFSMs.Length)
		{
			// Switched to Self so the event goes to the found sub-FSM and not further down to its
			// children.
			gEventTarget.target = FsmEventTarget.EventTarget.Self;
			subFsm.Event (gEventTarget, _event);
		} 
		else 
		{
			Debug.LogError ("Sub FSM not found " + subFSMs.ToString ());
		}

        return;
    }

    /// <summary>
    /// Unlike SendEventSubFSM, each step considers only active sub-FSMs, and j counts how many path
    /// names were matched.
    /// </summary>
    public static bool FSMIsActiveState(PlayMakerFSM _fsm, string[] subFSMs, string _stateName)
    {
        gEventTarget.target = FsmEventTarget.EventTarget.SubFSMs;

        //first get the topmost sub fsm with the name of subFSMs[0]
        Fsm subFsm = _fsm.Fsm;
        int j = 0;
        foreach (string SFSM in subFSMs)
        {
            // If no active match exists at a level, subFsm stays where it is and the next name is
            // searched from that same level.
            foreach(Fsm SF in subFsm.SubFsmList)
            {
                if (SF.Active && SF.Name == SFSM)
                {
                    subFsm = SF;
                    j++;
                    break;
                }
            }
        }

        // True only when every name matched and the deepest FSM reached is in _stateName; e.g.
        // path {"A","B"} with only A active gives j = 1 and false.
        if (j == subFSMs.Length && subFsm.ActiveStateName == _stateName)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Compares against the deepest active sub-FSM, so a name that matches only an intermediate
    /// level of the nesting gives false.
    /// </summary>
    public static bool FSMIsActiveSubFSM(PlayMakerFSM _fsm, string _subFSM)
    {
        Fsm fsm = GetCurrentSubFSM(_fsm);
        if(fsm != null && fsm.Name == _subFSM)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Follows the same active-only walk as FSMIsActiveState, but names that are not found are
    /// skipped and the event goes to the deepest level reached, which is _fsm.Fsm itself when
    /// nothing matches.
    /// </summary>
    public static void SendEventMultiSubFSM(PlayMakerFSM _fsm, string[] subFSMs, string _event)
    {
        gEventTarget.target = FsmEventTarget.EventTarget.SubFSMs;

        Fsm subFsm = _fsm.Fsm;
        foreach (string SFSM in subFSMs)
        {
            foreach (Fsm SF in subFsm.SubFsmList)
            {
                if(SF.Active && SF.Name == SFSM)
                {
                    subFsm = SF;
                    break;
                }
            }
        }

        if (subFsm != null)
        {
            gEventTarget.target = FsmEventTarget.EventTarget.Self;
            subFsm.Event(gEventTarget, _event);
        }
        else
        {
            Debug.LogError("Sub FSM not found " + subFSMs.ToString());
        }

        return;
    }

    // get the current active subFSM
    // returns null if error occurs
    static public HutongGames.PlayMaker.Fsm GetCurrentSubFSM(PlayMakerFSM _fsm, string _subFSMName)
	{
		// Returns the deepest active sub-FSM only when its name is _subFSMName; otherwise it logs
		// the name actually found and returns null.
		Fsm subFsm = GetCurrentSubFSM(_fsm);
		if(subFsm.Name != _subFSMName)
		{
			Debug.LogErrorFormat("FSM {0} current sub fsm is not {1}. It is {2}", _fsm.name, _subFSMName, subFsm.Name);
			return null;
		}
		return subFsm;
	}

	static public HutongGames.PlayMaker.Fsm GetCurrentSubFSM(Fsm _hfsm)
	{
		Fsm subFsm = _hfsm;
        // need a safeguard in case of accidentally the _hfsm is in a state that dosent actually 
        // contain any FSM and having a state that never completes to exit from this FSM
        // To prevent such race condition, max nested FSM cannot exceed a specific numbers(10), otherwise, it will return the
        // deepest 10th FSM. 
        for (int NestDeepLimit = 0; NestDeepLimit < 10 && subFsm.SubFsmList != null && subFsm.SubFsmList.Count > 0; NestDeepLimit++)
		{
			// Takes the first active child at each level; when a level has children but none are
			// active, subFsm is unchanged and the remaining passes repeat without effect until the
			// limit of 10.
			foreach (Fsm SF in subFsm.SubFsmList) {
				if (SF.Active) 
				{
					subFsm = SF;
					break;
				}
			}
		}

		// With no sub-FSMs at all, _hfsm itself is returned.
		return subFsm;
	}

	static public HutongGames.PlayMaker.Fsm GetCurrentSubFSM(PlayMakerFSM _fsm)
	{
		return(GetCurrentSubFSM(_fsm.Fsm));
	}

	//recursively search down the fsm for any subfsm and return the current, should be the one tht will accept the event
	static public bool SendSubFSMEvent(PlayMakerFSM _fsm, string _subFSMName, string _event)
	{
		// Unlike GetCurrentSubFSM(_fsm, name), a name mismatch is not logged and shows only as the
		// false return.
		Fsm subFsm = GetCurrentSubFSM(_fsm);
		//should be on the last layer, the last one should be the only one active

		if(subFsm.Name != _subFSMName)
		{
			return false;
		}

		// Sent with the string overload, without the shared gEventTarget.
		subFsm.Event(_event);

		return true;
	}

	/// <summary>
	/// Packs r, g, b, a as four 4-byte floats in that order, hence the 16-byte buffer; each
	/// Serialize call advances index by 4.
	/// </summary>
	public static byte[] SerializeColor(System.Object customobject)
	{
		UnityEngine.Color c = (UnityEngine.Color)customobject;
		byte[] bytes = new byte[4 * 4];
		int index = 0;
		ExitGames.Client.Photon.Protocol.Serialize(c.r, bytes, ref index);
		ExitGames.Client.Photon.Protocol.Serialize(c.g, bytes, ref index);
		ExitGames.Client.Photon.Protocol.Serialize(c.b, bytes, ref index);
		ExitGames.Client.Photon.Protocol.Serialize(c.a, bytes, ref index);

		return bytes;
	}

	/// <summary>
	/// Must read the channels in the same r, g, b, a order that SerializeColor writes them.
	/// </summary>
	public static System.Object DeserializeColor(byte[] bytes)
	{
		UnityEngine.Color c = new UnityEngine.Color();
		int index = 0;
		ExitGames.Client.Photon.Protocol.Deserialize(out c.r, bytes, ref index);
		ExitGames.Client.Photon.Protocol.Deserialize(out c.g, bytes, ref index);
		ExitGames.Client.Photon.Protocol.Deserialize(out c.b, bytes, ref index);
		ExitGames.Client.Photon.Protocol.Deserialize(out c.a, bytes, ref index);

		return (System.Object)c;
	}

	//list to array converters
	public static List<T> ArrayToList<T>(T[] _array)
	{
		// Null becomes an empty list, so callers such as RemoveFIDFromArray need no null check.
		if (_array == null) {
			return new List<T>();
		}
		List<T> name = new List<T>(_array.Length);
		foreach(T n in _array)
		{
			name.Add(n);
		}		
		return name;
	}

	public static T[] ListToArray<T>(List<T> _list)
	{
		T[] aux = new T[_list.Count];
		
		int _t = 0;
		foreach(T i in _list)
		{
			aux[_t++] = i;
		}
		
		return aux;
	}
	
	/// <summary>
	/// Value-type elements are boxed into the object slots.
	/// </summary>
	public static object[] ListToObjectArray<T>(List<T> _list)
	{
		object[] aux = new object[_list.Count];
		
		int _t = 0;
		foreach(T i in _list)
		{
			aux[_t++] = i;
		}
		
		return aux;
	}
	
	/// <summary>
	/// Keys are the int indices 0 to Count - 1; e.g. a list [x, y] becomes {0: x, 1: y}.
	/// </summary>
	public static ExitGames.Client.Photon.Hashtable ListToHash<T>(List<T> _list)
	{
		ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable(_list.Count);
		int _t = 0;

		foreach(T i in _list)
		{
			ht[_t++] = i;
		}
		
		return ht;
	}

    /// <summary>
    /// Removes every entry with that PhotonID, not just the first; i only advances when nothing was
    /// removed, because RemoveAt shifts the next element into slot i.
    /// </summary>
    public static void RemoveFIDFromList(List<FTKPlayerID> _l, int _id)
    {
        int i = 0;
        while (i < _l.Count)
        {
            if (_l[i].PhotonID == _id)
            {
                _l.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }
	
	/// <summary>
	/// Same removal loop as RemoveFIDFromList, matching on the entry's m_Pid.PhotonID.
	/// </summary>
	public static void RemoveFightEntryFromList(List<EncounterSessionMC.FightOrderEntry> _l, int _id)
	{
		int i = 0;
		while(i < _l.Count)
		{
			if(_l[i].m_Pid.PhotonID == _id)
			{
				_l.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
	}

    /// <summary>
    /// Round-trips through a list and replaces the caller's reference with a new array, so any
    /// other reference to the old array still holds the removed IDs.
    /// </summary>
    public static void RemoveFIDFromArray(ref FTKPlayerID[] array, int _id)
    {
        List<FTKPlayerID> aux = ArrayToList(array);
        RemoveFIDFromList(aux, _id);
        array = ListToArray(aux);
    }
	
	public static void RemoveIntFromList(List<int> _l, int _id)
    {
        int i = 0;
        while (i < _l.Count)
        {
            if (_l[i] == _id)
            {
                _l.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
  }
    /// <summary>
    /// Matches by PhotonID only.
    /// </summary>
    public static bool ListContainsClient(List<FTKPlayerID> _pid, int _clientID)
    {
        foreach (FTKPlayerID pid in _pid)
        {
            if (pid.PhotonID == _clientID)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Rounds halves away from zero by adding or subtracting 0.5 and then truncating toward zero:
	/// 2.5 gives 3, -2.5 gives -3, and 2.4 gives 2.
	/// </summary>
	public static int RoundToInt(float _value)
	{
		return (int)(_value >= 0 ? _value + 0.5f : _value - 0.5f);
	}

	public static int Price(int _basecost, float _multiplier, bool _priceScale = true)
	{
		if (_priceScale)
		{
			GridEditor.FTK_progressionTier.ID curGameStage = GameDefinition.Instance.GetGameStage().GetCurrentProgressionTier();
			// Compounds inflation once per progression tier; e.g. base 100, multiplier 2,
			// inflation 0.5 and tier index 2 give 200 * 1.5^2 = 450.
			float value = _multiplier * _basecost * Mathf.Pow(GameFlow.Instance.m_Rules.m_Inflation + 1, (int)curGameStage);
			return RoundToInt(value);
		}
		else
		{
			// Without scaling, the price is just base times multiplier, rounded the same way.
			return RoundToInt(_basecost * _multiplier);
		}
	}
	
	/// <summary>
	/// Parses ignoring case and returns the enum's int value, or -1 for a null, empty or unknown
	/// name; the cast to int needs T to be an enum whose underlying type is int.
	/// </summary>
	public static int GetGridEditorIDValue<T>(string _enumLookup)
	{
		if (string.IsNullOrEmpty(_enumLookup))
			return -1;
		
		try 
		{		
			return (int)Enum.Parse (typeof(T), _enumLookup, true);
		} 
		catch (ArgumentException)
		{
			Debug.LogWarning (_enumLookup + "- not found in " + typeof(T).GetType().Name);
		}
		return -1;
	}

    /// <summary>
    /// args alternates values and float weights; e.g. ("a", 1f, "b", 3f) totals 4, and a roll of
    /// 2.5 exceeds a's weight 1, so 1 is subtracted and 1.5 &lt;= 3 picks "b".
    /// </summary>
    public static object RandomStringWeighted(FTKRandom _random, params object[] args)
    {
        //weights are the 2 element of the array
        float Weights = 0f;
        for (int i = 1; i < args.Length; i+=2)
        {
            // Weights must be boxed floats; unboxing any other boxed type, such as int, throws.
            Weights += (float)args[i];
        }

        if (Weights == 0f)
        {
            Debug.LogError("RandomStringWeighted Error");
            // When all weights are zero, the first value is returned after logging.
            return (string)args[0];
        }

        float roll = 0f;
        if (_random != null)
        {
            // Uses the supplied FTKRandom when one is given, otherwise Unity's global
            // Random.value.
            roll = _random.NextFloat() * Weights;
        }
        else
        {
            roll = UnityEngine.Random.value * Weights;
        }
        int i2 = 0;
        while (roll >= 0f)
        {
            if (roll <= (float)args[i2 + 1])
            {
                return args[i2];
            }
            roll -= (float)args[i2 + 1];
            i2 += 2;
        }
		return args[args.Length - 2];
    }
    /// <summary>
    /// Fisher-Yates shuffle from the back: each position n swaps with an index k from 0 to n, and k
    /// may equal n, which leaves that element in place.
    /// </summary>
    public static void Shuffle<T>(IList<T> list, FTKRandom _random = null)
    {
        int n = list.Count;
		while (n > 1)
		{ 
			n--;
            int k = 0;
            if (_random != null) 
            { 
                k = _random.Next(0, n + 1);
            }
            else
            {
                // Unity's integer Random.Range excludes its upper bound, so n + 1 makes n itself
                // reachable.
                k = UnityEngine.Random.Range(0, n + 1);
            }

			T temp = list[k];
			list[k] = list[n];
			list[n] = temp;
		}
    }

    /// <summary>
    /// Returns the bounding box of the world-space corners of rectTransform, and of every
    /// RectTransform below it when _includeChildren is set.
    /// </summary>
    public static Rect GetScreenRect(RectTransform rectTransform, Canvas canvas, bool _includeChildren)
    {
        RectTransform[] trans;
        if (_includeChildren)
        {
            trans = rectTransform.GetComponentsInChildren<RectTransform>();
        }
        else
        {
            trans = new RectTransform[] { rectTransform };
        }

        Rect screenCoordinates = new Rect();
        // Starts with the minimums very large and the maximums near zero, so the Min/Max calls
        // below pull each bound toward the corners.
        screenCoordinates.yMax = screenCoordinates.xMax = 0.000001f;
        screenCoordinates.yMin = screenCoordinates.xMin = 1000000f;
        Vector3[] corners = new Vector3[4];

        foreach(RectTransform t in trans)
        {
            // Local space corners
            t.GetLocalCorners(corners);

            for(int i = 0; i < 4; i++)
            {
                // GetLocalCorners gives corners in the transform's own space; TransformPoint moves
                // them to world space so the rects of different children can be merged.
                corners[i] = t.TransformPoint(corners[i]);
            }

            foreach (Vector3 v in corners)
            {
                screenCoordinates.xMin = Mathf.Min(v.x, screenCoordinates.xMin);
                screenCoordinates.xMax = Mathf.Max(v.x, screenCoordinates.xMax);
                screenCoordinates.yMin = Mathf.Min(v.y, screenCoordinates.yMin);
                screenCoordinates.yMax = Mathf.Max(v.y, screenCoordinates.yMax);
            }
        }
        
        return screenCoordinates;
    }
	
	public static FTKPlayerID[] GetAllClientFTKPlayerID()
	{
		// Includes the local player; the order follows PhotonNetwork.playerList.
		FTKPlayerID[] ret = new FTKPlayerID[PhotonNetwork.playerList.Length];
		int i = 0;
		foreach(PhotonPlayer ep in PhotonNetwork.playerList)
		{
			FTKPlayerID pid = new FTKPlayerID(ep);
			ret[i++] = pid;
		}
		
		return ret;
	}
	
	public static FTKPlayerID[] GetAllOtherClientFTKPlayerID()
	{
		// Sized one less than the player list, which assumes the local player appears in it
		// exactly once.
		FTKPlayerID[] ret = new FTKPlayerID[PhotonNetwork.playerList.Length - 1];
		int i = 0;
		foreach(PhotonPlayer ep in PhotonNetwork.playerList)
		{
			//make sure it's not its own client id
			if(ep.ID != PhotonNetwork.player.ID)
			{
				FTKPlayerID pid = new FTKPlayerID(ep);
				ret[i++] = pid;
			}
		}
		
		return ret;
	}
	
	public static void SetLightProbe(GameObject _go, bool _lb)
	{
		// GetComponentsInChildren includes _go's own active renderers as well as those of its
		// active descendants.
		Renderer[] renderers = _go.GetComponentsInChildren<Renderer>();
		
		foreach(Renderer r in renderers)
		{
			r.useLightProbes = _lb;
		}
	}
	
	public static void SetUpdateOffscreen(GameObject _go, bool _updateOffscreen)
	{
		SkinnedMeshRenderer[] renderers = _go.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach(SkinnedMeshRenderer r in renderers)
		{
			r.updateWhenOffscreen = _updateOffscreen;
		}
	}
	
	public static void DisplayWeaponProficiencyError(GridEditor.FTK_itembase.ID _w)
	{
		string proficiencyError = "Bad Proficiency:  ";
		proficiencyError += _w;
		UnityEngine.Debug.LogError(proficiencyError);
	}
	
	/// <summary>
	/// Rebuilds the options from _ar, localizing each string through the given table unless it is
	/// None; a _default at or beyond _ar.Length falls back to the first option.
	/// </summary>
	public static void FillDropdown(Dropdown _dd, string[] _ar, FTKLocalizationUI.TableName _locTable, int _default)
	{
		_dd.ClearOptions ();
		foreach (string s in _ar) {
			string menuStr = s;
			if(_locTable != FTKLocalizationUI.TableName.None)
			{
				menuStr = FTKHub.LocalizeString(_locTable.ToString(), s);
			}
			Dropdown.OptionData d = new Dropdown.OptionData(menuStr);
			_dd.options.Add(d);
		}
		
		if(_default >= _ar.Length)
		{
			_default = 0;
		}
		
		_dd.value = _default;
		// Updates the caption to match the value set above.
		_dd.RefreshShownValue ();
	}
	
	/// <summary>
	/// Expects exactly three comma-separated parts, as EncodeJoinSecret writes them: room, region
	/// enum name, version. Any other count clears every output and returns false, while an unknown
	/// region name makes Enum.Parse throw.
	/// </summary>
	public static bool DecodeJoinSecret(string _secret, out string _roomName, out CloudRegionCode _regionCode, out string _ver)
	{
		string[] splitStr = _secret.Split(',');
		if(splitStr.Length == 3)
		{
			_roomName = splitStr[0];
			_regionCode = (CloudRegionCode)System.Enum.Parse(typeof(CloudRegionCode), splitStr[1]);
			_ver = splitStr[2];
			return true;
		}
		
		_roomName = string.Empty;
		_regionCode = CloudRegionCode.none;
		_ver = string.Empty;
		return false;
	}
	
	public static string EncodeJoinSecret(string _roomName, CloudRegionCode _regionCode, string _ver)
	{
		// The room name and version must not contain commas, or DecodeJoinSecret will see a
		// different part count and reject the result.
		return string.Format("{0},{1},{2}", _roomName, _regionCode, _ver);
	}

    public static float Combination(int _n, int _k)
    {
        // n choose k; e.g. Combination(4, 2) = 24 / (2 * 2) = 6. Factorial works in int, so its
        // results are exact only up to 12!.
        return (float)Factorial(_n) / (Factorial(_k) * Factorial(_n - _k));
    }

    public static int Factorial(int i)
    {
        // Returns 1 for 0, 1 and any negative input.
        if (i <= 1)
            return 1;
        return i * Factorial(i - 1);
    }

    public static float CalcSkillValue(float p, int n, int k)
    {
        float q = 1.0f - p;
        // Binomial chance of exactly k successes in n tries with success chance p; e.g. p 0.5, n
        // 2, k 1 gives 2 * 0.5 * 0.5 = 0.5.
        float Ev = Combination(n, k) * Mathf.Pow(p, k) * Mathf.Pow(q, n - k);
        return Ev;
    }

	public static EncounterSessionMC.FightOrderEntry[] DupFightOrderListToArray(List<EncounterSessionMC.FightOrderEntry> _src)
	{
		EncounterSessionMC.FightOrderEntry[] dup = new EncounterSessionMC.FightOrderEntry[_src.Count];
		for(int i = 0; i < _src.Count; i++)
		{
			// Calls the FightOrderEntry(entry) constructor for each element instead of storing the
			// originals.
			dup[i] = new EncounterSessionMC.FightOrderEntry(_src[i]);
		}
		
		return dup;
	}
	
	public static List<EncounterSessionMC.FightOrderEntry> DupFightOrderList(List<EncounterSessionMC.FightOrderEntry> _src)
	{
		List<EncounterSessionMC.FightOrderEntry> dup = new List<EncounterSessionMC.FightOrderEntry>(_src.Count);		
		for(int i = 0; i < _src.Count; i++)
		{
			dup.Add(new EncounterSessionMC.FightOrderEntry(_src[i]));
		}
		return dup;
	}
	
	/// <summary>
	/// Extends the combat timeline: for each combatant it finds their latest entry, then keeps
	/// adding entries spaced by the time from their quickness until the time reaches the cutoff,
	/// inserting each in m_TTA order. It then truncates the list to m_CombatTimelineMaxEntry
	/// entries. _startEntryID provides the entry IDs and advances once per new entry.
	/// </summary>
	public static void ExpandFightOrderList(List<FTKPlayerID> _combatantList, float _fastestTime, List<EncounterSessionMC.FightOrderEntry> _list, ref int _startEntryID)
	{	
		List<EncounterSessionMC.FightOrderEntry> revList = new List<EncounterSessionMC.FightOrderEntry>(_list);
		// Reversed copy, so the first match found for each combatant is their most recent entry in
		// _list.
		revList.Reverse();

		Dictionary<FTKPlayerID, float> QuTime = new Dictionary<FTKPlayerID, float>();
		Dictionary<FTKPlayerID, int> QuickEntry = new Dictionary<FTKPlayerID, int>();

		foreach(FTKPlayerID pid in _combatantList)
		{
			float t = 0f;
			int id = -1;
			//get the most recent entry for this _pid
			foreach(EncounterSessionMC.FightOrderEntry o in revList)
			{
				if(o.m_Pid == pid)
				{
					t = o.m_TTA;
					id = o.m_EntryID;
					break;
				}
			}
			// A combatant with no entry gets time 0 and id -1, which later sends them down the
			// m_TimeToAttack branch.
			QuTime[pid] = t;
			QuickEntry[pid] = id;
		}

		// Cutoff time; e.g. a fastest time of 0.5 and a maximum of 8 entries give 0.5 * 8 + 1 = 5.
		float timeMax = _fastestTime * VisualParams.Instance.m_CombatTimelineMaxEntry + 1.0f;
        foreach (FTKPlayerID pid in _combatantList)
		{
			int quickEntryInMainList = -1;
			int tempIndex = 0;
            float quickTime = 0f;

            // Finds the position of that latest entry in _list; new entries are only inserted at
            // or after it, which keeps each combatant's turns in order.
            foreach (EncounterSessionMC.FightOrderEntry o in _list)
			{
				if(QuickEntry[pid] == o.m_EntryID)
				{
					quickEntryInMainList = tempIndex;
				}
				tempIndex++;
			}
			CharacterDummy c = (CharacterDummy)EncounterSession.Instance.m_Dummies[pid];
            // A Time-category suffering proficiency supplies quickTime; while the next turn would
            // fall before it, the step uses GetCombatQuickness(true) instead of
            // GetCombatQuickness(false).
            if (c.m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Time))
            {
                quickTime = c.m_SufferingProficiencies[ProficiencyBase.Category.Time].m_Time;
            }

            float t2 = 0f;
			if(quickEntryInMainList != -1)
			{
				float tType2 = QuTime[pid] + GetQuicknessToTime(c.GetCombatQuickness(false));
                if (quickTime > tType2)
                {
                    t2 = QuTime[pid] + GetQuicknessToTime(c.GetCombatQuickness(true));

                } 
                else
                {
                    t2 = tType2;
                }   
			}
			else
			{
				// With no earlier entry, the first turn comes from the dummy's m_TimeToAttack and
				// the search for an insert slot starts at the head of the list.
				CharacterDummy d = (CharacterDummy)EncounterSession.Instance.m_Dummies[pid];
				t2 = d.m_TimeToAttack;
				quickEntryInMainList = 0;
			}
			
			while(t2 < timeMax)
			{
				int insertIndex = -1;
				if(quickEntryInMainList != -1)
				{
					// Looks for the first entry with a later time at or after the last insertion;
					// entries with an equal time stay ahead of the new one because the test is
					// strict.
					for(int i = quickEntryInMainList; i < _list.Count; i++)
					{
						if(t2 < _list[i].m_TTA)
						{
							insertIndex = i;
							break;
						}
					}
				}
				
				EncounterSessionMC.FightOrderEntry e = new EncounterSessionMC.FightOrderEntry(pid, _startEntryID++);
				e.m_TTA = t2;
				
				if(insertIndex != -1)
				{
					_list.Insert(insertIndex, e);
					// The next search starts here, so the combatant's later entries land after
					// this one.
					quickEntryInMainList = insertIndex;
				}
				else
				{
					_list.Add(e);
					quickEntryInMainList = _list.Count - 1;
				}
				
				// Next turn time; e.g. quickness 2 gives a step of 0.5, so from t2 = 1 the next
				// turn is 1.5, unless quickTime exceeds 1.5, in which case the step comes from
				// GetCombatQuickness(true).
				float t3 = t2 + GetQuicknessToTime(c.GetCombatQuickness(false));
				if(quickTime > t3)
				{
					t2 += GetQuicknessToTime(c.GetCombatQuickness(true));
				}
				else 
				{
					t2 = t3;
				}
			}
		}
		
		// Keeps only the first m_CombatTimelineMaxEntry entries; _list must hold at least that
		// many here, or RemoveRange throws.
		_list.RemoveRange(VisualParams.Instance.m_CombatTimelineMaxEntry, _list.Count - VisualParams.Instance.m_CombatTimelineMaxEntry);
	}
	
	public static void RemoveFromFightList(List<EncounterSessionMC.FightOrderEntry> _list, FTKPlayerID _id)
	{
		// Matches are collected first and removed afterwards, because removing from _list inside
		// its own foreach would throw.
		List<EncounterSessionMC.FightOrderEntry> removeList = new List<EncounterSessionMC.FightOrderEntry>();
		foreach(EncounterSessionMC.FightOrderEntry o in _list)
		{
			if(o.m_Pid == _id)
			{
				removeList.Add(o);
			}
		}
		
		foreach(EncounterSessionMC.FightOrderEntry o in removeList)
		{
			_list.Remove(o);
		}
	}
	
	public static float GetQuicknessToTime(float _q)
	{
		// Converts quickness into the time between turns, e.g. 4 gives 0.25; zero is replaced by
		// 0.01, giving 100 instead of infinity.
		if(_q == 0)
		{
			Debug.Log("QuicknessToTime Error - _q == 0");
			_q = 0.01f;
		}
		return (1.0f / _q);
	}
	
	public static float GetQuicknessMod(float _quickness, float _mod)
	{
		// Keeps the modified quickness between the game's minimum stat and its quickness overdrive
		// cap.
		return Mathf.Clamp(_quickness + _mod, GameFlow.Instance.m_MinCharacterStat, GameFlow.Instance.m_MaxQuicknessOverdrive);
	}
	
	public static uint[] VOICE_EVENTS = new uint[] { AK.EVENTS.PLAY_VO_AMB_APPEAR, AK.EVENTS.PLAY_VO_ATTACK, AK.EVENTS.PLAY_VO_DAMAGE, AK.EVENTS.PLAY_VO_DEATH, AK.EVENTS.PLAY_VO_SPECIAL, AK.EVENTS.PLAY_VO_TAUNT};
	
	//for debugging! don't call this for a real release
	public static void ShowCharacterVoiceID(CharacterEventListener avatar)
	{
		System.Type[] types = new System.Type[] { typeof(AK.SWITCHES.VO_AMB_APPEAR), typeof(AK.SWITCHES.VO_ATTACK), typeof(AK.SWITCHES.VO_DAMAGE), typeof(AK.SWITCHES.VO_DEATH), typeof(AK.SWITCHES.VO_SPECIAL), typeof(AK.SWITCHES.VO_TAUNT) };
		
		for(int i = 0; i < types.Length; i++)
		{
			// Reads each switch group's public static GROUP id by reflection, then asks the avatar
			// which switch value it currently has for that group.
			System.Reflection.FieldInfo groupField = types[i].GetField("GROUP", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

			object objgroupId = groupField.GetValue(null);
			AKRESULT value;
			uint voiceGroupInSwitch;
			avatar.GetSwitch((uint)objgroupId, out value,  out voiceGroupInSwitch);

			Type internalSwitchType = types[i].GetNestedType("SWITCH");
			System.Reflection.FieldInfo[] switchFields = internalSwitchType.GetFields( System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			string switchStr = string.Empty;
			// Maps the numeric switch value back to the name of its constant by scanning the
			// nested SWITCH class; switchStr stays empty when no constant matches.
			foreach(System.Reflection.FieldInfo f in switchFields)
			{
				uint fi = (uint)f.GetValue(null);
				if(fi == voiceGroupInSwitch)
				{
					switchStr = f.Name;
					break;
				}
			}
			Debug.LogFormat("{0}: {1} - {2}", types[i].Name, switchStr, value);
		}
	}
	
	public static bool IsTypeInList<T>(T _base, List<T> _list)
	{
		foreach (T item in _list)
		{
			// Compares runtime types: true when an item's type equals _base's runtime type or
			// derives from it, whatever T is.
			if(item.GetType().IsSubclassOf(_base.GetType()) || item.GetType() == _base.GetType())
			{
				return true;
			}
		}
		return false;
	}

    public static object CloneObject(object _src)
    {
        // A JsonUtility round trip, so only fields that JsonUtility serializes are carried over;
        // all others take their defaults in the copy.
        string json = JsonUtility.ToJson(_src);

        return JsonUtility.FromJson(json, _src.GetType());
    }
}

/// <summary>
/// Extension-method wrappers that forward to FTKUtil or FTKHub, so the calls read as methods on the
/// value itself.
/// </summary>
public static class FTKHelper
{
	public static bool IsNullOrEmpty(this Array array)
	{
		// Works on a null reference because an extension method is a static call.
		return (array == null || array.Length == 0);
	}

	public static bool IsNotNullOrEmpty(this string _s)
	{
		return !string.IsNullOrEmpty(_s);
	}

	public static void Shuffle<T>(this IList<T> _list, FTKRandom _random = null)
	{
		FTKUtil.Shuffle(_list, _random);
	}

	public static List<T> ArrayToList<T>(this T[] _array)
	{
		return FTKUtil.ArrayToList(_array);
	}

	public static int RoundToInt(this float _value)
	{
		return FTKUtil.RoundToInt(_value);
	}

	public static string Localized<T>(this string _s) where T : Google2u.IGoogle2uDB
	{
		return FTKHub.Localized<T>(_s);
	}
}



namespace RoomDef
{
    /// <summary>
    /// Holds a room's MiniHexDungeon.RoomInfo together with the Base object stored as its
    /// generator.
    /// </summary>
    public class RoomSoFarInfo
    {
        public Base m_Generator;
        public MiniHexDungeon.RoomInfo m_RoomInfo;

        public RoomSoFarInfo(Base _b, MiniHexDungeon.RoomInfo _ri)
        {
            m_Generator = _b;
            m_RoomInfo = _ri;
        }
    }
}
