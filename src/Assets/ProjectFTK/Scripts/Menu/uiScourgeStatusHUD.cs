/*
 * Keeps one status row per active haunt under this transform. UpdateScourgeStatus builds a row
 * from the hidden template when the haunt is active and destroys it when it is not, storing the
 * row on the haunt itself. AlertScourge separately shows a two-line message announcing the
 * awakened scourge and its effect.
 */
using Google2u;
using GridEditor;
using UnityEngine;

public class uiScourgeStatusHUD : MonoBehaviour
{
	public uiScourgeStatusEntry m_ScourgeEntryMaster;

	private void Awake()
	{
		// The template stays hidden; only its clones are shown.
		m_ScourgeEntryMaster.gameObject.SetActive(false);
	}

	public void UpdateScourgeStatus(MiniHexHaunt _mhh)
	{
		if (_mhh.m_HauntActive)
		{
			// A row left over from an earlier call is destroyed before a new one is made, so a
			// haunt never holds two rows.
			if (_mhh.m_ThisScourgeEntry != null)
			{
				Object.Destroy(_mhh.m_ThisScourgeEntry.gameObject);
				Debug.Log("UpdateScourgeStatus Error");
			}
			_mhh.m_ThisScourgeEntry = Object.Instantiate(m_ScourgeEntryMaster, Vector3.one, Quaternion.identity);
			// The tooltip receives this key, built from the haunt's ID.
			string scourgeEffectText = "STR_" + _mhh.GetIDString() + "Effect";
			_mhh.m_ThisScourgeEntry.SetScourgeEntry(_mhh.GetHauntDBEntry().m_ScourgeIcon, FTKHub.Localized<TextEnemy>("STR_" + _mhh.GetHauntDBEntry().m_Scourge.ToString()), scourgeEffectText, _mhh);
			// With worldPositionStays false, the clone takes its layout from this parent instead
			// of keeping its spawn position.
			_mhh.m_ThisScourgeEntry.transform.SetParent(base.transform, worldPositionStays: false);
			_mhh.m_ThisScourgeEntry.gameObject.SetActive(true);
		}
		else if (_mhh.m_ThisScourgeEntry != null)
		{
			Object.Destroy(_mhh.m_ThisScourgeEntry.gameObject);
		}
	}

	public void AlertScourge(MiniHexHaunt _mhh)
	{
		string alertText = FTKHub.Localized<TextMisc>("STR_ScourgeHasAwoken");
		// The localized alert is a format string, and the scourge's localized name fills its
		// placeholder.
		alertText = string.Format(alertText, FTKHub.Localized<TextEnemy>("STR_" + _mhh.GetHauntDBEntry().m_Scourge));
		string scourgeEffectText = FTKHub.Localized<TextInfo>("STR_" + _mhh.GetIDString() + "Effect");
		FTKUI.Instance.DisplayMessageAlert(new string[2] { alertText, scourgeEffectText });
	}
}
