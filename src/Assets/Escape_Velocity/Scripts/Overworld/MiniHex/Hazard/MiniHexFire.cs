/*
 * Acts as a fire hazard that burns once: the first entry while it is not decaying starts a very
 * fast decay, and the owning character, unless loading, takes the tier's low-health damage and
 * stops walking.
 */
using UnityEngine;
using Photon;
using GridEditor;

public class MiniHexFire : MiniHexHazard
{
	public FTK_enemyCombat.DestroyHex m_Destroy;
	public bool m_WillFire = false;
	public Transform m_ParticleRoot;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void UpdateTurn(bool _isNewRound)
	{
		base.UpdateTurn(_isNewRound);
	}

	public override void OnPlayerEnter(CharacterOverworld _cow)
	{
		base.OnPlayerEnter(_cow);

		// An already decaying fire does nothing, which limits each fire to one hit.
		if (m_Decaying)
			return;

		// The decay is called locally here rather than through RPCAllSelf.
		DecayHexRPC(FTK_hexDecayTime.ID.VeryFast);
		// Damage is applied only on the owner's client and not during loading, so restoring a save
		// does not burn the character again.
		if (_cow.IsOwner && !_cow.m_IsLoading)
		{
			int damage = GameDefinition.Instance.GetGameStage().GetProgressionTierDB().m_LowHealth;
			_cow.m_CharacterStats.TakeSecondaryDamageNonCombat(damage, CharacterStats.SecondayDamageType.Default, true);
			_cow.StopWalk();
		}
	}
}
