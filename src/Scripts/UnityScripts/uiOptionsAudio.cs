/*
 * Audio options sub-panel: on focus it shows itself and loads the AudioManager music and effects
 * volumes into two sliders, and each slider callback writes its value straight back to
 * AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiOptionsAudio : FTKInputFocus
{
	public Slider m_MusicVolume;
	public Slider m_FXVolume;

	private void Awake()
	{
		m_IsOptionSubMenu = true;
		m_Cancel = Close;
	}

	public override void OnSetFocus()
	{
		base.OnSetFocus();
		gameObject.SetActive(true);
		m_MusicVolume.value = AudioManager.Instance.m_MusicVolume;
		m_FXVolume.value = AudioManager.Instance.m_FXVolume;
	}

	public void OnChangeMusicVolume(float val)
	{
		AudioManager.Instance.m_MusicVolume = val;
	}

	public void OnChangeFXVolume(float val)
	{
		AudioManager.Instance.m_FXVolume = val;
	}

	public override void OnClose()
	{
		gameObject.SetActive(false);
		base.OnClose();
	}
}
