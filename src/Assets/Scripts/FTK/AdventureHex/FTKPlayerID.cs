/*
 * Identifies a participant by turn index and Photon actor ID, where negative IDs mark enemies.
 * Equality needs the same turn index, and any two positive actor IDs count as equal, so players
 * are matched by turn slot. The static Serialize and Deserialize methods pack the two ints into 8
 * bytes with Photon's Protocol, in the same order both ways. Helpers resolve the ID to the room's
 * PhotonPlayer or, through FTKHub, to a CharacterOverworld.
 */
using UnityEngine;
using System;
using ExitGames.Client.Photon;


[System.Serializable]
public struct FTKPlayerID
{
    public int m_TurnIndex;     // position in turn-cycle
    public int m_PhotonID;      // remote player ID, <0 for Enemy

    /// <summary>
    /// Turn index starts at 0 here.
    /// </summary>
    public FTKPlayerID(PhotonPlayer _pp)
    {
        m_TurnIndex = 0;
        m_PhotonID = _pp.ID;
    }

    public FTKPlayerID(FTKPlayerID _copyFrom)
    {
        m_TurnIndex = _copyFrom.m_TurnIndex;
        m_PhotonID = _copyFrom.m_PhotonID;
    }

    public FTKPlayerID(int _turnIndex, int _PhotonID)
    {
        m_TurnIndex = _turnIndex;
        m_PhotonID = _PhotonID;
    }

    public static FTKPlayerID DefaultEnemy { get { return new FTKPlayerID() { m_TurnIndex = 0, m_PhotonID = -1 }; } }
    public static FTKPlayerID Null { get { return new FTKPlayerID() { m_TurnIndex = 0, m_PhotonID = 0 }; } }
    /// <summary>
    /// A default FTKPlayerID equals Null; DefaultEnemy does not, since its actor ID is -1.
    /// </summary>
    public static bool IsNull(FTKPlayerID _fid) { return (false || _fid == Null); }

    public static bool operator ==(FTKPlayerID _id0, FTKPlayerID _id1)
    {
        bool bNullID0 = object.ReferenceEquals(null, _id0);
        bool bNullID1 = object.ReferenceEquals(null, _id1);

        // check for nulls
        if (bNullID0 && bNullID1)
            return true;
        else if (bNullID0 || bNullID1)
            return false;
        else if (object.ReferenceEquals(_id0, _id1))
            return true;

        // Example: (2,5) == (2,9) is true, (2,0) == (2,5) is false because 0 is not positive, and
        // (2,-1) == (2,-2) is false.
        if (_id0.m_TurnIndex == _id1.m_TurnIndex)
        {
            if(_id0.m_PhotonID > 0 && _id1.m_PhotonID > 0)
                return true;
            return _id0.m_PhotonID == _id1.m_PhotonID;
        }
        return false;
    }
    /// <summary>
    /// obj must be a boxed FTKPlayerID, or the cast throws.
    /// </summary>
    public override bool Equals(object obj)
    {
        return this == (FTKPlayerID)obj;
    }
    public static bool operator !=(FTKPlayerID _id0, FTKPlayerID _id1)
    {
        return !(_id0 == _id1);
    }
    public override int GetHashCode()
    {
        // Hashes only the turn index, which agrees with ==, since equal IDs always share a turn
        // index.
        return m_TurnIndex.GetHashCode();
    }


    public int TurnIndex { get { return m_TurnIndex; } }
    public int PhotonID { get { return m_PhotonID; } }
    public void SetPhotonID(int id) { m_PhotonID = id; }
    public bool IsLocal() { PhotonPlayer pp = m_PhotonPlayer; return pp != null && pp.IsLocal; }
    /// <summary>
    /// An actor ID of 0, as in Null, counts as a player.
    /// </summary>
    public bool IsPlayer() { return m_PhotonID >= 0; }
    public bool IsEnemy() { return m_PhotonID < 0; }
    public PhotonPlayer m_PhotonPlayer
    {
        get
        {
            // Looks the actor ID up in the peer's actor table and gives null when that ID is not
            // in it.
            if (PhotonNetwork.networkingPeer.mActors.ContainsKey(m_PhotonID))
                return PhotonNetwork.networkingPeer.mActors[m_PhotonID];
            return null;
        }
    }

    
    public static byte[] Serialize(object customobject)
    {
        byte[] outData = new byte[SerializedSize()]; // 4 bytes turn index + 4bytes Photon index
        int Offset = 0;
        Serialize(customobject, outData, ref Offset);
        return outData;
    }
    /// <summary>
    /// Writes the turn index and then the Photon ID, 4 bytes each, advancing offset by 8; bytes
    /// needs 8 free bytes from offset.
    /// </summary>
    public static void Serialize(object customobject, byte[] bytes, ref int offset)
    {
        int turnIndex = ((FTKPlayerID)customobject).m_TurnIndex;
        int photonID = ((FTKPlayerID)customobject).m_PhotonID;
        Protocol.Serialize((int)turnIndex, bytes, ref offset);
        Protocol.Serialize((int)photonID, bytes, ref offset);
    }
    public static object Deserialize(byte[] bytes)
    {
        int Offset = 0;
        return Deserialize(bytes, ref Offset);
    }
    /// <summary>
    /// Reads in the order Serialize writes: turn index, then Photon ID.
    /// </summary>
    public static object Deserialize(byte[] bytes, ref int offset)
    {
        int turnIndex, photonID;
        Protocol.Deserialize(out turnIndex, bytes, ref offset);
        Protocol.Deserialize(out photonID, bytes, ref offset);
        return new FTKPlayerID(turnIndex, photonID);
    }
    public static int SerializedSize()
    {
        return 4 + 4/* int * 2*/;
    }

    /// <summary>
    /// Resolves this ID to its character through FTKHub.
    /// </summary>
    public CharacterOverworld GetCow() { return (FTKHub.Instance).GetCharacterOverworldByFID(this); }
}
