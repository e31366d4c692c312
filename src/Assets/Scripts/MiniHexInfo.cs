/*
 * Represents a point of interest that sits on one small hex tile of the overworld and keeps every
 * client in step through Photon RPCs. Awake reads the Photon instantiation data (a deserializing
 * flag and the big and small hex indices), registers the POI with GameLogic and places it with
 * PlaceAt, which detaches it from any earlier tile and attaches it to the new one as either the
 * ground POI or the air POI. Players on the tile are told about it through OnPlayerEnter and
 * OnPlayerExit, and many virtual hooks let subclasses supply menus, costs, services and combat
 * ranges. Shop stock is held as a maximum and a current count and is pushed to other clients by
 * SyncShopStock, while purchases go through BuyItemRPC and then BuyDoneRPC. One coroutine drives
 * both the appear and the decay animations and then runs a callback. Save data is prepared in
 * StateDataSerializePrepare and restored through StateDataDeserializeDone and DeserializeFinalRPC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class MiniHexInfo : FTKNetworkNonMC, ISeller
{
	/// <summary>
	/// Hides the base enum; its ordinals match the slots Awake2 reads from the Photon instantiation
	/// data: slot 0 holds the deserializing flag, slot 1 the big hex index and slot 2 the small hex
	/// index.
	/// </summary>
	public new enum InstantiationData
	{
		IsDeserializing,
		ParentIndex,
		Index,
		COUNT
	}

	/// <summary>
	/// None is -1, so Town is 0 and COUNT equals the 21 real types.
	/// </summary>
	public enum MiniHexType
	{
		None = -1,
		Town,
		AlluringPool,
		Sanctum,
		Haunt,
		Dungeon,
		Utility,
		Enemy,
		Poison,
		SafeCamp,
		Boat,
		Fire,
		StoneHero,
		Portal,
		Volcano,
		FortuneTeller,
		DeadAdventurer,
		EnemyCamp,
		MiniEncounter,
		Chaos,
		Curse,
		AirShip,
		COUNT,
	}

	/// <summary>
	/// Starts at 1 so that the two hex indices line up with slots 1 and 2 read in Awake2, leaving
	/// slot 0 for the deserializing flag.
	/// </summary>
	public enum InstantiationDataPOI
	{
		BigHexIndex = 1,
		SmallHexIndex = 2,
		COUNT = 3
	}

	/// <summary>
	/// Plain data bag returned by GetPOIProfile; every flag defaults to false, the required skill
	/// to none and both colours to white.
	/// </summary>
	public class PoiProfile
	{
		public string m_Title = string.Empty;

		public Color m_TitleColor = Color.white;

		public string m_Effect = string.Empty;

		public Color m_EffectColor = Color.white;

		public FTK_weaponStats2.SkillType m_SkillRequired = FTK_weaponStats2.SkillType.none;

		public bool m_StateActive;

		public bool m_StateCleared;

		public bool m_StateDestination;

		public bool m_StateLocked;

		public bool m_StateStar;

		public bool m_StateWarning;

		public bool m_StateMultiEnemy;

		public bool m_StateDifficulty;

		public int m_StateDifficultyValue;
	}

	/// <summary>
	/// The constructor fills only the title and its colour; GetMenuDisplayValues fills the top and
	/// bottom text afterwards.
	/// </summary>
	[Serializable]
	public class MenuPOIDisplayValues
	{
		public string m_Title;

		public Color m_TitleColor;

		public string m_Top;

		public string m_Bottom;

		public MenuPOIDisplayValues(MiniHexInfo _poi)
		{
			m_Title = _poi.GetPOIDisplayValue();
			m_TitleColor = Color.white;
		}
	}

	/// <summary>
	/// Chooses behaviour in IsStaticPOI, HasEnterMenu and AttachGameObject; in AttachPOI a Town is
	/// cast to MiniHexTown, so that cast fails for any other class given this type.
	/// </summary>
	public MiniHexType m_MiniHexType;

	public string m_EncyclopediaPageID = string.Empty;

	public bool m_HasToolTip = true;

	public bool m_Undiscoverable;

	/// <summary>
	/// IsScaleDownPlayer returns the inverse of this flag.
	/// </summary>
	public bool m_NoPlayerScale;

	public bool m_FindLock;

	/// <summary>
	/// IsOnLand returns the inverse, which decides whether the POI fills the tile's ground slot or
	/// its air slot.
	/// </summary>
	public bool m_AirDock;

	/// <summary>
	/// Set by HidePoi, cleared by FindPoi, and passed to the marker manager when a quest marker is
	/// assigned.
	/// </summary>
	[FTKSerialize]
	[HideInInspector]
	public bool m_Hidden;

	[HideInInspector]
	public bool m_BlockLocationMenu;

	/// <summary>
	/// Cleared in Awake2, set by DeactivateHex and cleared again by ActivateHex.
	/// </summary>
	[FTKSerialize]
	public bool m_Deactivated;

	/// <summary>
	/// Guards DecayHexRPC so the decay sequence runs at most once.
	/// </summary>
	[HideInInspector]
	public bool m_Decaying;

	/// <summary>
	/// Changed through LockToggleMiniHex; while set, PreShowLocationMenu shows a locked message
	/// instead of continuing.
	/// </summary>
	[FTKSerialize]
	public bool m_Locked;

	/// <summary>
	/// OnPlayerEnter adds each player ID at most once.
	/// </summary>
	[FTKSerialize]
	public List<FTKPlayerID> m_VisitedBy;

	[HideInInspector]
	public GameObject m_ActiveFX;

	[HideInInspector]
	public GameObject m_HighlightFX;

	[HideInInspector]
	public GameObject m_LockFx;

	/// <summary>
	/// The HexInfo on the parent of the current tile; set in AttachPOI and cleared in DetachPOI.
	/// </summary>
	[HideInInspector]
	public HexInfo m_ParentHexInfo;

	[HideInInspector]
	public GameObject m_WaterPoiBase;

	/// <summary>
	/// Incremented by UpdateTurn only on turns that start a new round.
	/// </summary>
	[HideInInspector]
	[FTKSerialize]
	public int m_RoundCount;

	/// <summary>
	/// Total turns counted by UpdateTurn; it is also the value the marker timer compares against
	/// its lifetime.
	/// </summary>
	[HideInInspector]
	[FTKSerialize]
	public int m_TurnCount;

	/// <summary>
	/// The visual model; AttachGameObject parents it here and the appear and decay coroutines move
	/// it, so the FX, water base and lock methods need it set.
	/// </summary>
	public GameObject m_AttachedObject;

	public AkEventID m_EnterSoundEvent = new AkEventID();

	public AkEventID m_ExitSoundEvent = new AkEventID();

	/// <summary>
	/// False while the appear animation runs; the AssetAppeared callback sets it back to true.
	/// </summary>
	[HideInInspector]
	public bool m_AssetAppeared = true;

	/// <summary>
	/// Item to maximum stock; SyncShopStock sends these values as the maximum stock array.
	/// </summary>
	[FTKSerialize]
	public Dictionary<GridEditor.FTK_itembase.ID, int> m_ShopItemStock = new Dictionary<GridEditor.FTK_itembase.ID, int>();

	/// <summary>
	/// The current count per item; BuyItemRPC and BuyDoneRPC take units from it.
	/// </summary>
	[FTKSerialize]
	public ItemContainer m_ShopItemStockCurrent = new ItemContainer();

	protected AttachedObject m_cAttachedObject;

	[HideInInspector]
	public HexLand m_HexLand;

	/// <summary>
	/// Holds the tile across the decay animation, because DetachPOI clears m_HexLand before
	/// DecayHexRPC2 runs and needs the tile to reset its decaying flag.
	/// </summary>
	private HexLand m_LastHexLand;

	[HideInInspector]
	[FTKSerialize]
	public bool m_AllowDecay = true;

	/// <summary>
	/// Runtime references; they are saved as IDs in m_CarryingPlayersSerialized and rebuilt from
	/// those IDs after loading.
	/// </summary>
	[HideInInspector]
	public List<CharacterOverworld> m_CarryingPlayers = new List<CharacterOverworld>();

	[HideInInspector]
	[FTKSerialize]
	public List<FTKPlayerID> m_CarryingPlayersSerialized = new List<FTKPlayerID>();

	[HideInInspector]
	public FollowHelper m_FollowHelper;

	/// <summary>
	/// Set in OnStopAtHex; OnPlayerStartLeaving closes the location menu only when this same
	/// character leaves.
	/// </summary>
	[HideInInspector]
	public CharacterOverworld m_LastStopCOW;

	public bool m_IsRevealable;

	/// <summary>
	/// When set, DetachPOI sends exit events only to carried players instead of to every player at
	/// the POI's level.
	/// </summary>
	public bool m_IsCarrier;

	/// <summary>
	/// Quest ID to marker, kept in step with m_DestForQuests by SetQuestMarker.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, uiQuestMarker> m_QuestMarkers = new Dictionary<int, uiQuestMarker>();

	/// <summary>
	/// Saved quest IDs; DeserializeFinalRPC rebuilds the markers from this list.
	/// </summary>
	[HideInInspector]
	[FTKSerialize]
	public List<int> m_DestForQuests = new List<int>();

	[HideInInspector]
	public bool m_TakenForQuest;

	[HideInInspector]
	public float m_DistFactor;

	/// <summary>
	/// The eight static types plus Enemy, EnemyCamp, MiniEncounter and SafeCamp; Awake2 sets
	/// m_IsRevealable from this table.
	/// </summary>
	public static MiniHexType[] gRevealablePOI = new MiniHexType[12]
	{
		MiniHexType.Town,
		MiniHexType.AlluringPool,
		MiniHexType.Sanctum,
		MiniHexType.Haunt,
		MiniHexType.Dungeon,
		MiniHexType.Utility,
		MiniHexType.StoneHero,
		MiniHexType.Volcano,
		MiniHexType.Enemy,
		MiniHexType.EnemyCamp,
		MiniHexType.MiniEncounter,
		MiniHexType.SafeCamp
	};

	public static MiniHexType[] gStaticPOI = new MiniHexType[8]
	{
		MiniHexType.Town,
		MiniHexType.AlluringPool,
		MiniHexType.Sanctum,
		MiniHexType.Haunt,
		MiniHexType.Dungeon,
		MiniHexType.Utility,
		MiniHexType.StoneHero,
		MiniHexType.Volcano
	};

	[HideInInspector]
	public uiMarkerTimer m_MarkerTimer;

	/// <summary>
	/// Saved so Initialize can recreate the highlight FX after a load.
	/// </summary>
	[HideInInspector]
	[FTKSerialize]
	public bool m_HighlightHexOn;

	public virtual bool HasMoreInfo => !string.IsNullOrEmpty(m_EncyclopediaPageID);

	/// <summary>
	/// Linear search of gStaticPOI; for example Volcano returns true and Boat returns false, unless
	/// the POI is a MiniEncounter whose AppearAs reports land.
	/// </summary>
	public bool IsStaticPOI()
	{
		MiniHexType[] staticTypes = gStaticPOI;
		foreach (MiniHexType miniHexType in staticTypes)
		{
			if (miniHexType == m_MiniHexType)
			{
				return true;
			}
		}
		if (this is MiniEncounter && AppearAs() == HexLand.Type.Land)
		{
			return true;
		}
		return false;
	}

	public static bool IsRevealablePOI(MiniHexType _miniHexType)
	{
		MiniHexType[] revealableTypes = gRevealablePOI;
		foreach (MiniHexType miniHexType in revealableTypes)
		{
			if (_miniHexType == miniHexType)
			{
				return true;
			}
		}
		return false;
	}

	public virtual bool ShowLocationMenu()
	{
		return false;
	}

	public virtual bool IsEncounterable()
	{
		return false;
	}

	public virtual float GetCostMultiplier(CharacterOverworld _cow)
	{
		return 1f;
	}

	/// <summary>
	/// Does nothing when the POI already sits in either slot of the target tile. IsOnLand is read
	/// before any detaching, and DetachPOI is only called when a tile is set, because it
	/// dereferences m_HexLand. A decaying target tile only logs a warning; the attach still
	/// happens.
	/// </summary>
	[PunRPC]
	public void PlaceAt(int _bigHexIndex, int _smallHexIndex)
	{
		HexLand hexLand = FTKHub.Instance.GetHexLand(_bigHexIndex, _smallHexIndex);
		if (hexLand == m_HexLand && (m_HexLand.m_POI == this || m_HexLand.m_AirPOI == this))
		{
			return;
		}
		bool isOnLand = IsOnLand();
		if (m_HexLand)
		{
			DetachPOI(false);
		}
		if (hexLand.m_IsDecaying)
		{
			Debug.Log("Warning - decaying hex");
		}
		AttachPOI(hexLand, isOnLand);
	}

	/// <summary>
	/// Exit events are sent before the tile drops its reference. For a non-carrier the test
	/// IsInAir() != IsOnLand() picks players at the POI's own level: a ground POI exits players not
	/// in the air, an air POI exits players in the air.
	/// </summary>
	[PunRPC]
	public void DetachPOI(bool _isDestroy)
	{
		if (m_IsCarrier)
		{
			foreach (CharacterOverworld cow in m_HexLand.m_PlayersInHex)
			{
				if (m_CarryingPlayers.Contains(cow))
				{
					OnPlayerExit(cow);
				}
			}
		}
		else
		{
			foreach (CharacterOverworld cow in m_HexLand.m_PlayersInHex)
			{
				if (cow.IsInAir() != IsOnLand())
				{
					OnPlayerExit(cow);
				}
			}
		}
		base.transform.parent = null;
		m_ParentHexInfo = null;
		// The tile goes back to the plain land layer, and on realm 0 a ground POI's removal shows
		// the grass again.
		m_HexLand.gameObject.layer = LayerMask.NameToLayer("MMland");
		if (IsOnLand() && m_HexLand.m_HexInfo.m_Realm == 0)
		{
			m_HexLand.m_Grass.SetActive(true);
		}
		// Clears whichever slot holds this POI, so the same path serves ground and air POIs.
		if (m_HexLand.m_AirPOI == this)
		{
			m_HexLand.RemoveAirPOI();
		}
		else
		{
			m_HexLand.RemovePOI();
		}
		m_HexLand = null;
		if (_isDestroy)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Fills the chosen slot, records the type on the tile, parents the POI at the tile's origin
	/// and renames the tile (a Town uses its ID). Only a ground attach sends enter events, and only
	/// to players not in the air; an air attach notifies nobody.
	/// </summary>
	private void AttachPOI(HexLand _hexland, bool _isOnLand = true)
	{
		m_HexLand = _hexland;
		if (_isOnLand)
		{
			m_HexLand.m_POI = this;
		}
		else
		{
			m_HexLand.m_AirPOI = this;
		}
		m_HexLand.m_LastPOIType = m_MiniHexType;
		base.transform.parent = m_HexLand.transform;
		base.transform.localPosition = Vector3.zero;
		m_ParentHexInfo = m_HexLand.transform.parent.GetComponent<HexInfo>();
		if (m_MiniHexType == MiniHexType.Town)
		{
			MiniHexTown miniHexTown = (MiniHexTown)this;
			m_HexLand.name = miniHexTown.m_ID.ToString();
		}
		else
		{
			m_HexLand.name = base.name;
		}
		m_HexLand.SetPOIColor();
		if (_isOnLand)
		{
			foreach (CharacterOverworld cow in m_HexLand.m_PlayersInHex)
			{
				if (!cow.IsInAir())
				{
					OnPlayerEnter(cow);
				}
			}
		}
		FTKHub.SetOverworlLayer(base.gameObject);
	}

	public object[] GetInstantiationData()
	{
		return m_PhotonView.instantiationData;
	}

	/// <summary>
	/// Wraps the display name in the story quest colour and inserts it into the localized
	/// locked-message template.
	/// </summary>
	public string GetPoiLockedDisplayString()
	{
		string keyInfoRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, GetPOIDisplayValue());
		return string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_PoiIsLocked"), keyInfoRichText);
	}

	/// <summary>
	/// Default key stem for localization; for Sanctum, GetPOIDisplayValue looks up
	/// "STR_SanctumDisplay".
	/// </summary>
	public virtual string GetIDString()
	{
		return m_MiniHexType.ToString();
	}

	/// <summary>
	/// Placed slightly above the POI and parented to the attached model, so it follows that model
	/// through the appear and decay movements.
	/// </summary>
	public void InstantiateLockFX(GameObject _prefab)
	{
		m_LockFx = UnityEngine.Object.Instantiate(_prefab, base.transform.position + new Vector3(0f, 0.05f, 0f), Quaternion.identity);
		m_LockFx.transform.parent = m_AttachedObject.transform;
	}

	public virtual PoiProfile GetPOIProfile()
	{
		PoiProfile poiProfile = new PoiProfile();
		poiProfile.m_Title = GetPOIDisplayValue();
		poiProfile.m_TitleColor = Color.green;
		poiProfile.m_Effect = "xxxxxx";
		poiProfile.m_EffectColor = Color.green;
		return poiProfile;
	}

	public virtual void OnMouseOff()
	{
	}

	public virtual void OnMouseOver()
	{
	}

	/// <summary>
	/// Hook that Awake2 calls after reading the hex indices and before PlaceAt.
	/// </summary>
	protected virtual void ResolveInstantiationData()
	{
	}

	/// <summary>
	/// Includes inactive children, so lights and renderers enabled later are covered too.
	/// </summary>
	private void SetOverworldLighting()
	{
		Light[] lights = GetComponentsInChildren<Light>(true);
		foreach (Light light in lights)
		{
			light.bounceIntensity = 0f;
			light.shadows = LightShadows.None;
		}
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in renderers)
		{
			renderer.useLightProbes = false;
		}
	}

	/// <summary>
	/// Hook that Awake2 runs right after reading the deserializing flag, before the POI is
	/// registered or placed.
	/// </summary>
	protected virtual void LoadDBInfo()
	{
	}

	/// <summary>
	/// Without instantiation data Awake2 is skipped, so no registration or placement happens here.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (m_PhotonView.instantiationData != null)
		{
			Awake2();
		}
	}

	/// <summary>
	/// Order matters: the FollowHelper is added before PlaceAt, and m_IsRevealable is set after
	/// placement. A Town never becomes the start POI, even if the game definition matches it.
	/// </summary>
	public virtual void Awake2()
	{
		m_IsDeserializing = (bool)m_PhotonView.instantiationData[0];
		LoadDBInfo();
		m_Deactivated = false;
		GameLogic.Instance.AddPOI(this);
		int bigHexIndex = (int)m_PhotonView.instantiationData[1];
		int smallHexIndex = (int)m_PhotonView.instantiationData[2];
		ResolveInstantiationData();
		m_FollowHelper = base.gameObject.AddComponent<FollowHelper>();
		m_FollowHelper.FollowTarget = base.gameObject;
		PlaceAt(bigHexIndex, smallHexIndex);
		m_IsRevealable = IsRevealablePOI(m_MiniHexType);
		if (m_MiniHexType != MiniHexType.Town && GameDefinition.Instance.IsStartPOI(this))
		{
			FTKHub.Instance.m_StartPOI = this;
		}
	}

	/// <summary>
	/// Reads the current tile, so the POI must be attached.
	/// </summary>
	public bool IsRevealed()
	{
		return m_HexLand.m_IsRevealed;
	}

	public virtual void Start()
	{
	}

	public virtual float GetSkillModifier(FTK_slotOutput.ID _id, CharacterOverworld _cow)
	{
		return 0f;
	}

	/// <summary>
	/// Uses the first toggler found among the children; does nothing if there is none.
	/// </summary>
	public void PoiEffectToggle(bool _on)
	{
		PoiEffectToggler effectToggler = GetComponentInChildren<PoiEffectToggler>();
		if (effectToggler)
		{
			effectToggler.Toggle(_on);
		}
	}

	/// <summary>
	/// A one-shot effect at the POI's position, not parented to anything.
	/// </summary>
	public void FlashPoiFx()
	{
		UnityEngine.Object.Instantiate(FTKHex.Instance.m_GenericPoiFlashFx, base.transform.position, Quaternion.identity);
		AudioManager.Instance.AudioEvent("Play_gui_ex_poi_flash");
	}

	/// <summary>
	/// The active FX is created once, parented to the attached model, and afterwards only shown or
	/// hidden; the flash plays only when turning on with _flash set.
	/// </summary>
	public void ActiveFxToggle(bool _toggle, bool _flash = false)
	{
		if (_toggle && _flash)
		{
			FlashPoiFx();
		}
		if (m_ActiveFX == null)
		{
			m_ActiveFX = UnityEngine.Object.Instantiate(FTKHex.Instance.m_PoiActiveFX, base.transform.position, FTKHex.Instance.m_PoiActiveFX.transform.localRotation);
			m_ActiveFX.transform.parent = m_AttachedObject.transform;
			m_ActiveFX.transform.localPosition = Vector3.zero;
		}
		m_ActiveFX.SetActive(_toggle);
	}

	/// <summary>
	/// The highlight is created lazily and destroyed when turned off; Unity's null check treats the
	/// destroyed object as null, so the next call that turns it on creates a new one. The flag is
	/// saved for Initialize.
	/// </summary>
	public void HighlightHex(bool _on, bool _playSound = false)
	{
		if (_on)
		{
			m_HighlightHexOn = true;
			if (m_HighlightFX == null)
			{
				m_HighlightFX = UnityEngine.Object.Instantiate(FTKHex.Instance.m_HexHighlightFX, base.transform.position, Quaternion.identity);
				m_HighlightFX.transform.parent = base.transform;
			}
			if (_playSound)
			{
				AudioManager.Instance.AudioEvent("Play_gui_ex_quest_objective");
			}
		}
		else
		{
			m_HighlightHexOn = false;
			if (m_HighlightFX != null)
			{
				UnityEngine.Object.Destroy(m_HighlightFX);
			}
		}
	}

	/// <summary>
	/// Destroys every quest marker the POI owns, then leaves GameLogic only while its instance
	/// still exists.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (m_QuestMarkers.Count > 0)
		{
			uiQuestMarker[] markers = new uiQuestMarker[m_QuestMarkers.Count];
			m_QuestMarkers.Values.CopyTo(markers, 0);
			uiQuestMarker[] markersToDestroy = markers;
			foreach (uiQuestMarker marker in markersToDestroy)
			{
				if (marker)
				{
					UnityEngine.Object.Destroy(marker.gameObject);
				}
			}
		}
		if (GameLogic.Instance)
		{
			GameLogic.Instance.RemovePOI(this);
		}
	}

	/// <summary>
	/// Clears paths and stops tracking before the timed sequence starts.
	/// </summary>
	public void FastTravelTo(CharacterOverworld _cow)
	{
		Movement.Instance.ClearAllPaths();
		Movement.Instance.StopTracking();
		StartCoroutine(FastTravelToSequence(_cow));
	}

	/// <summary>
	/// An Alluring Pool is deactivated on all clients first. The camera then moves to the POI, and
	/// after 1 s the character spends one action point if it has any and snaps to the tile. After
	/// another 0.5 s movement resumes if the FSM is still tracking; otherwise the turn ends.
	/// </summary>
	private IEnumerator FastTravelToSequence(CharacterOverworld _cow)
	{
		if (this is MiniHexAlluringPool)
		{
			RPCAllSelf("DeactivateHex", null);
		}
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		m_FollowHelper.SetCameraTarget(true);
		yield return new WaitForSeconds(1f);
		if (_cow.m_CharacterStats.m_ActionPoints > 0)
		{
			_cow.UpdatePlayerAction(-1);
		}
		_cow.SnapTo(m_HexLand, false, true);
		yield return new WaitForSeconds(0.5f);
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
		{
			Movement.Instance.m_MovementFSM.SendEvent("reengageMovement");
		}
		else
		{
			FTKHub.Instance.EndTurn();
		}
	}

	public void DiscoverHex(ContinueFSM _cfsm)
	{
		GameEventManager.Instance.CheckQuestStatus(_cfsm, m_HexLand.GetHexLandID());
	}

	/// <summary>
	/// Three paths. A siege quest or a Haunt gathers players within the realm combat radius plus
	/// support-range players one ring further out. A fight-only MiniEncounter uses
	/// GetNearByPlayers, with radius 0 and its own tile excluded for Defend or FightSolo. Anything
	/// else returns only the source. For example, with radius 1 a player two hexes away joins only
	/// if it has support range.
	/// </summary>
	public virtual List<FTKPlayerID> GetLoadPartyPlayers(CharacterOverworld _source)
	{
		bool useCombatRange = false;
		int combatRadius = GameLogic.Instance.GetCombatRadius(m_HexLand.m_HexInfo.m_Realm);
		if (HasSiegeQuest() || this is MiniHexHaunt)
		{
			useCombatRange = true;
		}
		else if (this is MiniEncounter)
		{
			MiniEncounter miniEncounter = (MiniEncounter)this;
			if (miniEncounter.GetDBEntry().m_FightOnly)
			{
				List<FTKPlayerID> fightPlayers = new List<FTKPlayerID>();
				List<HexLand> nearbyHex = new List<HexLand>();
				List<HexLand> nearbyBonusHex = new List<HexLand>();
				bool includeSelf = true;
				if (miniEncounter.GetDBEntry().m_CombatType == GameFlow.CombatType.Defend || miniEncounter.GetDBEntry().m_CombatType == GameFlow.CombatType.FightSolo)
				{
					combatRadius = 0;
					includeSelf = false;
				}
				m_HexLand.GetCombatRange(combatRadius, includeSelf, nearbyHex, nearbyBonusHex);
				GetNearByPlayers(miniEncounter.GetDBEntry().m_CombatType, true, false, _source, fightPlayers, nearbyHex, nearbyBonusHex);
				return fightPlayers;
			}
		}
		if (useCombatRange)
		{
			int supportRadius = combatRadius + 1;
			List<HexLand> combatHexes = new List<HexLand>();
			List<HexLand> supportHexes = new List<HexLand>();
			m_HexLand.GetRange(combatRadius, HexLand.SelectType.All, combatHexes);
			m_HexLand.GetRange(supportRadius, HexLand.SelectType.All, supportHexes);
			List<FTKPlayerID> partyPlayers = new List<FTKPlayerID>();
			// Players waiting to respawn are skipped; this pass does not check support range.
			foreach (HexLand hex in combatHexes)
			{
				foreach (CharacterOverworld cow in hex.m_PlayersInHex)
				{
					if (!cow.m_WaitForRespawn)
					{
						partyPlayers.Add(cow.m_FTKPlayerID);
					}
				}
			}
			// Players already added from the inner range are not added twice.
			foreach (HexLand supportHex in supportHexes)
			{
				foreach (CharacterOverworld supportCow in supportHex.m_PlayersInHex)
				{
					if (supportCow.m_CharacterStats.m_CharacterSkills.m_SupportRange && !supportCow.m_WaitForRespawn && !partyPlayers.Contains(supportCow.m_FTKPlayerID))
					{
						partyPlayers.Add(supportCow.m_FTKPlayerID);
					}
				}
			}
			return partyPlayers;
		}
		List<FTKPlayerID> sourceOnly = new List<FTKPlayerID>();
		sourceOnly.Add(_source.m_FTKPlayerID);
		return sourceOnly;
	}

	public static string GetPOIDisplayValue(string _id)
	{
		return FTKHub.Localized<Google2u.TextLore>("STR_" + _id + "Display");
	}

	/// <summary>
	/// The type name comes before the ID, so Town with ID "X" looks up "STR_TownXDisplay".
	/// </summary>
	public static string GetPOIDisplayValue(MiniHexType _type, string _id)
	{
		return FTKHub.Localized<Google2u.TextLore>("STR_" + _type.ToString() + _id + "Display");
	}

	public virtual string GetPOIDisplayValue()
	{
		return FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Display");
	}

	public virtual string GetBuyMenuDisplayTitle()
	{
		return FTKHub.Localized<Google2u.TextMenu>("STR_ItemsForSale");
	}

	[PunRPC]
	public void UnlockMiniHex()
	{
		LockToggleMiniHex(false);
	}

	/// <summary>
	/// Does nothing when the state is unchanged. The lock FX and the active FX follow the new lock
	/// state, and an unlock calls the HUD text method directly, so the text shows only on this
	/// client.
	/// </summary>
	public void LockToggleMiniHex(bool _lock)
	{
		if (m_Locked != _lock)
		{
			m_Locked = _lock;
			if (m_LockFx)
			{
				m_LockFx.SetActive(_lock);
			}
			ActiveFxToggle(_lock, false);
			if (!_lock)
			{
				SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudUnlocked").ToUpper());
			}
		}
	}

	public void SpawnHudText(string _text)
	{
		RPCAllSelf("SpawnHudTextRPC", _text);
	}

	[PunRPC]
	public void SpawnHudTextRPC(string _text)
	{
		HudTextManager.Instance.SpawnOverWorld(base.transform.position, _text, HudTextManager.HudTextID.Status);
	}

	/// <summary>
	/// Dictionaries are flattened into parallel key and value arrays for the RPC; .NET gives a
	/// dictionary's Keys and Values in matching order. Other clients rebuild their copy, while a
	/// Town sender shows its market alert locally.
	/// </summary>
	public void SyncShopStock()
	{
		GridEditor.FTK_itembase.ID[] currentItems = new GridEditor.FTK_itembase.ID[m_ShopItemStockCurrent.m_ItemCounts.Keys.Count];
		m_ShopItemStockCurrent.m_ItemCounts.Keys.CopyTo(currentItems, 0);
		int[] currentStocks = new int[m_ShopItemStockCurrent.m_ItemCounts.Values.Count];
		m_ShopItemStockCurrent.m_ItemCounts.Values.CopyTo(currentStocks, 0);
		GridEditor.FTK_itembase.ID[] items = new GridEditor.FTK_itembase.ID[m_ShopItemStock.Keys.Count];
		m_ShopItemStock.Keys.CopyTo(items, 0);
		int[] maxStock = new int[m_ShopItemStock.Values.Count];
		m_ShopItemStock.Values.CopyTo(maxStock, 0);
		if (this is MiniHexTown)
		{
			MiniHexTown miniHexTown = (MiniHexTown)this;
			miniHexTown.ShowMarketRefreshAlert();
		}
		RPCAllButSelf("SyncShopStockRPC", currentItems, currentStocks, items, maxStock);
	}

	/// <summary>
	/// Clears both stores and rebuilds them from parallel arrays, so each pair of arrays must be
	/// the same length, and a repeated key would make Add throw. Receiving Towns also reset their
	/// new-shop counter.
	/// </summary>
	[PunRPC]
	public void SyncShopStockRPC(GridEditor.FTK_itembase.ID[] _currentItems, int[] _currentStocks, GridEditor.FTK_itembase.ID[] _items, int[] _maxStock)
	{
		m_ShopItemStockCurrent.m_CountDictionary.Clear();
		for (int i = 0; i < _currentStocks.Length; i++)
		{
			m_ShopItemStockCurrent.m_CountDictionary.Add(_currentItems[i], _currentStocks[i]);
		}
		m_ShopItemStock.Clear();
		for (int j = 0; j < _items.Length; j++)
		{
			m_ShopItemStock.Add(_items[j], _maxStock[j]);
		}
		if (this is MiniHexTown)
		{
			MiniHexTown miniHexTown = (MiniHexTown)this;
			miniHexTown.ShowMarketRefreshAlert();
			miniHexTown.m_NewShopCounter = VisualParams.Instance.m_NewShopIconRound;
		}
	}

	/// <summary>
	/// Records each visitor once, so m_VisitedBy holds no duplicates.
	/// </summary>
	public virtual void OnPlayerEnter(CharacterOverworld _cow)
	{
		_cow.EnterPOI(true);
		if (!m_VisitedBy.Contains(_cow.m_FTKPlayerID))
		{
			m_VisitedBy.Add(_cow.m_FTKPlayerID);
		}
	}

	public virtual void OnPlayerExit(CharacterOverworld _cow)
	{
		_cow.EnterPOI(false);
	}

	public virtual void OnPlayerStartLeaving(CharacterOverworld _cow)
	{
		if (ShowLocationMenu() && m_LastStopCOW == _cow)
		{
			uiLocationMenuDisplay.Instance.StartShutdown();
		}
	}

	/// <summary>
	/// Drops the countdown marker, then returns the tile to idle and recolours it.
	/// </summary>
	public virtual void DeactivateHex()
	{
		m_Deactivated = true;
		if (m_MarkerTimer)
		{
			UnityEngine.Object.Destroy(m_MarkerTimer.gameObject);
		}
		m_HexLand.SetIdle();
		m_HexLand.SetPOIColor();
	}

	public virtual void ActivateHex()
	{
		m_Deactivated = false;
		m_HexLand.SetIdle();
		m_HexLand.SetPOIColor();
	}

	/// <summary>
	/// The duration comes from the decay-time table; the model starts 2 units below its current
	/// spot and rises back, so a model at y = 0 starts at y = -2.
	/// </summary>
	public virtual void AppearHex(GridEditor.FTK_hexDecayTime.ID _timeID, bool _fx = false)
	{
		float time = FTK_hexDecayTimeDB.Get(_timeID).m_Time;
		m_AssetAppeared = false;
		Vector3 position = m_AttachedObject.transform.position;
		position = new Vector3(position.x, position.y - 2f, position.z);
		TransitionHexAssetAppear(time, position, _fx);
	}

	/// <summary>
	/// Runs once per POI. The decaying count rises only when a tile exists. DeactivateHex runs
	/// before DetachPOI because it uses m_HexLand, which the detach clears; the tile is kept in
	/// m_LastHexLand. The model then sinks 2.5 units and DecayHexRPC2 destroys the POI.
	/// </summary>
	[PunRPC]
	public void DecayHexRPC(GridEditor.FTK_hexDecayTime.ID _decay)
	{
		if (!m_Decaying)
		{
			float time = FTK_hexDecayTimeDB.GetDB().GetEntry(_decay).m_Time;
			HexLand hexLand = m_HexLand;
			if (m_HexLand)
			{
				m_HexLand.m_IsDecaying = true;
				GameLogic.Instance.m_DecayingHexCount++;
			}
			m_Decaying = true;
			DeactivateHex();
			DecayHex();
			DetachPOI(false);
			m_LastHexLand = hexLand;
			Vector3 position = m_AttachedObject.transform.position;
			position = new Vector3(position.x, position.y - 2.5f, position.z);
			TransitionHexAssetDecay(time, 0f, position, DecayHexRPC2);
		}
	}

	public virtual void DecayHex()
	{
	}

	/// <summary>
	/// Undoes the decaying flag and the count increment only when DecayHexRPC recorded a tile, so
	/// the count stays balanced.
	/// </summary>
	public void DecayHexRPC2()
	{
		if (m_LastHexLand)
		{
			m_LastHexLand.m_IsDecaying = false;
			m_LastHexLand = null;
			GameLogic.Instance.m_DecayingHexCount--;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The model is hidden, then the coroutine moves it from _pos back to where it stood and
	/// reactivates it after a zero delay; AssetAppeared runs at the end.
	/// </summary>
	public void TransitionHexAssetAppear(float _time, Vector3 _pos, bool _fx)
	{
		m_AttachedObject.gameObject.SetActive(false);
		StartCoroutine(AppearCoroutine(_pos, m_AttachedObject.transform.position, VisualParams.Instance.m_POIAppearCurve, _time, 0f, AssetAppeared, _fx));
	}

	/// <summary>
	/// Moves from the current position to _pos after _delay and runs f, which is DecayHexRPC2 for a
	/// decay.
	/// </summary>
	public void TransitionHexAssetDecay(float _time, float _delay, Vector3 _pos, Action f)
	{
		StartCoroutine(AppearCoroutine(m_AttachedObject.transform.position, _pos, VisualParams.Instance.m_POIDisappearCurve, _time, _delay, f, false));
	}

	/// <summary>
	/// The curve is sampled at elapsed time over total time and Vector3.Lerp clamps its factor, so
	/// a 2 s run samples the curve at 0.25 after 0.5 s. The last frame can overshoot the total, so
	/// the end position is set exactly afterwards; a zero total skips the loop and snaps at once.
	/// </summary>
	private IEnumerator AppearCoroutine(Vector3 _startPos, Vector3 _endPos, AnimationCurve _curve, float _totalTime, float _delay, Action f, bool _fx)
	{
		m_AttachedObject.transform.position = _startPos;
		yield return new WaitForSeconds(_delay);
		if (!m_AttachedObject.activeSelf)
		{
			m_AttachedObject.gameObject.SetActive(true);
		}
		float currentTime = 0f;
		while (currentTime < _totalTime)
		{
			currentTime += Time.deltaTime;
			Vector3 pos = Vector3.Lerp(_startPos, _endPos, _curve.Evaluate(currentTime / _totalTime));
			m_AttachedObject.transform.position = pos;
			yield return null;
		}
		m_AttachedObject.transform.position = _endPos;
		if (_fx)
		{
			FlashPoiFx();
		}
		if (f != null)
		{
			f();
		}
	}

	public void AssetAppeared()
	{
		m_AssetAppeared = true;
	}

	/// <summary>
	/// Enemy POIs and hazards have no enter menu; every other POI has one.
	/// </summary>
	public bool HasEnterMenu()
	{
		if (m_MiniHexType == MiniHexType.Enemy || this is MiniHexHazard)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Also clears the tile's discovered flag, so the tile itself reads as undiscovered again.
	/// </summary>
	public virtual void HidePoi()
	{
		m_Hidden = true;
		m_HexLand.m_POIColor.Hide();
		m_HexLand.m_IsDiscovered = false;
		m_AttachedObject.gameObject.SetActive(false);
	}

	/// <summary>
	/// The appear call hides the model, and the line further down reactivates it at once, so it is
	/// visible from its lowered start as it rises. Neighbour reveal happens only with _reveal.
	/// </summary>
	public virtual void FindPoi(bool _FX = true, bool _reveal = false)
	{
		if (_FX)
		{
			AppearHex(GridEditor.FTK_hexDecayTime.ID.VerySlow);
		}
		else
		{
			AppearHex(GridEditor.FTK_hexDecayTime.ID.VerySlow);
		}
		if (_reveal)
		{
			m_HexLand.RevealNeighbor();
		}
		m_Hidden = false;
		m_HexLand.SetPOIColor();
		m_AttachedObject.gameObject.SetActive(true);
		SetQuestMarkerVisibility(true);
	}

	/// <summary>
	/// The timer is updated on every client each turn; the round count moves only when _isNewRound
	/// is set.
	/// </summary>
	public virtual void UpdateTurn(bool _isNewRound)
	{
		m_TurnCount++;
		if (m_MarkerTimer != null)
		{
			UpdateTimer(m_TurnCount);
		}
		if (_isNewRound)
		{
			m_RoundCount++;
		}
	}

	/// <summary>
	/// Each party member snaps to this tile at this POI's level. For a dungeon, only the current
	/// character is stored as the one entering, the master client also raises the just-entered
	/// flag, and every member is marked as in the dungeon.
	/// </summary>
	[PunRPC]
	public virtual void PartyEnterHex(FTKPlayerID[] _party)
	{
		CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
		foreach (FTKPlayerID playerID in _party)
		{
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(playerID);
			cow.SnapToRPC(m_HexLand.m_ParentIndex, m_HexLand.m_Index, false, IsOnLand());
			if (this is MiniHexDungeon)
			{
				if (cow == currentCOW)
				{
					GameFlow.Instance.m_DungeonEnterCow = cow;
					GameFlow.Instance.m_DungeonEntered = (MiniHexDungeon)this;
					if (IsMasterClient)
					{
						GameFlowMC.Instance.m_JustEnterDungeon = true;
					}
				}
				cow.SetEnteredDungeon(true);
			}
		}
	}

	public virtual string GetFoundInfoString()
	{
		return string.Empty;
	}

	/// <summary>
	/// Uses the "Popup" and "Lore" suffixes on the same key stem as the title.
	/// </summary>
	public virtual MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues menuPOIDisplayValues = new MenuPOIDisplayValues(this);
		menuPOIDisplayValues.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Popup");
		menuPOIDisplayValues.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Lore");
		return menuPOIDisplayValues;
	}

	public virtual string GetMoreInfoString()
	{
		return m_EncyclopediaPageID;
	}

	/// <summary>
	/// A portrait holder is added when players are scaled down or carried; a character that is
	/// loading gets no location menu.
	/// </summary>
	public virtual void OnStopAtHex(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		m_LastStopCOW = _cow;
		if (IsScaleDownPlayer() || m_CarryingPlayers.Count > 0)
		{
			m_HexLand.AddPortraitHolder();
		}
		if (!_cow.m_IsLoading)
		{
			PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
		}
	}

	/// <summary>
	/// A locked POI sends its message through the coordinator with the continuation; otherwise the
	/// continuation runs at once.
	/// </summary>
	public virtual void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		if (m_Locked)
		{
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, GetPoiLockedDisplayString(), 0f);
		}
		else
		{
			_cfsm.Continue();
		}
	}

	public void ShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm, bool _isPeep = false)
	{
		uiLocationMenuDisplay.Instance.Show(this, _cow, null, _isStartTurn, _cfsm, _isPeep);
	}

	public virtual void OnShowLocationMenu(CharacterOverworld _cow)
	{
	}

	public virtual void OnHideLocationMenu()
	{
	}

	public virtual int GetCost(CharacterOverworld _cow)
	{
		return 0;
	}

	/// <summary>
	/// SetMenuEntryAppearance matches this method by name, so renaming it changes which menu label
	/// is set there.
	/// </summary>
	public void OnLeaveOrEndTurn(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay.Instance.StartShutdown();
	}

	/// <summary>
	/// The holder is created only once. The lifetime is compared against the POI's total turn
	/// count, not the turns since creation; with lifetime 5 created at turn 2, the marker is
	/// removed when m_TurnCount reaches 5.
	/// </summary>
	public virtual void CreateTimer(int _lifetime)
	{
		if (m_MarkerTimer == null)
		{
			m_MarkerTimer = (uiMarkerTimer)uiQuestMarkerManager.Instance.CreateHolder(m_HexLand, true);
		}
		m_MarkerTimer.m_MiniHexInfo = this;
		m_MarkerTimer.m_TurnCountFrom = _lifetime;
		UpdateTimerRPC(m_TurnCount);
	}

	public void UpdateTimer(int _currentTurns)
	{
		RPCAllSelf("UpdateTimerRPC", _currentTurns);
	}

	/// <summary>
	/// Destroys the marker once the turn count reaches its lifetime.
	/// </summary>
	[PunRPC]
	public void UpdateTimerRPC(int _currentTurns)
	{
		m_MarkerTimer.UpdateTimer(_currentTurns);
		if (_currentTurns >= m_MarkerTimer.m_TurnCountFrom)
		{
			UnityEngine.Object.Destroy(m_MarkerTimer.gameObject);
		}
	}

	/// <summary>
	/// The marker holder is created on demand and shared for the tile; a repeated quest ID replaces
	/// the dictionary entry. The first marker for a quest stamps its start round if it is still -1,
	/// and side quests, including story quests turned side, use the side quest tint.
	/// </summary>
	private void AddQuestMarker(int _questID)
	{
		if (m_HexLand.m_MarkerHolder == null)
		{
			m_HexLand.m_MarkerHolder = uiQuestMarkerManager.Instance.CreateHolder(m_HexLand, false);
		}
		bool isEnabled = true;
		Quest quest = GameLogic.Instance.m_QuestTable[_questID];
		uiQuestMarker marker = uiQuestMarkerManager.Instance.Assign(this, m_HexLand.m_MarkerHolder, m_Hidden, isEnabled);
		m_QuestMarkers[_questID] = marker;
		marker.Setup(_questID);
		if (quest.m_CommenceAtRound == -1)
		{
			quest.m_CommenceAtRound = GameFlow.Instance.m_RoundCount;
		}
		if (!quest.IsStoryQuest() || quest.m_StoryQuest.m_BecomeSideQuest)
		{
			marker.m_RawImage.color = VisualParams.Instance.m_ColorTints.m_SideQuestColor;
		}
	}

	/// <summary>
	/// The indexer throws if the quest ID has no marker; the holder's child count is checked after
	/// the marker's destruction is requested.
	/// </summary>
	private void RemoveQuestMarker(int _questID)
	{
		uiQuestMarker marker = m_QuestMarkers[_questID];
		m_QuestMarkers.Remove(_questID);
		UnityEngine.Object.Destroy(marker.gameObject);
		if (m_HexLand.m_MarkerHolder.transform.childCount == 0)
		{
			UnityEngine.Object.Destroy(m_HexLand.m_MarkerHolder.gameObject);
		}
	}

	/// <summary>
	/// Acts on every marker under the tile's holder; the try and finally form is the expansion of a
	/// foreach over the transform.
	/// </summary>
	public void SetQuestMarkerVisibility(bool _toggle)
	{
		if (m_HexLand.m_MarkerHolder)
		{
			Transform child;
			IEnumerator childEnumerator = m_HexLand.m_MarkerHolder.transform.GetEnumerator();
			try
			{
				while (childEnumerator.MoveNext())
				{
					child = (Transform)childEnumerator.Current;
					child.GetComponent<uiQuestMarker>().m_RawImage.enabled = _toggle;
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = childEnumerator as IDisposable) != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Keeps m_DestForQuests and the marker dictionary in step; a duplicate add or a missing
	/// removal is only logged.
	/// </summary>
	[PunRPC]
	public void SetQuestMarker(bool _set, int _questID)
	{
		if (_set)
		{
			if (!m_DestForQuests.Contains(_questID))
			{
				m_DestForQuests.Add(_questID);
				AddQuestMarker(_questID);
			}
			else
			{
				Debug.LogError("Quest already in list");
			}
			return;
		}
		if (m_DestForQuests.Contains(_questID))
		{
			m_DestForQuests.Remove(_questID);
			RemoveQuestMarker(_questID);
		}
		else
		{
			Debug.LogError("Quest not in list");
		}
	}

	/// <summary>
	/// Starts an overworld encounter session for one character on its own tile with a single
	/// encounter ID, combat type Fight and the given loot title and text.
	/// </summary>
	public static void DeliverLootToPlayer(CharacterOverworld _cow, MiniHexDungeon.EncounterType _type, string _id, string _lootTitle, string _lootText, ContinueFSM _cfsm)
	{
		EncounterSessionMC.Instance.InitiateCombateSession(_cow.m_FTKPlayerID, new FTKPlayerID[1] { _cow.m_FTKPlayerID }, string.Empty, EncounterSessionMC.EncounterLocation.Overworld, string.Empty, _type, 0, new string[1] { _id }, new HexLandID[1]
		{
			new HexLandID(_cow.m_HexLand)
		}, GameFlow.CombatType.Fight, null, 0, 0, 0, 0, 0, _lootTitle, _lootText, HexLandID.NullHexLandID, _cfsm);
	}

	/// <summary>
	/// Closes the menu with the "fight" reason and starts a local combat session that calls
	/// FightFinished when it is done.
	/// </summary>
	public virtual void OnFight(CharacterOverworld _cow)
	{
		uiLocationMenuDisplay.Instance.StartShutdown("fight");
		GameFlow.Instance.LocalInitCombatSession("fight", new ContinueFSM(FightFinished, ContinueFSM.WaitClients.Self));
	}

	public virtual void FightFinished()
	{
		uiLocationMenuDisplay.Instance.m_ContinueFSM.Continue("Continue");
	}

	public virtual bool OnFightCheck(CharacterOverworld _cow, bool _isStartTurn)
	{
		return true;
	}

	/// <summary>
	/// With 0 action points and automatic end of turn on, the leave entry reads End Turn; otherwise
	/// it reads Leave.
	/// </summary>
	public virtual void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		string methodName = _entry.m_MethodInfo.Name;
		if (methodName != null && methodName == "OnLeaveOrEndTurn")
		{
			if (_cow.m_CharacterStats.m_ActionPoints > 0 || !GameFlow.Instance.m_AutoEndTurnOverworld)
			{
				_entry.m_Text0.text = FTKHub.Localized<Google2u.TextMenu>("STR_buttonLeave");
			}
			else
			{
				_entry.m_Text0.text = FTKHub.Localized<Google2u.TextMenu>("STR_buttonEndTurn");
			}
		}
	}

	public virtual bool IsScaleDownPlayer()
	{
		return !m_NoPlayerScale;
	}

	public virtual bool IsOnLand()
	{
		return !m_AirDock;
	}

	/// <summary>
	/// Moves from the ground slot to the air slot only when this is the ground POI and the air slot
	/// is empty; being already airborne is a no-op, and no player events are sent.
	/// </summary>
	public void Launch()
	{
		if (!(m_HexLand.m_AirPOI == this))
		{
			if (m_HexLand.m_POI != this)
			{
				Debug.LogError("MiniHexInfo::Lanuch");
			}
			else if (m_HexLand.m_AirPOI != null)
			{
				Debug.LogError("MiniHexInfo::Lanuch - cannot launch");
			}
			else
			{
				m_HexLand.m_POI = null;
				m_HexLand.m_AirPOI = this;
			}
		}
	}

	/// <summary>
	/// Takes the ground slot, sends enter events to players it is not carrying, and clears the air
	/// slot last.
	/// </summary>
	public void Land()
	{
		if (!(m_HexLand.m_POI == this))
		{
			if (m_HexLand.m_AirPOI != this)
			{
				Debug.LogError("MiniHexInfo::Land");
				return;
			}
			if (m_HexLand.m_POI != null)
			{
				Debug.LogError("MiniHexInfo::Lanuch - cannot land");
			}
			m_HexLand.m_POI = this;
			foreach (CharacterOverworld cow in m_HexLand.m_PlayersInHex)
			{
				if (!m_CarryingPlayers.Contains(cow))
				{
					OnPlayerEnter(cow);
				}
			}
			m_HexLand.m_AirPOI = null;
		}
	}

	/// <summary>
	/// Character references are stored as player IDs so they can be saved.
	/// </summary>
	public override void StateDataSerializePrepare()
	{
		base.StateDataSerializePrepare();
		m_CarryingPlayersSerialized.Clear();
		foreach (CharacterOverworld carryingPlayer in m_CarryingPlayers)
		{
			m_CarryingPlayersSerialized.Add(carryingPlayer.m_FTKPlayerID);
		}
	}

	/// <summary>
	/// Initialize restores the highlight; lighting is set only for types other than enemies,
	/// encounters, dead adventurers and airships, which are expected to have an attached model.
	/// </summary>
	public override void StateDataDeserializeDone()
	{
		Initialize();
		if (!(this is MiniHexEnemy) && !(this is MiniEncounter) && !(this is MiniHexDeadAdventurer) && !(this is MiniHexAirShip))
		{
			if (!m_AttachedObject)
			{
				Debug.LogError("NO ATTACHED OBJECT SET FOR " + GetPOIDisplayValue() + ", PLEASE FIX!");
			}
			else
			{
				SetOverworldLighting();
			}
		}
	}

	/// <summary>
	/// Markers are rebuilt straight from the saved quest IDs, so m_DestForQuests gains no
	/// duplicates. Carried players not already listed are snapped onto the tile and entered.
	/// base.StateDataDeserializeDone is called, so this class's override and Initialize are not run
	/// again here.
	/// </summary>
	[PunRPC]
	public void DeserializeFinalRPC()
	{
		foreach (int questID in m_DestForQuests)
		{
			AddQuestMarker(questID);
		}
		foreach (FTKPlayerID playerID in m_CarryingPlayersSerialized)
		{
			CharacterOverworld cow = playerID.GetCow();
			if (!m_CarryingPlayers.Contains(cow))
			{
				cow.SnapToRPC(m_HexLand.m_ParentIndex, m_HexLand.m_Index, false, IsOnLand());
				cow.EnterPOI(true);
			}
		}
		base.StateDataDeserializeDone();
	}

	/// <summary>
	/// The old model is destroyed only when asked, and a null _go keeps the current model. A water
	/// base is added under land-looking POIs on sea tiles, except the listed types; this reads
	/// m_HexLand, so the POI must already be placed.
	/// </summary>
	public void AttachGameObject(GameObject _go, bool _destroyOldOne = false, float _rotation = 0f)
	{
		if (m_AttachedObject && _destroyOldOne)
		{
			UnityEngine.Object.Destroy(m_AttachedObject);
		}
		if (_go)
		{
			m_AttachedObject = _go;
			m_AttachedObject.SetActive(true);
			m_AttachedObject.transform.parent = base.transform;
			m_AttachedObject.transform.localPosition = Vector3.zero;
			m_AttachedObject.transform.localRotation = Quaternion.Euler(0f, _rotation, 0f);
		}
		if (m_HexLand.m_Type == HexLand.Type.Sea && m_MiniHexType != MiniHexType.Town && m_MiniHexType != MiniHexType.Boat && m_MiniHexType != MiniHexType.AirShip && m_MiniHexType != MiniHexType.Enemy && m_MiniHexType != MiniHexType.EnemyCamp && AppearAs() == HexLand.Type.Land)
		{
			m_WaterPoiBase = UnityEngine.Object.Instantiate(FTKHex.Instance.m_WaterPoiBase, m_AttachedObject.transform.position, Quaternion.identity);
			m_WaterPoiBase.transform.parent = m_AttachedObject.transform;
		}
		m_cAttachedObject = m_AttachedObject.GetComponent<AttachedObject>();
		if (m_cAttachedObject)
		{
			m_cAttachedObject.AttachTo(this);
		}
		HideInOverworld hideInOverworld = m_AttachedObject.GetComponent<HideInOverworld>();
		if (hideInOverworld)
		{
			hideInOverworld.m_HideInOverworld.gameObject.SetActive(false);
		}
		SetOverworldLighting();
	}

	public virtual void Initialize()
	{
		if (m_HighlightHexOn)
		{
			HighlightHex(true, false);
		}
	}

	public virtual HexLand.Type AppearAs()
	{
		return HexLand.Type.Land;
	}

	/// <summary>
	/// The list is cleared and the source is always first. A boat hex is returned only if the
	/// source came from a boat and now stands on water. Defend and FightSolo pull in others only in
	/// that boat case; other combat types always do. Players both in the air and in an airship are
	/// excluded, as are players waiting to respawn.
	/// </summary>
	public HexLandID GetNearByPlayers(GameFlow.CombatType _initiatives, bool includeParty, bool includeAllParty, CharacterOverworld cowA, List<FTKPlayerID> nearbyPlayers, List<HexLand> nearbyHex, List<HexLand> nearbyBonusHex)
	{
		nearbyPlayers.Clear();
		nearbyPlayers.Add(cowA.m_FTKPlayerID);
		HexLandID boatHexID = HexLandID.NullHexLandID;
		if (cowA.m_BoatBeforeEncounter.m_WasOnBoat && cowA.m_HexLand.IsWater())
		{
			boatHexID = cowA.m_BoatBeforeEncounter.m_WasBoatHex;
		}
		if (_initiatives == GameFlow.CombatType.Defend || _initiatives == GameFlow.CombatType.FightSolo)
		{
			if (boatHexID != HexLandID.NullHexLandID && cowA.m_HexLand.IsWater())
			{
				includeParty = true;
			}
		}
		else
		{
			includeParty = true;
		}
		if (includeParty)
		{
			if (includeAllParty)
			{
				foreach (CharacterOverworld characterOverworld in FTKHub.Instance.m_CharacterOverworlds)
				{
					if (!nearbyPlayers.Contains(characterOverworld.m_FTKPlayerID) && !characterOverworld.m_WaitForRespawn && (!characterOverworld.IsInAir() || !characterOverworld.IsInAirShip()))
					{
						nearbyPlayers.Add(characterOverworld.m_FTKPlayerID);
					}
				}
			}
			else
			{
				foreach (HexLand hex in nearbyHex)
				{
					foreach (CharacterOverworld cow in hex.m_PlayersInHex)
					{
						if (!nearbyPlayers.Contains(cow.m_FTKPlayerID) && !cow.m_WaitForRespawn && !cow.IsInDungeon() && (!cow.IsInAir() || !cow.IsInAirShip()))
						{
							nearbyPlayers.Add(cow.m_FTKPlayerID);
						}
					}
				}
				// Bonus hexes count only if they can be travelled and are occupied, and their
				// players must be within support combat range.
				foreach (HexLand bonusHex in nearbyBonusHex)
				{
					if (!bonusHex.CanTravel() || bonusHex.m_PlayersInHex.Count <= 0)
					{
						continue;
					}
					foreach (CharacterOverworld bonusCow in bonusHex.m_PlayersInHex)
					{
						if (!nearbyPlayers.Contains(bonusCow.m_FTKPlayerID) && bonusCow.IsInSupportCombatRange() && (!bonusCow.IsInAir() || !bonusCow.IsInAirShip()))
						{
							nearbyPlayers.Add(bonusCow.m_FTKPlayerID);
						}
					}
				}
			}
		}
		return boatHexID;
	}

	/// <summary>
	/// Stock is checked before removal, so a second buyer of the last unit gets nothing; a
	/// successful purchase is then broadcast as BuyDoneRPC.
	/// </summary>
	[PunRPC]
	public void BuyItemRPC(FTKPlayerID _fid, GridEditor.FTK_itembase.ID _item, int _cost, bool _isEquip)
	{
		if (m_ShopItemStockCurrent.GetItemCount(_item) > 0)
		{
			m_ShopItemStockCurrent.Remove(_item);
			RPCAllSelf("BuyDoneRPC", _fid, _item, _cost, _isEquip);
		}
	}

	/// <summary>
	/// Gold is taken on every client. Only the client owning the buying character receives the
	/// item: a boat item spawns a boat on the first empty water neighbour, or goes to the backpack
	/// if there is none. A pipe item never goes to the backpack, sets the pipe on every client and
	/// is not removed from stock.
	/// </summary>
	[PunRPC]
	public void BuyDoneRPC(FTKPlayerID _fid, GridEditor.FTK_itembase.ID _item, int _cost, bool _isEquip)
	{
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
		cow.m_CharacterStats.ChangeGoldRPC(-_cost);
		bool removeFromStock = true;
		if (this is MiniEncounter)
		{
			MiniEncounter miniEncounter = (MiniEncounter)this;
			if (miniEncounter.m_Type.ToString().ToLower().Contains("merchant"))
			{
				GridEditor.FTK_statisticDB.Get(GridEditor.FTK_statistic.ID.STAT_LU_BACKPACKMERCHANT).DoLoreReveal();
			}
		}
		else if (this is MiniHexDungeon)
		{
			DioramaDungeon dioramaDungeon = FTKHub.Instance.GetDioramaDungeon();
			if (dioramaDungeon.m_DungeonEncounter.m_EncounterObject)
			{
				dioramaDungeon.m_DungeonEncounter.m_EncounterObject.OnPlayerInteract();
			}
		}
		if (cow.IsOwner)
		{
			bool addToBackpack = true;
			if (GridEditor.FTK_itembase.IsBoatItem(_item) && m_HexLand.HasVacantWaterNeighbor())
			{
				addToBackpack = false;
				HexLand[] neighbors = m_HexLand.m_Neighbors;
				foreach (HexLand hexLand in neighbors)
				{
					if (hexLand && hexLand.IsWater() && !hexLand.HasPOI())
					{
						GameFlowMC.Instance.RPC("SpawnBoatHex", hexLand.m_ParentIndex, hexLand.m_Index, _item, cow.m_CharacterStats.m_ColorMain);
						uiLocationMenuDisplay.Instance.StartShutdown();
						uiBuyMenuHud.Instance.NoItemSelected();
						FTKUI.Instance.m_ItemCardDisplay.CloseImmediately();
						break;
					}
				}
			}
			if (GridEditor.FTK_itembase.IsPipeItem(_item))
			{
				addToBackpack = false;
			}
			if (addToBackpack)
			{
				cow.AddItemToBackpack(_item, true);
				if (_isEquip)
				{
					if (PlayerInventory.CanForceEquip(_item))
					{
						cow.ForceEquip(_item);
					}
					else
					{
						cow.EquipItem(_item);
					}
				}
			}
		}
		if (GridEditor.FTK_itembase.IsPipeItem(_item))
		{
			FTK_pipe.ID newPipe = FTK_pipe.GetEnum(FTK_pipeDB.GetDB().GetPipeEntryFromItem(_item).m_ID);
			cow.m_CharacterStats.SetNewPipe(newPipe);
			removeFromStock = false;
		}
		// Clients that do not own this POI remove the unit here; the owner removes nothing in this
		// method.
		if (!IsOwner && removeFromStock)
		{
			m_ShopItemStockCurrent.Remove(_item);
		}
	}

	public virtual bool CanTravel()
	{
		return true;
	}

	public bool HasSiegeQuest()
	{
		foreach (int questID in m_DestForQuests)
		{
			Quest quest = GameLogic.Instance.m_QuestTable[questID];
			if (quest.IsSiegeQuest())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first siege quest among the destination quests, or null.
	/// </summary>
	public Quest GetSiegeQuest()
	{
		foreach (int questID in m_DestForQuests)
		{
			Quest quest = GameLogic.Instance.m_QuestTable[questID];
			if (quest.IsSiegeQuest())
			{
				return quest;
			}
		}
		return null;
	}

	/// <summary>
	/// Enemies come from the first Bounty quest, and the tile ID is added once before the per-enemy
	/// entries, so three enemies give four hex IDs and three names.
	/// </summary>
	public void GetSiegeEnemiesForCombat(List<string> nearbyEnemiesList, List<HexLandID> hexLandIDList)
	{
		if (!HasSiegeQuest())
		{
			Debug.LogError("GetEnemiesForCombat has no siege quest");
			return;
		}
		Quest bountyQuest = null;
		foreach (int questID in m_DestForQuests)
		{
			Quest quest = GameLogic.Instance.m_QuestTable[questID];
			if (quest.m_Type == Quest.Type.Bounty)
			{
				bountyQuest = quest;
				break;
			}
		}
		hexLandIDList.Add(m_HexLand.GetHexLandID());
		GridEditor.FTK_enemyCombat.ID[] enemies = bountyQuest.m_Enemies;
		foreach (GridEditor.FTK_enemyCombat.ID enemyID in enemies)
		{
			hexLandIDList.Add(m_HexLand.GetHexLandID());
			nearbyEnemiesList.Add(enemyID.ToString());
		}
	}

	public virtual bool ShowInRange()
	{
		return false;
	}

	/// <summary>
	/// Boats, airships and utilities draw a pickup range; every other POI draws a combat range with
	/// the bonus ring flag.
	/// </summary>
	public void DrawInRange(bool _on, bool _delay = false, bool _enemyAmbushed = false)
	{
		int inRangeRadius = GetInRangeRadius(_enemyAmbushed);
		bool inRangeBonus = GetInRangeBonus(_enemyAmbushed);
		if (this is MiniHexBoat || this is MiniHexAirShip || this is MiniHexUtility)
		{
			m_HexLand.m_InRangeDrawer.SetPickup(this, _on, inRangeRadius, _delay);
		}
		else
		{
			m_HexLand.m_InRangeDrawer.SetCombat(this, _on, inRangeRadius, _delay, inRangeBonus);
		}
	}

	public virtual int GetInRangeRadius(bool _enemyAmbushed)
	{
		return GameLogic.Instance.GetCombatRadius(m_HexLand.m_HexInfo.m_Realm);
	}

	public virtual bool GetInRangeBonus(bool _enemyAmbushed)
	{
		return true;
	}

	public virtual void GetPickupRange(List<HexLand> _list)
	{
	}

	public virtual MiniHexServiceType[] GetServices()
	{
		return new MiniHexServiceType[0];
	}

	public virtual int GetServiceCost(MiniHexServiceType _serviceType, CharacterOverworld _cow, bool _priceScale = true)
	{
		Debug.LogErrorFormat("Has no service {0}", _serviceType);
		return 0;
	}

	/// <summary>
	/// Only boat repair is conditional; it needs at least one damaged boat next to the POI.
	/// </summary>
	public bool ServiceAvailable(MiniHexServiceType _serviceType)
	{
		if (_serviceType != MiniHexServiceType.BoatRepair)
		{
			return true;
		}
		return GetRepairBoats().Count > 0;
	}

	/// <summary>
	/// The realm's tier range is clamped to the boat tier table; from -1 to 5 with four tiers
	/// yields tiers 0 to 3, and a start above the end yields an empty list.
	/// </summary>
	public List<GridEditor.FTK_itembase.ID> GetBoatItemsForSale()
	{
		int fromTier = GameDefinition.Instance.GetRealmStage(m_HexLand.GetRealm()).m_PortBoatLvlFrom;
		fromTier = Mathf.Max(fromTier, 0);
		int toTier = GameDefinition.Instance.GetRealmStage(m_HexLand.GetRealm()).m_PortBoatLvlTo;
		toTier = Mathf.Min(toTier, GameLogic.Instance.m_TownManager.m_BoatTiers.Length - 1);
		List<GridEditor.FTK_itembase.ID> boats = new List<GridEditor.FTK_itembase.ID>();
		for (int i = fromTier; i <= toTier; i++)
		{
			boats.Add(GameLogic.Instance.m_TownManager.m_BoatTiers[i]);
		}
		return boats;
	}

	/// <summary>
	/// Collects boats on neighbouring tiles whose health is below their database maximum.
	/// </summary>
	public List<MiniHexBoat> GetRepairBoats()
	{
		List<MiniHexBoat> boats = new List<MiniHexBoat>();
		HexLand[] neighbors = m_HexLand.m_Neighbors;
		foreach (HexLand hexLand in neighbors)
		{
			if (hexLand && hexLand.m_POI && hexLand.m_POI is MiniHexBoat)
			{
				MiniHexBoat miniHexBoat = (MiniHexBoat)hexLand.m_POI;
				if (miniHexBoat.m_Health < miniHexBoat.GetDBEntry().m_BoatHealth)
				{
					boats.Add(miniHexBoat);
				}
			}
		}
		return boats;
	}

	public void SetSelectPathVisual(bool _set)
	{
		if (m_cAttachedObject)
		{
			m_cAttachedObject.SetHighlight(_set);
		}
	}
}
