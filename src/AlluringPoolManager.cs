/*
 * Orders the alluring pools by their distance from the start point of interest once at
 * initialization, then passes each turn update to every pool in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlluringPoolManager : GameLogicManagerBase {
	
	public List<MiniHexInfo> m_OrderedPools;

    public override void Initialize(bool _isLoadGame)
    {
		m_OrderedPools = new List<MiniHexInfo>();
		List<MiniHexInfo> unordered = GameLogic.Instance.GetPOIList( MiniHexInfo.MiniHexType.AlluringPool );
		List<MiniHexInfo> remaining = new List<MiniHexInfo>(unordered);
		// Each pass moves the pool nearest the start POI out of the working copy into
		// m_OrderedPools, so the loop stops once every pool has been moved; distance is always
		// measured from the start POI, not from the pool added before.
		while (m_OrderedPools.Count != unordered.Count)
		{
			//Next closest
			MiniHexInfo nextPool = GetClosestPoolFromRemaining(remaining);
			m_OrderedPools.Add(nextPool);
		}

	}
	
    public override void UpdateTurn(bool _isNewRound)
    {

		foreach( MiniHexInfo pool in m_OrderedPools )
		{
			pool.UpdateTurn(_isNewRound);
		}

	}

	/// <summary>
	/// Scans the remaining pools, keeps the one with the smallest distance to the start POI,
	/// removes it from the caller's list and returns it.
	/// </summary>
	MiniHexAlluringPool GetClosestPoolFromRemaining(List<MiniHexInfo> _remaining)
	{
		float closestDist = float.PositiveInfinity;
		MiniHexAlluringPool closestPool = null;
		foreach (MiniHexAlluringPool remaining in _remaining)
		{
			float dist = Vector3.Distance(FTKHub.Instance.m_StartPOI.transform.position, remaining.transform.position);
			if( dist < closestDist)
			{
				closestDist = dist;
				closestPool = remaining;
			}
		}

		_remaining.Remove(closestPool);
		return closestPool;
	}

}
