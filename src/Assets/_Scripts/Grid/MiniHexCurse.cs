/*
 * A curse hazard on a mini hex: entering it quickly decays the hex and, unless the character is
 * curse-immune, plays a sound and gives that character a random curse.
 */
using UnityEngine;

public class MiniHexCurse : MiniHexHazard
{
	[System.NonSerialized]
	public int m_LifeTime;

	protected override void Awake()
	{
		base.Awake();
	}

	public void UpdateRound()
	{
	}

	[PunRPC]
	public void MoveTo(int _bigIndex, int _smallIndex, int _lifeTime)
	{
		PlaceAt(_bigIndex, _smallIndex);
	}

	public override void StateDataSerializePrepare()
	{
		base.StateDataSerializePrepare();
		// Slots 1 and 2 carry the parent hex index and this hex's index, the pair MoveTo hands to
		// PlaceAt.
		m_PhotonView.instantiationData[1] = m_HexLand.m_ParentIndex;
		m_PhotonView.instantiationData[2] = m_HexLand.m_Index;
	}

	public override void OnPlayerEnter(CharacterOverworld _cow)
	{
		base.OnPlayerEnter(_cow);
		if (GameLogic.Instance.IsMasterClient)
		{
			GameLogic.Instance.m_HazardHexManager.m_CurrentCurseCount--;
		}
		DecayHexRPC(GridEditor.FTK_hexDecayTime.ID.VeryFast);
		if (_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Curse))
		{
			return;
		}
		PlaySound();
		// Only the owning client applies the curse, and not while the character is loading.
		if (_cow.m_PhotonView.isMine && !_cow.m_IsLoading)
		{
			_cow.m_CharacterStats.SetNewCurse(CharacterStats.GetRandomCurse(), false, true);
		}
	}
}
