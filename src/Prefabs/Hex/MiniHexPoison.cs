/*
 * A poison hazard hex whose lifetime counts down each round, twice as fast while it rains. When a
 * character enters while the hex is not decaying, it starts decaying and raises that character's
 * poison level to 1 if it is lower.
 */
using UnityEngine;
using GridEditor;

public class MiniHexPoison : MiniHexHazard
{
	public int m_LifeTime;
	public enum InstantiationDataPoison
	{
		LifeTime = 3,

		COUNT = LifeTime + 1
	}

	public override void Awake2()
	{
		base.Awake2();
		// The lifetime sits in slot 3 of the network instantiation payload.
		m_LifeTime = (int)m_PhotonView.instantiationData[(int)InstantiationDataPoison.LifeTime];
	}

	public void UpdateRound()
	{
		m_LifeTime--;
		if( GameLogic.Instance.m_WeatherManager.IsItRaining() )
		{
			m_LifeTime--;
		}
	}

	[PunRPC]
	public void MoveTo(int _bigIndex, int _smallIndex, int _lifeTime)
	{
		m_LifeTime = _lifeTime;
		PlaceAt(_bigIndex, _smallIndex);
	}

	public override void StateDataSerializePrepare()
	{
		base.StateDataSerializePrepare();
		m_PhotonView.instantiationData[(int)InstantiationData.ParentIndex] = m_HexLand.m_ParentIndex;
		m_PhotonView.instantiationData[(int)InstantiationData.Index] = m_HexLand.m_Index;
	}

    public override void OnPlayerEnter(CharacterOverworld _cow)
    {
		base.OnPlayerEnter(_cow);

		// Once the hex is decaying, it does nothing more, so the hazard count and the poison apply
		// at most once per decay.
		if (m_Decaying)
		{
			return;
		}

		if (GameLogic.Instance.IsMasterClient)
		{
			GameLogic.Instance.m_HazardHexManager.m_CurrentPoisonCount--;
		}

		this.DecayHexRPC(FTK_hexDecayTime.ID.VeryFast);

		int _poisonLevel = 1;

		if (_cow.m_CharacterStats.m_PoisonLvl < _poisonLevel)
		{
			// Only the owning client that is not mid-load sets the poison. The sound plays on each
			// client unless the character is immune.
			if (_cow.m_PhotonView.isMine && !_cow.m_IsLoading)
			{
				_cow.m_CharacterStats.SetPoison(_poisonLevel, true, true);
			}

			if (!_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Poison))
			{
				PlaySound();
			}
		}
	}
}
