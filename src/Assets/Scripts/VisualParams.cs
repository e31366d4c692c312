using System;
using System.Collections.Generic;
using FullInspector;
using GridEditor;
using UnityEngine;

// The scene's visual settings: colours, timings, curves and the cursors used across the game.
public class VisualParams : BaseBehavior
{
	[Serializable]
	public class ColorTints
	{
		public Color m_Gold = new Color(1f, 0.84f, 0.25f);
		public Color m_GoodStatColor = new Color(0.35f, 0.85f, 0.35f);
		public Color m_BadStatColor = new Color(0.9f, 0.25f, 0.2f);
		public float m_DimmedAmount = 0.6f;
		public Color m_StoryQuestColor = new Color(1f, 0.75f, 0.2f);
		public Color m_SideQuestColor = new Color(0.55f, 0.8f, 1f);
		public Color m_ScourgeColor = new Color(0.6f, 0.2f, 0.75f);
		public Color m_MagDamageColor = new Color(0.4f, 0.6f, 1f);
		public Color m_PoisonColor = new Color(0.45f, 0.8f, 0.2f);
		public Color m_HealthyColor = new Color(0.85f, 0.15f, 0.15f);
		public Color m_CharacterAbilityColor = new Color(0.95f, 0.6f, 0.2f);
		public Color m_MissedSlotColor = new Color(0.4f, 0.4f, 0.4f);
		public Color m_GhostSlotColor = new Color(0.7f, 0.9f, 1f, 0.6f);
		public Color m_CurseColor = new Color(0.5f, 0.1f, 0.55f);
		public Color m_ColdColor = new Color(0.5f, 0.85f, 1f);
		public Color m_ChaosColor = new Color(0.55f, 0.15f, 0.6f);
		// Player colours are pure hues; corrected they read well on the dark HUD.
		public float m_ColorCorrectSaturation = 0.8f;
		public float m_ColorCorrectBrightness = 0.9f;
		public Dictionary<FTK_characterModifier.ModType, Color> m_CharacterModTypeColor = new Dictionary<FTK_characterModifier.ModType, Color>
		{
			{ FTK_characterModifier.ModType.None, Color.white },
			{ FTK_characterModifier.ModType.StatMod, new Color(0.35f, 0.85f, 0.35f) },
			{ FTK_characterModifier.ModType.DefendAttackOther, new Color(0.55f, 0.8f, 1f) },
			{ FTK_characterModifier.ModType.Proficiency, new Color(0.95f, 0.6f, 0.2f) },
		};
		// Flash colour of a full slot roll, by proficiency name (or "flee").
		public Dictionary<string, Color> m_SlotTints = new Dictionary<string, Color>();

		public Color GetColorCorrect(Color _c)
		{
			float grey = _c.r * 0.299f + _c.g * 0.587f + _c.b * 0.114f;
			Color ret = Color.Lerp(new Color(grey, grey, grey), _c, m_ColorCorrectSaturation) * m_ColorCorrectBrightness;
			ret.a = _c.a;
			return ret;
		}

		public Color GetPoisonColor()
		{
			return m_PoisonColor;
		}

		public Color GetDimmedBadStatColor()
		{
			Color c = m_BadStatColor * m_DimmedAmount;
			c.a = m_BadStatColor.a;
			return c;
		}

		public Color GetColorTint(string _type)
		{
			Color c;
			if (!string.IsNullOrEmpty(_type) && m_SlotTints.TryGetValue(_type, out c))
			{
				return c;
			}
			return m_GoodStatColor;
		}
	}

	public ColorTints m_ColorTints = new ColorTints();
	public Color[] m_ChatColors = new Color[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.6f, 0.95f), new Color(0.35f, 0.85f, 0.35f) };
	public Color m_HarazuelHighLightColor = new Color(1f, 0.3f, 0.2f);

	[InspectorHeader("Cursor")]
	public Texture2D m_CursorNormal;
	public Texture2D m_CursorFocus;
	public Vector2 m_CursorHotSpot = Vector2.zero;
	[NonSerialized]
	public bool m_CursorIsFocus;

	[InspectorHeader("Time of day")]
	public Color m_DawnColor = new Color(1f, 0.75f, 0.55f);
	public Color m_MidDayColor = Color.white;
	public Color m_NightColor = new Color(0.35f, 0.4f, 0.65f);

	[InspectorHeader("Slots")]
	public float m_SlotDelaySpeed = 0.3f;
	public float m_SlotFinishSpeed = 0.6f;
	public float m_SlotFinishSpeedCombat = 0.4f;
	public float m_EncounterSlotDelaySpeed = 0.3f;
	public float m_EncounterSlotFinishSpeed = 0.6f;
	public float m_SlotEachAnimTime = 0.25f;
	public AnimationCurve m_SlotEachCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 1f);
	public float m_SlotRollScale = 1.2f;
	public float m_ActionSlotDisplayTimeout = 2f;

	[InspectorHeader("Combat")]
	public int m_CombatFlasherTurnSpacing = 3;
	public int m_CombatTimelineMaxEntry = 6;
	public float m_CombatTimelineSpacing = 80f;
	public float m_CombatTimelineFirstScale = 1.3f;
	public float m_CombatSpeedup = 2f;
	public float m_CombatReviveLerpTime = 1f;
	public float m_DeathFadeTime = 1.5f;
	public float m_DummyRotateSpeed = 6f;
	public float m_RagdollForceScale = 1f;
	public float m_FallOffForce = 3f;
	public float m_ChanceCheerWhenDie = 0.3f;
	public bool m_AlwaysCheerWhenDie;
	public float m_FlasherCircleOnTime = 0.5f;
	public float m_FlasherCircleOffTime = 0.3f;
	public AnimationCurve ActiveTimePortraitScaleCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 1.2f);
	public float ActiveTimePortraitScaleTime = 0.3f;
	public float FocusAnimTime = 0.3f;
	public float FocusAnimFinalScale = 1.3f;

	[InspectorHeader("Overworld")]
	public float m_AirShipHeight = 6f;
	public float m_AirShipLaunchTime = 1.5f;
	public AnimationCurve m_AirShipLaunchCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public AnimationCurve m_AirShipLandCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);
	public float m_ChaosMoveTime = 1f;
	public float m_CloudShift = 2f;
	public float m_ScourgeCloudMinDist = 4f;
	public float m_EnemyOverworldTauntTime = 8f;
	public float m_EndTurnFlashTime = 0.5f;
	public float m_FootStepHeight = 0.5f;
	public float m_InRangeDelay = 0.1f;
	public float m_InRangeFull = 0.4f;
	public float m_PickupInRangeAlpha = 0.5f;
	public float m_MapPingCoolDown = 1f;
	public float m_MarkerHeightGeneric = 3f;
	public AnimationCurve m_POIAppearCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public AnimationCurve m_POIDisappearCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public int m_NewQuestIconRound = 3;
	public int m_NewShopIconRound = 3;
	public float m_CreateCharacterAppearTime = 0.5f;
	public AnimationCurve m_CreateCharacterCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public float m_DungeonGeneratorFadeTime = 1f;
	public float m_DungeonGeneratorTransitionTime = 0.5f;

	[InspectorHeader("HUD markers")]
	public Vector2 m_ActionPointHBoundary = new Vector2(40f, 40f);
	public Vector2 m_ActionPointVBoundary = new Vector2(40f, 40f);
	public Vector2 m_QuestMarkerBoundary = new Vector2(30f, 30f);
	public float m_QuestMarkerTopBorder = 60f;
	public Vector2 m_QuestMarkerSpacingNormal = new Vector2(4f, 4f);
	public Vector2 m_QuestMarkerSpacingVert = new Vector2(2f, 2f);
	public Vector2 m_QuestMarkerSpacingCorner = Vector2.zero;
	public float m_QuestMarkDropHeight = 4f;
	public float m_QuestMarkDropStartVel = 0f;
	public float m_QuestMarkDropAcc = -20f;

	private static VisualParams gInstance;

	public static VisualParams Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<VisualParams>();
			}
			return gInstance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		gInstance = this;
	}

	// Focus cursor while the pointer is over something that takes a focus point, the normal one otherwise.
	public void SetCursor(bool _focus)
	{
		m_CursorIsFocus = _focus;
		Texture2D tex = _focus ? m_CursorFocus : m_CursorNormal;
		Cursor.SetCursor(tex, m_CursorHotSpot, CursorMode.Auto);
	}
}
