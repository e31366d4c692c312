/*
 * A temporary camp that decays after m_SafeCampDecay, with its tent tinted in its owner's main
 * color. It offers Rest and Meditate. Rest increments the character's inn queue counter, and
 * Meditate grants 100 focus points. Either choice closes the location menu and forces the turn to
 * end. Both are disabled when the menu is only peeked.
 */
using UnityEngine;
using Google2u;
using GridEditor;

public class MiniHexSafeCamp : MiniHexInfo
{
	public Renderer m_Tent;
	public CharacterOverworld m_Owner;

	public enum InstantiationDataSafeCamp
	{
		Owner = InstantiationData.COUNT,
		COUNT //4
	}
	public override void Awake2()
	{
		base.Awake2();
	}
	public override void Initialize()
	{
		base.Initialize();
		CreateTimer(GameLogic.Instance.m_MiscManager.m_SafeCampDecay);
		// The owner comes from payload slot InstantiationData.COUNT. If no character matches, the
		// tent keeps its default color.
		m_Owner = FTKHub.Instance.GetCharacterOverworldByFID((FTKPlayerID)m_PhotonView.instantiationData[(int)InstantiationDataSafeCamp.Owner]);
		if(m_Owner)
		{
			// Material index 1 of the tent renderer carries the owner's color.
			m_Tent.materials[1].color = m_Owner.m_CharacterStats.m_ColorMain;
		}
	}
	public override bool ShowLocationMenu()
	{
		return true;
	}

	public void OnRest(CharacterOverworld _cow)
	{
		_cow.m_CharacterStats.m_InnQue++;
		uiLocationMenuDisplay.Instance.StartShutdown(null);
		uiLocationMenuDisplay.Instance.ForceEndTurn();
	}

	public void OnMeditate(CharacterOverworld _cow)
	{
		_cow.m_CharacterStats.UpdateFocusPoints(100, true);
		_cow.PlayCharacterAbilityEvent(FTKHub.Localized<TextMisc>("STR_fullFocus"), "");
		uiLocationMenuDisplay.Instance.StartShutdown(null);
		uiLocationMenuDisplay.Instance.ForceEndTurn();
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile _profile = new PoiProfile();
		_profile.m_Title = this.GetPOIDisplayValue();
		_profile.m_Effect = FTKHub.Localized<TextInfo>("STR_" + this.GetIDString() + "Effect");
		_profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.StatMod];
		return _profile;
	}

	public override MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues _values = base.GetMenuDisplayValues();
		// The base bottom text is used as a format string, with the decay duration filling its
		// first placeholder.
		_values.m_Bottom = string.Format(_values.m_Bottom, GameLogic.Instance.m_MiscManager.m_SafeCampDecay);
		return _values;
	}

	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

		switch (_entry.m_MethodInfo.Name)
		{
			case "OnRest":
			case "OnMeditate":
				if (_isPeep)
				{
					_entry.DisableButton();
				}
				break;
		}
	}
}
