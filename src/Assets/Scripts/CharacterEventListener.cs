/*
 * Drives a character's animated avatar. It fires animator triggers, reacts to the events its
 * animation clips call (foley, weapon and shield drops, camera shake, hits, slides, limb
 * fall-off), aims head look-at IK according to the display layer, and builds player avatars by
 * instantiating a skinset prefab and then attaching armor, boots, helmet, backpack, weapon and
 * shield. Sound goes through a child SoundObject that CheckAkSetup creates in OnEnable; the three
 * AudioEvent overloads, GetSwitch and the string SetSwitch do nothing until it exists, which is
 * why OnEnable builds it before checking the audio switches. m_DisplayLayer, set by
 * SetDisplayLayer, gates most behavior: combat callbacks return early in the overworld, drops
 * happen only in the overlay, and look-at picks its branch from it. RetrieveHolders has to run
 * before any weapon, helmet or backpack is attached, because those are parented to the holders and
 * targets it finds.
 */
using FullInspector;
using GridEditor;
using Google2u;
using StatsAchievements;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//=========================================================================================================
// CharacterEventListener.cs - for hooking up player visual and effects
//=========================================================================================================

public class CharacterEventListener : BaseBehavior {
	#region static
	/// <summary>
	/// Each member's name is passed as a string to Animator.SetTrigger by CombatTrigger, so a name
	/// must match a trigger parameter in the animator controller. None is the starting value of
	/// m_LastTrigger.
	/// </summary>
	public enum CombatAnimTrigger { 
		Attack, AttackCrit, AttackProf, AttackProf1, AttackProf2, Damaged, DamagedHeavy, TrapHit, Death, DeathLight, 
		Defend, Dodge, Flee, ShieldIdle, Victory, ItemUse, Idle, Run,
		Intro, DeathRevive, Resurrect, Revive, CalledShot, Steadfast, Reload, None }

	/// <summary>
	/// Picks the render layer that SetDisplayLayer applies and the branch taken by Update,
	/// OnAnimatorIK, Foley and the combat handlers. FrontEnd shares the overlay layer setter with
	/// Overlay, and Inventory shares the encounter layer setter with Encounter.
	/// </summary>
	public enum DisplayLayer { Overworld, Overlay, Encounter, FrontEnd, Inventory }
	/// <summary>
	/// Chooses what OnAnimatorIK looks at for a dummy that has a CharacterOverworld: the current
	/// combat opponent, m_FixedLookAtPosition, or m_LookAtTarget.
	/// </summary>
	public enum DungeonLookAtMode { Enemy, FixedPosition, Target}
	#endregion

	/// <summary>
	/// SetVoiceSetID writes this id into all six voice switch groups; OnWillRenderObject also
	/// compares it against three switch values to skip taunts.
	/// </summary>
	public AkVoiceSetID			m_VoiceSetID = new AkVoiceSetID();
	/// <summary>
	/// Fallback cloth id that SetClothSoundID uses only when no m_Armor is set.
	/// </summary>
	public AkClothID			m_ClothID = new AkClothID();

	/// <summary>
	/// Inspector button that replaces the voice set with a fresh one whose id is zero.
	/// </summary>
	[FullInspector.InspectorButton]
	private void AssignVoiceSetID()
	{
		m_VoiceSetID = new AkVoiceSetID();
		m_VoiceSetID.m_VoiceSetID = 0;
	}
	/// <summary>
	/// Inspector button that posts m_DebugSoundEvent through the string AudioEvent, so it stays
	/// silent until the sound object exists.
	/// </summary>
	[FullInspector.InspectorButton]
	private void PlayDebugSound()
	{
		AudioEvent(m_DebugSoundEvent);
	}
	/// <summary>
	/// Inspector button that hands this listener to the utility that shows its voice id.
	/// </summary>
	[FullInspector.InspectorButton]
	private void ShowVoiceID()
	{
		FTKUtil.ShowCharacterVoiceID(this);
	}

	public float				m_AnimScale = 1.0f;
	public float				m_OverworldScale = 1.0f;
	[NonSerialized]
	public Sprite				m_PortraitSprite;

	/// <summary>
	/// Skeleton root. FindRootMotion fills it from the direct children when it is not assigned. It
	/// is the follow target of the sound object, the host of the WillRenderNotifier when there are
	/// no renderers, and the parent whose rigidbodies the ragdoll methods switch between kinematic
	/// and simulated.
	/// </summary>
	public Transform			m_AnimRoot;
	[NonSerialized]
	public List<Transform>		m_WeaponHolders = new List<Transform>();
	[NonSerialized]
	public List<Transform>		m_ArrowHolders = new List<Transform>();
	[NonSerialized]
	public List<Transform>		m_Targets = new List<Transform>();

	/// <summary>
	/// Trails found under the current weapon by HookupWeaponForBattle; StartWeaponTrail and
	/// StopWeaponTrail switch their emission.
	/// </summary>
	public FTKTrail[]			m_Trail;
	/// <summary>
	/// Lights under the avatar captured by RetrieveHolders; DeathFallOff disables each one that
	/// still exists.
	/// </summary>
	public Light[]				m_Lights;
	/// <summary>
	/// Body materials that have an emission map, collected by RetrieveHolders; DeathFallOff sets
	/// their emission color to black.
	/// </summary>
	public Material[]			m_EmissiveMaterials;

	public FTK_ragdollDeath.ID	m_UnarmedWeaponSize;
	public Weapon				m_Weapon;
	public Shield				m_Shield;
	public Helmet				m_Helmet;
	public Armor				m_Armor;
	public Transform			m_Backpack;

	/// <summary>
	/// InitializeOverworldHex reads this id's level. PlayOverworldAppearSound logs an error and
	/// returns while the id is None.
	/// </summary>
	public FTK_enemyCombat.ID	m_EnemyID = FTK_enemyCombat.ID.None;
	[NonSerialized]
	public Vector3				m_BackpackPos;
	[NonSerialized]
	public Quaternion			m_BackpackRot;
	[NonSerialized]
	public float				m_LookAtRate = 1.0f;
	[NonSerialized]
	float						m_IdleLookAt = 1.0f;
	[NonSerialized]
	public Vector3				m_LastArrowHitPoint = Vector3.zero;
	[NonSerialized]
	public Vector3				m_LastArrowHitDir = Vector3.forward;

	/// <summary>
	/// Rigidbody on the current weapon, set by AssignWeapon. DropWeapon unparents and throws it,
	/// WeaponBreak breaks it, AttachDropWeapon restores it, and OnDisable destroys it if it is left
	/// unparented.
	/// </summary>
	public Rigidbody			m_DropWeapon;
	/// <summary>
	/// Per-character effect bundles that PlayParticleFX checks before the defaults; a key here
	/// hides the default bundle of the same name.
	/// </summary>
	public Dictionary<string, FXBundle> m_FXBundlesOverride;
	/// <summary>
	/// Light shown only on the overworld layer; Update turns it on at night when the conditions
	/// there hold.
	/// </summary>
	public Light				m_Light;
	public Vector3				m_DropWeaponForce;
	public Vector3				m_DropWeaponTorque;
	/// <summary>
	/// DropWeapon clamps this to 0..1 and turns it into a multiplier of 1 + (r - 0.5) * 2 on both
	/// force and torque: 0 gives 0, 0.5 gives 1 and 1 gives 2.
	/// </summary>
	public float				m_DropWeaponRandomness;
	/// <summary>
	/// Source material that PrepareDeathFade copies into every fade slot; without it no fade is
	/// prepared.
	/// </summary>
	public Material				m_FadeMaterial;
	/// <summary>
	/// Detachable parts, inactive ones included, collected in OnEnable. DeathFallOff detaches them,
	/// and the ragdoll methods leave their rigidbodies alone.
	/// </summary>
	public Detachable[]			m_Detachables;
	[NonSerialized]
	public Transform			m_WeaponHand;
	/// <summary>
	/// Weapon hand position from the previous Update, used to derive velocity.
	/// </summary>
	Vector3						m_LastWeaponHandPos;
	[NonSerialized]
	public Vector3				m_WeaponHandVel;

	/// <summary>
	/// Impulse computed by SetRagdollForce and applied when CheckRagdollDeathSound triggers the
	/// ragdoll.
	/// </summary>
	[NonSerialized]
	public Vector3				m_RagdollForce;
	/// <summary>
	/// World point where the ragdoll impulse is applied and against which the nearest bone is
	/// chosen.
	/// </summary>
	[NonSerialized]
	public Vector3				m_RagdollHitPoint;
	/// <summary>
	/// Bone rigidbody nearest to the hit point, chosen by SetRagdollForce; it is null when no bone
	/// with a collider qualifies.
	/// </summary>
	[NonSerialized]
	public Rigidbody			m_HitRigidBody;
	[NonSerialized]
	public DisplayLayer			m_DisplayLayer;
	[NonSerialized]
	public bool					m_Visible = true;
	[NonSerialized]
	public CombatAnimTrigger	m_LastTrigger = CombatAnimTrigger.None;
	[NonSerialized]
	public bool					m_IsWeapBreakOn;

	/// <summary>
	/// Original parent and local pose of the drop weapon, captured in Start so AttachDropWeapon can
	/// put it back after a drop.
	/// </summary>
	Quaternion					m_DropWeaponRotation;
	Vector3						m_DropWeaponPosition;
	Transform					m_DropWeaponParent;
	/// <summary>
	/// Position of the weapon in the previous frame; Update derives m_WeaponVel from it.
	/// </summary>
	Vector3						m_WeaponPrevPos;
	/// <summary>
	/// Unsmoothed weapon velocity that WeaponBreak passes to Break.
	/// </summary>
	Vector3						m_WeaponVel;
	
	/// <summary>
	/// Raised when a weapon is attached without switching the animator controller; OnStartOfTurn
	/// then calls HookupWeaponForBattle and clears it.
	/// </summary>
	bool						m_NeedControllerAssign;
	/// <summary>
	/// Player owner, set by the CreateAvatar overload for overworld characters. Many branches below
	/// treat null as a non-player: taunts, light rules, shield clank and the source of helmet,
	/// backpack and tint.
	/// </summary>
	public CharacterOverworld	m_CharacterOverworld;
	[NonSerialized]
	public MiniHexInfo			m_MiniHexInfo;

	[NonSerialized]
	public uiQuickPlayerCreate	m_uiQuickPlayerCreate;

	/// <summary>
	/// Combat dummy driving this avatar. Combat callbacks read its attack info, and look-at needs
	/// it alive.
	/// </summary>
	public CharacterDummy		m_Dummy;
	public Animator				m_Animator;
	/// <summary>
	/// Indexes the per-weapon force table in SetRagdollForce; Huge and Big also pick the large
	/// bodyfall sound.
	/// </summary>
	public FTK_ragdollDeath.RagdollSize	m_RagdollSize;
	[NonSerialized]
	public Transform			m_BowStringHand;
	[NonSerialized]
	public Transform			m_TargetTopHead;
	[NonSerialized]
	public Transform			m_TargetChest;
	[NonSerialized]
	public Transform			m_TargetHair;
	[NonSerialized]
	public Transform			m_TargetHairTop;
	[NonSerialized]
	public Transform			m_TargetHairBottom;
	[NonSerialized]
	public float				m_LookAtWeight;
	[NonSerialized]
	public Vector3				m_ActualLookAt;
	[NonSerialized]
	public bool					m_AttackSlideStarted;
	[NonSerialized]
	public OffscreenCamera		m_OffscreenCamera;

	/// <summary>
	/// Per-slot fade materials built by PrepareDeathFade; DeathFade acts only when this is
	/// non-null.
	/// </summary>
	Material[]					m_FadeMaterials;
	/// <summary>
	/// Raised in OnEnable when any CharacterJoint exists under m_AnimRoot; it gates SetRagdollForce
	/// and CheckRagdollDeathSound.
	/// </summary>
	public bool					m_DoRagdoll;
	/// <summary>
	/// True from SetRagdollForce until UndoRagDoll; Foley stays silent while it is set.
	/// </summary>
	bool						m_RagDollReady = false;

	[NonSerialized]
	public DungeonLookAtMode	m_DungeonLookAtMode;
	[NonSerialized]
	public Vector3				m_FixedLookAtPosition;
	[NonSerialized]
	public Transform			m_LookAtTarget;

	/// <summary>
	/// Signature shared by the enter and update animation-state notifications forwarded below.
	/// </summary>
	public delegate void	AnimStateEvent(CombatAnimTrigger _stateName, Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex);

	/// <summary>
	/// Raised by OnAnimStateEnter and OnAnimStateUpdate; both check for null, so having no
	/// subscribers is fine.
	/// </summary>
	public event	AnimStateEvent	m_AnimStateEnter;
	public event	AnimStateEvent	m_AnimStateUpdate;

	[NonSerialized]
	public Vector3				m_StruckDirection;
	[NonSerialized]
	public bool					m_UseLightProbe;
	[NonSerialized]
	public bool					m_UpdateOffscreen;
	[NonSerialized]
	public Renderer[]			m_Renderers;
	[NonSerialized]
	public string[]				m_RendererNames;

	/// <summary>
	/// For a non-player, allows the shield-knock foley sound that is otherwise suppressed.
	/// </summary>
	public bool					m_EnemyShieldClank = false;

	public string				m_DebugSoundEvent;
	/// <summary>
	/// Sound emitter object that every post and switch in this class targets.
	/// </summary>
	public GameObject			m_WwiseObject;

	/// <summary>
	/// Set to 2 when an overworld taunt fires. While it is positive, Foley plays for a non-player
	/// without a dummy and subtracts the frame time on each call, not on each frame.
	/// </summary>
	float						m_TauntSoundTimer = 0.0f;

	/// <summary>
	/// Sends the trigger named after the enum member; without an animator nothing happens and
	/// m_LastTrigger keeps its old value.
	/// </summary>
	public void CombatTrigger(CombatAnimTrigger _t)
	{
		string s = _t.ToString();
		if (m_Animator)
		{
			m_Animator.SetTrigger(s);
			m_LastTrigger = _t;
		}
	}

	/// <summary>
	/// FindRootMotion runs before the notifier is placed because the fallback uses m_AnimRoot. The
	/// WillRenderNotifier goes on the first renderer's object, or on the root when there are none,
	/// and m_Avatar links it back to this listener.
	/// </summary>
	protected override void Awake()
	{
		m_UpdateOffscreen = false;
		m_UseLightProbe = false;
		m_Animator = GetComponent<Animator>();
		FindRootMotion();
		RefreshRenderers();

		WillRenderNotifier	w = null;
		if (m_Renderers.Length > 0)
		{
			w = m_Renderers[0].gameObject.AddComponent<WillRenderNotifier>();
		}
		else
		{
			// Various librarians, townspeople and downed enemies don't have renderers
			w = m_AnimRoot.gameObject.AddComponent<WillRenderNotifier>();
		}
			
		m_Visible = true;
		w.m_Avatar = this;
	}

	/// <summary>
	/// Collects renderers from direct children only and records their names in the same order.
	/// CreateAvatar calls it again after stitching wearables so that new child renderers are
	/// included.
	/// </summary>
	public void RefreshRenderers()
	{
		List<Renderer>	ren = new List<Renderer>();
		foreach (Transform t in transform)
		{
			Renderer	r = t.GetComponent<Renderer>();
			if (r != null)
				ren.Add(r);
		}

		m_Renderers = FTKUtil.ListToArray(ren);

		m_RendererNames = new string[m_Renderers.Length];
		int		i = 0;
		foreach (Renderer r in m_Renderers)
		{
			m_RendererNames[i++] = r.gameObject.name;
		}
	}

	/// <summary>
	/// Enables or disables each cached renderer and the animation root. A destroyed entry logs its
	/// saved name instead; i advances on every entry so the names stay aligned with m_Renderers.
	/// </summary>
	public void SetVisible(bool _v)
	{
		int		i = 0;
		foreach (Renderer r in m_Renderers)
		{
			if (r == null)
			{
				Debug.Log(m_RendererNames[i]);
			}
			else
			{
				r.enabled = _v;
			}
			++i;
		}
		m_AnimRoot.gameObject.SetActive(_v);

		m_Visible = _v;
	}

	/// <summary>
	/// Root names in priority order; the first name is tried against every child before the second
	/// is tried.
	/// </summary>
	static string[] RootNames = new string[] { "Root_M", "EnemyReference" }; 

	/// <summary>
	/// Captures the drop weapon's original parent and local pose only when it is parented, for
	/// AttachDropWeapon. Arrow holders are gathered here, after Awake and OnEnable.
	/// </summary>
	void Start()
	{
		if (m_DropWeapon != null && m_DropWeapon.transform.parent != null)
		{
			m_DropWeaponParent = m_DropWeapon.transform.parent;
			m_DropWeaponRotation = m_DropWeapon.transform.localRotation;
			m_DropWeaponPosition = m_DropWeapon.transform.localPosition;
			m_WeaponPrevPos = m_DropWeapon.transform.position;
		}

		FTKUtil.FindAllTransformRecursiveStartWith(transform, "ARROW_HOLDER", m_ArrowHolders);
	}

	/// <summary>
	/// Scans direct children for each root name in order, and the loop stops as soon as m_AnimRoot
	/// is set, so an inspector assignment skips the search. If both names exist, Root_M wins
	/// whatever the child order.
	/// </summary>
	void FindRootMotion()
	{
		for (int i = 0; m_AnimRoot == null && i < RootNames.Length; i++)
		{
			foreach (Transform t in transform)
			{
				if (t.name == RootNames[i])
				{
					m_AnimRoot = t;
					return;
				}
			}
		}

		if (m_AnimRoot == null)
		{
			Debug.LogError(gameObject.name + " doesn't have Root_M!"); 
		}
	}

	/// <summary>
	/// True only when the query did not fail and the current value equals the expected one. With no
	/// sound object GetSwitch reports failure and a switch value of 0.
	/// </summary>
	bool CheckSwitch(uint _switchGroup, uint _expectedValue, out uint _switchValue)
	{
		AKRESULT	res;
		GetSwitch(_switchGroup, out res, out _switchValue);
		return res != AKRESULT.AK_Fail && _expectedValue == _switchValue;
	}

	/// <summary>
	/// Only the appear group is compared. On a mismatch all six voice groups are rewritten with the
	/// same id, so a mismatch in another group alone is not corrected here.
	/// </summary>
	void SetVoiceSetID(bool _verbose)
	{
		if (!m_WwiseObject)
			return;
		uint	switchValue;
		if (!CheckSwitch(AK.SWITCHES.VO_AMB_APPEAR.GROUP, (uint)m_VoiceSetID.m_VoiceSetID, out switchValue))
		{
			if (_verbose)
			{
				Debug.LogFormat("Voice ID mismatch expected {0}, got {1}", (uint)m_VoiceSetID.m_VoiceSetID, switchValue);
			}
			SetSwitch(AK.SWITCHES.VO_AMB_APPEAR.GROUP, (uint)m_VoiceSetID.m_VoiceSetID);
			SetSwitch(AK.SWITCHES.VO_ATTACK.GROUP, (uint)m_VoiceSetID.m_VoiceSetID);
			SetSwitch(AK.SWITCHES.VO_DAMAGE.GROUP, (uint)m_VoiceSetID.m_VoiceSetID);
			SetSwitch(AK.SWITCHES.VO_DEATH.GROUP, (uint)m_VoiceSetID.m_VoiceSetID);
			SetSwitch(AK.SWITCHES.VO_SPECIAL.GROUP, (uint)m_VoiceSetID.m_VoiceSetID);
			SetSwitch(AK.SWITCHES.VO_TAUNT.GROUP, (uint)m_VoiceSetID.m_VoiceSetID);
		}
	}

	/// <summary>
	/// The cloth id from the armor's sound material takes precedence over m_ClothID; the switch is
	/// written only when it differs from the current value.
	/// </summary>
	void SetClothSoundID(bool _verbose)
	{
		if (!m_WwiseObject)
			return;
		uint	switchValue;
		if (m_Armor)
		{
			if (!CheckSwitch(AK.SWITCHES.FLY_MV_HUMAN.GROUP, (uint)m_Armor.m_SoundMaterial.m_ClothID, out switchValue))
			{
				if (_verbose)
				{
					Debug.LogFormat("Cloth ID mismatch expected {0}, got {1}", (uint)m_Armor.m_SoundMaterial.m_ClothID, switchValue);
				}
				SetSwitch(AK.SWITCHES.FLY_MV_HUMAN.GROUP, (uint)m_Armor.m_SoundMaterial.m_ClothID);
			}
		}
		else
		{
			if (!CheckSwitch(AK.SWITCHES.FLY_MV_HUMAN.GROUP, (uint)m_ClothID.m_ClothID, out switchValue))
			{
				if (_verbose)
				{
					Debug.LogFormat("Cloth ID mismatch expected {0}, got {1}", (uint)m_ClothID.m_ClothID, switchValue);
				}
				SetSwitch(AK.SWITCHES.FLY_MV_HUMAN.GROUP, (uint)m_ClothID.m_ClothID);
			}
		}
	}

	/// <summary>
	/// With no shield the block switch falls back to LEATHER; as above, it is written only on a
	/// mismatch.
	/// </summary>
	void SetShieldSoundID(bool _verbose)
	{
		if (!m_WwiseObject)
			return;
		uint	switchValue;
		if (m_Shield)
		{
			if (!CheckSwitch(AK.SWITCHES.WEP_SHIELD_BLOCK.GROUP, (uint)m_Shield.m_ShieldID.m_ShieldID, out switchValue))
			{
				if (_verbose)
				{
					Debug.LogFormat("Shield ID mismatch expected {0}, got {1}", (uint)m_Shield.m_ShieldID.m_ShieldID, switchValue);
				}
				SetSwitch(AK.SWITCHES.WEP_SHIELD_BLOCK.GROUP, (uint)m_Shield.m_ShieldID.m_ShieldID);
			}
		}
		else
		{
			if (!CheckSwitch(AK.SWITCHES.WEP_SHIELD_BLOCK.GROUP, AK.SWITCHES.WEP_SHIELD_BLOCK.SWITCH.LEATHER, out switchValue))
			{
				if (_verbose)
				{
					Debug.LogFormat("Shield ID mismatch expected {0}, got {1}", AK.SWITCHES.WEP_SHIELD_BLOCK.SWITCH.LEATHER, switchValue);
				}
				SetSwitch(AK.SWITCHES.WEP_SHIELD_BLOCK.GROUP, AK.SWITCHES.WEP_SHIELD_BLOCK.SWITCH.LEATHER);
			}
		}
	}

	/// <summary>
	/// Creates the SoundObject child once, at the avatar's local origin, following m_AnimRoot, with
	/// the hub's sound components added. Later enables reuse it.
	/// </summary>
	void CheckAkSetup()
	{
		// Setup SoundObject
		if (m_WwiseObject == null)
		{
			m_WwiseObject = new GameObject("SoundObject");
			FTKWwiseObject	wwise = m_WwiseObject.AddComponent<FTKWwiseObject>();
			wwise.m_FollowObject = m_AnimRoot;
			wwise.transform.parent = transform;
			wwise.transform.localPosition = Vector3.zero;
			wwise.transform.localRotation = Quaternion.identity;
			FTKHub.Instance.CheckAddAkSoundComponents(m_WwiseObject.transform);
		}
		if (!m_AnimRoot)
		{
			Debug.LogError("CheckAkSetup: " + gameObject.name + " doesn't have Root_M!");
		}
	}

	/// <summary>
	/// Includes inactive lights, so lights enabled later also have bounce and shadows off.
	/// </summary>
	void DisableLightBounce()
	{
		Light[] lights = GetComponentsInChildren<Light>(true);
		foreach (Light L in lights)
		{
			L.bounceIntensity = 0;
			L.shadows = LightShadows.None;
		}
	}

	/// <summary>
	/// Runs on every enable. Bones under the root are made kinematic so animation drives them until
	/// DoRagDoll; m_DoRagdoll is raised here but not cleared when no joints exist. Detachables are
	/// re-collected, and the audio setup runs before the switch check, which needs the sound
	/// object.
	/// </summary>
	void OnEnable()
	{
		DisableLightBounce();
		if (m_AnimRoot != null)
		{
			CharacterJoint[] jointsA = m_AnimRoot.GetComponentsInChildren<CharacterJoint>();
			if (jointsA != null && jointsA.Length > 0)
			{
				m_DoRagdoll = true;

				Rigidbody[] rigidBodies = m_AnimRoot.GetComponentsInChildren<Rigidbody>();
				foreach (Rigidbody rb in rigidBodies)
				{
					rb.isKinematic = true;
				}

				//set up joint such that they're not going outside of the model
				foreach (CharacterJoint j in jointsA)
				{
					// With projection on, bones drifting past their joint limits are snapped back;
					// collision between jointed bodies and preprocessing are turned off.
					j.enablePreprocessing = false;
					j.enableCollision = false;
					j.enableProjection = true;
				}
			}
		}

		m_Detachables = GetComponentsInChildren<Detachable>(true);
		CheckAkSetup();
		CheckSoundSwitch(false);
	}

	/// <summary>
	/// Re-applies voice, cloth and shield switches in that order; _verbose logs each mismatch
	/// before correcting it.
	/// </summary>
	void CheckSoundSwitch(bool _verbose)
	{
		SetVoiceSetID(_verbose);
		SetClothSoundID(_verbose);
		SetShieldSoundID(_verbose);
	}

	/// <summary>
	/// Tracks hand and weapon velocity every frame for breaks and drops, and switches the character
	/// light by layer and time of day.
	/// </summary>
	void Update()
	{
		if (m_WeaponHand)
		{
			var diff = m_WeaponHand.position - m_LastWeaponHandPos;
			// The instant velocity is blended with weight 0.7 on the new sample: moving 1 unit in
			// a 0.02 s frame gives 50, and from rest the smoothed value becomes 0.3 * 0 + 0.7 * 50
			// = 35.
			var vel = diff / Time.deltaTime;
			var s = 0.7f;
			m_WeaponHandVel = m_WeaponHandVel * (1 - s) + vel * s;
			m_LastWeaponHandPos = m_WeaponHand.position;
		}

		if (m_DropWeapon)
		{
			// Raw velocity of the weapon over the last frame, with no smoothing.
			m_WeaponVel = (m_DropWeapon.transform.position - m_WeaponPrevPos)/ Time.deltaTime;
			m_WeaponPrevPos = m_DropWeapon.transform.position;
		}

		if (m_DisplayLayer == DisplayLayer.Overworld)
		{
			if (m_Light)
			{
				// Lit at night when the character has no overworld owner, or when its hex exists
				// and has no point of interest; an owner without a hex keeps the light off.
				if (FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD == TimeOfDayProperties.TimeOfDay.Night && ((m_CharacterOverworld == null) || (m_CharacterOverworld.m_HexLand && !m_CharacterOverworld.m_HexLand.HasPOI())))
				{
					m_Light.gameObject.SetActive(true);
				}
				else
				{
					m_Light.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// Any layer other than the overworld hides the light.
			if (m_Light)
			{
				m_Light.gameObject.SetActive(false);
			}
		}
	}

	// NOTE: This function will not work for hero's head if their head is hidden (without hair/beard)
	public void OnWillRenderObject()
	{
		// Taunt check for non-player overworld characters: a revealed hex, movement tracking or
		// walking, no menu or message open, a due camera timer and a coin flip together make a
		// nearby enemy play Intro.
		if (m_DisplayLayer == DisplayLayer.Overworld)
		{
			// The characters will all have the CharacterOverWorld component behind, while the villager or storekeeper are not have !
			if (m_CharacterOverworld) return;

			// Stops when the hex info, its hex, or the revealed flag is missing.
			if (m_MiniHexInfo == null || m_MiniHexInfo.m_HexLand == null || m_MiniHexInfo.m_HexLand.m_IsRevealed == false) return;

			// Taunt attempt start here
			if (m_VoiceSetID.m_VoiceSetID == (uint)AK.SWITCHES.VO_ATTACK.SWITCH.CRT_BEE ||
				m_VoiceSetID.m_VoiceSetID == (uint)AK.SWITCHES.VO_ATTACK.SWITCH.CRT_DRAGON_FLY ||
				m_VoiceSetID.m_VoiceSetID == (uint)AK.SWITCHES.VO_ATTACK.SWITCH.CRT_WISP)
			{
				// Skip taunt for flying bug and dragon fly, who are not tangable in overworld, but minibosses in battle showdown
				return;
			}

			// Taunts are considered only while the movement state machine is in one of these two
			// named states.
			string moveState = Movement.Instance.m_MovementFSM.ActiveStateName;
			if (moveState != "Tracking" && moveState != "Hex Walk Cycle")
				return;

			//only check taunt if nothing is in the way
			if (uiLocationMenuDisplay.Instance.IsShowing() ||
				FTKUI.Instance.m_EncounterMenu.m_MenuOn ||
				FTKUI.Instance.m_PortraitMessage.IsMessagePanelOpen() ||
				FTKUI.Instance.m_GlobalMessage.m_MessagePanel.gameObject.activeInHierarchy ||
				uiPlayerInventory.Instance.m_IsShowing ||
				FTKUI.Instance.m_QuestConfirm.m_MessagePanel.gameObject.activeInHierarchy ||
				FTKUI.Instance.m_ExploreDungeonMenu.gameObject.activeInHierarchy ||
				FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.gameObject.activeInHierarchy )
			{
				return;
			}

			// Half of the due checks pass the random roll. A taunt that fires resets the shared
			// camera timer, so other enemies wait for the next window.
			if (OverworldCamera.Instance.IsTimeToTaunt() && UnityEngine.Random.value > 0.5f)
			{
				Vector2	lookAt = new Vector2(RtsCamera.Instance.LookAt.x, RtsCamera.Instance.LookAt.z);
				Vector2	enemyPos = new Vector2(transform.position.x, transform.position.z);
				// Camera distance to its look-at point times tan(fov / 3). With a 60 degree field
				// of view and a 30 unit distance that is 30 * tan(20°) ≈ 10.9, so enemies within
				// about 10.9 units of the look-at point, measured on x and z only, can taunt.
				float	screenHeight = (RtsCamera.Instance.LookAt - OverworldCamera.Instance.transform.position).magnitude * Mathf.Tan(Mathf.Deg2Rad * OverworldCamera.Instance.m_Camera.fieldOfView / 3.0f);
				float	distance = (lookAt - enemyPos).magnitude;
				if (distance < screenHeight)
				{
					CombatTrigger(CombatAnimTrigger.Intro);
					// Opens the two-second window in which Foley lets this character's taunt
					// sounds through.
					m_TauntSoundTimer = 2.0f;
					OverworldCamera.Instance.ResetEnemyTauntTimer();
				}
			}
		}
	}

	/// <summary>
	/// Full-weight look toward the overworld camera.
	/// </summary>
	void OnEnemyBehaviourOverworld()
	{
		m_Animator.SetLookAtWeight(1);
		m_Animator.SetLookAtPosition(OverworldCamera.Instance.transform.position);
	}

	/// <summary>
	/// Head look-at per layer. It is off in the overworld. In encounter and inventory, only
	/// characters without an owner look at the offscreen camera. In the front end the weight ramps
	/// toward the select camera while Idle. The final branch, which here means Overlay, picks a
	/// combat target and smooths toward it.
	/// </summary>
	void OnAnimatorIK(int layer)
	{
		if (m_Animator == null)
			return;

		// Overworld or overlay
		if (m_DisplayLayer == DisplayLayer.Overworld)
		{
			m_Animator.SetLookAtWeight(0);
			return;
		}
		else if (m_DisplayLayer == DisplayLayer.Encounter || m_DisplayLayer == DisplayLayer.Inventory)
		{
			if (m_CharacterOverworld)
			{
				m_Animator.SetLookAtWeight(0);
			}
			else if (m_OffscreenCamera)
			{
				m_Animator.SetLookAtWeight(1);
				m_Animator.SetLookAtPosition(m_OffscreenCamera.transform.position);
			}
			else
			{
				m_Animator.SetLookAtWeight(0);
			}
			return;
		}
		else if (m_DisplayLayer == DisplayLayer.FrontEnd)
		{
			// The front end reads layer 0 regardless of which IK layer is running.
			AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.IsName("Idle"))
			{
				m_IdleLookAt = Mathf.Clamp01(m_IdleLookAt + m_LookAtRate * Time.deltaTime);
				m_Animator.SetLookAtWeight(m_IdleLookAt);
				m_Animator.SetLookAtPosition(SelectScreenCamera.Instance.transform.position);
			}
			else
			{
				m_IdleLookAt = Mathf.Clamp01(m_IdleLookAt - m_LookAtRate * Time.deltaTime);
				m_Animator.SetLookAtWeight(m_IdleLookAt);
			}
			return;
		}
		else // dungeons and combats
		{
			// Without a live dummy the head stops tracking at once instead of ramping down.
			if (m_Dummy == null || !m_Dummy.m_IsAlive)
			{
				m_Animator.SetLookAtWeight(0);
				return;
			}

			// Uses the current IK layer. Only the exact Base Layer.IDLE state raises the weight;
			// every other state lowers it. At rate 1 and 60 fps it changes by about 0.017 per
			// pass.
			AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(layer);
			if (stateInfo.IsName("Base Layer.IDLE"))
			{
				m_LookAtWeight = Mathf.Clamp01(m_LookAtWeight + m_LookAtRate * Time.deltaTime);
			}
			else
			{
				m_LookAtWeight = Mathf.Clamp01(m_LookAtWeight - m_LookAtRate * Time.deltaTime);
			}

			m_Animator.SetLookAtWeight(m_LookAtWeight);

			Vector3 lookAtPos = m_ActualLookAt;
			// A player dummy picks its target by m_DungeonLookAtMode; any other dummy faces the
			// head of the global combat dummy.
			if (m_Dummy.m_CharacterOverworld)
			{
				if (m_DungeonLookAtMode == DungeonLookAtMode.Enemy)
				{
					// goCombatDummy is read as the acting dummy, and only while the active-time UI
					// is active. If it is attacking a victim known to the session, look at the
					// victim's head, or its root when there is no head target; otherwise look at
					// compEnemyDummy's head.
					GameObject dumObj = FTKUtil.GetPlaymakerGlobalGameObject("goCombatDummy");
					if (dumObj != null && uiActiveTime.Instance.gameObject.activeSelf)
					{
						CharacterDummy dum = dumObj.GetComponent<CharacterDummy>();
						if (dum.m_IsAttacking && EncounterSession.Instance.m_Dummies.ContainsKey(dum.m_CurrentVictimID))
						{
							CharacterDummy victim = EncounterSession.Instance.m_Dummies[dum.m_CurrentVictimID];
							if (victim.m_EventListener && victim.m_EventListener.m_TargetTopHead)
							{
								lookAtPos = victim.m_EventListener.m_TargetTopHead.position;
							}
							else
							{
								lookAtPos = victim.transform.position;
							}
						}
						else
						{
							CharacterDummy playerDum = FTKUtil.GetPlaymakerGlobalObject("compEnemyDummy") as CharacterDummy;
							if (playerDum != null && playerDum.m_EventListener != null && playerDum.m_EventListener.m_TargetTopHead)
							{
								lookAtPos = playerDum.m_EventListener.m_TargetTopHead.position;
							}
							else
							{
								// This overrides the weight set above. lookAtPos remains the
								// previous m_ActualLookAt, so the smoothing below holds still.
								m_Animator.SetLookAtWeight(0);
							}
						}
					}
					else
					{
						m_Animator.SetLookAtWeight(0);
					}
				}
				else if (m_DungeonLookAtMode == DungeonLookAtMode.FixedPosition)
				{
					lookAtPos = m_FixedLookAtPosition;
				}
				else if (m_LookAtTarget)
				{
					lookAtPos = m_LookAtTarget.position;
				}
				else
				{
					// Neither a fixed position nor a target is available, so look-at is disabled
					// for this pass without touching m_ActualLookAt.
					m_Animator.SetLookAtWeight(0);
					return;
				}
			}
			else
			{
				// show to face an enemy
				GameObject enemyObj = FTKUtil.GetPlaymakerGlobalGameObject("goCombatDummy");
				if (enemyObj != null)
				{
					CharacterDummy enemy = enemyObj.GetComponent<CharacterDummy>();
					if (enemy.m_EventListener && enemy.m_EventListener.m_TargetTopHead)
					{
						lookAtPos = enemy.m_EventListener.m_TargetTopHead.position;
					}
					else
					{
						m_Animator.SetLookAtWeight(0);
					}
				}
				else
				{
					m_Animator.SetLookAtWeight(0);
				}
			}
			// Turn rate times frame time, clamped to 0..1 and then cubed so small steps shrink
			// sharply. A rate of 6 at 60 fps gives 0.1, and cubed that is a 0.001 blend per pass.
			float interpRate = Mathf.Clamp01(GameLogic.Instance.m_LookAtTurnRate * Time.deltaTime);
			interpRate *= interpRate * interpRate;
			// A target more than 40 units from the current point is taken at once; the blend on
			// the next line then leaves it unchanged.
			if ((m_ActualLookAt - lookAtPos).magnitude > 40.0f)
			{
				m_ActualLookAt = lookAtPos;
			}
			m_ActualLookAt = lookAtPos * interpRate + m_ActualLookAt * (1.0f - interpRate);
			m_Animator.SetLookAtPosition(m_ActualLookAt);
		}
	}

	/// <summary>
	/// Sets up an overworld enemy. Holders come first because the weapon is parented to them, then
	/// weapon and controller, then the overworld layer. The appear switch tier comes from
	/// m_EnemyID's level: 1 or below is T1, 2 to 3 is T2, higher is T3.
	/// </summary>
	public void InitializeOverworldHex(string _enemyType, bool _trigger = true)
	{
		RetrieveHolders();
		AssignEnemyWeapon(_enemyType);
		HookupWeaponForBattle();
		SetDisplayLayer(DisplayLayer.Overworld, 0);
		m_Animator = GetComponent<Animator>();

		FTK_enemyCombat enemy = FTK_enemyCombatDB.Get(m_EnemyID);
		if (enemy.GetEnemyLevel() <= 1)
		{
			SetSwitch(AK.SWITCHES.EXP_ENE_APR.GROUP, AK.SWITCHES.EXP_ENE_APR.SWITCH.EXP_ENE_APR_T1);
		}
		else if (enemy.GetEnemyLevel() <= 3)
		{
			SetSwitch(AK.SWITCHES.EXP_ENE_APR.GROUP, AK.SWITCHES.EXP_ENE_APR.SWITCH.EXP_ENE_APR_T2);
		}
		else
		{
			SetSwitch(AK.SWITCHES.EXP_ENE_APR.GROUP, AK.SWITCHES.EXP_ENE_APR.SWITCH.EXP_ENE_APR_T3);
		}
	}

	public void ResetBackPack()
	{
	}

	public void Initialize()
	{
	}

	/// <summary>
	/// Stops looping effect sounds. A weapon that has been dropped and unparented no longer belongs
	/// to this hierarchy, so it is cleaned up and destroyed here.
	/// </summary>
	void OnDisable()
	{
		StopAllFollowEffectSound();
		if (m_DropWeapon && (m_DropWeapon.transform.parent == null))
		{
			if (m_Weapon)
			{
				m_Weapon.CleanUp();
			}
			GameObject.Destroy(m_DropWeapon.gameObject);
		}
	}

	/// <summary>
	/// _flag goes to the overlay layer setter for Overlay and FrontEnd; the other layers ignore it.
	/// </summary>
	public void SetDisplayLayer(DisplayLayer _layer, int _flag = 0)
	{
		m_DisplayLayer = _layer;
		switch (m_DisplayLayer)
		{
			case DisplayLayer.Overworld:
			{
				FTKHub.SetOverworlLayer(gameObject);
				break;
			}
			case DisplayLayer.Overlay:
			{
				FTKHub.SetOverlayLayer(gameObject, _flag);
				break;
			}
			case DisplayLayer.Encounter:
			{
				FTKHub.SetEncounterLayer(gameObject);
				break;
			}
			case DisplayLayer.FrontEnd:
			{
				FTKHub.SetOverlayLayer(gameObject, _flag);
				break;
			}
			case DisplayLayer.Inventory:
			{
				FTKHub.SetEncounterLayer(gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// Finds attach points and targets by name, caches the body's emissive materials, and seeds
	/// m_ActualLookAt one unit in front of the head target. It also records the backpack's local
	/// pose, and it must run before anything is attached to these transforms.
	/// </summary>
	public void RetrieveHolders()
	{
		FTKUtil.FindAllTransformRecursiveStartWith(transform, "WEAPON_HOLDER", m_WeaponHolders);
		foreach (Transform t in m_WeaponHolders)
		{
			// Only the holder named exactly WEAPON_HOLDER becomes the tracked weapon hand; holders
			// with longer names stay in the list only.
			if (t.name == "WEAPON_HOLDER")
			{
				m_WeaponHand = t;
				break;
			}
		}

		FTKUtil.FindAllTransformRecursiveStartWith(transform, "TARGET_", m_Targets);

		m_BowStringHand = FTKUtil.FindTransformRecursive(transform, "BOW_PULL_HOLDER");
		m_TargetTopHead = FTKUtil.FindTransformRecursive(transform, "TARGET_TOPHEAD");
		m_TargetChest = FTKUtil.FindTransformRecursive(transform, "TARGET_CHEST");
		m_TargetHair = FTKUtil.FindTransformRecursive(transform, "Hair_M");
		m_TargetHairTop = FTKUtil.FindTransformRecursive(transform, "hairTop");
		m_TargetHairBottom = FTKUtil.FindTransformRecursive(transform, "hairBottom");

		m_Backpack = FTKUtil.FindTransformRecursiveContainsName(transform, "backpack");

		m_Lights = GetComponentsInChildren<Light>();
		// Uses the first SkinnedMeshRenderer found. The count pass sizes the array and the fill
		// pass copies in the same order: materials [plain, glow, glow] give a two-slot array.
		SkinnedMeshRenderer body = GetComponentInChildren<SkinnedMeshRenderer>();

		int matCount = 0;
		for (int i = 0; i < body.materials.Length; i++)
		{
			if (body.materials[i].GetTexture("_EmissionMap") != null)
			{ 
				matCount++;
			};
		}

		if (matCount > 0)
		{
			m_EmissiveMaterials = new Material[matCount];
			int born = 0;
			int consti = 0;
			while (born < body.materials.Length)
			{
				if (body.materials[born].GetTexture("_EmissionMap") != null)
				{
					m_EmissiveMaterials[consti] = body.materials[born];
					++consti;
				};
				++born;
			}
		}

		if (m_TargetTopHead)
		{
			// Starts the smoothed look-at a unit ahead of the head so the first IK blend begins
			// from a forward gaze.
			m_ActualLookAt = m_TargetTopHead.position + transform.forward;
		}

		if (m_Backpack)
		{
			m_BackpackPos = m_Backpack.localPosition;
			m_BackpackRot = m_Backpack.localRotation;
		}
	}

	/// <summary>
	/// Defers the controller swap to the next OnStartOfTurn.
	/// </summary>
	public void SetUpdateController()
	{
		m_NeedControllerAssign = true;
	}

	/// <summary>
	/// Replaces the animator controller with the weapon's own and collects its trails. The pending
	/// flag is cleared even when there is no weapon, and in that case m_Trail keeps its previous
	/// value.
	/// </summary>
	public void HookupWeaponForBattle()
	{
		Animator animator = GetComponent<Animator>();

		if (m_Weapon)
		{
			animator.runtimeAnimatorController = m_Weapon.m_AnimationController;
			m_Trail = m_Weapon.GetComponentsInChildren<FTKTrail>();
		}
		else
		{
			Debug.Log("No Weapon!");
		}
		m_NeedControllerAssign = false;
	}

	/// <summary>
	/// Applies a deferred controller swap once at turn start and resets the slide flag.
	/// </summary>
	public void OnStartOfTurn()
	{
		if (m_NeedControllerAssign)
		{
			HookupWeaponForBattle();
		}
		m_NeedControllerAssign = false;
		m_AttackSlideStarted = false;
	}

	/// <summary>
	/// Creates the weapon by id and attaches it. _assignController false keeps the current
	/// controller and applies the idle layer weights immediately.
	/// </summary>
	public void AssignWeaponWithID(FTK_itembase.ID _weaponID, bool _assignController)
	{
		GameObject battleItem = FTKHub.Instance.CreateWeapon(_weaponID);
		FTKUtil.SetLightProbe(battleItem.gameObject, m_UseLightProbe);
		if (battleItem)
		{
			AssignWeapon(battleItem, _assignController);
		}
	}

	/// <summary>
	/// Replaces the weapon. m_Weapon has to be set before GetWeaponHandTransform, which reads its
	/// holder name. The new weapon sits at the holder's origin with unit scale, and its Rigidbody
	/// becomes the droppable weapon.
	/// </summary>
	public void AssignWeapon(GameObject _weapon, bool _assignController)
	{
		if (m_Weapon)
		{
			// Destroy takes effect at the end of the frame, so the old weapon is deactivated first
			// to disappear right away.
			m_Weapon.gameObject.SetActive(false);       
			GameObject.Destroy(m_Weapon.gameObject);    
		}
		m_Weapon = _weapon.GetComponent<Weapon>();
		if (m_DisplayLayer == DisplayLayer.Overlay)
		{
			if (m_CharacterOverworld != null)
			{
				// Overlay flag 1 is used for player weapons and -1 for others; other layers use
				// the overworld layer.
				FTKHub.SetOverlayLayer(m_Weapon.gameObject, 1);
			}
			else
			{
				FTKHub.SetOverlayLayer(m_Weapon.gameObject, -1);
			}
		}
		else
		{
			FTKHub.SetOverworlLayer(m_Weapon.gameObject);
		}
		
		if (m_Weapon == null)
		{
			Debug.LogError("No weapon component attach");
		}
		Transform t = GetWeaponHandTransform();
		_weapon.transform.parent = t;
		_weapon.transform.localPosition = Vector3.zero;
		_weapon.transform.localRotation = Quaternion.identity;

		_weapon.transform.localScale = Vector3.one;
		m_DropWeapon = m_Weapon.GetComponent<Rigidbody>();
		if (m_DropWeapon)
		{
			m_WeaponPrevPos = m_DropWeapon.transform.position;
		}

		// When true, the controller switch waits for OnStartOfTurn and the layer weights are left
		// untouched here.
		m_NeedControllerAssign = _assignController;
		if (!_assignController)
		{
			UpdateWeaponLayerWeight();
		}
	}

	/// <summary>
	/// Animator layers 1, 2 and 3 are the Cannon, Spear2H and Musket idle overrides; at most one of
	/// them gets weight 1 and the rest 0. Nothing changes when the controller has only its base
	/// layer.
	/// </summary>
	public void UpdateWeaponLayerWeight()
	{
		if (m_Weapon != null && m_Animator.layerCount > 1)
		{
			m_Animator.SetLayerWeight(1, m_Weapon.m_IdleAnimOverride == Weapon.IdleAnimOverride.Cannon ? 1.0f: 0.0f);
			m_Animator.SetLayerWeight(2, m_Weapon.m_IdleAnimOverride == Weapon.IdleAnimOverride.Spear2H ? 1.0f : 0.0f);
			m_Animator.SetLayerWeight(3, m_Weapon.m_IdleAnimOverride == Weapon.IdleAnimOverride.Musket ? 1.0f : 0.0f);
		}
	}

	/// <summary>
	/// An empty holder name puts the weapon on this root. Otherwise the last holder with a matching
	/// name wins; a miss returns null and logs unless the weapon is unarmed.
	/// </summary>
	public Transform GetWeaponHandTransform()
	{
		Transform weaponTransform = null;

		if (m_Weapon.m_WeaponHolderName == null || m_Weapon.m_WeaponHolderName == string.Empty)
		{
			weaponTransform = transform;
		}
		else
		{
			foreach (Transform t in m_WeaponHolders)
			{
				if (t.name == m_Weapon.m_WeaponHolderName)
				{
					weaponTransform = t;
				}
			}

			if (weaponTransform == null)
			{
				if (m_Weapon.m_WeaponType != Weapon.WeaponType.unarmed)
				{
					Debug.LogError("Cannot find weapon holder for " + this.name);
				}
			}
		}
		return weaponTransform;
	}

	/// <summary>
	/// Searches all descendants for the shield's holder name.
	/// </summary>
	public Transform GetShieldHandTransform()
	{
		return FTKUtil.FindTransformRecursive(transform, m_Shield.m_ShieldHolderName);
	}

	/// <summary>
	/// Looks up the enemy row by its string id and attaches its weapon asset. AssignWeapon defers
	/// the controller, and the following hookup applies it at once and clears the flag.
	/// </summary>
	public void AssignEnemyWeapon(string _enemyType)
	{
		Weapon	w = FTKHub.Instance.CreateWeapon(TableManager.Instance.Get<FTK_enemyCombatDB>().GetEntryByStringID(_enemyType).m_WeaponAsset);
		FTKUtil.SetLightProbe(w.gameObject, m_UseLightProbe);
		AssignWeapon(w.gameObject, true);
		HookupWeaponForBattle();
	}

	/// <summary>
	/// None only removes the current shield. In both cases the block sound switch is re-evaluated,
	/// falling back to leather.
	/// </summary>
	public void AssignShieldWithID(FTK_itembase.ID _shieldID)
	{
		if (m_Shield != null)
		{ 
			m_Shield.gameObject.SetActive(false);       
			GameObject.Destroy(m_Shield.gameObject);
		}

		m_Shield = null;
		if (_shieldID != FTK_itembase.ID.None)
		{
			GameObject battleItem = FTKHub.Instance.CreateShield(_shieldID);
			FTKUtil.SetLightProbe(battleItem.gameObject, m_UseLightProbe);
			m_Shield = battleItem.GetComponent<Shield>();
			if (m_DisplayLayer == DisplayLayer.Overlay)
			{
				if (m_CharacterOverworld != null)
				{
					FTKHub.SetOverlayLayer(m_Shield.gameObject, 1);
				}
				else
				{
					FTKHub.SetOverlayLayer(m_Shield.gameObject, -1);
				}
			}
			else
			{
				FTKHub.SetOverworlLayer(m_Shield.gameObject);
			}

			if (m_Shield == null)
			{
				Debug.LogError("No Shield component attach");
			}
			Transform t = GetShieldHandTransform();
			if (t == null)
			{
				Debug.LogError("Cannot find shield holder");
			}
			m_Shield.transform.parent = t;
			m_Shield.transform.localPosition = Vector3.zero;
			m_Shield.transform.localRotation = Quaternion.identity;
			m_Shield.transform.localScale = Vector3.one;
		}
		SetShieldSoundID(false);
	}

	/// <summary>
	/// Rebuilds the helmet from the owner or from the creation screen and places it under the hair
	/// bone with a fixed (-90, 90, 0) rotation. The helmet's flags decide whether hair top and
	/// bottom stay visible; a null result leaves the hair objects as they were.
	/// </summary>
	public void UpdateHelmet()
	{
		if (m_Helmet)
		{ 
			m_Helmet.gameObject.SetActive(false);       
			GameObject.Destroy(m_Helmet.gameObject);    
		}

		GameObject helmetObj = null;
		if (m_CharacterOverworld != null)
		{
			helmetObj = m_CharacterOverworld.CreateHelmet();
		}
		else
		{
			helmetObj = m_uiQuickPlayerCreate.CreateHelmet();
		}

		if (helmetObj)
		{
			FTKUtil.SetLightProbe(helmetObj, m_UseLightProbe);
			helmetObj.transform.parent = m_TargetHair;
			helmetObj.transform.localPosition = Vector3.zero;
			helmetObj.transform.localRotation = Quaternion.Euler(-90, 90, 0);
			helmetObj.transform.localScale = Vector3.one;
			m_Helmet = helmetObj.GetComponent<Helmet>();

			if (m_TargetHairTop)
			{
				m_TargetHairTop.gameObject.SetActive(m_Helmet.m_IsHairTopOn);
			}
			if (m_TargetHairBottom)
			{
				m_TargetHairBottom.gameObject.SetActive(m_Helmet.m_IsHairBottomOn);
			}

			if (m_DisplayLayer == DisplayLayer.Overlay)
			{
				FTKHub.SetOverlayLayer(m_Helmet.gameObject, 1);
			}
			else
			{
				FTKHub.SetOverworlLayer(m_Helmet.gameObject);
			}
		}
	}

	/// <summary>
	/// Rebuilds the backpack from the owner or from the creation screen and parents it to the chest
	/// target's parent with the same fixed rotation as the helmet.
	/// </summary>
	public void UpdateBackpack()
	{
		if (m_Backpack)
		{ 
			m_Backpack.gameObject.SetActive(false);     
			GameObject.Destroy(m_Backpack.gameObject);  
		}

		GameObject backpackObj = null;
		if (m_CharacterOverworld != null)
		{
			backpackObj = m_CharacterOverworld.CreateBackpack();            
		}
		else
		{
			backpackObj = m_uiQuickPlayerCreate.CreateBackpack();
		}

		if (backpackObj)
		{
			FTKUtil.SetLightProbe(backpackObj, m_UseLightProbe);
			backpackObj.transform.parent = m_TargetChest.parent;
			backpackObj.transform.localPosition = Vector3.zero;
			backpackObj.transform.localRotation = Quaternion.Euler(-90, 90, 0);
			backpackObj.transform.localScale = Vector3.one;
			m_Backpack = backpackObj.transform;

			if (m_DisplayLayer == DisplayLayer.Overlay)
			{
				FTKHub.SetOverlayLayer(backpackObj, 1);
			}
			else
			{
				FTKHub.SetOverworlLayer(backpackObj);
			}
		}
	}

	/// <summary>
	/// Turns emission on for every trail on the current weapon.
	/// </summary>
	public void StartWeaponTrail()
	{
		if (m_Trail.Length > 0)
		{
			for (int i = 0; i < m_Trail.Length; ++i)
			{
				m_Trail[i].m_Emit = true;
			}
		}
	}
	/// <summary>
	/// Turns emission off for every trail on the current weapon.
	/// </summary>
	public void StopWeaponTrail()
	{
		if (m_Trail.Length > 0)
		{
			for (int i = 0; i < m_Trail.Length; ++i)
			{
				m_Trail[i].m_Emit = false;
			}
		}
	}

	/// <summary>
	/// Arms the one-shot break that WeaponBreak consumes.
	/// </summary>
	public void SetWeaponBreakOn()
	{
		m_IsWeapBreakOn = true;
	}

	/// <summary>
	/// For a bow, Charge binds the string to the pull hand and any other name releases it. For a
	/// weapon with an attack particle, each call posts its sound when an id is set and fires it.
	/// When the weapon asks for detaching, the particle is unparented and registered in the active
	/// diorama's cleanup list first.
	/// </summary>
	public void PlayWeaponAnimation(string _s)
	{
		if (m_Weapon)
		{
			if (m_Weapon.m_BowStringRenderer)
			{
				if (_s == "Charge")
				{
					BowStringRenderer	bsr = m_Weapon.m_BowStringRenderer;
					if (bsr)
					{
						bsr.m_PullHand = m_BowStringHand;
					}
				}
				else
				{
					BowStringRenderer	bsr = m_Weapon.m_BowStringRenderer;
					bsr.m_PullHand = null;
				}
			}
			else if (m_Weapon.m_AttackParticle)
			{
				if (m_Weapon.m_AttackParticle.m_AudioEvent.m_EventID != 0)
				{
					AudioEvent((int)m_Weapon.m_AttackParticle.m_AudioEvent.m_EventID);
				}
				if (m_Weapon.m_IsDetachAttackParticle)
				{
					FTKHub.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(m_Weapon.m_AttackParticle.gameObject);
					m_Weapon.m_AttackParticle.transform.parent = null;
				}
				m_Weapon.m_AttackParticle.Fire();
			}
		}
	}

	/// <summary>
	/// One-shot, armed by SetWeaponBreakOn and cleared here. Breaks the weapon with its last
	/// measured velocity, shows hud text and shakes the camera. Outside diorama testing it hides
	/// the weapon, unequips the first right-hand item with a positive count and equips unarmed,
	/// which requires a CharacterOverworld.
	/// </summary>
	public void WeaponBreak()
	{
		if (!m_IsWeapBreakOn)
			return;
		if (m_DropWeapon)
		{
			m_IsWeapBreakOn = false;
			Weapon w = m_DropWeapon.GetComponent<Weapon>();
			w.Break(m_WeaponVel);
			string fmt = FTKHub.Localized<TextMisc>("STR_HudWeaponBreak");

			m_Dummy.SpawnHudTextRPC(fmt, string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
			FTKHub.Instance.m_CameraShakeManager.CameraShake(2, FTKHub.Instance.m_OverlayCamera);

			if (DioramaTesting.gIsOn)
			{
				m_DropWeapon.transform.parent = null;
				m_DropWeapon.gameObject.SetActive(false);
			}
			else
			{
				if ((m_Weapon != null) && (m_Weapon.m_BowStringRenderer != null))
				{
					m_Weapon.m_BowStringRenderer.DropArrow();
				}

				StopWeaponTrail();
				m_DropWeapon.gameObject.GetComponent<Renderer>().enabled = false;
			Dictionary<FTK_itembase.ID, int> ownedItems = m_CharacterOverworld.m_PlayerInventory.Get(PlayerInventory.ContainerID.RightHand).m_CountDictionary;
				FTK_itembase.ID remainingItem = FTK_itembase.ID.None;
				int count = 0;
				// Dictionary order decides which item is picked when several have counts; if none
				// has a count, None is passed to unequip.
				foreach (var itemPair in ownedItems)
				{
					count = itemPair.Value;
					if (count > 0)
					{
						remainingItem = itemPair.Key;
						break;
					}
				}

				m_CharacterOverworld.UnequipItemRPC(remainingItem, false);
				m_CharacterOverworld.EquipItemRPC(FTK_itembase.ID.unarmed, false);
			}
			StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_BREAK_WEAPON, true);
		}
	}

	/// <summary>
	/// Spawns overlay hud text at the chest target, or at the root when there is none.
	/// </summary>
	public void SpawnCombatHudText(string _s, HudTextManager.HudTextID _type, FTK_proficiencyTable.ID _profID)
	{
		if (m_TargetChest)
		{
			HudTextManager.Instance.SpawnOverlay(m_TargetChest.position, _s, _type, _profID);
		}
		else
		{
			HudTextManager.Instance.SpawnOverlay(transform.position, _s, _type, _profID);
		}
	}

	/// <summary>
	/// Names found in neither the override nor the default bundles are ignored.
	/// </summary>
	public void PlayParticleFX(string _effectName)
	{
		if ((m_FXBundlesOverride != null) && m_FXBundlesOverride.ContainsKey(_effectName))
		{
			m_FXBundlesOverride[_effectName].Play(this);
			return;
		}
		if (DefaultFXBundles.Instance.m_FXBundles.ContainsKey(_effectName))
		{
			DefaultFXBundles.Instance.m_FXBundles[_effectName].Play(this);
		}
	}

	/// <summary>
	/// The victim id must be a key in the session's dummies because the indexer is used directly.
	/// The main victim plays its effect unconditionally; extra victims play only while alive.
	/// </summary>
	public void PlayAttackFX()
	{
		if (m_DisplayLayer == DisplayLayer.Overworld)
			return;
		CharacterDummy	d = EncounterSession.Instance.m_Dummies[m_Dummy.m_AttackInfo.m_VictimID];
		d.PlayAttackFX();
		foreach (CharacterDummy t in d.m_OtherVictims)
		{
			if (t.m_IsAlive)
			{
				t.PlayAttackFX();
			}
		}
	}

	/// <summary>
	/// Tells the current victim it has been hit; this does nothing in the overworld.
	/// </summary>
	public void AttackHit()
	{
		if (m_DisplayLayer == DisplayLayer.Overworld)
			return;
		CharacterDummy d = EncounterSession.Instance.m_Dummies[m_Dummy.m_AttackInfo.m_VictimID];
		d.RespondToHit(true);
	}

	/// <summary>
	/// Tells the current victim it has dodged; this does nothing in the overworld.
	/// </summary>
	public void Dodge()
	{
		if (m_DisplayLayer == DisplayLayer.Overworld)
			return;
		CharacterDummy	d = EncounterSession.Instance.m_Dummies[m_Dummy.m_AttackInfo.m_VictimID];
		d.RespondToDodge(true);
	}

	/// <summary>
	/// The Slide, Jump and Land handlers index the default bundles directly, so those names must be
	/// present.
	/// </summary>
	public void SlideStop()
	{
		DefaultFXBundles.Instance.m_FXBundles["Slide"].Play(this);
	}

	public void Jump()
	{
		DefaultFXBundles.Instance.m_FXBundles["Jump"].Play(this);
	}

	public void Land()
	{
		DefaultFXBundles.Instance.m_FXBundles["Land"].Play(this);
	}

	/// <summary>
	/// Skipped after DeathRevive or DeathLight. Otherwise limbs fall along m_StruckDirection, arrow
	/// holders hide if the limb says so, lights and emission go dark, and every piece not yet
	/// detached is detached.
	/// </summary>
	public void DeathFallOff()
	{
		if (m_LastTrigger == CombatAnimTrigger.DeathRevive)
			return;
		if (m_LastTrigger == CombatAnimTrigger.DeathLight)
			return;
		FallOffLimb	flimb = GetComponent<FallOffLimb>();
		if (flimb)
		{
			flimb.FallOff(m_StruckDirection);
			if (flimb.m_HideWhenFallOff)
			{
				foreach (Transform t in m_ArrowHolders)
				{
					t.gameObject.SetActive(false);
				}
			}
		}
		if (m_Lights != null)
		{
			foreach (Light L in m_Lights)
			{
				if (L)
				{
					L.enabled = false;
				}
			}
		}
		if (m_EmissiveMaterials != null)
		{
			foreach (Material m in m_EmissiveMaterials)
			{
				m.SetColor("_EmissionColor", Color.black);
			}
		}
		if (m_Detachables != null)
		{
			for (int i = 0; i < m_Detachables.Length; ++i)
			{
				if (m_Detachables[i] && !m_Detachables[i].IsDetach())
				{
					m_Detachables[i].Detach();
				}
			}
		}
	}

	/// <summary>
	/// Does nothing while a camera cut is running; otherwise shakes the overlay camera at the given
	/// level.
	/// </summary>
	public void CameraShake(int _level)
	{
		if (CameraCutManager.IsCameraCutRunning)
		{
			return;
		}

		CameraShakeManager shakeManager = FTKHub.Instance.m_CameraShakeManager;

		shakeManager.CameraShake(_level, FTKHub.Instance.m_OverlayCamera) ;
	}

	/// <summary>
	/// Only in the overlay, only with a shield, and not after DeathRevive or DeathLight.
	/// </summary>
	public void DropShield()
	{
		if (m_DisplayLayer == DisplayLayer.Overlay && m_Shield)
		{
			if (m_LastTrigger != CombatAnimTrigger.DeathRevive && m_LastTrigger != CombatAnimTrigger.DeathLight)
			{
				m_Shield.Detach();
			}
		}
	}

	/// <summary>
	/// The absolute speed becomes the dummy's slide speed and its sign the jump direction: -1.5
	/// gives speed 1.5 and direction -1. A speed of 0 is logged and treated as 1, forward.
	/// </summary>
	public void AttackSlideStart(float _animSpeed)
	{
		if (m_DisplayLayer == DisplayLayer.Overworld)
			return;
		m_AttackSlideStarted = true;
		if (m_Dummy)
		{
			m_Dummy.m_SlideInit = true;
			m_Dummy.m_CurrentAnimSpeed = Mathf.Abs(_animSpeed);
			if (m_Dummy.m_CurrentAnimSpeed == 0)
			{
				Debug.LogError("Error: Animation speed not set"); 
				m_Dummy.m_CurrentAnimSpeed = 1;
				m_Dummy.m_CurrentJumpDir = 1.0f;
			}
			else
			{
				m_Dummy.m_CurrentJumpDir = Mathf.Sign(_animSpeed);
			}
		}
	}

	public void AttackSlideStop()
	{
	}

	/// <summary>
	/// Sends FleeFinished to the dummy's state machine outside the overworld.
	/// </summary>
	public void FleeFinished()
	{
		if (m_DisplayLayer == DisplayLayer.Overworld)
			return;
		m_Dummy.m_CharacterDummyFSM.SendEvent("FleeFinished");
	}

	/// <summary>
	/// Builds a player avatar from the skinset's prefab. Light-probe use is turned off before
	/// attaching, so every item inherits it. Holders are found before attaching, and
	/// RefreshRenderers runs last so stitched child renderers are included. The class default for
	/// gender is overridden by an explicit skin type.
	/// </summary>
	public static CharacterEventListener CreateAvatar(CharacterOverworld _cow)
	{
		FTK_playerGameStartDB gs = TableManager.Instance.Get<FTK_playerGameStartDB>();
		FTK_playerGameStart s = gs.GetEntry(_cow.m_CharacterStats.m_CharacterClass);
		FTK_skinset ss = _cow.GetSkinset();
		CharacterEventListener cel = ss.m_Avatar;

		CharacterEventListener em = GameObject.Instantiate<CharacterEventListener>(cel);
		em.name = "Avatar";
		em.m_CharacterOverworld = _cow;

		em.m_UpdateOffscreen = false;
		em.m_UseLightProbe = false;
		em.RetrieveHolders();

		bool isMale = s.m_IsMale;
		if (_cow.m_SkinType == FTK_playerGameStart.SkinType.Male)
		{
			isMale = true;
		}
		else if (_cow.m_SkinType == FTK_playerGameStart.SkinType.Female)
		{
			isMale = false;
		}

		// Armor is stitched first and boots second; each stitch also refreshes the cloth switch.
		em.AssignWearable(_cow.GetArmor(isMale).gameObject, _cow.m_PlayerInventory, PlayerInventory.ContainerID.Body, isMale);
		em.AssignWearable(_cow.GetBoot(isMale), _cow.m_PlayerInventory, PlayerInventory.ContainerID.Foot, isMale);
		em.UpdateHelmet();
		em.UpdateBackpack();
		if (_cow.m_WeaponID != FTK_itembase.ID.None)
		{
			em.AssignWeaponWithID(_cow.m_WeaponID, false);
		}
		if (_cow.m_ShieldID != FTK_itembase.ID.None)
		{
			em.AssignShieldWithID(_cow.m_ShieldID);
		}
		em.SetTintColor();
		em.RefreshRenderers();
		FTKUtil.SetLightProbe(em.gameObject, false);
		FTKUtil.SetUpdateOffscreen(em.gameObject, false);
		return em;
	}

	/// <summary>
	/// Front-end variant. A two-handed main weapon blocks the shield, while None or unarmed skips
	/// the weapon. AlwaysAnimate keeps the animator running even when the avatar is not visible.
	/// </summary>
	public static CharacterEventListener CreateAvatar(uiQuickPlayerCreate _uiCreate)
	{
		FTK_playerGameStartDB gs = TableManager.Instance.Get<FTK_playerGameStartDB>();
		FTK_playerGameStart s = _uiCreate.GetClassDBEntry();
		FTK_skinset ss = _uiCreate.GetSkinset();
		CharacterEventListener cel = ss.m_Avatar;
		CharacterEventListener em = GameObject.Instantiate<CharacterEventListener>(cel);
		em.name = "Avatar";
		em.m_uiQuickPlayerCreate = _uiCreate;
		em.RetrieveHolders();

		bool isMale = s.m_IsMale;
		if (_uiCreate.m_SkinType == FTK_playerGameStart.SkinType.Female)
		{
			isMale = false;
		}
		else if (_uiCreate.m_SkinType == FTK_playerGameStart.SkinType.Male)
		{
			isMale = true;
		}

		em.AssignWearable(_uiCreate.GetArmor(isMale).gameObject, _uiCreate.m_PlayerInventory, PlayerInventory.ContainerID.Body, isMale);
		em.AssignWearable(_uiCreate.GetBoot(isMale), _uiCreate.m_PlayerInventory, PlayerInventory.ContainerID.Foot, isMale);
		em.UpdateHelmet();
		em.UpdateBackpack();
		// GetOne returns a single item id from the main-hand container, or None when empty.
		FTK_itembase.ID mainhandID = _uiCreate.m_PlayerInventory.m_ContainerRightHand.GetOne();

		bool trueUseShield = true;
		if (mainhandID != FTK_itembase.ID.None && mainhandID != FTK_itembase.ID.unarmed)
		{
			var weaponStats = FTK_weaponStats2DB.Get(mainhandID);
			em.AssignWeaponWithID(mainhandID, false);
			if (weaponStats.m_ObjectSlot == FTK_itembase.ObjectSlot.twoHands)
			{
				trueUseShield = false;      // When we uses two handed weapon, there is not enough space for shield at our left hand.
			}
		}

		if (trueUseShield)
		{
			FTK_itembase.ID sheildIndex = _uiCreate.m_PlayerInventory.m_ContainerLeftHand.GetOne();
			if (sheildIndex != FTK_itembase.ID.None)
			{
				em.AssignShieldWithID(sheildIndex);
			} 
		}

		em.SetTintColor();
		em.SetDisplayLayer(DisplayLayer.FrontEnd, 1);

		// Force animator behaviour
		em.m_Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

		return em;
	}

	/// <summary>
	/// Instantiates a temporary copy, stitches it onto this skeleton, and destroys the copy. An
	/// Armor on it becomes m_Armor, and the cloth switch is refreshed before the destroy while its
	/// sound material can still be read.
	/// </summary>
	public void AssignWearable(GameObject _wearablePrefab, PlayerInventory _playerInventory, PlayerInventory.ContainerID _containerID, bool _isMale)
	{
		GameObject	wearable = GameObject.Instantiate(_wearablePrefab);
		Armor	temp = wearable.GetComponent<Armor>();
		if (temp)
		{
			m_Armor = temp;
		}
		Stitcher	stitcher = new Stitcher();
		stitcher.Stitch(wearable, this.gameObject);
		SetClothSoundID(false);
		GameObject.Destroy(wearable);
	}

	/// <summary>
	/// Takes colors from the owner's stats or from the creation screen swatches. Materials whose
	/// names contain _main, _skin or _hair get the matching color, checked in that order so the
	/// first match wins.
	/// </summary>
	public void SetTintColor()
	{
		Color mainCol, skinCol, hairCol;
		if (m_CharacterOverworld)
		{
			mainCol = m_CharacterOverworld.m_CharacterStats.m_ColorMain;
			skinCol = m_CharacterOverworld.m_CharacterStats.m_ColorSkin;
			hairCol = m_CharacterOverworld.m_CharacterStats.m_ColorHair;
		}
		else
		{
			mainCol = m_uiQuickPlayerCreate.m_ImageColorMain.color;
			skinCol = m_uiQuickPlayerCreate.m_ImageColorSkin.color;
			hairCol = m_uiQuickPlayerCreate.m_ImageColorHair.color;
		}

		Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			for (int i = 0; i < r.materials.Length; i++)
			{
				string matName = r.materials[i].name;
				if (matName.Contains("_main"))
				{
					r.materials[i].SetColor("_Color", mainCol);
				}
				else if (matName.Contains("_skin"))
				{
					r.materials[i].SetColor("_Color", skinCol);
				}
				else if (matName.Contains("_hair"))
				{
					r.materials[i].SetColor("_Color", hairCol);
				}
			}
		}
	}

	/// <summary>
	/// Plays a named camera cut sequence through the CameraCutManager under the active diorama.
	/// </summary>
	public void CameraMove(string _moveName)
	{
		CameraCutManager	cutManager = FTKHub.Instance.m_ActiveDiorama.GetComponentInChildren<CameraCutManager>();
		cutManager.PlayCameraCutSequence(_moveName);
	}

	/// <summary>
	/// Only in the overlay, with a drop weapon, and not after DeathRevive or DeathLight. The weapon
	/// is unparented and becomes non-kinematic, then impulse force and torque scaled by the
	/// randomness multiplier are applied in its local space. Its attack particle may fire and the
	/// weapon may be hidden.
	/// </summary>
	public void DropWeapon()
	{
		if (m_DisplayLayer == DisplayLayer.Overlay)
		{
			if (m_DropWeapon && (m_LastTrigger != CombatAnimTrigger.DeathRevive && m_LastTrigger != CombatAnimTrigger.DeathLight))
			{
				m_DropWeapon.transform.parent = null;
				m_DropWeapon.isKinematic = false;

				Vector3	force = m_DropWeaponForce * (1.0f + (Mathf.Clamp01(m_DropWeaponRandomness) - 0.5f) * 2.0f);
				Vector3	torque = m_DropWeaponTorque * (1.0f + (Mathf.Clamp01(m_DropWeaponRandomness) - 0.5f) * 2.0f);
				m_DropWeapon.AddRelativeForce(force, ForceMode.Impulse);
				m_DropWeapon.AddRelativeTorque(torque, ForceMode.Impulse);
				Weapon	w = m_DropWeapon.GetComponent<Weapon>();
				if (w != null && w.m_IsPlayAttackParticleWhenDrop)
				{
					if (w.m_IsDetachAttackParticle)
					{
						FTKHub.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(w.m_AttackParticle.gameObject);
						w.m_AttackParticle.transform.parent = null;
					}
					w.m_AttackParticle.Fire();
				}
				if (w != null && w.m_IsHideWeaponWhenDrop)
				{
					w.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Force is vel times the table force for this weapon size and m_RagdollSize, times the global
	/// scale: vel (0, 0, 2), table value 3 and scale 1.5 give (0, 0, 9). The hit bone is the
	/// collider body nearest to the point by bounds, excluding detachables.
	/// </summary>
	public void SetRagdollForce(FTK_ragdollDeath.ID _weaponSize, Vector3 _vel, Vector3 _pos)
	{
		if (m_DoRagdoll)
		{
			m_RagDollReady = true;
			Rigidbody[] rb = m_AnimRoot.GetComponentsInChildren<Rigidbody>();
			m_RagdollForce = _vel * FTK_ragdollDeathDB.Get(_weaponSize).m_Forces[(int)m_RagdollSize] * VisualParams.Instance.m_RagdollForceScale;
			m_RagdollHitPoint = _pos;

			m_HitRigidBody = null;
			float bestDistance = float.PositiveInfinity;
			foreach (Rigidbody r in rb)
			{
				Collider col = r.GetComponent<Collider>();
				if (col)
				{
					Detachable d = r.GetComponent<Detachable>();
					if (!d)
					{
						Vector3 closestPoint = col.ClosestPointOnBounds(m_RagdollHitPoint);
						float dist = (closestPoint - _pos).magnitude;
						if (dist < bestDistance)
						{
							bestDistance = dist;
							m_HitRigidBody = r;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Every bone except arrows and detachables becomes physical. The animator is disabled so it
	/// stops posing the bones, then the impulse hits the chosen bone.
	/// </summary>
	public void DoRagDoll(Vector3 _force, Vector3 _pos)
	{
		Rigidbody[] rigidBodies = m_AnimRoot.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in rigidBodies)
		{
			FTKArrow arrow = rb.GetComponent<FTKArrow>();
			Detachable det = rb.GetComponent<Detachable>();
			if (arrow == null && det == null)
			{
				rb.isKinematic = false;
			}
		}

		m_Animator.enabled = false;
		if (m_HitRigidBody)
		{
			m_HitRigidBody.AddForceAtPosition(_force, _pos, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Returns those same bones to kinematic and hands control back to the animator.
	/// </summary>
	public void UndoRagDoll()
	{
		Rigidbody[] rigidBodies = m_AnimRoot.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in rigidBodies)
		{
			FTKArrow arrow = rb.GetComponent<FTKArrow>();
			Detachable det = rb.GetComponent<Detachable>();
			if (arrow == null && det == null)
			{
				rb.isKinematic = true;
			}
		}
		m_RagDollReady = false;
		m_Animator.enabled = true;
	}

	/// <summary>
	/// Starts the ragdoll. A disabled animator no longer fires clip events, so the current clip's
	/// events are replayed on a coroutine.
	/// </summary>
	public void CheckRagdollDeathSound()
	{
		if (m_DoRagdoll)
		{
			DoRagDoll(m_RagdollForce, m_RagdollHitPoint);
			AnimatorClipInfo[] info = m_Animator.GetCurrentAnimatorClipInfo(0);
			if (info.Length > 0)
			{
				AnimatorClipInfo d = info[0];
				if (d.clip.events.Length > 0)
				{
					StartCoroutine(PlayDeathSoundCoroutine(d.clip));
				}
			}
		}
	}

	/// <summary>
	/// Walks the events in array order against time since start and fires every event whose time
	/// has been reached each frame. A not-yet-reached event holds back the ones after it; events at
	/// 0 and 0.5 fire on the first frame and on the frame t reaches 0.5.
	/// </summary>
	IEnumerator PlayDeathSoundCoroutine(AnimationClip _clip)
	{
		int i = 0;
		float t = 0.0f;
		while (i < _clip.events.Length)
		{
			bool done = false;
			while (!done && i < _clip.events.Length)
			{
				AnimationEvent ae = _clip.events[i];
				if (ae.time <= t)
				{
					if (ae.functionName == "Foley")
					{
						if (m_Dummy != null || (m_CharacterOverworld && !m_CharacterOverworld.m_InPOI))	//	Not play the sound effect when player pick up the clover stone in POI
						{
							string	snd = ae.stringParameter;
							// Large and huge ragdolls swap the normal bodyfall for the large one.
							if (ae.stringParameter.ToUpper() == "PLAY_FLY_MV_HUM_BODYFALL")
							{
								if (m_RagdollSize == FTK_ragdollDeath.RagdollSize.Huge || m_RagdollSize == FTK_ragdollDeath.RagdollSize.Big)
								{
									snd = "A_PLAY_FLY_MV_LG_HUM_BODYFALL";
								}
							}
							AudioEvent(snd);
						}
					}
					else if (ae.functionName == "DropShield")
					{
						DropShield();
					}
					else if (ae.functionName == "DropWeapon")
					{
						DropWeapon();
					}
					else if (ae.functionName == "CameraShake")
					{
						CameraShake(ae.intParameter);
					}
					else if (ae.functionName == "DeathFallOff")
					{
						DeathFallOff();
					}
					++i;
				}
				else
				{
					done = true;
				}
			}
			t += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Reparents the drop weapon to the pose captured in Start and makes it kinematic again.
	/// </summary>
	public void AttachDropWeapon()
	{
		if (m_DropWeapon)
		{
			m_DropWeapon.transform.parent = this.m_DropWeaponParent;
			m_DropWeapon.transform.localRotation = m_DropWeaponRotation;
			m_DropWeapon.transform.localPosition = m_DropWeaponPosition;
			m_DropWeapon.isKinematic = true;
		}
	}

	/// <summary>
	/// The arrow is placed its own length back from a random holder, along the line from the arrow,
	/// with up to ±m_PosRange jitter on its right and up axes, then pointed at the holder and
	/// parented. A holder at (0, 1, 0), an arrow at (0, 1, -4) and length 0.5 give (0, 1, -0.5)
	/// before jitter.
	/// </summary>
	public void TakeArrow(FTKArrow _arrow)
	{
		Transform holder = this.transform;
		// Without arrow holders the arrow sticks to this root.
		if (m_ArrowHolders.Count == 0)
		{
		}
		else
		{
			int idx = (int)(UnityEngine.Random.value * m_ArrowHolders.Count);
			holder = m_ArrowHolders[idx];
		}

		Vector3 frm = holder.position - _arrow.transform.position;
		frm.Normalize();
		Vector3 pos = holder.position - frm * _arrow.m_Length;
		pos += _arrow.transform.right * UnityEngine.Random.Range(-_arrow.m_PosRange, _arrow.m_PosRange);
		pos += _arrow.transform.up * UnityEngine.Random.Range(-_arrow.m_PosRange, _arrow.m_PosRange);
		_arrow.transform.LookAt(holder);
		_arrow.transform.position = pos;
		_arrow.transform.parent = holder;
		m_LastArrowHitPoint = holder.position;
		m_LastArrowHitDir = frm;
		ArrowHitEvent();
	}

	public void ArrowHitEvent()
	{
		AudioEvent(AudioManager.Instance.m_ArrowHit);
	}

	public void MissArrow()
	{
		AudioEvent(AudioManager.Instance.m_ArrowMiss);
	}

	/// <summary>
	/// Plays an animation foley only when the current view shows this character. A dummy, or an
	/// owner outside combat, plays on the overworld layer while the overworld camera is on and on
	/// the overlay when it is off. A non-player in the overworld plays only during its taunt
	/// window. Encounter plays always, and nothing plays once the ragdoll is armed.
	/// </summary>
	public void Foley(string _soundEvent)
	{
		bool	playSound = false;
		if (m_WwiseObject && !m_RagDollReady)
		{
			if (m_Dummy != null || (m_CharacterOverworld && !m_CharacterOverworld.m_CharacterStats.m_IsInCombat))
			{
				// Outo dungon or in dungeon
				if (OverworldCamera.Instance.m_Camera.enabled && m_DisplayLayer == DisplayLayer.Overworld)
				{
					playSound = true;
				}
				else if (!OverworldCamera.Instance.m_Camera.enabled && m_DisplayLayer == DisplayLayer.Overlay)
				{
					playSound = true;
				}
			}
			else if (m_DisplayLayer == DisplayLayer.Overworld)
			{
				if (m_CharacterOverworld == null && m_TauntSoundTimer > 0.0f)
				{
					m_TauntSoundTimer -= Time.deltaTime;
					playSound = true;
				}
			}
			else if (m_DisplayLayer == DisplayLayer.Encounter)
			{
				playSound = true;
			}
		}

		if (playSound)
		{
			// bypass ShildKnock SFX sound for NPC part
			if (_soundEvent.ToUpper() == "A_PLAY_FLY_MV_SHIELD_KNOCK")
			{
				// The shield-knock sound needs an equipped shield for players and
				// m_EnemyShieldClank for others.
				if (m_CharacterOverworld)
				{
					if (m_Shield == null)
					{
						playSound = false;
					}
				}
				else
				{
					if (m_EnemyShieldClank == false)
					{
						playSound = false;
					}
				}
			}
		}

		if (playSound)
		{
			AudioEvent(_soundEvent);
		}
	}

	/// <summary>
	/// Posts the weapon's impact sound; music weapons are silent, and a missing sound is logged.
	/// </summary>
	public void PlayWeaponImpactSound()
	{
		if (m_Weapon != null)
		{
			// No sound for music weapon
			if (m_Weapon.m_WeaponType != Weapon.WeaponType.music)
			{
				if (m_Weapon.m_ImpactSound != null)
				{
					AudioEvent(m_Weapon.m_ImpactSound);
				}
				else
				{
					Debug.LogWarningFormat("Weapon {0} has no impact sound", m_Weapon.name);
				}
			}
		}
	}

	/// <summary>
	/// Players only. The overworld effect plays while the overworld camera is enabled and the
	/// combat dummy's effect otherwise, followed by the revive sound.
	/// </summary>
	public void PlayReviveFX()
	{
		if (m_CharacterOverworld)
		{
			if (OverworldCamera.Instance.m_Camera.enabled)
			{
				m_CharacterOverworld.m_OverworldDummyFX.ResurrectFxOn();
			}
			else
			{
				m_Dummy.m_DummyFX.ResurrectFxOn();
			}
			AudioEvent("PLAY_SFX_COMBAT_REVIVE");
		}
	}

	public void PlayShieldBlockSound()
	{
		AudioEvent("Play_wep_shield_block");
	}

	public void PlayDodgeSound()
	{
		AudioEvent("Play_com_dodge");
	}

	/// <summary>
	/// Selects the lute hit or miss sound id from the weapon.
	/// </summary>
	public void SetLuteHitMiss(bool _success)
	{
		if (_success)
		{
			SetSwitch(AK.SWITCHES.LUTE_GROUPS.GROUP, (uint)m_Weapon.m_LuteHit.m_SoundID);
		}
		else
		{
			SetSwitch(AK.SWITCHES.LUTE_GROUPS.GROUP, (uint)m_Weapon.m_LuteMiss.m_SoundID);
		}
	}

	/// <summary>
	/// Applies the ground material of the realm to the foley switches.
	/// </summary>
	public void SetRealm(FTK_realm.ID _realmID)
	{
		FTK_realm	r = FTK_realmDB.Get(_realmID);
		SetFoleyMaterial(r.m_GroundMaterial);
	}

	/// <summary>
	/// Footstep and bodyfall switch ids are looked up by ground material in the AudioManager
	/// tables.
	/// </summary>
	public void SetFoleyMaterial(FTK_realm.GroundMaterial _mat)
	{
		SetSwitch(AK.SWITCHES.FLY_FS_HUMAN.GROUP, (uint)AudioManager.Instance.m_FootSteps[_mat].m_FootStepID);
		SetSwitch(AK.SWITCHES.FLY_MV_HUM_BODYFALL.GROUP, (uint)AudioManager.Instance.m_BodyFall[_mat].m_BodyFallID);
	}

	/// <summary>
	/// Fills one fade slot per body material, all with m_FadeMaterial; DeathFade does nothing until
	/// this has run.
	/// </summary>
	public void PrepareDeathFade()
	{
		if (m_FadeMaterial != null)
		{
			SkinnedMeshRenderer body = GetComponentInChildren<SkinnedMeshRenderer>();
			int materialCount = 0;
			for (int i = 0; i < body.materials.Length; i++)
			{
				materialCount++;
			}

			m_FadeMaterials = new Material[materialCount];
			for (int i = 0; i < body.materials.Length; i++)
			{
				m_FadeMaterials[i] = m_FadeMaterial;
			}
		}
	}

	/// <summary>
	/// Hides the body and deactivates every direct child.
	/// </summary>
	public void DeathFade()
	{
		if (m_FadeMaterials != null)
		{
			SkinnedMeshRenderer body = GetComponentInChildren<SkinnedMeshRenderer>();
			body.enabled = false;
			foreach (Transform t in transform)
			{
				t.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Swaps the fade materials onto the body and lowers alpha in proportion to the remaining time:
	/// with a 2 s fade, 0.5 s in the alpha is 1.5 / 2 = 0.75. At the end it deactivates the root.
	/// </summary>
	IEnumerator DeathFadeCoroutine()
	{
		SkinnedMeshRenderer body = GetComponentInChildren<SkinnedMeshRenderer>();
		float finishTime = VisualParams.Instance.m_DeathFadeTime + Time.time;
		body.materials = m_FadeMaterials;
		while (Time.time < finishTime)
		{
			foreach (Material m in m_FadeMaterials)
			{
				Color col = m.color;
				col.a = Mathf.Clamp01((finishTime - Time.time)/VisualParams.Instance.m_DeathFadeTime);
				m.color = col;
			}
			body.materials = m_FadeMaterials;
			yield return null;
		}
		m_AnimRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Posts the overworld appear sound whose tier InitializeOverworldHex chose.
	/// </summary>
	public void PlayOverworldAppearSound()
	{
		if (m_EnemyID == FTK_enemyCombat.ID.None)
		{
			Debug.LogError("PlayOverworldAppear");
			return;
		}
		AudioEvent("PLAY_EXP_ENE_APR");
	}

	/// <summary>
	/// Forwards animation-state entry to subscribers.
	/// </summary>
	public void OnAnimStateEnter(CombatAnimTrigger _stateName, Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
	{
		if (m_AnimStateEnter != null)
		{
			m_AnimStateEnter(_stateName, _animator, _stateInfo, _layerIndex);
		}
	}

	/// <summary>
	/// Forwards animation-state updates to subscribers.
	/// </summary>
	public void OnAnimStateUpdate(CombatAnimTrigger _stateName, Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
	{
		if (m_AnimStateUpdate != null)
		{
			m_AnimStateUpdate(_stateName, _animator, _stateInfo, _layerIndex);
		}
	}

	/// <summary>
	/// Stops the four looping elemental follow sounds; this is skipped when there is no
	/// AudioManager.
	/// </summary>
	public void StopAllFollowEffectSound()
	{
		if (AudioManager.Instance)
		{
			AudioEvent("Stop_sfx_acid_follow_lp");
			AudioEvent("Stop_sfx_electric_follow_lp");
			AudioEvent("Stop_sfx_freeze_follow_lp");
			AudioEvent("Stop_sfx_fire_follow_lp");
		}
	}

	/// <summary>
	/// Stops follow sounds so the loops do not outlive the avatar.
	/// </summary>
	void OnDestroy()
	{
		StopAllFollowEffectSound();
	}

	/// <summary>
	/// Posts by name on the sound object; silent until CheckAkSetup has created it.
	/// </summary>
	public void AudioEvent(string _eventName)
	{
		if (m_WwiseObject)
		{
			AkSoundEngine.PostEvent(_eventName, m_WwiseObject.gameObject);
		}
	}

	/// <summary>
	/// Posts by numeric id; _go is not used, since the target is the sound object.
	/// </summary>
	public void AudioEvent(int _eventID, GameObject _go = null)
	{
		if (m_WwiseObject)
		{
			AkSoundEngine.PostEvent((uint)_eventID, m_WwiseObject.gameObject);
		}
	}

	/// <summary>
	/// Posts the id held in the wrapper, with the same sound-object rule.
	/// </summary>
	public void AudioEvent(AkEventID _eventID, GameObject _go = null)
	{
		if (m_WwiseObject)
		{
			AkSoundEngine.PostEvent((uint)_eventID.m_EventID, m_WwiseObject.gameObject);
		}
	}

	/// <summary>
	/// Reports failure and a switch value of 0 when there is no sound object.
	/// </summary>
	public void GetSwitch(uint _group, out AKRESULT _res, out uint _switch)
	{
		if (m_WwiseObject)
		{
			_res = AkSoundEngine.GetSwitch(_group, m_WwiseObject.gameObject, out _switch);
		}
		else
		{
			_res = AKRESULT.AK_Fail;
			_switch = 0;
		}
	}

	public void SetSwitch(string _group, string _val)
	{
		if (m_WwiseObject)
		{
			AkSoundEngine.SetSwitch(_group, _val, m_WwiseObject.gameObject);
		}
	}

	/// <summary>
	/// Writes directly to m_WwiseObject, so it needs CheckAkSetup to have created the sound object
	/// first.
	/// </summary>
	public void SetSwitch(uint _group, uint _val)
	{
		AkSoundEngine.SetSwitch(_group, _val, m_WwiseObject.gameObject);
	}

	/// <summary>
	/// The event name is Play_gui_con_ followed by the object type's enum name; it is posted only
	/// after the entered flag on the start-game UI is set.
	/// </summary>
	public void PlayUseItemSound(FTK_itembase.ObjectType _ot)
	{
		if (uiStartGame.Instance.m_FahrulEntered)
		{
			AudioEvent("Play_gui_con_" + _ot.ToString());
		}
	}
}
