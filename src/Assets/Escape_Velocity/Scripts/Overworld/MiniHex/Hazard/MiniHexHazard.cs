/*
 * Base for hazard hexes: the title and effect text come from the ID string plus the "LandDisplay"
 * and "LandEffect" suffixes, so ID X gives the key "STR_XLandDisplay", and the effect is shown in
 * the scourge colour.
 */
using UnityEngine;
using Photon;
using GridEditor;

public class MiniHexHazard : MiniHexInfo
{
	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();
	}

	public override string GetPOIDisplayValue()
	{
		return FTKHub.Localized<Google2u.TextLore>("STR_" + this.GetIDString() + "LandDisplay");
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile p = new PoiProfile();
		p.m_Title = this.GetPOIDisplayValue();
		p.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_" + this.GetIDString() + "LandEffect");
		p.m_EffectColor = VisualParams.Instance.m_ColorTints.m_ScourgeColor;
		return p;
	}

	public void PlaySound()
	{
		// Plays one fixed negative-outcome audio event regardless of the hazard type.
		AudioManager.Instance.AudioEvent("Play_mus_slot_success_neg_2");
	}
}
