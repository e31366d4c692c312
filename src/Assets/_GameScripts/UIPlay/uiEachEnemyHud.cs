/*
 * Shows one enemy's combat HUD panel: name, level, health bar, armor and resist values, a quest
 * marker and one icon per buff, debuff, status and immunity. Initialize binds the panel to an
 * EnemyDummy and must run before Show, because the icon refresh, portrait background and quest
 * lookup all read m_EnemyDummy. Show then activates the panel, refreshes icons and health through
 * uiEnemyHUD, and attaches a portrait texture. Later status changes arrive through DoIconRefresh,
 * which only sets a flag that Update consumes, and SetCurrent animates the portrait scale when
 * this enemy becomes the active one.
 */
using System.Collections;
using Google2u;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiEachEnemyHud : MonoBehaviour
{
	public uiTransitionBar m_HealthBar;

	public Text m_HealthValue;

	public Text m_EnemyNameDisplay;

	public Text m_EnemyLevel;

	public Image m_ArmorIcon;

	public Image m_ResistIcon;

	public Text m_ArmorValue;

	public Text m_ResistValue;

	public Image m_Mirrored;

	public Image m_Protected;

	public Image m_DmgReflect;

	public Image m_EvadeUp;

	public Image m_EvadeDown;

	public Image m_Evasive;

	public Image m_ResistUp;

	public Image m_ResistDown;

	public Image m_ArmorUp;

	public Image m_ArmorDown;

	public Image m_SpeedUp;

	public Image m_SpeedDown;

	public Image m_AttackUp;

	public Image m_AttackDown;

	public Image m_Suicidal;

	public Image m_Burning;

	public Image m_Frozen;

	public Image m_Shocked;

	public Image m_Bleeding;

	public Image m_Stunned;

	public Image m_DeathMark;

	public Image m_Scared;

	public Image m_Wet;

	public Image m_ImmuneFire;

	public Image m_ImmuneIce;

	public Image m_ImmuneLightning;

	public Image m_ImmuneBleed;

	public Image m_ImmuneStun;

	public Image m_ImmuneWater;

	public Transform m_PortraitTarget;

	public Image m_QuestMarker;

	public Transform m_TutorialImage;

	public Transform m_TutorialImageArmor;

	public Transform m_TutorialImageResistance;

	public Transform m_TutorialImageImmunities;

	/// <summary>
	/// Created by AssignPortrait on the first Show and reused afterwards; SetCurrent reads it, so
	/// it expects a portrait to have been assigned.
	/// </summary>
	[System.NonSerialized]
	public uiActiveTimePortrait m_ActiveTimePortrait;

	private bool m_IsCurrent;

	private Coroutine m_ScaleCo;

	[System.NonSerialized]
	public EnemyDummy m_EnemyDummy;

	/// <summary>
	/// Set by DoIconRefresh and cleared by Update, so several requests in one frame lead to a
	/// single refresh; while the panel is inactive Update does not run, and the request waits until
	/// the panel is shown again.
	/// </summary>
	private bool m_DoIconRefresh;

	private void Awake()
	{
	}

	public void Initialize(EnemyDummy _ed)
	{
		m_EnemyDummy = _ed;
		// The name comes from the localized enemy table keyed by the combat ID; ghost and wraith
		// IDs replace it below.
		string enemyName = FTKHub.Localized<TextEnemy>("STR_" + _ed.m_EnemyCombat.m_ID);
		FTK_enemyCombat.ID enumID = FTK_enemyCombat.GetEnum(_ed.m_EnemyCombat.m_ID);
		string ghostPrefix = string.Empty;
		bool isGhost = true;
		// Each ghost or wraith ID picks its own prefix, and the name becomes prefix, newline, then
		// a random name from GameLogic; for example, wraithA gives the STR_GhostOf4 text above a
		// random name. ghostA is handled in the default branch, and any other ID clears isGhost so
		// the table name stays.
		switch (enumID)
		{
		case FTK_enemyCombat.ID.ghostB:
			ghostPrefix = FTKHub.Localized<TextMisc>("STR_GhostOf2");
			break;
		case FTK_enemyCombat.ID.ghostC:
			ghostPrefix = FTKHub.Localized<TextMisc>("STR_GhostOf3");
			break;
		case FTK_enemyCombat.ID.wraithA:
			ghostPrefix = FTKHub.Localized<TextMisc>("STR_GhostOf4");
			break;
		case FTK_enemyCombat.ID.wraithB:
			ghostPrefix = FTKHub.Localized<TextMisc>("STR_GhostOf5");
			break;
		case FTK_enemyCombat.ID.wraithC:
			ghostPrefix = FTKHub.Localized<TextMisc>("STR_GhostOf6");
			break;
		default:
			if (enumID != FTK_enemyCombat.ID.ghostA)
			{
				isGhost = false;
				break;
			}
			ghostPrefix = FTKHub.Localized<TextMisc>("STR_GhostOf1");
			break;
		}
		if (isGhost)
		{
			enemyName = ghostPrefix + "\n" + GameLogic.Instance.GetRandomGhostOrWraithName(true);
		}
		m_EnemyNameDisplay.text = enemyName;
		m_EnemyLevel.text = _ed.m_EnemyCombat.GetEnemyLevelDisplay().ToString();
		m_IsCurrent = false;
		m_TutorialImage.gameObject.SetActive(false);
		m_TutorialImageArmor.gameObject.SetActive(false);
		m_TutorialImageImmunities.gameObject.SetActive(false);
		m_TutorialImageResistance.gameObject.SetActive(false);
		// The suicidal icon shows if any proficiency of the enemy's weapon has the suicide flag;
		// the loop stops at the first match.
		bool isSuicidal = false;
		var proficiencyIDs = m_EnemyDummy.m_EventListener.m_Weapon.GetProficiencyIDs();
		foreach (FTK_proficiencyTable.ID proficiencyID in proficiencyIDs)
		{
			if (FTK_proficiencyTableDB.Get(proficiencyID).m_Suicide)
			{
				isSuicidal = true;
				break;
			}
		}
		m_Suicidal.gameObject.SetActive(isSuicidal);
		RefreshStatusHudIcons();
	}

	public void Show(EnemyDummy _ed, Texture _enemyPortraitTexture)
	{
		base.gameObject.SetActive(true);
		// Looks the panel up through the dictionary filled by uiEnemyHUD.InitializeEnemyHud, then
		// pushes current and total health, which can hide the panel again when health is below 1.
		uiEachEnemyHud enemyHud = uiEnemyHUD.Instance.m_EnemyHudDictionary[_ed];
		enemyHud.RefreshStatusHudIcons();
		uiEnemyHUD.Instance.SetEnemyHealth(_ed, _ed.m_CurrentHealth, _ed.m_EnemyCombat.GetHealthTotal());
		AssignPortrait(_enemyPortraitTexture);
	}

	private void AssignPortrait(Texture _enemyPortraitTexture)
	{
		if (!m_ActiveTimePortrait)
		{
			m_ActiveTimePortrait = Object.Instantiate(uiActiveTime.Instance.m_PortraitPrefabEnemy);
		}
		RawImage rawImage = m_ActiveTimePortrait.m_RawImage;
		rawImage.texture = _enemyPortraitTexture;
		m_ActiveTimePortrait.SetBG(true, m_EnemyDummy.FID);
		m_ActiveTimePortrait.transform.SetParent(m_PortraitTarget);
		m_ActiveTimePortrait.transform.localScale = Vector3.one;
		m_ActiveTimePortrait.transform.position = m_PortraitTarget.position;
		bool isActive = false;
		// Quest markers are only looked up outside dungeons. An enemy camp reads the first
		// encounter hex; otherwise the hex at this enemy's turn index is used.
		if (EncounterSession.Instance.m_DungeonPOI == null)
		{
			HexLand hexLand = null;
			hexLand = ((!EncounterSession.Instance.m_IsEnemyCamp) ? EncounterSession.Instance.m_EncounterHexes[m_EnemyDummy.FID.TurnIndex].GetHexLand() : EncounterSession.Instance.m_EncounterHexes[0].GetHexLand());
			if (hexLand && hexLand.m_POI != null && hexLand.m_POI.m_QuestMarkers != null && hexLand.m_POI.m_QuestMarkers.Keys.Count > 0)
			{
				isActive = true;
				// The marker color follows the first key in the POI's quest marker dictionary: a
				// nonzero story quest ID gives the story color, and zero gives the side quest
				// color.
				int[] questIds = new int[hexLand.m_POI.m_QuestMarkers.Keys.Count];
				hexLand.m_POI.m_QuestMarkers.Keys.CopyTo(questIds, 0);
				Quest quest = GameLogic.Instance.m_QuestTable[questIds[0]];
				if (quest.m_StoryQuestID != 0)
				{
					m_QuestMarker.color = VisualParams.Instance.m_ColorTints.m_StoryQuestColor;
				}
				else
				{
					m_QuestMarker.color = VisualParams.Instance.m_ColorTints.m_SideQuestColor;
				}
			}
		}
		m_QuestMarker.gameObject.SetActive(isActive);
		m_IsCurrent = false;
	}

	private void Update()
	{
		if (m_EnemyDummy)
		{
			if (m_EnemyDummy.GetCurrentHealth() < 1)
			{
				base.gameObject.SetActive(false);
			}
			if (m_DoIconRefresh)
			{
				m_DoIconRefresh = false;
				RefreshStatusHudIcons();
			}
		}
	}

	public void SetHealthDisplay(int _is, int _max)
	{
		// At zero or negative health the panel hides instead of updating; otherwise the bar fill
		// is the ratio (30 of 120 gives 0.25), and the raw values go to the text.
		if (_is < 1)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			m_HealthBar.SetValue((float)_is / (float)_max, new Text[1] { m_HealthValue }, _is, _max, false);
		}
	}

	public void SetCurrent(bool _on)
	{
		// Turning off cancels any running scale animation and snaps the portrait back to unit
		// scale; turning on while already current does nothing, so the animation is not restarted.
		if (!_on)
		{
			if (m_ScaleCo != null)
			{
				StopCoroutine(m_ScaleCo);
				m_ScaleCo = null;
			}
			m_ActiveTimePortrait.transform.localScale = Vector3.one;
			m_ActiveTimePortrait.SetCurrent(false);
			m_IsCurrent = false;
		}
		else if (!m_IsCurrent)
		{
			m_IsCurrent = true;
			m_ScaleCo = StartCoroutine(ScalePortraitCoroutine());
		}
	}

	/// <summary>
	/// Alpha is one minus the seconds left, clamped to 0..1, and it drives the scale curve; with
	/// 0.25 s left, alpha is 0.75. After the loop, the curve's value at 1 is applied so the final
	/// scale lands exactly on the end of the curve.
	/// </summary>
	private IEnumerator ScalePortraitCoroutine()
	{
		float finishedTime = Time.time + VisualParams.Instance.ActiveTimePortraitScaleTime;
		m_ActiveTimePortrait.SetCurrent(true);
		while (Time.time < finishedTime)
		{
			float alpha = 1f - Mathf.Clamp01(finishedTime - Time.time);
			float s = VisualParams.Instance.ActiveTimePortraitScaleCurve.Evaluate(alpha);
			m_ActiveTimePortrait.transform.localScale = new Vector3(s, s, s);
			yield return null;
		}
		float ss = VisualParams.Instance.ActiveTimePortraitScaleCurve.Evaluate(1f);
		m_ActiveTimePortrait.transform.localScale = new Vector3(ss, ss, ss);
	}

	public void DoIconRefresh()
	{
		m_DoIconRefresh = true;
	}

	/// <summary>
	/// Rebuilds every icon from the dummy's current state. Each modifier shows its up arrow above
	/// zero and its down arrow below zero, with both hidden at zero; the armor and resist icons
	/// show only above zero, while their text shows the value either way.
	/// </summary>
	private void RefreshStatusHudIcons()
	{
		m_Evasive.gameObject.SetActive(m_EnemyDummy.IsEvasive());
		m_ArmorIcon.gameObject.SetActive(m_EnemyDummy.GetArmor() > 0);
		m_ResistIcon.gameObject.SetActive(m_EnemyDummy.GetResist() > 0);
		m_ArmorValue.text = m_EnemyDummy.GetArmor().ToString();
		m_ResistValue.text = m_EnemyDummy.GetResist().ToString();
		m_EvadeUp.gameObject.SetActive(m_EnemyDummy.EvadeMod > 0f);
		m_EvadeDown.gameObject.SetActive(m_EnemyDummy.EvadeMod < 0f);
		m_ArmorUp.gameObject.SetActive(m_EnemyDummy.ArmorMod > 0);
		m_ArmorDown.gameObject.SetActive(m_EnemyDummy.ArmorMod < 0);
		m_ResistUp.gameObject.SetActive(m_EnemyDummy.ResistMod > 0);
		m_ResistDown.gameObject.SetActive(m_EnemyDummy.ResistMod < 0);
		m_SpeedUp.gameObject.SetActive(m_EnemyDummy.QuicknessMod > 0f);
		m_SpeedDown.gameObject.SetActive(m_EnemyDummy.QuicknessMod < 0f);
		m_AttackUp.gameObject.SetActive(m_EnemyDummy.AttackDmgMod > 0f);
		m_AttackDown.gameObject.SetActive(m_EnemyDummy.AttackDmgMod < 0f);
		m_Shocked.gameObject.SetActive(m_EnemyDummy.Shocked);
		m_Burning.gameObject.SetActive(m_EnemyDummy.Burning);
		m_Stunned.gameObject.SetActive(m_EnemyDummy.Stunned);
		m_Bleeding.gameObject.SetActive(m_EnemyDummy.Bleed);
		m_Frozen.gameObject.SetActive(m_EnemyDummy.Frozen);
		m_Scared.gameObject.SetActive(m_EnemyDummy.Scared);
		m_DeathMark.gameObject.SetActive(m_EnemyDummy.DeathMarked);
		m_Wet.gameObject.SetActive(m_EnemyDummy.Wet);
		m_Mirrored.gameObject.SetActive(m_EnemyDummy.Reflecting);
		m_Protected.gameObject.SetActive(m_EnemyDummy.Protected);
		m_DmgReflect.gameObject.SetActive(m_EnemyDummy.m_EnemyCombat.m_ReflectDmg > 0);
		// Immunity icons are hidden while the enemy is Wet, even when the combat data lists the
		// immunity.
		m_ImmuneLightning.gameObject.SetActive(m_EnemyDummy.m_EnemyCombat.m_ImmuneLightning && !m_EnemyDummy.Wet);
		m_ImmuneFire.gameObject.SetActive(m_EnemyDummy.m_EnemyCombat.m_ImmuneFire && !m_EnemyDummy.Wet);
		m_ImmuneStun.gameObject.SetActive(m_EnemyDummy.m_EnemyCombat.m_ImmuneStun && !m_EnemyDummy.Wet);
		m_ImmuneBleed.gameObject.SetActive(m_EnemyDummy.m_EnemyCombat.m_ImmuneBleed && !m_EnemyDummy.Wet);
		m_ImmuneIce.gameObject.SetActive(m_EnemyDummy.m_EnemyCombat.m_ImmuneIce && !m_EnemyDummy.Wet);
		m_ImmuneWater.gameObject.SetActive(m_EnemyDummy.m_EnemyCombat.m_ImmuneWater && !m_EnemyDummy.Wet);
	}
}
