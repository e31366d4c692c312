/*
 * A portal point of interest linked to a destination hex, read from the instantiation payload in
 * Awake2. Initialize starts its decay timer. Entering it plays effects on both ends and waits 0.75
 * seconds before moving the character to the destination. During the move, the far portal's
 * location menu is blocked. The portal counts as still opening until the destination hex holds a
 * portal of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using Google2u;
using System.Collections;
using GridEditor;

public class MiniHexPortal : MiniHexInfo
{
	public HexLand	m_PortalDestination;
	[FTKSerialize]
	public HexLandID m_PortalDestinationID;

	// True until the portal at the other end stands: it then shows as a portal still opening.
	public bool m_IsWaitingForBoot
	{
		get { return m_PortalDestination == null || !(m_PortalDestination.m_POI is MiniHexPortal); }
	}

	public enum InstantiationDataPortal
	{
		DestinationID = InstantiationData.COUNT,

		COUNT		//4
	}

	public override void Awake2()
	{
		base.Awake2();
		m_PortalDestinationID = (HexLandID)m_PhotonView.instantiationData[(int)InstantiationDataPortal.DestinationID];
		m_PortalDestination = m_PortalDestinationID.GetHexLand();
	}

	public override void Initialize()
	{
		base.Initialize();
		CreateTimer(GameLogic.Instance.m_MiscManager.m_PortalDecay);
	}

	public override bool ShowLocationMenu()
	{
		if (m_BlockLocationMenu)
		{
			return false;
		}
		return true;
	}

	public void OnEnterPortal(CharacterOverworld _cow)
	{
		// Only the owning client runs the menu events and the move sequence.
		if(_cow.IsOwner)
		{
			uiLocationMenuDisplay.Instance.HideTemporarily();
			uiLocationMenuDisplay.Instance.m_ContinueFSM.SetEvent("EnterPortal");
			StartCoroutine(OnEnterPortalSequence(_cow));
		}
	}

	IEnumerator OnEnterPortalSequence(CharacterOverworld _cow)
	{
		// The cast assumes the destination already holds a portal, which is the case whenever
		// m_IsWaitingForBoot is false.
		MiniHexPortal otherPortal = (MiniHexPortal)m_PortalDestination.m_POI;
		GameLogic.Instance.InstantiateGameObjectOnHexland("fxUsePortal", _cow.m_HexLand.GetHexLandID(), "");
		GameLogic.Instance.InstantiateGameObjectOnHexland("fxUsePortal", m_PortalDestination.GetHexLandID(), "");
		AudioManager.Instance.AudioEvent("Play_gui_ex_poi_teleport_portal_use", null);

		yield return new WaitForSeconds(0.75f);

		// The block is set only around PortalMoveTo, so arriving on the far hex does not open that
		// portal's location menu. It is cleared straight after the move.
		otherPortal.m_BlockLocationMenu = true;
		_cow.PortalMoveTo(m_PortalDestination);
		otherPortal.m_BlockLocationMenu = false;
		Movement.Instance.StopTracking();
	}

	public override MiniHexInfo.PoiProfile GetPOIProfile()
	{
		PoiProfile _profile = new PoiProfile();
		_profile.m_Title = this.GetPOIDisplayValue();
		_profile.m_Effect = FTKHub.Localized<TextInfo>("STR_" + this.GetIDString() + "Effect");
		_profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.StatMod];
		return _profile;
	}

	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

		switch (_entry.m_MethodInfo.Name)
		{
			case "OnEnterPortal":
				// When the menu is only being peeked, the entry stays visible but its button is
				// disabled.
				if (_isPeep)
				{
					_entry.DisableButton();
				}
				break;
		}
	}
}
