/*
 * Builds and runs the lobby panel for one player slot: its name, class, skin, outfit and three
 * colours, plus the avatar preview standing at that slot. Awake reads the Photon instantiation
 * data or a serialized saved player, replaces missing, locked or unusable choices with defaults or
 * random picks, parents the panel under its slot and spawns the avatar through SetClass. Each
 * input handler changes local fields and then calls SyncSettings, which applies them here and
 * sends SyncSettingsRPC to every other client so all copies match. AssignPhotonIDRPC binds the
 * slot to a Photon player and an input device, Show fades the panel in and SetFocus routes input
 * to it. SetReady, RemoveCharacterRPC and CreatePlayer then carry the slot toward game start,
 * where CreatePlayerRPC saves preferences and instantiates the real player object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Rewired;
using GridEditor;
using Google2u;

using ChoiceData = System.Collections.Generic.Dictionary<string, object>;

/// <summary>
/// Inherits m_PhotonView, the RPC helpers called below (RPCAllSelf, RPCAllButSelf, RPC_Client) and
/// the StateData hooks overridden here.
/// </summary>
public class uiQuickPlayerCreate : FTKNetworkNonMC
{
	/// <summary>
	/// Positions in m_PhotonView.instantiationData read by Awake. Numbering starts at 1, so
	/// position 0 is never read here, and COUNT equals 12, one past PlayerSerializedData.
	/// </summary>
	public enum InstantiationDataQuickPlayerCreate
	{
		TurnIndex=1,
		PlayerName,
		Class,
		MainColorIndex,
		SkinColorIndex,
		HairColorIndex,
		SkinIDIndex,
		ArmorIDIndex,
		HelmetIDIndex,
		BackpackIDIndex,
		PlayerSerializedData,
		COUNT,
	}

	/// <summary>
	/// PlayerPrefs keys are prefix + slot index + suffix, so slot 1's class is stored under
	/// "Player1class" and its name under "Player1name".
	/// </summary>
	public static string gPlayerPrefix = "Player";
	public static string gKeyName = "name";
	public static string gKeyClass = "class";
	public static string gKeySkinID = "skin";
	public static string gKeyArmorID = "armor";
	public static string gKeyHelmetID = "helmet";
	public static string gKeyBackpackID = "backpack";
	public static string gKeyMainColor = "mainColor";
	public static string gKeySkinColor = "skinColor";
	public static string gKeyHairColor = "hairColor";

	public AkEventID m_NameChangeSound;
	public Transform m_CharacterPos;
	/// <summary>
	/// Palettes that all colour indices point into. The first Awake copies them into the static
	/// g*Colors arrays, and later instances reuse those copies.
	/// </summary>
	public Color[] m_MainColorArray;
	public Color[] m_SkinColorArray;
	public Color[] m_HairColorArray;
	public FTKInputFieldSelectable m_PlayerNameInput;
	public Transform m_PlayerInfoRoot;
	public Transform m_CustomizeRoot;
	public Text m_PlayerClass;
	public Image m_ImageColorMain;
	public Image m_ImageColorSecond;
	public Image m_ImageColorSkin;
	public Image m_ImageColorHair;
	public Button m_ReadyButton;
	public Button m_RemoveButton;
	public Button m_ButtonMainColor;
	public Button m_ButtonSkinColor;
	public Button m_ButtonHairColor;
	public Button m_CustomizeButton;
	public Button m_CustomizeBackButton;
	public Button[] m_HelmetButtons;
	public Button[] m_BackPackButtons;
	public Button[] m_SkinButtons;
	public Button[] m_ArmorButtons;
	public Text m_HelmetText;
	public Text m_BackpackText;
	public Text m_ArmorText;
	public Text m_SkinText;
	public Button[] m_ClassButtons;
	public Button m_DetailButton;
	public Button m_SelectSlotButton;
	public uiSelectCharacterInfo m_CharacterDetails;
	public uiColorPalette m_PalettePrefab;
	public Text m_ReadyText;
	public Image m_LockedImg;
	public Text m_ControlDevice;
	public FTKInputFocus m_InputFocus;
	public CanvasGroup m_CanvasGroup;
	/// <summary>
	/// Snapshot of the three swatch colours taken by SaveSettings; CreatePlayerRPC passes these
	/// colours, not the indices, to the spawned player.
	/// </summary>
	[System.NonSerialized]
	public Color m_ColorMain;
	[System.NonSerialized]
	public Color m_ColorSkin;
	[System.NonSerialized]
	public Color m_ColorHair;

	/// <summary>
	/// Set equal to m_TurnIndex in Awake and used only to build the PlayerPrefs key, so each turn
	/// slot keeps its own saved choices.
	/// </summary>
	[System.NonSerialized]
	public int m_PrefIndex;
	/// <summary>
	/// Slot position 0..2, taken from instantiation data. It selects the UI parent, the camera
	/// target, the Rewired player and the default class.
	/// </summary>
	[System.NonSerialized]
	public int m_TurnIndex;
	[System.NonSerialized]
	[FTKSerialize]
	public string m_PlayerNameStr;
	[System.NonSerialized]
	[FTKSerialize]
	public int m_MainColorIndex;
	[System.NonSerialized]
	[FTKSerialize]
	public int m_SkinColorIndex;
	[System.NonSerialized]
	[FTKSerialize]
	public int m_HairColorIndex;
	/// <summary>
	/// None means "use the class default"; SetClass resolves None, or a skin the current class has
	/// no skinset for, to that default.
	/// </summary>
	public GridEditor.FTK_playerGameStart.SkinType m_SkinType = GridEditor.FTK_playerGameStart.SkinType.None;

	[System.NonSerialized]
	[FTKSerialize]
	public int m_ClassID;
	/// <summary>
	/// Non-null only when the slot was created from a saved player. In that case the class counts
	/// as unlocked, randomizing is blocked, the panel starts non-interactable and CreatePlayerRPC
	/// deserializes the player instead of spawning a new one.
	/// </summary>
	[System.NonSerialized]
	public PlayerSerialize m_SerializedData;
	[System.NonSerialized]
	public PlayerInventory m_PlayerInventory = new PlayerInventory();
	[System.NonSerialized]
	public CustomOutfit m_CustomOutfit = new CustomOutfit();

	/// <summary>
	/// Restored from saved state. When set, CreateHelmet and GetArmor show the cosmetic or skinset
	/// piece even if an item is equipped.
	/// </summary>
	[System.NonSerialized]
	public bool m_HideArmor;
	[System.NonSerialized]
	public bool m_HideHelmet;
	[System.NonSerialized]
	public bool m_HideBoot;
	/// <summary>
	/// Photon player ID of the owning client, or -1 while unclaimed. Comparing it with
	/// PhotonNetwork.player.ID decides whether this machine drives the slot.
	/// </summary>
	[System.NonSerialized]
	public int m_PhotonID;
	[System.NonSerialized]
	public Rewired.Player m_RewiredPlayer;

	[System.NonSerialized]
	public bool m_IsReady = false;
	/// <summary>
	/// Mirrors the last SetInteractable call and picks which navigation chain
	/// UpdatePlayerInfoNavigation builds.
	/// </summary>
	[System.NonSerialized]
	public bool m_Interactable = false;
	/// <summary>
	/// Device driving the slot. On non-owning clients it holds type Online and the owner's Photon
	/// ID, set by AssignPhotonIDRPC.
	/// </summary>
	[System.NonSerialized]
	public AssignDevice m_ClaimDevice = new AssignDevice(AssignDevice.Type.None);
	[System.NonSerialized]
	public bool m_IsMasterController = false;

	private delegate void ClosePaletteFunc();

	/// <summary>
	/// Recomputed by CheckClassUnlock and sent with every sync; while false the locked image is
	/// shown and the slot cannot be ready.
	/// </summary>
	bool m_ClassUnlock = true; // if you have unlocked it
	public static Color[] gMainColors;
	static Color[] gSkinColors;
	static Color[] gHairColors;
	/// <summary>
	/// One entry per turn slot. Each instance takes the first empty entry in Awake and records its
	/// position in m_guiQuickPlayerCreatesIndex.
	/// </summary>
	private static uiQuickPlayerCreate[] guiQuickPlayerCreates = new uiQuickPlayerCreate[3];


	private int m_guiQuickPlayerCreatesIndex;
	private uiColorPalette m_ColorPalette;
	private ClosePaletteFunc OnClosePalette;
	/// <summary>
	/// The uiCharacterCreateRoot that sits two levels up from this panel; it holds the shared
	/// player list, escape handling and saved focus state.
	/// </summary>
	private uiCharacterCreateRoot m_ParentRoot;

	/// <summary>
	/// Preview model; every SetClass call destroys it and builds a new one.
	/// </summary>
	[System.NonSerialized]
	public CharacterEventListener m_Avatar;

	public enum Mode
	{
		PlayerInfo,
		Customize,
	}
	public Mode m_Mode;

	/// <summary>
	/// Pairs used when moving sideways into a neighbouring slot that shows the other mode. Keys are
	/// this panel's selectables, and the value's name is looked up in the neighbour; a selectable
	/// missing from the map throws KeyNotFoundException.
	/// </summary>
	public Dictionary<FTKSelectable, FTKSelectable> m_MapPlayerInfoToCustomize = new Dictionary<FTKSelectable, FTKSelectable>();
	public Dictionary<FTKSelectable, FTKSelectable> m_MapCustomizeToPlayerInfo = new Dictionary<FTKSelectable, FTKSelectable>();

	// return the name of the player, or its default name
  public static string GetCharacterName(int i)
  {
    // For i = 0 this checks the key "Player0name"; when no name is stored it returns the localized
    // player label followed by " 1", because numbering shown to users starts at 1.
    string keyName = gPlayerPrefix + i.ToString() + gKeyName;
    string name = string.Empty;

    if (PlayerPrefs.HasKey(keyName))
    {
      name = PlayerPrefsElite.GetString(keyName);
    }
    else
    {
      name = FTKHub.Localized<TextMisc>("STR_Player") + " " + (i + 1).ToString();
    }
    return name;
  }

	/// <summary>
	/// Indexed by turn index when the requested class is -1 or not usable in this build, so it
	/// needs one entry for each of the three slots.
	/// </summary>
	public static int[] Default_Classes = new int[]{
		0, 1, 2
	};

	protected override void Awake ()
	{
		base.Awake ();
		m_InputFocus.m_EndsCallback = OnInputEnds;
		// The palettes are static, so only the first panel ever created fills them.
		if (gMainColors == null) {
			gMainColors = new Color[m_MainColorArray.Length];
			m_MainColorArray.CopyTo (gMainColors, 0);
			gHairColors = new Color[m_HairColorArray.Length];
			m_HairColorArray.CopyTo (gHairColors, 0);
			gSkinColors = new Color[m_SkinColorArray.Length];
			m_SkinColorArray.CopyTo (gSkinColors, 0);
		}

		m_TurnIndex = (int)m_PhotonView.instantiationData [(int)InstantiationDataQuickPlayerCreate.TurnIndex];
		name = "CreatePlayerUI " + m_TurnIndex;

		m_RewiredPlayer = ReInput.players.GetPlayer (m_TurnIndex);

		// An index of -1 means no choice was sent. A locked skin is treated the same way and falls
		// back to the class default skin.
		int skinTypeIndex = (int)m_PhotonView.instantiationData [(int)InstantiationDataQuickPlayerCreate.SkinIDIndex];
		if(skinTypeIndex == -1 || !FTK_loreExtraUnlockDB.GetDB().IsSkinUnlocked((FTK_playerGameStart.SkinType)skinTypeIndex))
		{
			m_SkinType = FTK_playerGameStartDB.Get((FTK_playerGameStart.ID)m_ClassID).m_DefaultSkinType;
		}
		else
		{
			m_SkinType = (FTK_playerGameStart.SkinType)skinTypeIndex;
		}

		// Outfit parts follow one rule: -1 or an item not yet unlocked becomes None, which later
		// means "use the skinset piece".
		int armorIndex = (int)m_PhotonView.instantiationData [(int)InstantiationDataQuickPlayerCreate.ArmorIDIndex];
		if(armorIndex == -1 || !FTK_loreExtraUnlockDB.GetDB().IsArmorUnlocked((FTK_customizeArmor.ID)armorIndex))
		{
			m_CustomOutfit.m_ArmorID = FTK_customizeArmor.ID.None;
		}
		else
		{
			m_CustomOutfit.m_ArmorID = (FTK_customizeArmor.ID)armorIndex;
		}
			
		int helmetIndex = (int)m_PhotonView.instantiationData [(int)InstantiationDataQuickPlayerCreate.HelmetIDIndex];
		if(helmetIndex == -1 || !FTK_loreExtraUnlockDB.GetDB().IsHelmetUnlocked((FTK_customizeHelmet.ID)helmetIndex))
		{
			m_CustomOutfit.m_HelmetID = FTK_customizeHelmet.ID.None;
		}
		else
		{
			m_CustomOutfit.m_HelmetID = (FTK_customizeHelmet.ID)helmetIndex;
		}

		int backpackIndex = (int)m_PhotonView.instantiationData [(int)InstantiationDataQuickPlayerCreate.BackpackIDIndex];
		if(backpackIndex == -1 || !FTK_loreExtraUnlockDB.GetDB().IsBackpackUnlocked((FTK_customizeBackpack.ID)backpackIndex))
		{
			m_CustomOutfit.m_BackpackID = FTK_customizeBackpack.ID.None;
		}
		else
		{
			m_CustomOutfit.m_BackpackID = (FTK_customizeBackpack.ID)backpackIndex;
		}

    // A non-empty string holds a saved player. Its state dictionary must contain
    // m_PlayerInventory, and the indexer throws if it does not; the other keys are optional and
    // override the instantiation-data choices read above.
    string serializedStateData = (string)m_PhotonView.instantiationData[(int)InstantiationDataQuickPlayerCreate.PlayerSerializedData];
    m_SerializedData = null;
		if(!string.IsNullOrEmpty(serializedStateData))
		{
			m_SerializedData = FullInspector.SerializationHelpers.DeserializeFromContent<PlayerSerialize,FullInspector.FullSerializerSerializer>(serializedStateData);
			ChoiceData properties = FullInspector.SerializationHelpers.DeserializeFromContent<ChoiceData, FullInspector.FullSerializerSerializer>(m_SerializedData.m_StateCOWData);
			m_PlayerInventory = (PlayerInventory)properties["m_PlayerInventory"];

			if(properties.ContainsKey("m_SkinType"))
				m_SkinType = (FTK_playerGameStart.SkinType)properties["m_SkinType"];
			if(properties.ContainsKey("m_CustomOutfit"))
				m_CustomOutfit = (CustomOutfit)properties["m_CustomOutfit"];
			if(properties.ContainsKey("m_HideArmor"))
				m_HideArmor = (bool)properties["m_HideArmor"];
			if(properties.ContainsKey("m_HideHelmet"))
				m_HideHelmet = (bool)properties["m_HideHelmet"];
			if(properties.ContainsKey("m_HideBoot"))
				m_HideBoot = (bool)properties["m_HideBoot"];
		}

		m_ReadyText.gameObject.SetActive(false);
		m_LockedImg.gameObject.SetActive (false);
		
		bool isNoSerializedState = string.IsNullOrEmpty (serializedStateData);
		m_PrefIndex = m_TurnIndex;

		// SetParent with worldPositionStays false keeps the panel's own layout, and position and
		// scale are reset so each slot looks the same under its target.
		Transform uiTarget = uiStartGame.Instance.m_CreateCharacterRoot.m_CreateUITargets[m_TurnIndex];
		transform.SetParent(uiTarget, false);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		m_ParentRoot = uiTarget.parent.GetComponent<uiCharacterCreateRoot>();
		m_ParentRoot.m_Players.Add(this);

		string keyName = gPlayerPrefix + m_PrefIndex.ToString() + gKeyName;
		// The positions 3, 4, 7, 8 and 9 match the order of the object array CreatePlayerRPC
		// passes to PhotonNetwork.Instantiate: name, class, then main, skin and hair colour.
		if(m_SerializedData != null)
		{
			m_PlayerNameStr = (string)m_SerializedData.m_InstData[3];
			m_ClassID = (int)m_SerializedData.m_InstData[4];
			
			m_ImageColorMain.color = (Color)m_SerializedData.m_InstData[7];
			m_ImageColorSkin.color = (Color)m_SerializedData.m_InstData[8];
			m_ImageColorHair.color = (Color)m_SerializedData.m_InstData[9];

			// Linear search that turns each stored colour back into a palette index. If no entry
			// matches, the index keeps its current value, 0 for a new object.
			int i = 0;
			foreach(Color c in m_MainColorArray)
			{
				if(c == m_ImageColorMain.color)
				{
					m_MainColorIndex = i;
					break;
				}
				i++;
			}
			i = 0;
			foreach(Color c in m_SkinColorArray)
			{
				if(c == m_ImageColorSkin.color)
				{
					m_SkinColorIndex = i;
					break;
				}
				i++;
			}
			i = 0;
			foreach(Color c in m_HairColorArray)
			{
				if(c == m_ImageColorHair.color)
				{
					m_HairColorIndex = i;
					break;
				}
				i++;
			}
			FTK_playerGameStart cdb = FTK_playerGameStartDB.GetDB ().m_Array [m_ClassID];
			m_PlayerClass.text = cdb.GetDisplayName();
		}
		else
		{
			m_PlayerNameStr = (string)m_PhotonView.instantiationData[(int)InstantiationDataQuickPlayerCreate.PlayerName];

			m_ClassID = (int)m_PhotonView.instantiationData[(int)InstantiationDataQuickPlayerCreate.Class];
			
			// For example, when turn 2 sends class -1, the slot starts as Default_Classes[2],
			// which is 2.
			if(m_ClassID == -1 || !CanUseClass(m_ClassID))
			{
				m_ClassID = Default_Classes[m_TurnIndex];
			}

			m_MainColorIndex = (int)m_PhotonView.instantiationData[(int)InstantiationDataQuickPlayerCreate.MainColorIndex];
			if(m_MainColorIndex == -1)
			{
				// Random.Range with int arguments excludes the upper bound, so the pick is always
				// a valid palette index.
				m_MainColorIndex = UnityEngine.Random.Range(0, m_MainColorArray.Length);
			}

			m_SkinColorIndex = (int)m_PhotonView.instantiationData[(int)InstantiationDataQuickPlayerCreate.SkinColorIndex];
			if(m_SkinColorIndex == -1)
			{
				m_SkinColorIndex = UnityEngine.Random.Range(0, m_SkinColorArray.Length);
			}

			m_HairColorIndex = (int)m_PhotonView.instantiationData[(int)InstantiationDataQuickPlayerCreate.HairColorIndex];
			if(m_HairColorIndex == -1)
			{
				m_HairColorIndex = UnityEngine.Random.Range(0, m_HairColorArray.Length);
			}
		}

		m_PlayerNameInput.text = m_PlayerNameStr;
		
		// Colours are reapplied from the indices, so a saved player's swatches are snapped to the
		// palette entries found above.
		m_ImageColorMain.color = m_MainColorArray[m_MainColorIndex];
		m_ImageColorSkin.color = m_SkinColorArray[m_SkinColorIndex];
		m_ImageColorHair.color = m_HairColorArray[m_HairColorIndex];
		FTK_playerGameStart db = FTK_playerGameStartDB.GetDB().m_Array [m_ClassID];
		m_PlayerClass.text = db.GetDisplayName();
		uiStartGame.Instance.RegisterUI(this);

		for (int i = 0; i < guiQuickPlayerCreates.Length; ++i)
		{
			if (guiQuickPlayerCreates[i] == null)
			{
				guiQuickPlayerCreates[i] = this;
				m_guiQuickPlayerCreatesIndex = i;
				break;
			}
		}

		m_CharacterPos = SelectScreenCamera.Instance.m_PlayerTargets[m_TurnIndex];

		// SetClass spawns the avatar. The panel then stays invisible and ignores input until
		// AssignPhotonIDRPC calls Show and the focus is set.
		SetClass (m_ClassID);
		m_CanvasGroup.alpha = 0f;
		m_CanvasGroup.interactable = false;
		m_CanvasGroup.blocksRaycasts = false;
		m_InputFocus.enabled = false;

		// The slot stays unclaimed until AssignPhotonIDRPC sets the owner.
		m_PhotonID = -1;
		m_PlayerNameInput.m_OnClickCallback = OnPlayerNameClick;
		m_PlayerNameInput.m_OnNameFinishCallback = OnPlayerNameFinish;

		m_InputFocus.m_Cancel = OnCancel;

		// Runs before UpdateCustomizeText so the panel opens on the info page with the customize
		// button selected.
		SetMode(Mode.PlayerInfo);

		UpdateCustomizeText();
	}

	public void UpdateCustomizeText()
	{
		// Each part shows its item's display name, or a generic localized label when it is None.
		if(m_CustomOutfit.m_HelmetID != FTK_customizeHelmet.ID.None)
			m_HelmetText.text = FTK_customizeHelmetDB.Get(m_CustomOutfit.m_HelmetID).GetDisplayName();
		else
			m_HelmetText.text = FTKHub.Localized<TextMenu>("STR_buttonCustomHelmet");

		if(m_CustomOutfit.m_BackpackID != FTK_customizeBackpack.ID.None)
			m_BackpackText.text = FTK_customizeBackpackDB.Get(m_CustomOutfit.m_BackpackID).GetDisplayName();
		else
			m_BackpackText.text = FTKHub.Localized<TextMenu>("STR_buttonCustomBackpack");
		
		if(m_CustomOutfit.m_ArmorID != FTK_customizeArmor.ID.None)
			m_ArmorText.text = FTK_customizeArmorDB.Get(m_CustomOutfit.m_ArmorID).GetDisplayName();
		else
			m_ArmorText.text = FTKHub.Localized<TextMenu>("STR_buttonCustomArmor");

		m_SkinText.text = FTK_playerGameStart.GetSkinTypeDisplayName(m_SkinType);
	}

	public override void StateDataSerializePrepare ()
	{
		base.StateDataSerializePrepare ();
	}

	/// <summary>
	/// Runs after the base restores the FTKSerialize fields: it copies them back into the widgets
	/// and rebuilds the avatar for the restored class.
	/// </summary>
	public override void StateDataDeserializeDone ()
	{
		base.StateDataDeserializeDone ();
		m_PlayerNameInput.text = m_PlayerNameStr;
		m_ImageColorMain.color = m_MainColorArray[m_MainColorIndex];
		m_ImageColorHair.color = m_HairColorArray[m_HairColorIndex];
		m_ImageColorSkin.color = m_SkinColorArray[m_SkinColorIndex];
		FTK_playerGameStart db = FTK_playerGameStartDB.GetDB().m_Array [m_ClassID];
		m_PlayerClass.text = db.GetDisplayName();
		SetClass(m_ClassID);
	}

	public void SetMode(Mode _mode)
	{
		m_Mode = _mode;
		// Returning to the info page selects the customize button, so controller navigation
		// resumes where it left off.
		if(_mode == Mode.PlayerInfo)
		{
			m_PlayerInfoRoot.gameObject.SetActive(true);
			m_CustomizeRoot.gameObject.SetActive(false);

			FTKSelectable sel = m_CustomizeButton.GetComponent<FTKSelectable>();
			FTKInput.SetSelected(sel);

		}
		else
		{
			// The customize page hides the class details panel and rebuilds its own up/down chain
			// each time it opens.
			m_CharacterDetails.gameObject.SetActive(false);
			m_PlayerInfoRoot.gameObject.SetActive(false);
			m_CustomizeRoot.gameObject.SetActive(true);
			UpdateCustomizeNavigation();
		}
	}

	public void UpdatePlayerInfoNavigation()
	{
		if(m_Interactable)
		{
			// Full chain when editable: details, name, class, customize, ready. When locked,
			// details links straight to ready so navigation skips the disabled controls.
			uiItemIcon.SetNavigatePairUpDown(m_DetailButton.transform, m_PlayerNameInput.m_TextButton.transform);
			uiItemIcon.SetNavigatePairUpDown(m_PlayerNameInput.m_TextButton.transform, m_ClassButtons[0].transform);
			uiItemIcon.SetNavigatePairUpDown(m_ClassButtons[0].transform, m_CustomizeButton.transform);
			uiItemIcon.SetNavigatePairUpDown(m_CustomizeButton.transform, m_ReadyButton.transform);
		}
		else
		{
			uiItemIcon.SetNavigatePairUpDown(m_DetailButton.transform, m_ReadyButton.transform);
		}
	}

	public void UpdateCustomizeNavigation()
	{
		// Chains the first button of each cycler array and then the colour buttons, ending at the
		// back button.
		uiItemIcon.SetNavigatePairUpDown(m_SkinButtons[0].transform, m_ArmorButtons[0].transform);
		uiItemIcon.SetNavigatePairUpDown(m_ArmorButtons[0].transform, m_HelmetButtons[0].transform);
		uiItemIcon.SetNavigatePairUpDown(m_HelmetButtons[0].transform, m_BackPackButtons[0].transform);
		uiItemIcon.SetNavigatePairUpDown(m_BackPackButtons[0].transform, m_ButtonMainColor.transform);
		uiItemIcon.SetNavigatePairUpDown(m_ButtonMainColor.transform, m_ButtonSkinColor.transform);
		uiItemIcon.SetNavigatePairUpDown(m_ButtonSkinColor.transform, m_ButtonHairColor.transform);
		uiItemIcon.SetNavigatePairUpDown(m_ButtonHairColor.transform, m_CustomizeBackButton.transform);
	}

	public void OnCustomize()
	{
		SetMode(Mode.Customize);
	}

	public void OnCustomizeBack()
	{
		SetMode(Mode.PlayerInfo);
	}

	/// <summary>
	/// Escape handling is turned off and the root saves its focus state while the name is typed;
	/// OnPlayerNameFinish restores that state, so the two must be called as a pair.
	/// </summary>
	public void OnPlayerNameClick()
	{
		uiStartGame.Instance.m_CreateCharacterRoot.m_AcceptEscape = false;
		m_ParentRoot.SaveState(this);
	}

	public void OnPlayerNameFinish()
	{
		m_ParentRoot.RestoreState();
	}
    public void Show()
    {
        transform.localPosition = Vector3.zero;
        StartCoroutine(ShowCR());
    }
    public void OnCancel()
    {
		// Cancel is handled here only in simultaneous-navigation mode. A selected name field is
		// closed and the cancel ends there, and an open palette with input focus takes the cancel
		// for itself.
		if(m_InputFocus.m_InputMode != FTKInput.InputMode.SimulNav)
			return;

		bool deact = false;
		if (m_InputFocus.m_CurrentSelected == m_PlayerNameInput)
		{
			FTKInputFieldSelectable name = (FTKInputFieldSelectable)m_InputFocus.m_CurrentSelected;
			name.m_InputField.DeactivateInputField();
			deact = true;
		}

		if (m_ColorPalette)
		{
			if (m_ColorPalette.m_HasInputFocus)
			{
				return;
			}
		}

		if (!deact)
		{
			bool escaped = uiStartGame.Instance.m_CreateCharacterRoot.CheckEscapeKey(this, m_RewiredPlayer);
		}
	}

	/// <summary>
	/// only called by controller user
	/// </summary>
	private void ControllerBack()
	{
		m_ParentRoot.Back ();
	}

	private void ControllerBackClose()
	{
		m_ParentRoot.RestoreState ();
		uiSystemDialog.Instance.SetCreateCharacterUI(false, null);
	}

	private void SetRemoveButton(bool _en)
	{
		// A visible remove button is linked above the details button so controller navigation can
		// reach it.
		m_RemoveButton.gameObject.SetActive (_en);
		if (_en)
		{
			uiItemIcon.SetNavigatePairUpDown(m_RemoveButton.transform, m_DetailButton.transform);
		}
	}

    private IEnumerator ShowCR()
    {
		m_ControlDevice.gameObject.SetActive (false);
		// Saved players cannot be removed. In single player only the slot whose turn index equals
		// count - 1 gets the button, so with three slots only turn 2 shows it; in multiplayer
		// every slot shows it.
		if (m_SerializedData != null)
		{
			SetRemoveButton(false);
		}
		else if (GameLogic.Instance.IsSinglePlayer ())
		{
			foreach(uiQuickPlayerCreate player in uiStartGame.Instance.m_CreateUIs)
			{
				player.SetRemoveButton(player.m_TurnIndex == uiStartGame.Instance.m_CreateUIs.Count - 1);
			}
		}
		else
		{
			// multiplayer
			SetRemoveButton(true);
		}

        float startTime = Time.time;
        while (true)
        {
            // ui alpha
            float alpha = Mathf.Clamp01((Time.time - startTime) / VisualParams.Instance.m_CreateCharacterAppearTime);
            float beta = VisualParams.Instance.m_CreateCharacterCurve.Evaluate(alpha);
            m_CanvasGroup.alpha = beta;

            if (alpha == 1)
                break;

            yield return null;   // !!! IMPORTANT always yield, or will freeze !!
        }

        m_CanvasGroup.interactable = true;

        SetFocus();
    }

	public void OnDetailsClick()
	{
		// Toggles the details panel; ShowCharacterInfo fills it only while it is active.
		m_CharacterDetails.gameObject.SetActive(!m_CharacterDetails.gameObject.activeSelf);

		ShowCharacterInfo ();
	}

	/// <summary>
	/// Randomize my class
	/// </summary>
	public void RandomClass()
	{
		// A class can be picked if it is released and, when a classes-category lore entry matches
		// its ID, that entry is unlocked; if several entries match, the last one decides.
		List<int> ids = new List<int>();
		foreach (FTK_playerGameStart classDB in FTK_playerGameStartDB.GetDB().m_Array)
		{
			bool canpick = true;
			foreach (FTK_loreItem lore in FTK_loreItemDB.GetDB().m_Array)
			{
				if (lore.m_Category == FTK_loreCategory.ID.classes && lore.m_UnlockID == (int)FTK_playerGameStart.GetEnum (classDB.m_ID))
				{
					canpick = lore.IsUnlock();
				}
            }
            if (!classDB.m_Release)
            {
                canpick = false;
            }
			if (canpick)
			{
				ids.Add((int)FTK_playerGameStart.GetEnum (classDB.m_ID));
			}
		}
		// The current class is removed so the random pick always changes the class.
		ids.Remove(m_ClassID);
		m_ClassID = ids[Random.Range(0, ids.Count)];
		SyncSettings();
	}

    bool CanSeeClass(int _classIndex)
    {
        // Callers set m_ClassID to the candidate before calling, so the reveal check and the build
        // check test the same class.
        return CanUseClass(_classIndex) && FTK_playerGameStartDB.GetDB().IsReveal((FTK_playerGameStart.ID)m_ClassID, true);
    }

	bool CanUseClass(int _classIndex)
	{
		// The build type decides which per-class flag allows the class; any other build type
		// allows none.
		switch(FTKVersion.Instance.m_BuildType)
		{
            case FTKVersion.BuildType.Release:
			return FTK_playerGameStartDB.GetDB().GetEntryByIndex(_classIndex).m_Release;
		case FTKVersion.BuildType.PublicTest:
			return FTK_playerGameStartDB.GetDB().GetEntryByIndex(_classIndex).m_PublicTest;
		case FTKVersion.BuildType.Development:
			return FTK_playerGameStartDB.GetDB().GetEntryByIndex(_classIndex).m_Development;
		default :
			return false;
		}
	}

	void CheckClassUnlock()
	{
		// Saved players always count as unlocked. Single player has no ready button, so an
		// unlocked class marks the slot ready at once, while a locked class always clears ready.
		if (FTK_playerGameStartDB.GetDB().IsUnlock((FTK_playerGameStart.ID)m_ClassID, true) || m_SerializedData != null)
		{
			m_ClassUnlock = true;
			if (GameLogic.Instance.IsSinglePlayer ())
			{
				m_IsReady = true;
			}
		}
		else
		{
			m_ClassUnlock = false;
			m_IsReady = false;
		}
	}

	public void OnClassClick()
	{
		// Steps forward with wrap-around; with 5 classes, class 4 goes to 0. The recursive call
		// skips hidden classes, so at least one class must be visible.
		m_ClassID = (m_ClassID + 1) % FTK_playerGameStartDB.GetDB ().GetCount ();
		if(!CanSeeClass(m_ClassID))
		{
			OnClassClick();
			return;
		}
		m_SkinType = FTK_playerGameStartDB.Get((FTK_playerGameStart.ID)m_ClassID).m_DefaultSkinType;
		SyncSettings ();
	}

	public void OnClassClickLeft()
	{
		// The count is added before the modulo to keep the result non-negative; with 5 classes,
		// class 0 gives (0 - 1 + 5) % 5 = 4.
		m_ClassID = (m_ClassID - 1 + FTK_playerGameStartDB.GetDB ().GetCount ()) % FTK_playerGameStartDB.GetDB ().GetCount ();
		if (!CanSeeClass (m_ClassID))
		{
			OnClassClickLeft ();
			return;
		}
		m_SkinType = FTK_playerGameStartDB.Get((FTK_playerGameStart.ID)m_ClassID).m_DefaultSkinType;
		SyncSettings();
	}

	public FTK_playerGameStart GetClassDBEntry()
	{
		return FTK_playerGameStartDB.GetDB().GetEntry((FTK_playerGameStart.ID)m_ClassID);
	}

	public void OnSkinClick()
	{
		FTK_playerGameStart playerStartClass = GetClassDBEntry();
		// The class entry supplies the next valid skin; the slot syncs only when the skin actually
		// changes.
		FTK_playerGameStart.SkinType newType = playerStartClass.GetNextValidSkinType(m_SkinType);
		if (newType != m_SkinType)
		{
			m_SkinType = newType;
			SyncSettings ();
		}
	}

	public void OnSkinClickLeft()
	{
		FTK_playerGameStart playerStartClass = GetClassDBEntry();
		FTK_playerGameStart.SkinType newType = playerStartClass.GetPrevValidSkinType(m_SkinType);
		if (newType != m_SkinType)
		{
			m_SkinType = newType;
			SyncSettings ();
		}
	}

	public void OnArmorClick()
	{
		// Cycles None, first armor, ..., last armor, None. Stepping past the last index returns to
		// None, and the loop below skips locked armors forward until it reaches an unlocked one or
		// None.
		FTK_customizeArmor.ID oldID = m_CustomOutfit.m_ArmorID;
		if(m_CustomOutfit.m_ArmorID == FTK_customizeArmor.ID.None)
		{
			if(FTK_customizeArmorDB.GetDB().m_Array.Length > 0)
			{
				oldID = FTK_customizeArmor.ID.cultist;
			}
		}
		else
		{
			int nextId = (int)oldID + 1;
			if (nextId >= FTK_customizeArmorDB.GetDB ().m_Array.Length)
			{
				oldID = FTK_customizeArmor.ID.None;
			}
			else
			{
				oldID = (FTK_customizeArmor.ID)nextId;
			}
		}

		while(oldID != FTK_customizeArmor.ID.None && !FTK_loreExtraUnlockDB.GetDB().IsArmorUnlocked(oldID))
		{
			int nextId = (int)oldID + 1;
			if (nextId == FTK_customizeArmorDB.GetDB ().m_Array.Length)
			{
				oldID = FTK_customizeArmor.ID.None;
			}
			else
			{
				oldID = (FTK_customizeArmor.ID)nextId;
			}
		}
	
		if (oldID != m_CustomOutfit.m_ArmorID)
		{
			m_CustomOutfit.m_ArmorID = oldID;
			SyncSettings ();
		}
	}

	public void OnArmorClickLeft()
	{
		// Backward version: None goes to the last index, and stepping below 0 returns to None.
		// Locked entries are skipped downward.
		FTK_customizeArmor.ID oldID = m_CustomOutfit.m_ArmorID;
		if(m_CustomOutfit.m_ArmorID == FTK_customizeArmor.ID.None)
		{
			if(FTK_customizeArmorDB.GetDB().m_Array.Length > 0)
			{
				oldID = (FTK_customizeArmor.ID)(FTK_customizeArmorDB.GetDB().m_Array.Length - 1);
			}
		}
		else
		{
			int nextId = (int)oldID - 1;
			if (nextId < 0)
			{
				oldID = FTK_customizeArmor.ID.None;
			}
			else
			{
				oldID = (FTK_customizeArmor.ID)nextId;
			}
		}

		while(oldID != FTK_customizeArmor.ID.None && !FTK_loreExtraUnlockDB.GetDB().IsArmorUnlocked(oldID))
		{
			int nextId = (int)oldID - 1;
			if (nextId < 0)
			{
				oldID = FTK_customizeArmor.ID.None;
			}
			else
			{
				oldID = (FTK_customizeArmor.ID)nextId;
			}
		}

        if (oldID != m_CustomOutfit.m_ArmorID)
        {
			m_CustomOutfit.m_ArmorID = oldID;
            SyncSettings ();
        }
	}

	public void OnHelmetClick()
	{
		// Same cycle as armor, over the helmet table, starting from helmetBucket.
		FTK_customizeHelmet.ID oldID = m_CustomOutfit.m_HelmetID;
		if(m_CustomOutfit.m_HelmetID == FTK_customizeHelmet.ID.None)
		{
			if(FTK_customizeHelmetDB.GetDB().m_Array.Length > 0)
			{
				oldID = FTK_customizeHelmet.ID.helmetBucket;
			}
		}
		else
		{
			int nextId = (int)oldID + 1;
			if (nextId >= FTK_customizeHelmetDB.GetDB ().m_Array.Length)
			{
				oldID = FTK_customizeHelmet.ID.None;
			}
			else
			{
				oldID = (FTK_customizeHelmet.ID)nextId;
			}
		}

		while(oldID != FTK_customizeHelmet.ID.None && !FTK_loreExtraUnlockDB.GetDB().IsHelmetUnlocked(oldID))
		{
			int nextId = (int)oldID + 1;
			if (nextId == FTK_customizeHelmetDB.GetDB ().m_Array.Length)
			{
				oldID = FTK_customizeHelmet.ID.None;
			}
			else
			{
				oldID = (FTK_customizeHelmet.ID)nextId;
			}
		}

		if (oldID != m_CustomOutfit.m_HelmetID)
		{
			m_CustomOutfit.m_HelmetID = oldID;
			SyncSettings ();
		}
	}

	public void OnHelmetClickLeft()
	{
		// Backward helmet cycle: None goes to the last index, and going below 0 returns to None.
		FTK_customizeHelmet.ID oldID = m_CustomOutfit.m_HelmetID;
		if(m_CustomOutfit.m_HelmetID == FTK_customizeHelmet.ID.None)
		{
			if(FTK_customizeHelmetDB.GetDB().m_Array.Length > 0)
			{
				oldID = (FTK_customizeHelmet.ID)(FTK_customizeHelmetDB.GetDB().m_Array.Length - 1);
			}
		}
		else
		{
			int nextId = (int)oldID - 1;
			if (nextId < 0)
			{
				oldID = FTK_customizeHelmet.ID.None;
			}
			else
			{
				oldID = (FTK_customizeHelmet.ID)nextId;
			}
		}
		
		while(oldID != FTK_customizeHelmet.ID.None && !FTK_loreExtraUnlockDB.GetDB().IsHelmetUnlocked(oldID))
		{
			int nextId = (int)oldID - 1;
			if (nextId < 0)
			{
				oldID = FTK_customizeHelmet.ID.None;
			}
			else
			{
				oldID = (FTK_customizeHelmet.ID)nextId;
			}
		}

        if (oldID != m_CustomOutfit.m_HelmetID)
        {
			m_CustomOutfit.m_HelmetID = oldID;
            SyncSettings ();
        }
	}

	public void OnBackpackClick()
	{
		// Same cycle as armor, over the backpack table, starting from backpackMerchant.
		FTK_customizeBackpack.ID oldID = m_CustomOutfit.m_BackpackID;
		if(m_CustomOutfit.m_BackpackID == FTK_customizeBackpack.ID.None)
		{
			if(FTK_customizeBackpackDB.GetDB().m_Array.Length > 0)
			{
				oldID = FTK_customizeBackpack.ID.backpackMerchant;
			}
		}
		else
		{
			int nextId = (int)oldID + 1;
			if (nextId >= FTK_customizeBackpackDB.GetDB ().m_Array.Length)
			{
				oldID = FTK_customizeBackpack.ID.None;
			}
			else
			{
				oldID = (FTK_customizeBackpack.ID)nextId;
			}
		}

		while(oldID != FTK_customizeBackpack.ID.None && !FTK_loreExtraUnlockDB.GetDB().IsBackpackUnlocked(oldID))
		{
			int nextId = (int)oldID + 1;
			if (nextId == FTK_customizeBackpackDB.GetDB ().m_Array.Length)
			{
				oldID = FTK_customizeBackpack.ID.None;
			}
			else
			{
				oldID = (FTK_customizeBackpack.ID)nextId;
			}
		}
			
		if (oldID != m_CustomOutfit.m_BackpackID)
		{
			m_CustomOutfit.m_BackpackID = oldID;
			SyncSettings ();
		}
	}

	public void OnBackpackClickLeft()
	{
		// Backward backpack cycle that mirrors OnArmorClickLeft.
		FTK_customizeBackpack.ID oldID = m_CustomOutfit.m_BackpackID;
		if(m_CustomOutfit.m_BackpackID == FTK_customizeBackpack.ID.None)
		{
			if(FTK_customizeBackpackDB.GetDB().m_Array.Length > 0)
			{
				oldID = (FTK_customizeBackpack.ID)(FTK_customizeBackpackDB.GetDB().m_Array.Length - 1);
			}
		}
		else
		{
			int nextId = (int)oldID - 1;
			if (nextId < 0)
			{
				oldID = FTK_customizeBackpack.ID.None;
			}
			else
			{
				oldID = (FTK_customizeBackpack.ID)nextId;
			}
		}

		while(oldID != FTK_customizeBackpack.ID.None && !FTK_loreExtraUnlockDB.GetDB().IsBackpackUnlocked(oldID))
		{
			int nextId = (int)oldID - 1;
			if (nextId < 0)
			{
				oldID = FTK_customizeBackpack.ID.None;
			}
			else
			{
				oldID = (FTK_customizeBackpack.ID)nextId;
			}
		}

        if (oldID != m_CustomOutfit.m_BackpackID)
        {
			m_CustomOutfit.m_BackpackID = oldID;
            SyncSettings ();
        }
	}

	private void SetClass (int _class)
	{
		// A class ID missing from the database falls back to 0, which also keeps the m_Array index
		// below in range.
		if (!GridEditor.FTK_playerGameStartDB.GetDB ().IsContain ((FTK_playerGameStart.ID)_class))
		{
			_class = 0;
		}
		m_ClassID = _class;
		FTK_playerGameStart cdb = GridEditor.FTK_playerGameStartDB.GetDB ().m_Array [m_ClassID];
		m_PlayerClass.text = cdb.GetDisplayName();

		// create character
		if (m_Avatar)
		{
			Destroy(m_Avatar.gameObject);
		}

		// The skin is resolved before the avatar is built, because a skin whose skinset slot is
		// None for this class would give it no skinset.
		if(m_SkinType == FTK_playerGameStart.SkinType.None)
			m_SkinType = FTK_playerGameStartDB.Get((FTK_playerGameStart.ID)m_ClassID).m_DefaultSkinType;
		else if(FTK_playerGameStartDB.Get((FTK_playerGameStart.ID)m_ClassID).m_Skinsets[(int)m_SkinType] == FTK_skinset.ID.None)
			m_SkinType = FTK_playerGameStartDB.Get((FTK_playerGameStart.ID)m_ClassID).m_DefaultSkinType;

		// CreateAvatar receives this panel, and the new model is placed at this slot's camera
		// target.
		m_Avatar = CharacterEventListener.CreateAvatar (this);
		m_Avatar.transform.parent = m_CharacterPos;
		m_Avatar.transform.localPosition = Vector3.zero;
		ShowCharacterInfo ();
	}

    public void CloseColorPalette()
    {
		Debug.Log("  === called");
    }

    // __ main __
    public void OnMainColorClick()
    {
        // The palette is created under the swatch it edits. When the picker finishes, the
        // ContinueFSM calls the matching *SelectFinished method, which reads the swatch colour
        // back into an index and syncs.
        m_ColorPalette = Instantiate(m_PalettePrefab);
        m_ColorPalette.transform.SetParent(m_ImageColorMain.transform, false);
        m_ColorPalette.transform.localPosition = Vector3.zero;
        OnClosePalette = MainColorSelectFinished;
        m_ColorPalette.Show(this, m_ButtonMainColor.gameObject, m_ImageColorMain, m_MainColorArray, new ContinueFSM(MainColorSelectFinished, ContinueFSM.WaitClients.Self));
    }

    public void MainColorSelectFinished()
    {
		Color newMain = m_ImageColorMain.color;
		// ColorToIndex returns 0 when the colour is not in the palette.
		m_MainColorIndex = ColorToIndex(newMain, m_MainColorArray);
		SyncSettings ();
    }

    // __ skin __
    public void OnSkinColorClick()
    {
        m_ColorPalette = Instantiate(m_PalettePrefab);
        m_ColorPalette.transform.SetParent(m_ImageColorSkin.transform, false);
        m_ColorPalette.transform.localPosition = Vector3.zero;
        OnClosePalette = SkinColorSelectFinished;
        m_ColorPalette.Show(this, m_ButtonSkinColor.gameObject, m_ImageColorSkin, m_SkinColorArray, new ContinueFSM(SkinColorSelectFinished, ContinueFSM.WaitClients.Self));
    }

    public void SkinColorSelectFinished()
    {
		Color newSkin = m_ImageColorSkin.color;
		m_SkinColorIndex = ColorToIndex(newSkin, m_SkinColorArray);
		SyncSettings ();
    }

    // __ hair __
    public void OnHairColorClick()
    {
        m_ColorPalette = Instantiate(m_PalettePrefab);
        m_ColorPalette.transform.SetParent(m_ImageColorHair.transform, false);
        m_ColorPalette.transform.localPosition = Vector3.zero;
        OnClosePalette = HairColorSelectFinished;
        m_ColorPalette.Show(this, m_ButtonHairColor.gameObject, m_ImageColorHair, m_HairColorArray, new ContinueFSM(HairColorSelectFinished, ContinueFSM.WaitClients.Self));
    }

    public void HairColorSelectFinished()
    {
		Color newHair = m_ImageColorHair.color;
		m_HairColorIndex = ColorToIndex(newHair, m_HairColorArray);
		SyncSettings ();
    }

    public Color GetNextColor(Color[] _colorArray, Image _img)
    {
        // get index
        int index = 0;
        // If the current colour is not found, index ends at Length; with 8 colours that gives (8 +
        // 1) % 8 = 1.
        foreach (Color c in _colorArray)
        {
            if (c == _img.color)
                break;
            ++index;
        }

        // next color
        _img.color = _colorArray[(index + 1) % _colorArray.Length];
        return _img.color;
    }

	private int ColorToIndex(Color _color, Color[] _colorArray)
	{
		// Returns the first exact match, or 0 when nothing matches.
		for (int i = 0; i < _colorArray.Length; ++i)
		{
			if (_colorArray [i] == _color)
				return i;
		}
		return 0;
	}

	public void SyncSettings()
	{
		// The unlock and ready state is recomputed first so the values sent below are current.
		CheckClassUnlock ();

		// Applied locally by a direct call and sent to everyone else with RPCAllButSelf, so this
		// client never waits on the network. The argument order must match SyncSettingsRPC: hair
		// comes before skin.
		SyncSettingsRPC(m_PlayerNameStr, m_ClassID, m_MainColorIndex, m_HairColorIndex, m_SkinColorIndex, m_ClassUnlock, m_IsReady, m_SkinType, m_CustomOutfit.m_ArmorID, m_CustomOutfit.m_HelmetID, m_CustomOutfit.m_BackpackID);
		RPCAllButSelf("SyncSettingsRPC", m_PlayerNameStr, m_ClassID, m_MainColorIndex, m_HairColorIndex, m_SkinColorIndex, m_ClassUnlock, m_IsReady, m_SkinType, m_CustomOutfit.m_ArmorID, m_CustomOutfit.m_HelmetID, m_CustomOutfit.m_BackpackID);
	}

	[PunRPC]
	public void SyncSettingsRPC(string _name, int _classID, int _mainColor, int _hairColor, int _skinColor, bool _classUnlock, bool _ready, FTK_playerGameStart.SkinType _skinType, FTK_customizeArmor.ID _aid, FTK_customizeHelmet.ID _hid, FTK_customizeBackpack.ID _bid)
	{
		// The indices index the palettes directly, so they must be in range on every client.
		m_PlayerNameInput.text = m_PlayerNameStr = _name;

		m_MainColorIndex = _mainColor;
		m_HairColorIndex = _hairColor;
		m_SkinColorIndex = _skinColor;

		m_ImageColorMain.color = m_MainColorArray[m_MainColorIndex];
		m_ImageColorHair.color = m_HairColorArray[m_HairColorIndex];
		m_ImageColorSkin.color = m_SkinColorArray[m_SkinColorIndex];

		m_ClassID = _classID;
		FTK_playerGameStart cdb = FTK_playerGameStartDB.GetDB().m_Array[m_ClassID];
		m_PlayerClass.text = cdb.GetDisplayName();

		m_ClassUnlock = _classUnlock;
		m_LockedImg.gameObject.SetActive (!m_ClassUnlock);

		// Ready requires an unlocked class; the ready label is never shown in single player.
		m_IsReady = _ready && m_ClassUnlock;
		m_ReadyText.gameObject.SetActive(_classUnlock && _ready != false && !GameLogic.Instance.IsSinglePlayer());
		m_SkinType = _skinType;
		m_CustomOutfit.m_ArmorID = _aid;
		m_CustomOutfit.m_HelmetID = _hid;
		m_CustomOutfit.m_BackpackID = _bid;

		// create character
		SetClass( m_ClassID );
		UpdateCustomizeText();
	}

	/// <summary>
	/// only called by local player
	/// </summary>
	public void SaveSettings()
	{
		// The swatch colours are captured first because CreatePlayerRPC sends these values.
		m_ColorMain = m_ImageColorMain.color;
		m_ColorSkin = m_ImageColorSkin.color;
		m_ColorHair = m_ImageColorHair.color;
        // Choices are remembered per slot only outside multiplayer. Name, class and colours go
        // through PlayerPrefsElite, while skin and outfit IDs go through plain PlayerPrefs.
        if (!GameLogic.Instance.IsMultiplayer())
        {
            PlayerPrefsElite.SetString(gPlayerPrefix + m_PrefIndex.ToString() + gKeyName, m_PlayerNameInput.text);
            PlayerPrefsElite.SetInt(gPlayerPrefix + m_PrefIndex.ToString() + gKeyClass, m_ClassID);
            PlayerPrefsElite.SetInt(gPlayerPrefix + m_PrefIndex.ToString() + gKeyMainColor, m_MainColorIndex);
            PlayerPrefsElite.SetInt(gPlayerPrefix + m_PrefIndex.ToString() + gKeyHairColor, m_HairColorIndex);
            PlayerPrefsElite.SetInt(gPlayerPrefix + m_PrefIndex.ToString() + gKeySkinColor, m_SkinColorIndex);

			PlayerPrefs.SetInt (gPlayerPrefix + m_PrefIndex.ToString () + gKeySkinID, (int)m_SkinType);
			PlayerPrefs.SetInt (gPlayerPrefix + m_PrefIndex.ToString () + gKeyArmorID, (int)m_CustomOutfit.m_ArmorID);
			PlayerPrefs.SetInt (gPlayerPrefix + m_PrefIndex.ToString () + gKeyHelmetID, (int)m_CustomOutfit.m_HelmetID);
			PlayerPrefs.SetInt (gPlayerPrefix + m_PrefIndex.ToString () + gKeyBackpackID, (int)m_CustomOutfit.m_BackpackID);
        }
	}

	/// <summary>
	/// Number of clients still to report their player object; PlayerClientCreatedRPC counts it
	/// down.
	/// </summary>
	int m_ClientCount = 0;

    public void CreatePlayer(int _turnIndex)
    {
        bool isMe = PhotonNetwork.player.ID == m_PhotonID;
 
		// Collects the distinct devices of every slot owned by the same Photon player. A
		// controller key includes its ID, so a mouse slot and controller-0 slot give
		// {"Mouse","Controller0"}.
		List<string> uniqueDevices = new List<string>();
		foreach (uiQuickPlayerCreate pCreate in uiStartGame.Instance.m_CreateUIs)
		{
			if (pCreate.m_PhotonID == m_PhotonID)
			{
				string sUnique = pCreate.m_ClaimDevice.m_Type.ToString();
				if (pCreate.m_ClaimDevice.m_Type == AssignDevice.Type.Controller)
				{
					sUnique += pCreate.m_ClaimDevice.ControllerID.ToString();
				}
				if (!uniqueDevices.Contains(sUnique))
				{
					uniqueDevices.Add(sUnique);
				}
			}
		}

		bool divide = true;
		// In multiplayer, an owner using two or more devices gets divide = false; that value is
		// sent as the onlyLocalPlayer flag.
		if (!GameLogic.Instance.IsSinglePlayer() && uniqueDevices.Count > 1)
		{
			divide = false;
		}
			
		// The owner runs the creation directly; otherwise only the owning client is asked to run
		// it, so each player object is created by its owner.
		if (isMe)
		{
			// draw my own ui first
			CreatePlayerRPC(_turnIndex, divide, PhotonNetwork.playerList.Length);
		}
		else
		{
			RPC_Client("CreatePlayerRPC", new FTKPlayerID(0, m_PhotonID), _turnIndex, divide, PhotonNetwork.playerList.Length);
		}
    }

    [PunRPC]
    public void CreatePlayerRPC(int _turnIndex, bool _onlyLocalPlayer, int _clientCount)
    {
		SaveSettings ();
		m_ClientCount = _clientCount;
		// Saved players are restored through Deserialize; new players are spawned on the start
		// POI's hex.
		if (m_SerializedData != null)
		{
			m_SerializedData.Deserialize (m_PhotonID, _onlyLocalPlayer);
		}
		else
		{
				HexLand land = FTKHub.Instance.m_StartPOI.m_HexLand;
				GameObject playerGO = PhotonNetwork.Instantiate (FTKHub.Instance.m_PlayerPrefab.name,
					Vector3.zero, Quaternion.identity, 0, new object[] {
						false,
						_turnIndex,
						m_PhotonID,
						m_PlayerNameInput.text,
						m_ClassID,
						land.m_ParentIndex,
						land.m_Index,
						m_ColorMain,
						m_ColorSkin,
						m_ColorHair,
						_onlyLocalPlayer,
						m_SkinType,
						m_CustomOutfit.m_HelmetID,
						m_CustomOutfit.m_BackpackID,
						m_CustomOutfit.m_ArmorID
					});
				// The newly spawned player's stats and overworld components finish their
				// deserialization on every client, and then the start screen is told this creation
				// is done.
				playerGO.GetComponent<CharacterStats>().RPCAllSelf("StateDataDeserializeDone");
				playerGO.GetComponent<CharacterOverworld>().RPCAllSelf("StateDataDeserializeDone");
				uiStartGame.Instance.RPC("CreatePlayerFinishedRPC");
		}
    }

	[PunRPC]
	public void PlayerClientCreatedRPC()
	{
		// Fires only when the count reaches exactly zero; with 3 clients, the third report
		// triggers CreatePlayerFinishedRPC.
		m_ClientCount--;
		if (m_ClientCount == 0)
		{
			uiStartGame.Instance.RPC("CreatePlayerFinishedRPC");
		}
	}

	public void OnNameChangeComplete( string _s )
	{
		m_PlayerNameInput.text = m_PlayerNameStr = _s;
		SyncSettings();
	}

	public void ShowCharacterInfo()
	{
		if (m_CharacterDetails.gameObject.activeSelf)
		{
			m_CharacterDetails.ShowCharacterInfo((FTK_playerGameStart.ID)m_ClassID);
		}
	}

    private void AssignControllerToMe()
    {
        Joystick assignJoystick;
        // first of all if it's remove from player own input, it must be found on system player
        if (FTKInput.Instance.m_SystemPlayer.controllers.ContainsController<Joystick>(m_ClaimDevice.ControllerID))
        {
            assignJoystick = FTKInput.Instance.m_SystemPlayer.controllers.GetController<Joystick>(m_ClaimDevice.ControllerID);
            FTKInput.Instance.m_SystemPlayer.controllers.RemoveController<Joystick>(assignJoystick.id);
        }
        else
        {
            assignJoystick = ReInput.controllers.GetController<Joystick>(m_ClaimDevice.ControllerID);
        }
        m_RewiredPlayer.controllers.AddController(assignJoystick, false);
    }

    public void AssignPhotonID(int _photonID, AssignDevice.Type _devType, int _devID, bool _showUI = true)
    {
		// Goes to every client, including this one, so all copies agree on the owner.
		RPCAllSelf ("AssignPhotonIDRPC", _photonID, _devType, _devID, _showUI);
    }

    [PunRPC]
	public void AssignPhotonIDRPC(int _id, AssignDevice.Type _devType, int _devID, bool _showUI)
    {
        m_PhotonID = _id;

        // Single player ignores the device type, which sends it down the system-input path below.
        if (GameLogic.Instance.IsSinglePlayer())
        {
            _devType = AssignDevice.Type.None;
        }

        bool isMe = PhotonNetwork.player.ID == _id;
        // The owner keeps the real device and pushes its settings to everyone. Other clients
        // record an Online device carrying the owner's ID, which keeps their device comparisons
        // from matching local devices.
        if (isMe)
        {
            m_ClaimDevice = new AssignDevice(_devType, _devID);
            SyncSettings();
        }
        else
        {
            m_ClaimDevice = new AssignDevice(AssignDevice.Type.Online, _id);
        }
       
        // Only the owner can edit, and never for a saved player.
        bool initStatus = isMe;
        if (m_SerializedData != null)
        {
            initStatus = false;
        }
        SetInteractable(initStatus);

        m_IsMasterController = false;

        if (_showUI)
        {
            Show();
        }

        if (!isMe)
        {
            m_ReadyButton.gameObject.SetActive(false);
            m_RemoveButton.gameObject.SetActive(false);
        }
        else
        {
            // In single player, the system player drives input and the ready button is hidden. In
            // multiplayer, a controller owner's joystick moves to this turn's Rewired player.
            if (GameLogic.Instance.IsSinglePlayer())
            {
                m_RewiredPlayer = ReInput.players.GetSystemPlayer();
				m_ReadyButton.gameObject.SetActive (false);
                SetSinglePlayerFocus();
            }
            else
            {
				m_ReadyButton.gameObject.SetActive (true);
                if (m_ClaimDevice.m_Type == AssignDevice.Type.Controller)
                {
                    m_RewiredPlayer = ReInput.players.GetPlayer(m_TurnIndex);
                    AssignControllerToMe();
                }
                else if (m_ClaimDevice.m_Type == AssignDevice.Type.Mouse)
                {
                    m_RewiredPlayer = ReInput.players.GetPlayer(m_TurnIndex);
                }
            }
        }
    }

    public void SetSinglePlayerFocus()
    {
        m_InputFocus.enabled = true;
        m_CanvasGroup.blocksRaycasts = true;
        // SystemUI mode with raycasts on lets the mouse and the default input both drive the
        // panel.
        m_InputFocus.m_InputMode = FTKInput.InputMode.SystemUI;
        m_InputFocus.UpdateSelectables();
        FTKInput.Instance.SetFocus(m_InputFocus, m_PlayerNameInput.m_TextButton, false);
    }

    // set focus is when this ui is in focus
    public void SetFocus(FTKSelectable _sel = null)
    {
        // Only the owning client takes focus; if no selectable is given, the name field is used.
        if (m_PhotonID != PhotonNetwork.player.ID)
            return;

        if (_sel == null)
        {
            _sel = m_PlayerNameInput.m_TextButton;
        }
        m_InputFocus.enabled = true;
        // A mouse panel uses no navigation mode and takes clicks. A controller panel records the
        // first controller, turns off simultaneous navigation on other panels bound to that
        // controller and closes their palettes, so only this panel responds.
        if (m_ClaimDevice.m_Type == AssignDevice.Type.Mouse)
        {
            m_InputFocus.m_InputMode = FTKInput.InputMode.None;
            m_CanvasGroup.blocksRaycasts = true;
            FTKInput.Instance.SetFocus(m_InputFocus, _sel, false);
        }
        else if (m_ClaimDevice.m_Type == AssignDevice.Type.Controller)
        {
            if (uiStartGame.Instance.m_FirstControllerDevice.m_Type == AssignDevice.Type.None)
            {
                uiStartGame.Instance.m_FirstControllerDevice = m_ClaimDevice;
            }

            // disable all input selection of signed controller
            List<uiQuickPlayerCreate> disables = new List<uiQuickPlayerCreate>();
            foreach (uiQuickPlayerCreate qPCreate in uiStartGame.Instance.m_CreateUIs)
            {
                if (qPCreate.m_ClaimDevice.IsControllerID(m_ClaimDevice.ControllerID))
                {
                    if (qPCreate != this)
                    {
                        disables.Add(qPCreate);
                    }
                }
            }

            foreach (uiQuickPlayerCreate qPCreate in disables)
            {
                if (qPCreate.m_ColorPalette)
                {
                    qPCreate.m_ColorPalette.ForceClose();
                }
                qPCreate.m_InputFocus.SetMPCSModeOff(FTKInput.InputMode.SimulNav, false);
            }

            m_InputFocus.SetSimulNavFocus(this, m_RewiredPlayer, _sel, OnInputEnds);
        }

        // The first device to claim a slot is recorded. Later, when a mouse claims a slot, this
        // owner's controller panels stop blocking raycasts so mouse clicks pass through them.
        if (uiStartGame.Instance.m_FirstClaimDevice.m_Type == AssignDevice.Type.None)
        {
            uiStartGame.Instance.m_FirstClaimDevice = m_ClaimDevice;
        }
        else if (m_ClaimDevice.m_Type == AssignDevice.Type.Mouse)
        {
            foreach (uiQuickPlayerCreate qPCreate in uiStartGame.Instance.m_CreateUIs)
            {
                if (qPCreate != this)
                {
                    if (qPCreate.m_PhotonID == PhotonNetwork.player.ID && qPCreate.m_ClaimDevice.m_Type == AssignDevice.Type.Controller)
                    {
                        qPCreate.m_CanvasGroup.blocksRaycasts = false;
                    }
                }
            }
        }
    }

    public void JoinWithOtherUI(List<uiQuickPlayerCreate> _otherUsingThisController, FTKSelectable _sel)
    {
		if (_sel == null)
		{
			_sel = m_PlayerNameInput.m_TextButton;
		}
		m_InputFocus.UpdateSelectables();

		// With no other panels on the controller, this panel simply takes focus.
		if (_otherUsingThisController.Count == 0)
		{
			m_InputFocus.SetSimulNavFocus(this, m_RewiredPlayer, _sel, OnInputEnds);
			return;
		}
			
		List<uiQuickPlayerCreate> joined = new List<uiQuickPlayerCreate>();
		List<uiQuickPlayerCreate> toJoinmains = new List<uiQuickPlayerCreate>(_otherUsingThisController);
		toJoinmains.Add(this);

		// Panels are ordered by turn index 0, 1, 2 regardless of list order; a turn with no
		// matching panel is skipped.
		int[] draw = new int[] { 0, 1, 2 };
		for (int x = 0; x < draw.Length; x++)
		{
			uiQuickPlayerCreate tojoin = null;
			int i = 0;
			bool found = false;
			foreach (uiQuickPlayerCreate target in toJoinmains)
			{
				if (target.m_TurnIndex == draw[x])
				{
					found = true;
					break;
				}
				i++;
			}

			if (found)
			{
				tojoin = toJoinmains[i];
				toJoinmains.RemoveAt(i);
				tojoin.m_InputFocus.UpdateSelectables();
				joined.Add(tojoin);
			}
		}

		for(int x = 0; x<joined.Count;x++)
		{
			if(x > 0)
			{
				int index = x - 1;
				foreach (FTKSelectable sel in joined [x].m_InputFocus.m_CurrentSelectables)
				{
					FTKSelectable found = joined [index].m_InputFocus.FindCorrespondingSelectable (sel.gameObject.name);
				}
			}
			if(x + 1 < joined.Count)
			{
				int index = x + 1;
				foreach (FTKSelectable sel in joined [x].m_InputFocus.m_CurrentSelectables)
				{
					FTKSelectable found = joined [index].m_InputFocus.FindCorrespondingSelectable (sel.gameObject.name);
				}
			}
		}

		// The other panels are disabled and their selectables merged into this focus, so one
		// controller navigates all of them from here; duplicates are not added twice.
		foreach (uiQuickPlayerCreate toJoin in _otherUsingThisController)
		{
			toJoin.m_InputFocus.enabled = false;
			toJoin.m_InputFocus.ClearSimulNavFocus ();
			toJoin.enabled = false;

			foreach (FTKSelectable sel in toJoin.m_InputFocus.m_CurrentSelectables)
			{
				if (!m_InputFocus.m_MergeSelectables.Contains	(sel))
				{
					m_InputFocus.m_MergeSelectables.Add(sel);
				}
			}
		}
		m_InputFocus.SetSimulNavFocus(this, m_RewiredPlayer, _sel, OnInputEnds);
    }
	private bool IsMPCharacterSelect()
	{
		return m_InputFocus.m_IsMPCharacterSelectMode;
	}
	private void Update()
	{
		// Only the owning client reads input, and only while this panel has focus or multiplayer
		// select mode is on.
		if (PhotonNetwork.player.ID != m_PhotonID)
			return;

		if(m_InputFocus.m_HasInputFocus || (m_InputFocus.m_IsMPCharacterSelectMode && m_InputFocus.m_IsMPCharacterSelectModeOn))
		{
			// The chain is ordered, so one button press triggers at most one of these actions per
			// frame.
			if (m_RewiredPlayer.GetButtonDown("ClassInfo"))
			{
				OnDetailsClick();
			}
			else if(m_RewiredPlayer.GetButtonDown("Randomize"))
			{
				if(m_SerializedData == null && !m_IsReady)
				{
					uiStartGame.Instance.m_CreateCharacterRoot.MultipleRandomize(this);
				}
			}
			else if(m_RewiredPlayer.GetButtonDown("SelectLeft"))
			{
				// Left and right invoke the selected cycler's previous and next events, if the
				// selection has one.
				if(m_InputFocus.m_CurrentSelected)
				{
					uiLeftRightSelectButton leftRight = m_InputFocus.m_CurrentSelected.GetComponent<uiLeftRightSelectButton> ();
					if (leftRight)
					{
						leftRight.m_SelectPrev.Invoke();
					}
				}		
			}
			else if(m_RewiredPlayer.GetButtonDown("SelectRight"))
			{
				if(m_InputFocus.m_CurrentSelected)
				{
					uiLeftRightSelectButton leftRight = m_InputFocus.m_CurrentSelected.GetComponent<uiLeftRightSelectButton> ();
					if (leftRight)
					{
						leftRight.m_SelectNext.Invoke();
					}
				}		
			}
			else if(m_ClaimDevice.m_Type == AssignDevice.Type.Mouse || m_ClaimDevice.m_Type == AssignDevice.Type.None)
			{
				if (m_SerializedData == null)
				{
					if (!m_IsReady || GameLogic.Instance.IsSinglePlayer ())
					{
						// check all users with the same device
						if(!uiChatBox.Instance || !uiChatBox.Instance.IsTextInputInFocus())
						{
							if(!(FTKInput.GetSelectable() is FTKInputFieldSelectable))
							{
								if (Input.GetKeyDown(KeyCode.R))
								{
									foreach(uiQuickPlayerCreate player in uiStartGame.Instance.m_CreateUIs)
									{		
										if (player.m_ClaimDevice.m_Type == m_ClaimDevice.m_Type && player.m_ClaimDevice.ControllerID == m_ClaimDevice.ControllerID)
										{
											if(!player.m_IsReady)
											{
												player.RandomClass ();
											}
										}
									}
								}
							}
						}
					}
				}
					// check all users with the same device
				if(!uiChatBox.Instance || !uiChatBox.Instance.IsTextInputInFocus())
				{
					if(!(FTKInput.GetSelectable() is FTKInputFieldSelectable))
					{
						if(Input.GetKeyDown(KeyCode.I))
						{
							foreach(uiQuickPlayerCreate player in uiStartGame.Instance.m_CreateUIs)
							{		
								if (player.m_ClaimDevice.m_Type == m_ClaimDevice.m_Type && player.m_ClaimDevice.ControllerID == m_ClaimDevice.ControllerID)
								{
									player.OnDetailsClick ();
								}
							}
						}
					}
				}
				if (uiStartGame.Instance.m_CreateCharacterRoot.CheckEscapeKey())
				{
					return;
				}
			}
			else
			{
				if (m_RewiredPlayer.GetButtonDown("Randomize"))
				{
					if (m_SerializedData == null && !m_IsReady)
					{
						RandomClass();
					}	
				}
			}
			// Slots with no device also run the escape check here.
			if (m_ClaimDevice.m_Type == AssignDevice.Type.None)
			{
				uiStartGame.Instance.m_CreateCharacterRoot.CheckEscapeKey();
			}
		}
    }

    public void SetPlayerReady()
    {
		// Follows the same unlock rule as CheckClassUnlock. The button is disabled locally before
		// the RPC so it cannot be pressed twice.
		if (FTK_playerGameStartDB.GetDB().IsUnlock((FTK_playerGameStart.ID)m_ClassID, true) || m_SerializedData != null)
        {
			m_ReadyButton.interactable = false;
			m_InputFocus.UpdateSelectables ();
            RPCAllSelf("SetReady", true);
        }
    }

	[PunRPC]
	public void RemoveCharacterRPC()
	{
		// The slot is marked unclaimed and hidden before any handover starts.
		m_PhotonID = -1;
		m_CanvasGroup.interactable = false;
		m_CanvasGroup.alpha = 0f;

		bool selfowndevice = false;
		bool masterowndevice = false;
		// If this slot held the first controller or first claim, the role is cleared and
		// remembered so another slot can take it over below.
		if (m_ClaimDevice == uiStartGame.Instance.m_FirstControllerDevice)
		{
			// invoke activate scroll view
			 m_ParentRoot.enabled = true;
			uiStartGame.Instance.m_FirstControllerDevice = new AssignDevice(AssignDevice.Type.None);
			selfowndevice = true;
		}
		if (m_ClaimDevice == uiStartGame.Instance.m_FirstClaimDevice)
		{
			uiStartGame.Instance.m_FirstClaimDevice = new AssignDevice(AssignDevice.Type.None);
			masterowndevice = true;
		}

		List<uiQuickPlayerCreate> remainControllers = new List<uiQuickPlayerCreate>();
		List<uiQuickPlayerCreate> remainOthers = new List<uiQuickPlayerCreate>();

		// reassign controller to other characters
		if (m_ClaimDevice.m_Type == AssignDevice.Type.Controller)
		{
			// The joystick goes back to the system player, and slots sharing the controller are
			// collected to receive focus.
			Joystick jstick = ReInput.controllers.GetController<Joystick>(m_ClaimDevice.ControllerID);
			m_RewiredPlayer.controllers.RemoveController(jstick);
			FTKInput.Instance.m_SystemPlayer.controllers.AddController(jstick, false);

			foreach (uiQuickPlayerCreate player in uiStartGame.Instance.m_CreateUIs)
			{
				if (player.m_ClaimDevice.IsControllerID(m_ClaimDevice.ControllerID) && player != this)
				{
					remainControllers.Add(player);
				}
				if (player.m_ClaimDevice.m_Type == AssignDevice.Type.Controller && player != this)
				{
					remainOthers.Add(player);
				}
			}
		}

		{
			int startIndex = uiStartGame.Instance.m_CreateUIs.IndexOf(this);

			// Only unsaved slots are removed from the list and destroyed; Destroy takes effect at
			// frame end, so the rest of the method still runs. Saved players keep their slot.
			if (m_SerializedData == null)
			{
				uiStartGame.Instance.m_CreateUIs.RemoveAt (startIndex);
				Destroy(m_Avatar.gameObject);
				Destroy (gameObject);
			}

			m_ParentRoot.ShowSelectSlot ();

			if (remainControllers != null && remainControllers.Count > 0)
			{
				foreach (uiQuickPlayerCreate player in remainControllers)
				{
					// The surviving panels drop this panel's merged selectables. The first one
					// inherits the roles cleared above and takes controller focus.
					foreach (FTKSelectable sel in m_InputFocus.m_CurrentSelectables)
					{
						player.m_InputFocus.m_MergeSelectables.Remove (sel);
					}
				}

				uiQuickPlayerCreate nextone = remainControllers [0];
				remainControllers.RemoveAt (0);

				if (masterowndevice)
				{
					uiStartGame.Instance.m_FirstClaimDevice = nextone.m_ClaimDevice;
				}

				if (selfowndevice)
				{
					uiStartGame.Instance.m_FirstControllerDevice = nextone.m_ClaimDevice;
				}

				nextone.m_InputFocus.enabled = true;

				nextone.m_InputFocus.SetSimulNavFocus(nextone, nextone.m_RewiredPlayer, nextone.m_PlayerNameInput.m_TextButton, nextone.OnInputEnds);
			}
			else if (remainOthers.Count > 0)
			{
				uiQuickPlayerCreate nextone = remainOthers [0];
			}
			else
			{
				m_ParentRoot.enabled = true;
			}

			// Single player rebuilds the remove buttons: only the last turn keeps one, and none
			// when only one slot remains. Focus then moves to the last slot, and the last entry of
			// the root's player list is removed.
			if (GameLogic.Instance.IsSinglePlayer())
			{
				foreach (uiQuickPlayerCreate player in uiStartGame.Instance.m_CreateUIs)
				{
					bool isRemove = player.m_TurnIndex == uiStartGame.Instance.m_CreateUIs.Count - 1;
					if(uiStartGame.Instance.m_CreateUIs.Count == 1)
					{
						isRemove = false;
					}
					player.SetRemoveButton(isRemove);
				}

				if(uiStartGame.Instance.m_CreateUIs.Count > 0)
				{
					uiQuickPlayerCreate playerUi = uiStartGame.Instance.m_CreateUIs[uiStartGame.Instance.m_CreateUIs.Count - 1];
					FTKInput.Instance.SetFocus(playerUi.m_InputFocus, null);
				}

				int listSize = uiStartGame.Instance.m_CreateCharacterRoot.m_Players.Count - 1;

				uiStartGame.Instance.m_CreateCharacterRoot.m_Players.RemoveAt(listSize);
			}
			else
			{
				uiStartGame.Instance.m_CreateCharacterRoot.m_Players.Remove(this);
			}

			// With one slot left, the one-character warning is shown.
			if (uiStartGame.Instance.m_CreateUIs.Count == 1)
			{
				uiStartGame.Instance.m_CreateCharacterRoot.m_OneCharacterWarning.gameObject.SetActive (true);
			}
		}
	}

    public void RemoveCharacter()
    {
		RPCAllSelf ("RemoveCharacterRPC");
    }

    [PunRPC]
    public void SetReady(bool _r)
    {
		m_ReadyText.gameObject.SetActive( _r );
		m_IsReady = _r;
        // Ready locks the panel. Unready reopens it only on the owner's client, where the ready
        // button is selected again. The start screen is told about every change.
        if (m_IsReady)
        {
			m_ReadyButton.interactable = false;
			m_InputFocus.UpdateSelectables ();
            SetInteractable(false);
        }
        else
        {
            if (m_PhotonID == PhotonNetwork.player.ID)
            {
                m_ReadyButton.interactable = true;
                m_InputFocus.UpdateSelectables();
                SetInteractable(true);
                FTKInput.SetSelected(m_ReadyButton.GetComponent<FTKSelectable>());
            }
        }
        uiStartGame.Instance.OnPlayerReady();
    }

	public void SetInteractable(bool _en)
	{
		m_Interactable = _en;

		// Locking always returns to the info page so the customize page is never left open while
		// locked.
		if (!m_Interactable)
		{
			SetMode(Mode.PlayerInfo);
		}

		// The details button follows ownership, not _en, so the owner can still read class info
		// while ready.
		m_DetailButton.interactable = m_PhotonID == PhotonNetwork.player.ID;
		m_RemoveButton.interactable = _en;
		foreach (Button classButton in m_ClassButtons)
		{
			classButton.interactable = _en;
		}
		if (_en)
		{
			m_PlayerNameInput.SetInteractable(false, false);
		}
		else
		{
			m_PlayerNameInput.SetNonInteractable();
		}

		m_CustomizeButton.interactable = _en;

		// Rebuilds the vertical chain to match the new state.
		UpdatePlayerInfoNavigation();
	}

    public void OnInputEnds(uiItemIcon.NavDir _dir)
    {
		// Down from the last control in single player moves focus to the root's first selectable.
		if (_dir == uiItemIcon.NavDir.down)
		{
			if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer)
			{
				Button backButton = uiStartGame.Instance.m_EnterFahrulButton.GetComponent<Button>();
				FTKSelectable backSelectable = m_ParentRoot.m_Selectables[0];
				FTKInput.Instance.SetFocus(m_ParentRoot, backSelectable);
			}
		}
		else if (_dir == uiItemIcon.NavDir.left || _dir == uiItemIcon.NavDir.right)
		{
			bool found = false;
			bool completeLoop = false;
			// Walks turn indices with wrap-around; from turn 0 going left it checks 2, then 1, and
			// stops back at 0. It looks for a slot with the same device type and controller ID.
			int index = m_TurnIndex;
			uiQuickPlayerCreate qPlayerCreate = null;
			do {
				
				if (_dir == uiItemIcon.NavDir.left)
				{
					if (index == 0)
					{
						index = 2;
					}
					else
					{
						index--;
					}
				}
				else
				{
					if (index == 2)
					{
						index = 0;
					}
					else
					{
						index++;
					}
				}
				qPlayerCreate = m_ParentRoot.GetTurnIndex (index);
				if (qPlayerCreate != null)
				{
					found = (qPlayerCreate.m_ClaimDevice.ControllerID == m_ClaimDevice.ControllerID) && (qPlayerCreate.m_ClaimDevice.m_Type == m_ClaimDevice.m_Type);
				}
				completeLoop = (index == m_TurnIndex);
			} while (!found && !completeLoop);

			 
			if (found)
			{
				// With the same mode, single player keeps the same position counted from the end,
				// and multiplayer matches the selectable by name and hands simultaneous navigation
				// over.
				if (qPlayerCreate.m_Mode == m_Mode)
				{
					if (GameLogic.Instance.IsSinglePlayer())
					{
						int currIndex = m_InputFocus.GetSelectableIndexReverse ();
						qPlayerCreate.m_InputFocus.UpdateSelectables ();
						FTKInput.Instance.SetFocus (qPlayerCreate.m_InputFocus, qPlayerCreate.m_InputFocus.GetSelectableByIndexReverse (currIndex));
					}
					else
					{
						qPlayerCreate.m_InputFocus.UpdateSelectables ();
						FTKSelectable found2 = qPlayerCreate.m_InputFocus.GetSelectableByName (m_InputFocus.m_CurrentSelected.name);

						if (found2 == null)
						{
							Debug.Log (m_InputFocus.m_CurrentSelected.name);
						}
						else
						{
							m_InputFocus.SetMPCSModeOff (FTKInput.InputMode.SimulNav, false);
							qPlayerCreate.m_InputFocus.SetSimulNavFocus (qPlayerCreate, qPlayerCreate.m_RewiredPlayer, found2, qPlayerCreate.OnInputEnds);
						}
					}
				}
				else
				{
					// With a different mode, the current control is mapped to its counterpart in
					// the other page before focus moves.
					qPlayerCreate.m_InputFocus.UpdateSelectables ();
					FTKSelectable mapped = MapAdjacentSelectable (m_Mode, m_InputFocus.m_CurrentSelected, qPlayerCreate.m_InputFocus);
					if (GameLogic.Instance.IsSinglePlayer())
					{
						FTKInput.Instance.SetFocus (qPlayerCreate.m_InputFocus, mapped);
					}
					else
					{
						m_InputFocus.SetMPCSModeOff (FTKInput.InputMode.SimulNav, false);
						qPlayerCreate.m_InputFocus.SetSimulNavFocus (qPlayerCreate, qPlayerCreate.m_RewiredPlayer,  mapped, qPlayerCreate.OnInputEnds);
					}
				}
			}
		}
	}

	private FTKSelectable MapAdjacentSelectable(Mode _mode, FTKSelectable _cur, FTKInputFocus _nextInputFocus)
	{
		switch (_mode) {
		case Mode.PlayerInfo:
			return _nextInputFocus.GetSelectableByName(m_MapPlayerInfoToCustomize[_cur].name);
		case Mode.Customize :
			return _nextInputFocus.GetSelectableByName(m_MapCustomizeToPlayerInfo[_cur].name);
		}
		return null;
	}

	public FTK_skinset GetSkinset()
	{
		FTK_playerGameStart db = GetClassDBEntry();
		// Uses the class default skin's skinset unless a specific skin is set.
		FTK_skinset.ID skinsetID = db.m_Skinsets [(int)db.m_DefaultSkinType];
		if (m_SkinType != FTK_playerGameStart.SkinType.None)
		{
			skinsetID = db.m_Skinsets [(int)m_SkinType];
		}
		return FTK_skinsetDB.GetDB().GetEntry(skinsetID);
	}

	public GameObject CreateHelmet()
	{
		ItemContainer container = null;

		container = m_PlayerInventory.Get(PlayerInventory.ContainerID.Head);
		GameObject helmet = null;

		// apply changes on helmet
		if (container.IsEmpty() || m_HideHelmet)
		{
			if(m_CustomOutfit.m_HelmetID != FTK_customizeHelmet.ID.None)
			{
				Helmet skinHelmet = Instantiate(FTK_customizeHelmetDB.Get(m_CustomOutfit.m_HelmetID).m_Helmet);
				helmet = skinHelmet.gameObject;
			}
			else
			{
				Helmet skinHelmet = Instantiate(GetSkinset().m_Helmet);
				helmet = skinHelmet.gameObject;
			}
		}
		else
		{
			FTK_itembase.ID id = container.GetOne();
			FTK_itembase itembase = FTK_itembase.GetItemBase(id);
			// Items with a wearable prefab are instantiated directly; otherwise the hub builds the
			// helmet from the item ID. An item with neither returns null.
			if (itembase.m_WearablePrefab)
			{
				helmet = Instantiate (itembase.m_WearablePrefab) as GameObject;
			}
			else if (itembase._prefab)
			{
				helmet = FTKHub.Instance.CreateHelmet (id);
			}
		}
		return helmet;
	}

	public GameObject CreateBackpack()
	{
		GameObject backpack = null;
		// Always returns a new instance: the custom backpack, or the skinset backpack when none is
		// chosen.
		if(m_CustomOutfit.m_BackpackID != FTK_customizeBackpack.ID.None)
		{
			backpack = Instantiate(FTK_customizeBackpackDB.Get(m_CustomOutfit.m_BackpackID).m_Backpack) as GameObject;
		}
		else
		{
			backpack = Instantiate(GetSkinset().m_Backpack) as GameObject;
		}
		return backpack;
	}

	public Armor GetArmor(bool _isMale)
	{
		ItemContainer container = null;

		container = m_PlayerInventory.Get(PlayerInventory.ContainerID.Body);

		// apply changes on armor
		if (container.IsEmpty() || m_HideArmor)
		{
			if(m_CustomOutfit.m_ArmorID != FTK_customizeArmor.ID.None)
			{
				if (_isMale)
					return FTK_customizeArmorDB.Get(m_CustomOutfit.m_ArmorID).m_Male;
				else
					return FTK_customizeArmorDB.Get(m_CustomOutfit.m_ArmorID).m_Female;
			}
			return GetSkinset().m_Armor;
		}
		else
		{
			FTK_itembase.ID id = container.GetOne();
			FTK_itembase itembase = FTK_itembase.GetItemBase(id);
			if (itembase.m_WearablePrefab)
			{
				if(_isMale && itembase.m_WearablePrefabM)
				{
					return itembase.m_WearablePrefabM.GetComponent<Armor>();
				}
				else
				{
					return itembase.m_WearablePrefab.GetComponent<Armor>();
				}
			}
		}
		return null;
	}

	public GameObject GetBoot(bool _isMale)
	{
		ItemContainer container = m_PlayerInventory.Get(PlayerInventory.ContainerID.Foot);

		// apply changes on boot
		if (container.IsEmpty())
		{
			return GetSkinset().m_Boot;
		}
		else
		{
			FTK_itembase.ID id = container.GetOne();
			FTK_itembase itembase = FTK_itembase.GetItemBase(id);
			if (itembase.m_WearablePrefab)
			{
				if(_isMale && itembase.m_WearablePrefabM)
				{
					return itembase.m_WearablePrefabM;
				}
				else
				{
					return itembase.m_WearablePrefab;
				}
			}
		}
		return null;
	}
}
