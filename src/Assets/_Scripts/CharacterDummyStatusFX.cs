using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

// The effects shown around a hero or an enemy: turn and defend markers, lasting status effects
// (poison, curse, buffs...) and one-shot effects (focus, item use, level up...).
public class CharacterDummyStatusFX : MonoBehaviour
{
	[Serializable]
	public class FollowFx
	{
		public ProficiencyBase.Category m_Category;
		public ProficiencyBase.SubCategory m_SubCategory;
		public GameObject m_Fx;
	}

	public GameObject m_TurnMarker;
	public GameObject m_TurnMarkerAOE;
	public GameObject m_DefendMarker;
	public GameObject m_DefendMarkerAoe;
	public GameObject m_DefendMarkerSplashCentre;
	public GameObject m_DefendMarkerSplashLeft;
	public GameObject m_DefendMarkerSplashRight;

	public GameObject m_FocusFx;
	public GameObject m_ItemFx;
	public GameObject m_ProficiencyFx;
	public GameObject m_LevelUpFx;
	public GameObject m_ResurrectFx;
	public GameObject m_FleeSmokeBombFx;
	public List<FollowFx> m_FollowFx = new List<FollowFx>();
	public float m_OneShotTime = 2f;

	[NonSerialized]
	public CharacterEventListener m_EventListener;
	[NonSerialized]
	public CharacterDummy m_Dummy;

	public void Initialize(CharacterEventListener _eventListener, CharacterDummy _dummy = null)
	{
		m_EventListener = _eventListener;
		if (_dummy)
			m_Dummy = _dummy;
		AllOff();
	}

	public void AllOff()
	{
		StopAllCoroutines();
		foreach (Transform child in transform)
			child.gameObject.SetActive(false);
		foreach (FollowFx f in m_FollowFx)
		{
			if (f.m_Fx)
				f.m_Fx.SetActive(false);
		}
	}

	public void SetFollowFx(ProficiencyBase.Category _cat, ProficiencyBase.SubCategory _sub, bool _on)
	{
		foreach (FollowFx f in m_FollowFx)
		{
			if (f.m_Category == _cat && (f.m_SubCategory == _sub || _sub == ProficiencyBase.SubCategory.None) && f.m_Fx)
			{
				if (_on)
					RecursiveOn(f.m_Fx.transform);
				else
					f.m_Fx.SetActive(false);
			}
		}
	}

	public void RecursiveOn(Transform _t)
	{
		_t.gameObject.SetActive(true);
		foreach (Transform child in _t)
			RecursiveOn(child);
	}

	public void FocusFXOn()
	{
		PlayOneShot(m_FocusFx);
	}

	public void ItemFXOn(FTK_itembase.ID _item)
	{
		PlayOneShot(m_ItemFx);
	}

	public void ProficiencyFXOn(FTK_proficiencyTable.ID _prof)
	{
		if (_prof != FTK_proficiencyTable.ID.None)
			PlayOneShot(m_ProficiencyFx);
	}

	public void LevelUpFxOn()
	{
		PlayOneShot(m_LevelUpFx);
	}

	public void ResurrectFxOn()
	{
		PlayOneShot(m_ResurrectFx);
	}

	public void FleeSmokeBombOn()
	{
		PlayOneShot(m_FleeSmokeBombFx);
	}

	void PlayOneShot(GameObject _fx)
	{
		if (_fx == null)
			return;
		_fx.SetActive(false);
		RecursiveOn(_fx.transform);
		if (gameObject.activeInHierarchy)
			StartCoroutine(OneShotOff(_fx));
	}

	IEnumerator OneShotOff(GameObject _fx)
	{
		yield return new WaitForSeconds(m_OneShotTime);
		if (_fx)
			_fx.SetActive(false);
	}
}
