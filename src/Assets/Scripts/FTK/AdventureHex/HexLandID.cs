/*
 * Identifies a hex by a parent index and an index within it, with (-1,-1) meaning none. Two IDs
 * are equal when both indices match, and the hash mixes both. Serialize and Deserialize pack the
 * pair into 8 bytes with Photon's Protocol, big index first.
 */
using UnityEngine;
using ExitGames.Client.Photon;

[System.Serializable]
public class HexLandID
{
    public int m_BigIndex = -1;
    public int m_SmallIndex = -1;

    /// <summary>
    /// Fields default to -1, so new HexLandID() also equals this.
    /// </summary>
    public static HexLandID NullHexLandID = new HexLandID(-1, -1);

    public HexLandID() { }

    public HexLandID(HexLand _hexLand)
    {
        // Takes the parent index as the big index and the hex's own index as the small one.
        m_BigIndex = _hexLand.m_ParentIndex; 
        m_SmallIndex = _hexLand.m_Index;
    }

    public HexLandID(int _bigIndex, int _smallIndex)
    {
        m_BigIndex = _bigIndex;
        m_SmallIndex = _smallIndex;
    }

    /// <summary>
    /// True for a null reference or for the (-1,-1) pair.
    /// </summary>
    public static bool IsNull(HexLandID _hexID) { return (_hexID == null || _hexID == NullHexLandID); }

    public static bool operator ==(HexLandID _id0, HexLandID _id1)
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

        if (_id0.m_BigIndex == _id1.m_BigIndex && _id0.m_SmallIndex == _id1.m_SmallIndex)
            return true;

        return false;
    }
    public override bool Equals(object obj)
    {
        return this == (HexLandID)obj;
    }
    public static bool operator !=(HexLandID _id0, HexLandID _id1)
    {
        return !(_id0 == _id1);
    }
    /// <summary>
    /// Example: for (1,2), 23*37+1 = 852, then 852*37+2 = 31526; unchecked lets large indices wrap
    /// without throwing.
    /// </summary>
    public override int GetHashCode()
    {
        unchecked
        {
            int hash = 23;
            hash = hash * 37 + m_BigIndex;
            hash = hash * 37 + m_SmallIndex;
            return hash;
        }
    }
    
    public HexLand GetHexLand() { return FTKHub.Instance.GetHexLand(m_BigIndex, m_SmallIndex); }

    public static int SerializeSize()
    {
        return sizeof(int) + sizeof(int); // 2 x int
    }

    /// <summary>
    /// Writes the big index and then the small one into a fresh 8-byte array.
    /// </summary>
    public static byte[] Serialize(object customobject)
    {
        int bindex = ((HexLandID)customobject).m_BigIndex;
        int sindex = ((HexLandID)customobject).m_SmallIndex;
        byte[] outData = new byte[sizeof(int) + sizeof(int)]; // 2 x int
        int Offset = 0;
        Protocol.Serialize((int)bindex, outData, ref Offset);
        Protocol.Serialize((int)sindex, outData, ref Offset);
        return outData;
    }

    public static object Deserialize(byte[] bytes)
    {
        int Offset = 0;
        return Deserialize(bytes, ref Offset);
    }
    /// <summary>
    /// Reads the big index and then the small one, advancing offset by 8.
    /// </summary>
    public static object Deserialize(byte[] bytes, ref int offset)
    {
        int bindex, sindex;
        Protocol.Deserialize(out bindex, bytes, ref offset);
        Protocol.Deserialize(out sindex, bytes, ref offset);
        return new HexLandID(bindex, sindex);
    }
}
