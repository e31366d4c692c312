/*
 * Builds and runs a world-space menu of choice buttons for several situations, such as stat
 * training, database rewards, equipping a weapon in combat, launching a boat, travelling between
 * pools, respawning or teleporting to a town, picking a combat target and reviving a player. Each
 * Initialize method first calls BaseInitialize, then creates buttons through
 * InstantiateRewardButton and records in a dictionary what each button stands for, then calls
 * BaseInitialize2 to place and focus the menu. When a button is clicked, the matching Click method
 * reads its target from that dictionary and acts on it. It then calls ClickFinished to destroy the
 * buttons and Close to hide the menu and resume the waiting ContinueFSM. Revive menus keep their
 * continuation in m_ReviveContinueFSM instead, so Close does not resume it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GridEditor;

public class uiChooseRewardMenu : MonoBehaviour, uiWorldSpaceZoom.IWorldSpaceZoom
{
	#region member
	/// <summary>
	/// Chooses which buttons Initialize takes from m_RewardButtons, which click and select logic
	/// applies, and whether BaseInitialize2 places the menu at the left or the centre position.
	/// </summary>
	public enum RewardType
	{
		StatGain,
		OtherGain,
		StoneTable,
		TownRespawn,
		PlayerDummySelect,
		AlluringPool,
		ReviveSelect,
		ChooseDatabase,
		EquipSelect,
		BoatLaunch,
	}
	
	[System.NonSerialized]
	public uiChooseRewardMenu.RewardType m_RewardType;
	
	/// <summary>
	/// Data for one button: its position in the source list, the text shown, the handler name and a
	/// numeric amount.
	/// </summary>
	[System.Serializable]
	public class RewardButtonInfo
	{
		public int m_Index;
		public uiChooseRewardMenu.RewardType m_RewardType;
		/// <summary>
		/// Handler name; the values set in this class match the names of its Click methods, such as
		/// "ClickSkillTrain" or "ClickMultiChoose".
		/// </summary>
		public string m_Func;
		public float m_Value;
		public string m_Display;
		public AkEventID m_ClickSound;
		
		public RewardButtonInfo()
		{
		}
		
		public RewardButtonInfo(int _index, string _display, string _func, float _value, RewardType _rType)
		{
			this.m_Index = _index;
			this.m_Display = _display;
			this.m_Func = _func;
			this.m_Value = _value;
			this.m_RewardType = _rType;
		}
	}
	
	/// <summary>
	/// Button definitions configured in the inspector. Initialize shows the entries whose type
	/// matches, and the ClickMax and ClickEvade handlers read m_Value back from this array by
	/// m_Info.m_Index.
	/// </summary>
	public uiChooseRewardMenu.RewardButtonInfo[] m_RewardButtons;
	
	public Text m_DisplayTitle;
	
	public RectTransform m_DisplayRoot;
	
	public RectTransform m_LeftPos;
	
	public RectTransform m_CenterPos;
	
	/// <summary>
	/// Every button created for the current menu, kept so that ClickFinished can destroy them all.
	/// </summary>
	private List<uiChooseRewardButton> m_AllButtons = new List<uiChooseRewardButton>();
	
	private CharacterOverworld m_CurrentCow;
	
	/// <summary>
	/// Continuation resumed by Close with a null result, or by the town teleport handlers with true
	/// or false. Each path nulls it afterwards so that it is resumed only once.
	/// </summary>
	[System.NonSerialized]
	public ContinueFSM m_ContinueFSM;
	
	/// <summary>
	/// Continuation for the revive menus. It is kept apart from m_ContinueFSM so that Close does
	/// not resume it; the revive click handlers and OnReviveComplete resume it instead.
	/// </summary>
	private ContinueFSM m_ReviveContinueFSM;
	
	private FTKInputFocus m_InputFocus;
	
	private CanvasGroup m_CanvasGroup;
	
	/// <summary>
	/// Each dictionary below maps a button to the thing it stands for. A null value, or the current
	/// character for revive, marks the cancel button. ClickFinished clears them all.
	/// </summary>
	private Dictionary<uiChooseRewardButton, MiniHexTown> m_RespawnTownButtons = new Dictionary<uiChooseRewardButton, MiniHexTown>();
	
	private Dictionary<uiChooseRewardButton, MiniHexAlluringPool> m_AlluringPoolButtons = new Dictionary<uiChooseRewardButton, MiniHexAlluringPool>();
	
	private Dictionary<uiChooseRewardButton, CharacterDummy> m_DummySelectButtons = new Dictionary<uiChooseRewardButton, CharacterDummy>();
	
	private Dictionary<uiChooseRewardButton, CharacterOverworld> m_CowSelectButtons = new Dictionary<uiChooseRewardButton, CharacterOverworld>();
	
	private Dictionary<uiChooseRewardButton, FTK_weaponStats2.SkillType> m_StatGainButtons = new Dictionary<uiChooseRewardButton, FTK_weaponStats2.SkillType>();
	
	private Dictionary<uiChooseRewardButton, MultiChoose> m_MultiChooseButtons = new Dictionary<uiChooseRewardButton, MultiChoose>();
	#endregion
	
	/// <summary>
	/// Shared setup that every menu runs before it creates buttons. The canvas group and input
	/// focus are fetched once. The focus is configured only on the first call; on later calls only
	/// the previous menu's selectables are cleared.
	/// </summary>
	private void BaseInitialize(string _title, RewardType _rType, CharacterOverworld _cow, bool _interactable, ContinueFSM _continueFSM)
	{
		if (m_CanvasGroup == null)
		{
			m_CanvasGroup = GetComponent<CanvasGroup>();
		}
		m_CanvasGroup.interactable = _interactable;
		m_ContinueFSM = _continueFSM;
		m_CurrentCow = _cow;
		m_RewardType = _rType;
		m_DisplayTitle.text = _title;
		if (m_InputFocus == null)
		{
			m_InputFocus = GetComponent<FTKInputFocus>();
			m_InputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
			m_InputFocus.m_SetNonInteract.Add(new CanvasGroupID("uiGameMain"));
		}
		else
		{
			m_InputFocus.m_Selectables.Clear();
		}
		// If the movement FSM is tracking, tracking is stopped and the FSM is moved into the
		// reward-choosing state. Close sends "Continue" only while that state is active.
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
		{
			Movement.Instance.StopTracking();
			Movement.Instance.m_MovementFSM.SendEvent("chooseReward");
		}
	}
	
	/// <summary>
	/// Shared finishing step that runs after the buttons exist. It expects at least one selectable,
	/// because the first one becomes the initially focused button.
	/// </summary>
	private void BaseInitialize2()
	{
		if (m_InputFocus.m_Selectables.Count == 0)
		{
			Debug.LogError("No buttons, check code");
		}
		m_InputFocus.m_FirstSelected = m_InputFocus.m_Selectables[0];
		Vector3 a = m_CenterPos.localPosition;
		// Menus whose buttons open an item card or move the camera are shifted to the left
		// position; all others are centred.
		if (m_RewardType == RewardType.EquipSelect || m_RewardType == RewardType.TownRespawn || m_RewardType == RewardType.AlluringPool || m_RewardType == RewardType.ChooseDatabase)
		{
			a = m_LeftPos.localPosition;
		}
		m_DisplayRoot.localPosition = a;
		m_DisplayRoot.gameObject.SetActive(true);
		FTKInput.Instance.SetFocus(m_InputFocus, m_InputFocus.m_FirstSelected, false, null, false);
	}
	
	public void InitializeSkillTrainer(string _title, CharacterOverworld _cow, bool _interactable, ContinueFSM _continueFSM)
	{
		this.BaseInitialize(_title, RewardType.StatGain, _cow, _interactable, _continueFSM);
		// Six skills, each with a fixed 0.02 gain. The text is formatted with 0.02 * 100 = 2,
		// while 0.02 itself is stored as the button's value and applied by ClickSkillTrain.
		List<FTK_weaponStats2.SkillType> list = new List<FTK_weaponStats2.SkillType>();
		list.Add(FTK_weaponStats2.SkillType.awareness);
		list.Add(FTK_weaponStats2.SkillType.fortitude);
		list.Add(FTK_weaponStats2.SkillType.toughness);
		list.Add(FTK_weaponStats2.SkillType.vitality);
		list.Add(FTK_weaponStats2.SkillType.quickness);
		list.Add(FTK_weaponStats2.SkillType.talent);
		for (int i = 0; i < list.Count; i++)
		{
			float num = 0.02f;
			string key = FTKUI.Instance.m_SkillReward[list[i]];
			string text = FTKHub.Localized<Google2u.TextMenu>(key);
			text = string.Format(text, num * 100f);
			RewardButtonInfo info = new RewardButtonInfo(i, text, "ClickSkillTrain", num, RewardType.StatGain);
			this.m_StatGainButtons.Add(this.InstantiateRewardButton(info, this), list[i]);
		}
		this.BaseInitialize2();
	}
	
	/// <summary>
	/// Creates buttons only for inspector entries whose type matches _type. It passes the array
	/// index i, so the click handlers can read back that entry's m_Value.
	/// </summary>
	public void Initialize(string _title, RewardType _type, CharacterOverworld _cow, bool _interactable, ContinueFSM _continueFSM)
	{
		this.BaseInitialize(_title, _type, _cow, _interactable, _continueFSM);
		for (int i = 0; i < this.m_RewardButtons.Length; i++)
		{
			if (this.m_RewardButtons[i].m_RewardType == _type)
			{
				string text = FTKHub.Localized<Google2u.TextMenu>(this.m_RewardButtons[i].m_Display);
				string func = this.m_RewardButtons[i].m_Func;
				float value = this.m_RewardButtons[i].m_Value;
				uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(i, text, func, value, _type);
				this.InstantiateRewardButton(info, this);
			}
		}
		this.BaseInitialize2();
	}
	
	/// <summary>
	/// The dictionary is replaced before the loop, so buttons from the database choices map only to
	/// this menu's choices.
	/// </summary>
	public void InitializeFromDatabase(string _title, CharacterOverworld _cow, FTK_chooseReward.ID _chooseId, ContinueFSM _continueFSM)
	{
		// Only the owner of the character can interact; other clients still see the menu.
		this.BaseInitialize(_title, RewardType.ChooseDatabase, _cow, _cow.IsOwner, _continueFSM);
		this.m_MultiChooseButtons = new Dictionary<uiChooseRewardButton, MultiChoose>();
		List<MultiChoose> choices = FTK_chooseRewardDB.Get(_chooseId).GetChoices();
		for (int i = 0; i < choices.Count; i++)
		{
			MultiChoose value = choices[i];
			uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(i, value.GetDisplay(), "ClickMultiChoose", 0f, RewardType.ChooseDatabase);
			this.m_MultiChooseButtons.Add(this.InstantiateRewardButton(info, this), value);
		}
		this.BaseInitialize2();
	}
	
	public void InitializeEquipWeaponCombat(CharacterOverworld _cow, ContinueFSM _continueFSM)
	{
		this.BaseInitialize(FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsEquipWeapon"), RewardType.EquipSelect, _cow, _cow.IsOwner, _continueFSM);
		List<MultiChoose> equipWeaponCombatChoices = _cow.m_CharacterStats.GetEquipWeaponCombatChoices();
		// A choice with item None is appended as the final button. It is shown as Cancel, closes
		// the item card in OnRewardButtonSelect, and is handled in AcceptChooseReward as a cancel.
		equipWeaponCombatChoices.Add(new MultiChoose(ChooseType.EquipItemCombat, 0, FTK_itembase.ID.None));
		for (int i = 0; i < equipWeaponCombatChoices.Count; i++)
		{
			MultiChoose multiChoose = equipWeaponCombatChoices[i];
			string text = (multiChoose.m_Item == FTK_itembase.ID.None) ? FTKHub.Localized<Google2u.TextMenu>("STR_buttonCancel") : multiChoose.GetDisplay();
			uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(i, text, "ClickMultiChoose", 0f, RewardType.EquipSelect);
			this.m_MultiChooseButtons.Add(this.InstantiateRewardButton(info, this), multiChoose);
		}
		this.BaseInitialize2();
	}
	
	public void InitializeLaunchBoat(CharacterOverworld _cow, ContinueFSM _continueFSM)
	{
		this.BaseInitialize(FTKHub.Localized<Google2u.TextMenu>("STR_Choose"), RewardType.BoatLaunch, _cow, _cow.IsOwner, _continueFSM);
		List<MultiChoose> allBoatLaunchChoices = _cow.m_CharacterStats.GetAllBoatLaunchChoices();
		// As in the combat equip menu, a trailing None choice acts as the Cancel button.
		// AcceptChooseReward ignores it for boat launch.
		allBoatLaunchChoices.Add(new MultiChoose(ChooseType.LaunchBoatItem, 0, FTK_itembase.ID.None));
		for (int i = 0; i < allBoatLaunchChoices.Count; i++)
		{
			MultiChoose multiChoose = allBoatLaunchChoices[i];
			string text = (multiChoose.m_Item == FTK_itembase.ID.None) ? FTKHub.Localized<Google2u.TextMenu>("STR_buttonCancel") : multiChoose.GetDisplay();
			uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(i, text, "ClickMultiChoose", 0f, RewardType.BoatLaunch);
			this.m_MultiChooseButtons.Add(this.InstantiateRewardButton(info, this), multiChoose);
		}
		this.BaseInitialize2();
	}
	
	/// <summary>
	/// Passes no continuation, so Close resumes nothing. The current point of interest must be an
	/// alluring pool for the cast to succeed.
	/// </summary>
	public void InitializeAlluringPool(CharacterOverworld _cow)
	{
		this.BaseInitialize(FTKHub.Localized<Google2u.TextMenu>("STR_TravelTo"), RewardType.AlluringPool, _cow, _cow.IsOwner, null);
		MiniHexAlluringPool currentPOI = (MiniHexAlluringPool)_cow.GetPOI();
		List<MiniHexAlluringPool> alluringPoolOptions = currentPOI.GetAlluringPoolOptions();
		this.m_AlluringPoolButtons = new Dictionary<uiChooseRewardButton, MiniHexAlluringPool>();
		int i;
		for (i = 0; i < alluringPoolOptions.Count; i++)
		{
			MiniHexAlluringPool alp = alluringPoolOptions[i];
			uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(i, alp.m_HexLand.GetRealmDisplayValue(), "ClickAlluringPool", 0f, RewardType.AlluringPool);
			this.m_AlluringPoolButtons.Add(this.InstantiateRewardButton(info, this), alp);
		}
		// The cancel button maps to null, and ClickAlluringPool treats null as a request to shut
		// the location menu down.
		uiChooseRewardMenu.RewardButtonInfo info2 = new uiChooseRewardMenu.RewardButtonInfo(this.m_AlluringPoolButtons.Count, FTKHub.Localized<Google2u.TextMenu>("STR_buttonCancel"), "ClickAlluringPool", 0f, RewardType.AlluringPool);
		this.m_AlluringPoolButtons.Add(this.InstantiateRewardButton(info2, this), null);
		this.BaseInitialize2();
	}
	
	public void InitializeTownRespawn(CharacterOverworld _cow, ContinueFSM _continueFSM)
	{
		this.BaseInitialize(FTKHub.Localized<Google2u.TextMenu>("STR_RespawnIn"), RewardType.TownRespawn, _cow, _cow.IsOwner, _continueFSM);
		// Only towns visited by at least one player are offered. Their index is their position in
		// the full town list, and the click handlers look towns up through the dictionary rather
		// than by this index.
		List<MiniHexInfo> pOIList = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town);
		this.m_RespawnTownButtons = new Dictionary<uiChooseRewardButton, MiniHexTown>();
		int i;
		for (i = 0; i < pOIList.Count; i++)
		{
			MiniHexTown miniHexTown = (MiniHexTown)pOIList[i];
			if (miniHexTown.m_VisitedBy.Count > 0)
			{
				uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(i, miniHexTown.GetPOIDisplayValue(), "ClickTownRespawn", 0f, RewardType.TownRespawn);
				this.m_RespawnTownButtons.Add(this.InstantiateRewardButton(info, this), miniHexTown);
			}
		}
		uiChooseRewardMenu.RewardButtonInfo info2 = new uiChooseRewardMenu.RewardButtonInfo(this.m_RespawnTownButtons.Count, FTKHub.Localized<Google2u.TextMenu>("STR_buttonCancel"), "ClickTownRespawn", 0f, RewardType.TownRespawn);
		this.m_RespawnTownButtons.Add(this.InstantiateRewardButton(info2, this), null);
		this.BaseInitialize2();
	}
	
	/// <summary>
	/// Base setup runs now, but the buttons are built only after the player confirms the stat
	/// penalty. Confirming runs InitializeTownTeleport2, and declining runs CancelTownTeleport. For
	/// example, a penalty of 0.1 is shown as 10.
	/// </summary>
	public void InitializeTownTeleport(CharacterOverworld _cow, ContinueFSM _cfsm)
	{
		this.BaseInitialize(FTKHub.Localized<Google2u.TextMenu>("STR_RespawnIn"), RewardType.TownRespawn, _cow, _cow.IsOwner, _cfsm);
		ContinueFSM complete = new ContinueFSM(new System.Action(this.InitializeTownTeleport2), ContinueFSM.WaitClients.Self);
		ContinueFSM cancel = new ContinueFSM(new System.Action(this.CancelTownTeleport), ContinueFSM.WaitClients.Self);
		string text = FTKHub.Localized<Google2u.TextMenu>("STR_areYouSureStatPenalty");
		text = string.Format(text, FTKUtil.RoundToInt(_cow.GetCurrentTownTeleportPenalty() * 100f));
		FTKUI.Instance.m_GlobalMessage.InitializeChoiceMessage(text, complete, cancel, 0.25f);
	}
	
	/// <summary>
	/// Same town list as the respawn menu, except that clicks go to ClickTownTeleport.
	/// </summary>
	public void InitializeTownTeleport2()
	{
		List<MiniHexInfo> pOIList = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town);
		this.m_RespawnTownButtons = new Dictionary<uiChooseRewardButton, MiniHexTown>();
		int i;
		for (i = 0; i < pOIList.Count; i++)
		{
			MiniHexTown miniHexTown = (MiniHexTown)pOIList[i];
			if (miniHexTown.m_VisitedBy.Count > 0)
			{
				uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(i, miniHexTown.GetPOIDisplayValue(), "ClickTownTeleport", 0f, RewardType.TownRespawn);
				this.m_RespawnTownButtons.Add(this.InstantiateRewardButton(info, this), miniHexTown);
			}
		}
		uiChooseRewardMenu.RewardButtonInfo info2 = new uiChooseRewardMenu.RewardButtonInfo(this.m_RespawnTownButtons.Count, FTKHub.Localized<Google2u.TextMenu>("STR_buttonCancel"), "ClickTownTeleport", 0f, RewardType.TownRespawn);
		this.m_RespawnTownButtons.Add(this.InstantiateRewardButton(info2, this), null);
		this.BaseInitialize2();
	}
	
	/// <summary>
	/// Reports false to the continuation and nulls it before Close, so that Close does not resume
	/// it a second time with null.
	/// </summary>
	public void CancelTownTeleport()
	{
		this.m_ContinueFSM.Continue(false);
		this.m_ContinueFSM = null;
		this.ClickFinished();
		this.Close();
	}
	
	public void InitializeTargetDummyCombat(List<CharacterDummy> _players, CharacterOverworld _cow)
	{
		this.BaseInitialize(FTKHub.Localized<Google2u.TextMenu>("STR_SelectPlayer"), RewardType.PlayerDummySelect, _cow, _cow.IsOwner, null);
		this.m_DummySelectButtons = new Dictionary<uiChooseRewardButton, CharacterDummy>();
		for (int i = 0; i < _players.Count; i++)
		{
			uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(i, _players[i].m_CharacterOverworld.m_CharacterStats.m_CharacterName, "ClickDummySelectCombat", 0f, RewardType.PlayerDummySelect);
			this.m_DummySelectButtons.Add(this.InstantiateRewardButton(info, this), _players[i]);
		}
		this.BaseInitialize2();
		// Under combat automation a target is picked by a coroutine instead of waiting for a
		// click.
		if (CombatAutomation.Auto)
		{
			base.StartCoroutine(this.DoAutomatedSelect(RewardType.PlayerDummySelect));
		}
	}
	
	/// <summary>
	/// After half a second, clicks a random dummy button. The integer Random.Range excludes the
	/// upper bound, so every button can be chosen.
	/// </summary>
	private IEnumerator DoAutomatedSelect(uiChooseRewardMenu.RewardType _rewardType)
	{
		yield return new WaitForSeconds(0.5f);
		if (_rewardType == RewardType.PlayerDummySelect)
		{
			List<uiChooseRewardButton> choices = new List<uiChooseRewardButton>(this.m_DummySelectButtons.Keys);
			uiChooseRewardButton button = choices[UnityEngine.Random.Range(0, choices.Count)];
			this.ClickDummySelectCombat(button);
		}
		yield break;
	}
	
	/// <summary>
	/// The button dictionary is cleared here rather than replaced, before the early return.
	/// </summary>
	public void InitializeRevive(CharacterOverworld _cow, ContinueFSM _cfsm)
	{
		this.m_ReviveContinueFSM = _cfsm;
		this.m_CowSelectButtons.Clear();
		// With perma death no revive is offered: the continuation is sent "continueMove" at once
		// and the menu is never shown.
		if (GameFlow.Instance.IsPermaDeath)
		{
			_cfsm.SetEvent("continueMove");
			_cfsm.Continue(null);
			return;
		}
		this.BaseInitialize(FTKHub.Localized<Google2u.TextMenu>("STR_RevivePlayer"), RewardType.ReviveSelect, _cow, _cow.IsOwner, null);
		int num = 0;
		// Offers every other player in the same hex who is waiting to respawn. num numbers only
		// the buttons actually created.
		foreach (CharacterOverworld item in _cow.m_HexLand.m_PlayersInHex)
		{
			if (item.m_WaitForRespawn && item != _cow)
			{
				uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(num++, item.m_CharacterStats.m_CharacterName, "ClickReviveSelect", 0f, RewardType.ReviveSelect);
				this.m_CowSelectButtons.Add(this.InstantiateRewardButton(info, this), item);
			}
		}
		// Cancel is offered only outside dungeons, and it maps to the reviving character itself.
		// ClickReviveSelect reads that value as "no revive".
		if (!GameLogic.Instance.GetCurrentCOW().IsInDungeon())
		{
			uiChooseRewardMenu.RewardButtonInfo info2 = new uiChooseRewardMenu.RewardButtonInfo(num++, FTKHub.Localized<Google2u.TextMenu>("STR_buttonCancel"), "ClickReviveSelect", 0f, RewardType.ReviveSelect);
			this.m_CowSelectButtons.Add(this.InstantiateRewardButton(info2, this), _cow);
		}
		this.BaseInitialize2();
	}
	
	/// <summary>
	/// Lists the dead player dummies of the current encounter, plus a cancel button that maps to
	/// null.
	/// </summary>
	public void InitializeCombatRevive(CharacterOverworld _cow, ContinueFSM _cfsm)
	{
		this.m_ReviveContinueFSM = _cfsm;
		this.m_DummySelectButtons.Clear();
		this.BaseInitialize(FTKHub.Localized<Google2u.TextMenu>("STR_RevivePlayer"), RewardType.ReviveSelect, _cow, _cow.IsOwner, null);
		int num = 0;
		foreach (CharacterDummy dummy in EncounterSession.Instance.m_PlayerDummies.Values)
		{
			if (!dummy.m_IsAlive)
			{
				uiChooseRewardMenu.RewardButtonInfo info = new uiChooseRewardMenu.RewardButtonInfo(num++, dummy.m_CharacterOverworld.m_CharacterStats.m_CharacterName, "ClickCombatReviveSelect", 0f, RewardType.ReviveSelect);
				this.m_DummySelectButtons.Add(this.InstantiateRewardButton(info, this), dummy);
			}
		}
		uiChooseRewardMenu.RewardButtonInfo info2 = new uiChooseRewardMenu.RewardButtonInfo(this.m_DummySelectButtons.Count, FTKHub.Localized<Google2u.TextMenu>("STR_buttonCancel"), "ClickCombatReviveSelect", 0f, RewardType.ReviveSelect);
		this.m_DummySelectButtons.Add(this.InstantiateRewardButton(info2, this), null);
		this.BaseInitialize2();
	}
	
	/// <summary>
	/// Destroys all buttons and empties every lookup. Click handlers that still need a button's
	/// target read it before calling this.
	/// </summary>
	public void ClickFinished()
	{
		foreach (uiChooseRewardButton uiChooseRewardButton in this.m_AllButtons)
		{
			UnityEngine.Object.Destroy(uiChooseRewardButton.gameObject);
		}
		this.m_AllButtons.Clear();
		this.m_RespawnTownButtons.Clear();
		this.m_AlluringPoolButtons.Clear();
		this.m_DummySelectButtons.Clear();
		this.m_StatGainButtons.Clear();
		this.m_CowSelectButtons.Clear();
		this.m_MultiChooseButtons.Clear();
	}
	
	/// <summary>
	/// Returns the movement FSM from the reward-choosing state, resumes any pending m_ContinueFSM
	/// with null, resets the camera shift and releases input focus.
	/// </summary>
	public void Close()
	{
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "ChooseReward")
		{
			Movement.Instance.m_MovementFSM.SendEvent("Continue");
		}
		if (this.m_ContinueFSM != null)
		{
			this.m_ContinueFSM.Continue(null);
			this.m_ContinueFSM = null;
		}
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		this.m_DisplayRoot.gameObject.SetActive(false);
		FTKInput.Instance.Close(this.m_InputFocus);
	}
	
	/// <summary>
	/// Creates one button from the shared prefab under the display root. Scale is reset after
	/// parenting so that the button keeps unit scale inside the root. The button is registered for
	/// later destruction and added to the input focus, which is where BaseInitialize2 picks the
	/// first selectable.
	/// </summary>
	private uiChooseRewardButton InstantiateRewardButton(uiChooseRewardMenu.RewardButtonInfo _rbi, uiChooseRewardMenu _owner)
	{
		uiChooseRewardButton uiChooseRewardButton = UnityEngine.Object.Instantiate<uiChooseRewardButton>(FTKUI.Instance.m_ChooseRewardButton);
		uiChooseRewardButton.m_InputFocus = this.m_InputFocus;
		uiChooseRewardButton.m_UnitySelectable = uiChooseRewardButton.GetComponent<Button>();
		uiChooseRewardButton.transform.SetParent(this.m_DisplayRoot);
		uiChooseRewardButton.transform.localScale = Vector3.one;
		this.m_AllButtons.Add(uiChooseRewardButton);
		uiChooseRewardButton.InitializeButton(_rbi, _owner);
		this.m_InputFocus.AddSelectables(uiChooseRewardButton.GetComponent<uiFTKButton>());
		return uiChooseRewardButton;
	}
	
	/// <summary>
	/// Static handler for a chosen reward. _v must be an object array of the choice type, an
	/// integer amount and an item ID, in that order. The continuation is resumed at the end unless
	/// a case hands it off.
	/// </summary>
	public static void AcceptChooseReward(object _v, ContinueFSM _cfsm)
	{
		object[] array = (object[])_v;
		ChooseType chooseType = (ChooseType)array[0];
		int num = (int)array[1];
		FTK_itembase.ID iD = (FTK_itembase.ID)array[2];
		bool flag = true;
		switch (chooseType)
		{
		case ChooseType.Life:
			GameFlow.Instance.RPCAllSelf("SetLifePool", new object[]
			{
				GameFlow.Instance.m_LifePool + 1
			});
			break;
		case ChooseType.Chaos:
			// The chaos change passes the continuation to the message coordinator together with
			// the current chaos and the amount, so it is not resumed here.
			flag = false;
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.ChaosChange, new object[]
			{
				GameFlow.Instance.m_Chaos,
				num
			});
			break;
		case ChooseType.Scourge:
			GameFlow.Instance.RemoveScourge();
			break;
		case ChooseType.Lore:
			break;
		case ChooseType.Item:
		{
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			string s = "+" + FTKHub.Instance.GetItemDisplayName(iD);
			currentCOW.PlayCharacterAbilityEvent(s, string.Empty);
			currentCOW.AddItemToBackpack(iD, true);
			break;
		}
		case ChooseType.EquipItemCombat:
			// Cancelling the combat equip swaps in a continuation that re-enables the battle
			// stance buttons, and the normal continue at the end then runs it.
			if (iD == FTK_itembase.ID.None)
			{
				_cfsm = new ContinueFSM(new System.Action(FTKUI.Instance.EnableBattleStanceButtons), ContinueFSM.WaitClients.Self);
			}
			else
			{
				CharacterOverworld currentCombatCOW = GameLogic.Instance.GetCurrentCombatCOW();
				currentCombatCOW.ForceEquip(iD, true);
				currentCombatCOW.GetCombatDummy().SpawnHudText(FTKHub.Instance.GetItemDisplayName(iD), string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
				FTKUI.Instance.m_ItemCardDisplay.CloseImmediately();
			}
			break;
		case ChooseType.LaunchBoatItem:
			if (iD != FTK_itembase.ID.None)
			{
				CharacterOverworld currentCOW2 = GameLogic.Instance.GetCurrentCOW();
				currentCOW2.RemoveItemFromBackpack(iD);
				// The item is taken from the backpack and the purchase-done call is sent to all
				// clients for the current point of interest.
				currentCOW2.GetPOI().RPCAllSelf("BuyDoneRPC", new object[]
				{
					currentCOW2.m_FTKPlayerID,
					iD,
					0,
					false
				});
				FTKUI.Instance.m_ItemCardDisplay.CloseImmediately();
			}
			break;
		}
		if (flag)
		{
			_cfsm.Continue(null);
		}
	}
	
	/// <summary>
	/// The five ClickMax and ClickEvade handlers each apply the amount from the inspector entry
	/// that created the button to one trainer stat.
	/// </summary>
	public void ClickMaxFocus(uiChooseRewardButton _button)
	{
		this.m_CurrentCow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxFocus, this.m_RewardButtons[_button.m_Info.m_Index].m_Value);
		this.ClickFinished();
		this.Close();
	}
	
	public void ClickMaxHealth(uiChooseRewardButton _button)
	{
		this.m_CurrentCow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxHP, this.m_RewardButtons[_button.m_Info.m_Index].m_Value);
		this.ClickFinished();
		this.Close();
	}
	
	public void ClickMaxDefense(uiChooseRewardButton _button)
	{
		this.m_CurrentCow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.PhysDef, this.m_RewardButtons[_button.m_Info.m_Index].m_Value);
		this.ClickFinished();
		this.Close();
	}
	
	public void ClickMaxResist(uiChooseRewardButton _button)
	{
		this.m_CurrentCow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MagDef, this.m_RewardButtons[_button.m_Info.m_Index].m_Value);
		this.ClickFinished();
		this.Close();
	}
	
	public void ClickEvade(uiChooseRewardButton _button)
	{
		this.m_CurrentCow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.Evade, this.m_RewardButtons[_button.m_Info.m_Index].m_Value);
		this.ClickFinished();
		this.Close();
	}
	
	public void ClickSkillTrain(uiChooseRewardButton _button)
	{
		// The skill comes from the dictionary filled by InitializeSkillTrainer, and the amount
		// from the button's own info (0.02).
		this.m_CurrentCow.m_CharacterStats.AugmentCharacterStat(this.m_StatGainButtons[_button], _button.m_Info.m_Value);
		this.ClickFinished();
		this.Close();
	}
	
	public void ClickMultiChoose(uiChooseRewardButton _button)
	{
		this.m_MultiChooseButtons[_button].OnChoose(this.m_CurrentCow);
		this.ClickFinished();
		this.Close();
	}
	
	/// <summary>
	/// The cancel button maps to null and only closes the menu. A town button sends a town respawn
	/// for that hex to all clients, with a continuation that closes the menu once every client is
	/// done.
	/// </summary>
	public void ClickTownRespawn(uiChooseRewardButton _button)
	{
		if (this.m_RespawnTownButtons[_button] != null)
		{
			this.m_CurrentCow.RPCAllSelf("RespawnRPC", new object[]
			{
				this.m_RespawnTownButtons[_button].m_HexLand.GetHexLandID(),
				CharacterOverworld.ResurrectionType.Town,
				new ContinueFSM(new System.Action(this.Close), ContinueFSM.WaitClients.All)
			});
		}
		this.ClickFinished();
		this.Close();
	}
	
	public void ClickTownTeleport(uiChooseRewardButton _button)
	{
		// On a town choice the teleport is sent and the continuation is resumed with true, then
		// nulled before Close. The cancel button instead takes the declined path in
		// CancelTownTeleport.
		if (this.m_RespawnTownButtons[_button] != null)
		{
			this.m_CurrentCow.RPCAllSelf("TownTeleport", new object[]
			{
				this.m_RespawnTownButtons[_button].m_HexLand.GetHexLandID()
			});
			this.ClickFinished();
			this.m_ContinueFSM.Continue(true);
			this.m_ContinueFSM = null;
			this.Close();
		}
		else
		{
			this.CancelTownTeleport();
		}
	}
	
	public void ClickAlluringPool(uiChooseRewardButton _button)
	{
		// A null target is the cancel button. It shuts the location menu down and cancels the
		// movement sub-FSM instead of travelling.
		if (this.m_AlluringPoolButtons[_button] != null)
		{
			this.m_AlluringPoolButtons[_button].GoToThisPool(this.m_CurrentCow);
		}
		else
		{
			uiLocationMenuDisplay.Instance.StartShutdown(null);
			FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "Cancel");
		}
		this.ClickFinished();
		this.Close();
	}
	
	public void ClickDummySelectCombat(uiChooseRewardButton _button)
	{
		// Stores the chosen dummy as the user-picked attack target for the damage calculator.
		GameLogic.Instance.m_DamageCalculator.m_UserPickAttackTarget = this.m_DummySelectButtons[_button];
		this.ClickFinished();
		this.Close();
	}
	
	public void ClickReviveSelect(uiChooseRewardButton _button)
	{
		// The target is read before ClickFinished clears the dictionary.
		CharacterOverworld characterOverworld = this.m_CowSelectButtons[_button];
		this.ClickFinished();
		this.Close();
		// Choosing another player sets "reviveFinished" and respawns that player for all clients;
		// OnReviveComplete resumes the continuation afterwards. Choosing oneself, which is the
		// cancel button, resumes with "continueMove".
		if (characterOverworld != this.m_CurrentCow)
		{
			this.m_ReviveContinueFSM.SetEvent("reviveFinished");
			characterOverworld.RPCAllSelf("RespawnRPC", new object[]
			{
				characterOverworld.m_HexLand.GetHexLandID(),
				CharacterOverworld.ResurrectionType.Normal,
				new ContinueFSM(new System.Action(this.OnReviveComplete), ContinueFSM.WaitClients.All)
			});
		}
		else
		{
			this.m_ReviveContinueFSM.Continue("continueMove");
		}
	}
	
	public void ClickCombatReviveSelect(uiChooseRewardButton _button)
	{
		CharacterDummy reviveTarget = this.m_DummySelectButtons[_button];
		this.ClickFinished();
		this.Close();
		// A null dummy, the cancel button, restores the battle stance buttons without resuming the
		// revive continuation.
		if (!reviveTarget)
		{
			FTKUI.Instance.EnableBattleStanceButtons();
		}
		else
		{
			CharacterOverworld characterOverworld = reviveTarget.m_CharacterOverworld;
			Debug.Log(characterOverworld.m_CharacterStats.m_CharacterName + " revived");
			// The revive continuation is resumed only after every client has run the combat
			// respawn.
			characterOverworld.RPCAllSelf("RespawnRPC", new object[]
			{
				characterOverworld.m_HexLand.GetHexLandID(),
				CharacterOverworld.ResurrectionType.Combat,
				new ContinueFSM(delegate()
				{
					this.m_ReviveContinueFSM.Continue(null);
				}, ContinueFSM.WaitClients.All)
			});
		}
	}
	
	public void OnReviveComplete()
	{
		this.m_ReviveContinueFSM.Continue(null);
	}
	
	/// <summary>
	/// Called when the world-space zoom completes: it plays the menu sound and, for revive menus,
	/// shows the reviving tutorial.
	/// </summary>
	public void ZoomInFinished()
	{
		AudioManager.Instance.AudioEvent("Play_gui_ex_choose_reward_menu", null);
		if (this.m_RewardType == RewardType.ReviveSelect)
		{
			FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Reviving, false, true);
		}
	}
	
	/// <summary>
	/// Highlighting a town button points the camera at that town; the cancel button points it back
	/// at the current character. Equip and database buttons show their item card, or close it for a
	/// None item. Other types do nothing on select.
	/// </summary>
	public void OnRewardButtonSelect(uiChooseRewardButton _button)
	{
		if (_button.m_Info.m_RewardType == RewardType.TownRespawn)
		{
			if (this.m_RespawnTownButtons[_button] == null)
			{
				this.m_CurrentCow.SetCameraTarget(true);
			}
			else
			{
				this.m_RespawnTownButtons[_button].m_FollowHelper.SetCameraTarget(true);
			}
		}
		else if (_button.m_Info.m_RewardType == RewardType.EquipSelect || _button.m_Info.m_RewardType == RewardType.ChooseDatabase)
		{
			FTK_itembase.ID item = this.m_MultiChooseButtons[_button].m_Item;
			if (item == FTK_itembase.ID.None)
			{
				FTKUI.Instance.m_ItemCardDisplay.CloseImmediately();
			}
			else
			{
				FTKUI.Instance.m_ItemCardDisplay.Show(item, base.transform, this.m_CurrentCow, uiItemDetail.Mode.Shop, null, true, 0, null, true);
			}
		}
	}
	
	public void OnRewardButtonDeselect(uiChooseRewardButton _button)
	{
	}
	
	/// <summary>
	/// Keeps the menu hidden until an Initialize method activates it in BaseInitialize2.
	/// </summary>
	private void Start()
	{
		this.m_DisplayRoot.gameObject.SetActive(false);
	}
}
