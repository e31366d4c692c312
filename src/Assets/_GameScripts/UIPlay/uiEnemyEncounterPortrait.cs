/*
 * Shows a portrait for an encounter preview, either of an enemy type or of a player character.
 * Both Initialize overloads create one portrait from the encounter menu's prefab under
 * m_PortraitTarget on first use and then replace its texture. The enemy version renders the enemy
 * through an offscreen camera into a new texture sized to the image rect times the portrait AA
 * factor, or shows the unknown-encounter image instead. The player version reuses that player's
 * main HUD portrait texture and hides the level.
 */
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiEnemyEncounterPortrait : MonoBehaviour
{
	public Transform m_PortraitTarget;

	public GameObject m_EnemyLevelParent;

	public Text m_EnemyLevel;

	private uiActiveTimePortrait m_Portrait;

	public void Initialize(string _enemyId)
	{
		base.gameObject.SetActive(true);
		if (!m_Portrait)
		{
			m_Portrait = Object.Instantiate(FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_ActiveTimePortraitPrefab);
			m_Portrait.transform.SetParent(m_PortraitTarget);
			m_Portrait.transform.localPosition = Vector3.zero;
			m_Portrait.transform.localScale = Vector3.one;
		}
		RawImage rawImage = m_Portrait.m_RawImage;
		// With a 64 by 64 rect and an AA factor of 2 the texture is 128 by 128, matching the size
		// requested from the offscreen camera below.
		rawImage.texture = new Texture2D((int)rawImage.rectTransform.rect.width * uiActiveTime.Instance.m_OffscreenEnemyPortraitAA, (int)rawImage.rectTransform.rect.height * uiActiveTime.Instance.m_OffscreenEnemyPortraitAA, TextureFormat.ARGB32, true, false);
		rawImage.texture.wrapMode = TextureWrapMode.Clamp;
		// When the haunt check is active and the enemy can be randomized, the enemy is treated as
		// None, which shows the unknown image without a level.
		if (_enemyId != FTK_enemyCombat.ID.None.ToString() && HauntManager.IsDemisActive(false) && FTK_enemyCombatDB.Get(FTK_enemyCombat.GetEnum(_enemyId)).CanBeRandomized())
		{
			_enemyId = FTK_enemyCombat.ID.None.ToString();
		}
		if (_enemyId == FTK_enemyCombat.ID.None.ToString())
		{
			m_EnemyLevelParent.SetActive(false);
			rawImage.texture = FTKUI.Instance.m_EncounterUnknown.texture;
		}
		else
		{
			m_EnemyLevelParent.SetActive(true);
			FTK_enemyCombat enemyCombat = FTK_enemyCombatDB.Get(_enemyId);
			m_EnemyLevel.text = enemyCombat.GetEnemyLevelDisplay().ToString();
			OffscreenCamera offscreenCamera = OffscreenCamManager.Instance.GetOSC("Portrait", (int)rawImage.rectTransform.rect.width * uiActiveTime.Instance.m_OffscreenEnemyPortraitAA, (int)rawImage.rectTransform.rect.height * uiActiveTime.Instance.m_OffscreenEnemyPortraitAA);
			offscreenCamera.Snapshot(enemyCombat, (Texture2D)rawImage.texture, "PortraitCam", null, CharacterEventListener.DisplayLayer.Encounter, 0, true);
		}
		m_Portrait.SetBG(true, FTKPlayerID.Null);
	}

	public void Initialize(FTKPlayerID _pid)
	{
		base.gameObject.SetActive(true);
		m_EnemyLevel.transform.parent.gameObject.SetActive(false);
		CharacterOverworld characterOverworld = FTKHub.Instance.GetCharacterOverworldByFID(_pid);
		if (!m_Portrait)
		{
			m_Portrait = Object.Instantiate(FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_ActiveTimePortraitPrefab);
			m_Portrait.transform.SetParent(m_PortraitTarget);
			m_Portrait.transform.localPosition = Vector3.zero;
			m_Portrait.transform.localScale = Vector3.one;
		}
		RawImage rawImage = m_Portrait.m_RawImage;
		rawImage.texture = characterOverworld.m_UIPlayMainHud.m_Portrait.texture;
		m_Portrait.SetBG(true, FTKPlayerID.Null);
	}
}
