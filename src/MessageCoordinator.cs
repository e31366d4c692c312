/*
 * Coordinates modal messages across Photon clients so every player sees the same popup and all of
 * them move on together. CoordinateMsg waits one frame, takes the next id and keeps the caller's
 * ContinueFSM. It then broadcasts CoordinateMsgRPC, and each client builds a MessageInstance from
 * the per-type MessageDefinition registered in Awake and runs that type's show function. Only
 * clients allowed by CanCloseBy get close delegates; using one broadcasts a close RPC, whose
 * coroutine runs the type's close function and continues the instance's FSM on every client.
 * Requests appended meanwhile are queued on the initiator and shown in turn before the caller's
 * FSM continues. The class also relays encounter-menu and slot-legend display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FTKHelp;
using UnityEngine;

/// <summary>
/// Scene component found through Instance; the message state below lives on each client's copy and
/// is kept in step only through the RPCs in this class.
/// </summary>
public class MessageCoordinator : FTKNetworkMC
{
	/// <summary>
	/// Decides in CoordinateMsgRPC which clients receive the close delegates for a message; clients
	/// that are not allowed keep null delegates and HasCloseFunc false.
	/// </summary>
	public enum CanCloseBy
	{
		Anyone,
		Initator,
		MasterClient,
		CurrentCOW,
	}

	public enum ContinueBy
	{
		MasterClient,
		CurrentCOW,
	}

	/// <summary>
	/// Selects how ShowEngageMessage reads its second argument: as an enemy set, a dungeon
	/// encounter or a message id.
	/// </summary>
	public enum EngageMessageType
	{
		EnemySet,
		DungeonMiniEncounterStart,
		DungeonMiniEncounterEnd,
		MessageID,
	}

	/// <summary>
	/// Key into m_MessageDefs. None has no definition; it is what CurrentMessageType reports when
	/// nothing is showing or a close has begun.
	/// </summary>
	public enum MessageType
	{
		None,
		ChaosChange,
		StoryQuestWarning,
		ChaosStatue,
		POIDiscover,
		StoryQuestMessage,
		SideQuestMessage,
		SideQuestConfirm,
		StoryQuestConfirm,
		IntroStory,
		GlobalMessage,
		Haunt,
		GlobalMessageCOW,
		GeneralPortraitMsg,
		EndGameMessage,
		ChooseReward,
		CultDeviceReveal,
		EngageMessage,
		SummaryScreen,
	}

	/// <summary>
	/// Show callback; the arguments array is the one passed to CoordinateMsg, and its layout
	/// depends on the message type.
	/// </summary>
	public delegate void InitiateFunc(MessageInstance _mi, params object[] arguments);

	/// <summary>
	/// Polled every frame on non-closing clients until it returns true, so a programmatic dismiss
	/// only happens once the window is fully open.
	/// </summary>
	public delegate bool CheckIsOpenFunc(MessageInstance _mi);

	/// <summary>
	/// Per-page form of the open check, polled before a page close is applied on clients other than
	/// the one that closed the page.
	/// </summary>
	public delegate bool CheckIsOpenPartFunc(MessageInstance _mi, int _pageIndex);

	/// <summary>
	/// Per-type configuration built once in Awake; every instance of a type shares the same
	/// definition object.
	/// </summary>
	public class MessageDefinition
	{
		public CanCloseBy m_CanCloseBy;

		public ContinueBy m_ContinueBy;

		public bool m_StopSpectator;

		public InitiateFunc m_InitFunc;

		public Action<MessageInstance, int> m_CloseFunc;

		public Action<MessageInstance, int, ContinueFSM, int> m_ClosePartFunc;

		public CheckIsOpenFunc m_CheckIsOpenFunc;

		public CheckIsOpenPartFunc m_CheckIsPartOpenFunc;

		public object[] m_InitFuncParams;

		public MessageDefinition(CanCloseBy _canCloseBy, ContinueBy _continueBy, bool _stopSpectator)
		{
			m_CanCloseBy = _canCloseBy;
			m_ContinueBy = _continueBy;
			m_StopSpectator = _stopSpectator;
		}

		/// <summary>
		/// Any callback may be null: a null close function is skipped and a null open check means
		/// closing proceeds without waiting.
		/// </summary>
		public void SetFunc(InitiateFunc _initFunc, Action<MessageInstance, int> _closeFunc, Action<MessageInstance, int, ContinueFSM, int> _closePartFunc, CheckIsOpenFunc _checkOpenFunc, CheckIsOpenPartFunc _checkPartOpenFunc)
		{
			m_InitFunc = _initFunc;
			m_CloseFunc = _closeFunc;
			m_ClosePartFunc = _closePartFunc;
			m_CheckIsOpenFunc = _checkOpenFunc;
			m_CheckIsPartOpenFunc = _checkPartOpenFunc;
		}
	}

	/// <summary>
	/// One message as seen on one client, stored under initiator id and message id in
	/// m_MessageInstances, so every client holds its own copy for the same id.
	/// </summary>
	public class MessageInstance
	{
		/// <summary>
		/// Chaos-meter flash started by ShowChaosIncr and kept here so CloseChaosIncr can stop it.
		/// </summary>
		public Coroutine m_FlashChaosMeter;

		public Coroutine m_FlashChaosEvent;

		/// <summary>
		/// FTKSM sent with the create RPC; it is continued with the close result once this client
		/// has closed the message.
		/// </summary>
		public ContinueFSM m_ContiueFSM;

		public int m_Initator;

		public int m_ID;

		/// <summary>
		/// Set after the close has been applied, so repeated close RPCs are ignored and the close
		/// delegates stop broadcasting.
		/// </summary>
		public bool m_Closed;

		public MessageDefinition m_CurrentMD;

		public MessageType m_MessageType;

		/// <summary>
		/// For quest and engage messages, an object[2] holding the QuestMessageType and whether a
		/// quest confirm follows; read by CloseQuestMessage and the story-quest open checks.
		/// </summary>
		public object m_UserData;

		/// <summary>
		/// Non-null only on clients allowed to close; the three global delegates are always granted
		/// or withheld together.
		/// </summary>
		public Action<MessageInstance> m_GlobalCloseFunc;

		public Action<MessageInstance, object> m_GlobalCloseFunc_1;

		public Action<MessageInstance, ContinueFSM, int> m_GlobalClosePartFunc;

		/// <summary>
		/// Binds the instance into a parameterless Action so UI code can close without knowing the
		/// instance; returns null where closing is not permitted, and that null is what the UI
		/// receives.
		/// </summary>
		public Action GetCloseFunc()
		{
			if (m_GlobalCloseFunc != null)
			{
				return delegate
				{
					m_GlobalCloseFunc(this);
				};
			}
			return null;
		}

		/// <summary>
		/// Like GetCloseFunc but carries a result object, which CoordinateMsgCloseRPC_CR passes to
		/// the instance's FSM Continue on every client.
		/// </summary>
		public Action<object> GetCloseFunc_1()
		{
			if (m_GlobalCloseFunc_1 != null)
			{
				return delegate(object _o)
				{
					m_GlobalCloseFunc_1(this, _o);
				};
			}
			return null;
		}

		public bool HasCloseFunc()
		{
			return m_GlobalCloseFunc != null;
		}

		/// <summary>
		/// Binds the instance so UI code can report a finished page with its own ContinueFSM and
		/// page index.
		/// </summary>
		public Action<ContinueFSM, int> GetClosePartFunc()
		{
			if (m_GlobalClosePartFunc != null)
			{
				return delegate(ContinueFSM cfsm, int pageIndex)
				{
					m_GlobalClosePartFunc(this, cfsm, pageIndex);
				};
			}
			return null;
		}

		public bool HasClosePartFunc()
		{
			return m_GlobalClosePartFunc != null;
		}
	}

	/// <summary>
	/// Follow-up message queued on the initiator while a message is active.
	/// </summary>
	private class Request
	{
		public MessageType m_MessageType;

		public object[] m_Params;
	}

	/// <summary>
	/// Filled once in Awake. The indexer in CoordinateMsgRPC throws for a type with no entry, so
	/// callers must pass a registered type, never None.
	/// </summary>
	private Dictionary<MessageType, MessageDefinition> m_MessageDefs = new Dictionary<MessageType, MessageDefinition>();

	/// <summary>
	/// Outer key is the initiator's Photon player id, inner key the message id from that player's
	/// m_NextID.
	/// </summary>
	private Dictionary<int, Dictionary<int, MessageInstance>> m_MessageInstances = new Dictionary<int, Dictionary<int, MessageInstance>>();

	/// <summary>
	/// Filled by AppendCoordinateMsgRPC on the initiator and drained one request at a time by
	/// CoordinateMessageCompleted.
	/// </summary>
	private Queue<Request> m_RequestQueue = new Queue<Request>();

	/// <summary>
	/// Ready-sync key for the first side-quest handshake: clients have created the message.
	/// </summary>
	private static string MsgCoShowSideQuest = "MsgCoShowSideQuest";

	/// <summary>
	/// Ready-sync key for the second side-quest handshake: each client has finished its camera
	/// tour.
	/// </summary>
	private static string MsgCoShowSideQuest2 = "MsgCoShowSideQuest2";

	private static MessageCoordinator gMessageCoordinator;

	/// <summary>
	/// Latest instance created by CoordinateMsgRPC, cleared on close; drives the CurrentMsg queries
	/// and AppendCoordinateMsg.
	/// </summary>
	private MessageInstance m_CurrentMessageInstances;

	/// <summary>
	/// Caller's FSM, held until the message and every appended message have completed.
	/// </summary>
	private ContinueFSM m_CurrentCFSM;

	/// <summary>
	/// Per-client counter, so ids repeat across players; for example player 2's message 0 and
	/// player 3's message 0 coexist because the outer key differs.
	/// </summary>
	public int m_NextID;

	/// <summary>
	/// Single field shared by ShowChaosIncr and CloseChaosIncr; a second chaos message shown before
	/// the first closes would replace it.
	/// </summary>
	private int m_ChaosChange;

	/// <summary>
	/// Set true by SideQuestCentreCameraCoroutine just before the side quest commences.
	/// </summary>
	public static bool gWaitForMarker;

	/// <summary>
	/// Quest stored by ShowSideQuestMsg for the camera coroutine that runs after the ready
	/// handshake.
	/// </summary>
	private Quest m_SideQuest;

	/// <summary>
	/// Close functions use this to tell the client that pressed close, whose UI already dismissed
	/// itself, from the others, which must press the button programmatically.
	/// </summary>
	private static bool IsSenderLocal(int _senderID)
	{
		return _senderID == PhotonNetwork.player.ID;
	}

	/// <summary>
	/// Lazily searched and cached; Unity's overloaded null check also triggers a new search after
	/// the cached object is destroyed.
	/// </summary>
	public static MessageCoordinator Instance
	{
		get
		{
			if (gMessageCoordinator == null)
			{
				gMessageCoordinator = UnityEngine.Object.FindObjectOfType<MessageCoordinator>();
			}
			return gMessageCoordinator;
		}
	}

	/// <summary>
	/// Falls back to CurrentCOW when no message is showing or it has no definition.
	/// </summary>
	public CanCloseBy CurrentMsgCloseBy()
	{
		MessageInstance messageInstance = m_CurrentMessageInstances;
		if (messageInstance != null && messageInstance.m_CurrentMD != null)
		{
			return messageInstance.m_CurrentMD.m_CanCloseBy;
		}
		return CanCloseBy.CurrentCOW;
	}

	/// <summary>
	/// Falls back to the local player's id when no message is showing.
	/// </summary>
	public int CurrentMsgSender()
	{
		if (m_CurrentMessageInstances != null)
		{
			return m_CurrentMessageInstances.m_Initator;
		}
		return PhotonNetwork.player.ID;
	}

	public MessageType CurrentMessageType()
	{
		if (m_CurrentMessageInstances != null)
		{
			MessageInstance messageInstance = m_CurrentMessageInstances;
			return messageInstance.m_MessageType;
		}
		return MessageType.None;
	}

	/// <summary>
	/// All definitions must be added before SetFunc is called through the indexer; Add throws on a
	/// duplicate key. Several types share callbacks: both confirm types use ShowQuestConfirm,
	/// CultDeviceReveal reuses POI discovery, and EngageMessage reuses the quest close and check
	/// functions, which depend on the m_UserData that ShowEngageMessage sets.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_MessageDefs.Add(MessageType.ChaosChange, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.ChaosStatue, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.POIDiscover, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.CurrentCOW, true));
		m_MessageDefs.Add(MessageType.StoryQuestMessage, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.IntroStory, new MessageDefinition(CanCloseBy.Initator, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.SideQuestMessage, new MessageDefinition(CanCloseBy.MasterClient, ContinueBy.CurrentCOW, true));
		m_MessageDefs.Add(MessageType.SideQuestConfirm, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.CurrentCOW, true));
		m_MessageDefs.Add(MessageType.StoryQuestConfirm, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.GlobalMessage, new MessageDefinition(CanCloseBy.Anyone, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.Haunt, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		// The only definition built with stopSpectator false, so spectator mode keeps running
		// while it shows.
		m_MessageDefs.Add(MessageType.GlobalMessageCOW, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.CurrentCOW, false));
		m_MessageDefs.Add(MessageType.GeneralPortraitMsg, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.EndGameMessage, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.ChooseReward, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.CultDeviceReveal, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.EngageMessage, new MessageDefinition(CanCloseBy.CurrentCOW, ContinueBy.MasterClient, true));
		m_MessageDefs.Add(MessageType.SummaryScreen, new MessageDefinition(CanCloseBy.MasterClient, ContinueBy.MasterClient, true));
		m_MessageDefs[MessageType.ChaosChange].SetFunc(ShowChaosIncr, CloseChaosIncr, null, CheckPortraitMessageOpen, null);
		m_MessageDefs[MessageType.ChaosStatue].SetFunc(ShowChaosStatueMsg, CloseChaosStatueMsg, null, CheckPortraitMessageOpen, null);
		m_MessageDefs[MessageType.POIDiscover].SetFunc(ShowFindPoi, CloseFindPoi, null, CheckPortraitMessageOpen, null);
		m_MessageDefs[MessageType.StoryQuestMessage].SetFunc(ShowQuestMessage, CloseQuestMessage, CloseQuestMessagePart, CheckStoryQuestOpen, CheckStoryQuestOpenPart);
		// No close function, so a full close only marks it closed and continues the FSM; pages
		// advance through CloseStoryIntroCyclePart.
		m_MessageDefs[MessageType.IntroStory].SetFunc(ShowStoryIntroCycle, null, CloseStoryIntroCyclePart, null, null);
		m_MessageDefs[MessageType.SideQuestMessage].SetFunc(ShowSideQuestMsg, CloseSideQuestMsg, null, null, null);
		m_MessageDefs[MessageType.SideQuestConfirm].SetFunc(ShowQuestConfirm, CloseQuestConfirm, null, CheckQuestConfirmOpen, null);
		m_MessageDefs[MessageType.StoryQuestConfirm].SetFunc(ShowQuestConfirm, CloseQuestConfirm, null, CheckQuestConfirmOpen, null);
		m_MessageDefs[MessageType.GlobalMessage].SetFunc(ShowGlobalMessage, CloseGlobalMessage, null, CheckGlobalMessageOpen, null);
		m_MessageDefs[MessageType.Haunt].SetFunc(ShowHauntMessage, CloseHauntMessage, null, CheckPortraitMessageOpen, null);
		m_MessageDefs[MessageType.GlobalMessageCOW].SetFunc(ShowGlobalMessageCOW, CloseGlobalMessageCOW, null, CheckGlobalMessageOpen, null);
		m_MessageDefs[MessageType.GeneralPortraitMsg].SetFunc(ShowPortraitMessage, ClosePortraitMessage, null, CheckPortraitMessageOpen, null);
		m_MessageDefs[MessageType.EndGameMessage].SetFunc(ShowEndGameMessage, CloseEndGameMessage, null, null, null);
		m_MessageDefs[MessageType.ChooseReward].SetFunc(ShowChooseReward, CloseChooseReward, null, null, null);
		m_MessageDefs[MessageType.CultDeviceReveal].SetFunc(ShowFindPoi, CloseFindPoi, null, CheckPortraitMessageOpen, null);
		m_MessageDefs[MessageType.EngageMessage].SetFunc(ShowEngageMessage, CloseQuestMessage, CloseQuestMessagePart, CheckStoryQuestOpen, CheckStoryQuestOpenPart);
		m_MessageDefs[MessageType.SummaryScreen].SetFunc(ShowSummaryScreen, CloseSummaryScreen, null, CheckSummarScreenOpen, null);
	}

	public void ClearMessageInstance()
	{
		m_CurrentMessageInstances = null;
	}

	/// <summary>
	/// Entry point on the initiating client only; other clients take part through the RPC the
	/// coroutine sends.
	/// </summary>
	public void CoordinateMsg(ContinueFSM _cfsm, MessageType _msgType, params object[] arguments)
	{
		StartCoroutine(CoordinateMsg_CR(_cfsm, _msgType, arguments));
	}

	private IEnumerator CoordinateMsg_CR(ContinueFSM _cfsm, MessageType _msgType, params object[] arguments)
	{
		// Defers by one frame before taking an id and broadcasting.
		yield return null;
		// For example, with m_NextID at 4 this message gets id 4 and the next one id 5.
		int id = m_NextID;
		m_NextID++;
		// The first call keeps the caller's FSM; when appended requests re-enter through
		// CoordinateMessageCompleted the field is already set and keeps the original FSM.
		if (m_CurrentCFSM == null)
		{
			m_CurrentCFSM = _cfsm;
		}
		else
		{
			Debug.Log("CoordinateMsg Error");
		}
		// A fresh FSM per message, created with WaitClients.All and CoordinateMessageCompleted as
		// its callback; every client continues this FSM when it closes the message.
		ContinueFSM cfsm = new ContinueFSM(CoordinateMessageCompleted, ContinueFSM.WaitClients.All);
		// RPCAllSelf includes the sender, so the local instance is created by the same path as on
		// remote clients.
		RPCAllSelf("CoordinateMsgRPC", cfsm, PhotonNetwork.player.ID, id, _msgType, arguments);
	}

	/// <summary>
	/// Runs on the initiator with the close result. Queued requests come first: with two appended
	/// messages, three popups show in order and only then does the caller's FSM continue, with the
	/// last message's result.
	/// </summary>
	private void CoordinateMessageCompleted(object _v)
	{
		if (m_RequestQueue.Count > 0)
		{
			Request request = m_RequestQueue.Dequeue();
			CoordinateMsg(m_CurrentCFSM, request.m_MessageType, request.m_Params);
			return;
		}
		// The field is cleared before Continue so the continuation can start a new CoordinateMsg
		// with a free slot.
		ContinueFSM currentCFSM = m_CurrentCFSM;
		m_CurrentCFSM = null;
		currentCFSM.Continue(_v);
	}

	/// <summary>
	/// Only the initiator drains the queue, so the request is sent to that client. With no current
	/// message the request is logged and dropped.
	/// </summary>
	public void AppendCoordinateMsg(MessageType _msgType, params object[] arguments)
	{
		if (m_CurrentMessageInstances == null)
		{
			Debug.LogError("AppendCoordinateMsg");
			return;
		}
		RPC_Client("AppendCoordinateMsgRPC", new FTKPlayerID(0, m_CurrentMessageInstances.m_Initator), _msgType, arguments);
	}

	[PunRPC]
	public void AppendCoordinateMsgRPC(MessageType _msgType, object[] arguments)
	{
		Request request = new Request();
		request.m_MessageType = _msgType;
		request.m_Params = arguments;
		m_RequestQueue.Enqueue(request);
	}

	/// <summary>
	/// Runs on every client, including the sender, and builds the same instance under the same
	/// keys.
	/// </summary>
	[PunRPC]
	public void CoordinateMsgRPC(ContinueFSM _cfsm, int _sender, int _id, MessageType _msgType, params object[] arguments)
	{
		MessageInstance messageInstance = new MessageInstance();
		// Creates the inner map the first time a sender's message arrives on this client.
		if (!m_MessageInstances.ContainsKey(_sender))
		{
			m_MessageInstances[_sender] = new Dictionary<int, MessageInstance>();
		}
		m_MessageInstances[_sender][_id] = messageInstance;
		messageInstance.m_ID = _id;
		messageInstance.m_ContiueFSM = _cfsm;
		messageInstance.m_Initator = _sender;
		messageInstance.m_MessageType = _msgType;
		messageInstance.m_CurrentMD = m_MessageDefs[_msgType];
		messageInstance.m_Closed = false;
		// Delegates are reset first and then granted per CanCloseBy, so a client outside the rule
		// keeps nulls.
		messageInstance.m_GlobalCloseFunc = null;
		messageInstance.m_GlobalClosePartFunc = null;
		messageInstance.m_GlobalCloseFunc_1 = null;
		// Spectating pauses for most messages; CoordinateMsgCloseRPC_CR restarts it on close under
		// the same condition.
		if (GameFlow.Instance.m_SpectatorMode && messageInstance.m_CurrentMD.m_StopSpectator)
		{
			Movement.Instance.StopSpectator(true);
		}
		switch (messageInstance.m_CurrentMD.m_CanCloseBy)
		{
		case CanCloseBy.Anyone:
			messageInstance.m_GlobalCloseFunc = CoordinateMsgClose;
			messageInstance.m_GlobalCloseFunc_1 = CoordinateMsgClose_1;
			messageInstance.m_GlobalClosePartFunc = CoordinateMsgClosePart;
			break;
		case CanCloseBy.MasterClient:
			if (IsMasterClient)
			{
				messageInstance.m_GlobalCloseFunc = CoordinateMsgClose;
				messageInstance.m_GlobalCloseFunc_1 = CoordinateMsgClose_1;
				messageInstance.m_GlobalClosePartFunc = CoordinateMsgClosePart;
			}
			break;
		case CanCloseBy.CurrentCOW:
			// Granted only on the client that owns the current character.
			if (GameLogic.Instance.GetCurrentCOW().m_FTKPlayerID.IsLocal())
			{
				messageInstance.m_GlobalCloseFunc = CoordinateMsgClose;
				messageInstance.m_GlobalCloseFunc_1 = CoordinateMsgClose_1;
				messageInstance.m_GlobalClosePartFunc = CoordinateMsgClosePart;
			}
			break;
		case CanCloseBy.Initator:
			if (messageInstance.m_Initator == _sender)
			{
				messageInstance.m_GlobalCloseFunc = CoordinateMsgClose;
				messageInstance.m_GlobalCloseFunc_1 = CoordinateMsgClose_1;
				messageInstance.m_GlobalClosePartFunc = CoordinateMsgClosePart;
			}
			break;
		}
		// Made current before the show function runs, so queries made during showing see this
		// message.
		m_CurrentMessageInstances = messageInstance;
		if (messageInstance.m_CurrentMD.m_InitFunc != null)
		{
			messageInstance.m_CurrentMD.m_InitFunc(messageInstance, arguments);
		}
	}

	/// <summary>
	/// Skips broadcasting once this client has closed the message; the result passed on is null.
	/// </summary>
	private void CoordinateMsgClose(MessageInstance _mi)
	{
		if (!_mi.m_Closed)
		{
			// Sends the closer's id, so each receiver can tell whether the close began locally.
			RPCAllSelf("CoordinateMsgCloseRPC", PhotonNetwork.player.ID, _mi.m_Initator, _mi.m_ID, null);
		}
	}

	private void CoordinateMsgClose_1(MessageInstance _mi, object _o)
	{
		if (!_mi.m_Closed)
		{
			RPCAllSelf("CoordinateMsgCloseRPC", PhotonNetwork.player.ID, _mi.m_Initator, _mi.m_ID, _o);
		}
	}

	[PunRPC]
	public void CoordinateMsgCloseRPC(int _sender, int _initiator, int _id, object _o)
	{
		StartCoroutine(CoordinateMsgCloseRPC_CR(_sender, _initiator, _id, _o));
	}

	/// <summary>
	/// Polls each frame until this client has created the instance, so a close handled before the
	/// matching create is held rather than failing on the lookup.
	/// </summary>
	private IEnumerator CoordinateMsgCloseRPC_CR(int _sender, int _initiator, int _id, object _o)
	{
		while (!m_MessageInstances.ContainsKey(_initiator))
		{
			yield return null;
		}
		while (!m_MessageInstances[_initiator].ContainsKey(_id))
		{
			yield return null;
		}
		MessageInstance mi = m_MessageInstances[_initiator][_id];
		// Reported type becomes None at once, while the close may still be waiting for the UI.
		mi.m_MessageType = MessageType.None;
		// A second close for the same instance does nothing.
		if (!mi.m_Closed)
		{
			// The closing client skips the wait; other clients wait until their window is fully
			// open so the programmatic button press lands on an open window.
			if (!IsSenderLocal(_sender) && mi.m_CurrentMD.m_CheckIsOpenFunc != null)
			{
				while (!mi.m_CurrentMD.m_CheckIsOpenFunc(mi))
				{
					yield return null;
				}
			}
			// Order: type-specific close, mark closed, clear current, continue the FSM with the
			// result, then resume spectating.
			if (mi.m_CurrentMD.m_CloseFunc != null)
			{
				mi.m_CurrentMD.m_CloseFunc(mi, _sender);
			}
			mi.m_Closed = true;
			// Clears whichever instance is current, not only this one.
			ClearMessageInstance();
			mi.m_ContiueFSM.Continue(_o);
			if (GameFlow.Instance.m_SpectatorMode && mi.m_CurrentMD.m_StopSpectator)
			{
				Movement.Instance.StartSpectator();
			}
		}
	}

	/// <summary>
	/// Broadcasts with the page's own FSM and index; unlike full close, there is no m_Closed guard.
	/// </summary>
	private void CoordinateMsgClosePart(MessageInstance _mi, ContinueFSM _cfsm, int _pageIndex)
	{
		RPCAllSelf("CoordinateMsgClosePartRPC", PhotonNetwork.player.ID, _mi.m_Initator, _mi.m_ID, _cfsm, _pageIndex);
	}

	[PunRPC]
	public void CoordinateMsgClosePartRPC(int _sender, int _initiator, int _id, ContinueFSM _cfsm, int _pageIndex)
	{
		StartCoroutine(CoordinateMsgClosePartRPC_CR(_sender, _initiator, _id, _cfsm, _pageIndex));
	}

	/// <summary>
	/// Same wait-for-instance pattern as the full close, then an optional per-page open wait before
	/// the part-close function runs.
	/// </summary>
	private IEnumerator CoordinateMsgClosePartRPC_CR(int _sender, int _initiator, int _id, ContinueFSM _cfsm, int _pageIndex)
	{
		while (!m_MessageInstances.ContainsKey(_initiator))
		{
			yield return null;
		}
		while (!m_MessageInstances[_initiator].ContainsKey(_id))
		{
			yield return null;
		}
		MessageInstance mi = m_MessageInstances[_initiator][_id];
		if (!IsSenderLocal(_sender) && mi.m_CurrentMD.m_CheckIsPartOpenFunc != null)
		{
			while (!mi.m_CurrentMD.m_CheckIsPartOpenFunc(mi, _pageIndex))
			{
				yield return null;
			}
		}
		mi.m_CurrentMD.m_ClosePartFunc(mi, _sender, _cfsm, _pageIndex);
	}

	/// <summary>
	/// arguments[0] is chaos before and arguments[1] the change. For example, before 2 and change
	/// +1 give after 3; with five increase messages the index is min(4, 2) = 2. A change of 0 takes
	/// the decrease branch. The summary only shows when after is above 0.
	/// </summary>
	public void ShowChaosIncr(MessageInstance _mi, params object[] arguments)
	{
		int chaosBefore = (int)arguments[0];
		int chaosChange = (int)arguments[1];
		int chaosAfter = chaosBefore + chaosChange;
		m_ChaosChange = chaosChange;
		uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Overworld);
		string message = string.Empty;
		string secondaryMessage = string.Empty;
		string chaosSummary = string.Empty;
		string resource = string.Empty;
		GameLogic.EventType chaosType = GameFlow.Instance.GameDifficulty.m_ChaosType;
		if (chaosChange > 0)
		{
			if (GameDefinition.Instance.m_ChaosIncreaseMessage.Count > 0)
			{
				// Clamped to the last message, so with five messages a chaos of 9 still uses index
				// 4.
				int index = Mathf.Min(GameDefinition.Instance.m_ChaosIncreaseMessage.Count - 1, chaosAfter - 1);
				string messageKey = GameDefinition.Instance.m_ChaosIncreaseMessage[index];
				message = FTKHub.Localized<Google2u.TextMisc>(messageKey);
			}
			if (!string.IsNullOrEmpty(GameDefinition.Instance.m_ChaosIncreaseSecondaryMessage))
			{
				secondaryMessage = FTKHub.Localized<Google2u.TextMisc>(GameDefinition.Instance.m_ChaosIncreaseSecondaryMessage);
			}
			resource = "Play_sfx_gui_chaos_increase";
		}
		else
		{
			if (!string.IsNullOrEmpty(GameDefinition.Instance.m_ChaosDecreaseMessage))
			{
				message = FTKHub.Localized<Google2u.TextMisc>(GameDefinition.Instance.m_ChaosDecreaseMessage);
			}
			if (!string.IsNullOrEmpty(GameDefinition.Instance.m_ChaosDecreaseMessageSecondary))
			{
				// Formats the stored change itself, which is negative on this path.
				secondaryMessage = string.Format(FTKHub.Localized<Google2u.TextMisc>(GameDefinition.Instance.m_ChaosDecreaseMessageSecondary), m_ChaosChange);
			}
			resource = "Play_sfx_gui_chaos_decrease";
		}
		if (chaosAfter > 0)
		{
			chaosSummary = GameFlow.Instance.GetChaosSummaryString(chaosAfter);
		}
		_mi.m_FlashChaosMeter = null;
		_mi.m_FlashChaosEvent = null;
		// Meter flash runs unless both before and change are 0 or less; the first-chaos flash runs
		// only when after is below 0.
		if (chaosBefore > 0 || chaosChange > 0)
		{
			_mi.m_FlashChaosMeter = StartCoroutine(uiGameTrackerHUD.Instance.FlashChaosCoroutine(chaosBefore, chaosChange));
		}
		if (chaosAfter < 0)
		{
			_mi.m_FlashChaosEvent = StartCoroutine(uiGameTrackerHUD.Instance.m_ConveyorBelt.FlashFirstChaosCR());
		}
		GridEditor.FTK_talkingHead.ID messageTalker = GameDefinition.Instance.m_GeneralMessageTalker;
		// The close delegate is null on clients not allowed to close, and HasCloseFunc tells the
		// UI which case applies.
		FTKUI.Instance.EnablePortraitMessage(messageTalker, FTKUI.GetPortraitMessageObjectiveString(message, secondaryMessage, chaosSummary), _mi.GetCloseFunc(), 0.5f, GameLogic.Instance.GetCurrentCOW().gameObject, resource, true, _mi.HasCloseFunc());
	}

	/// <summary>
	/// Runs on every client and applies the stored change at close time to the current chaos; for
	/// example a change of -2 calls ReduceChaos(2), while 0 or more calls SetChaos with the sum.
	/// </summary>
	public void CloseChaosIncr(MessageInstance _mi, int _sender)
	{
		// Chaos tutorial only in single player outside the pirate adventure.
		if (GameLogic.Instance.IsSinglePlayer() && !GameDefinition.Instance.IsPirateAdventure())
		{
			FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.Chaos, false, true);
		}
		if (!IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		if (_mi.m_FlashChaosMeter != null)
		{
			StopCoroutine(_mi.m_FlashChaosMeter);
		}
		if (_mi.m_FlashChaosEvent != null)
		{
			StopCoroutine(_mi.m_FlashChaosEvent);
		}
		int newChaos = GameFlow.Instance.m_Chaos + m_ChaosChange;
		if (m_ChaosChange >= 0)
		{
			GameFlow.Instance.SetChaos(newChaos);
		}
		else
		{
			GameFlow.Instance.ReduceChaos(-m_ChaosChange);
		}
	}

	public void ShowChaosStatueMsg(MessageInstance _mi, params object[] arguments)
	{
		_mi.m_MessageType = MessageType.ChaosStatue;
		GridEditor.FTK_talkingHead.ID currentQuestTalker = GameEventManager.Instance.GetCurrentQuestTalker();
		// Localization key is built from the current quest talker's name.
		string statueMessage = FTKHub.Localized<Google2u.TextStory>("STR_" + currentQuestTalker.ToString() + "VexorStatue");
		string resource = "Play_gui_ex_text_dsplay";
		FTKUI.Instance.EnablePortraitMessage(currentQuestTalker, FTKUI.GetPortraitMessageObjectiveString(statueMessage, string.Empty, string.Empty), _mi.GetCloseFunc(), 0.5f, GameLogic.Instance.GetCurrentCOW().gameObject, resource, true, _mi.HasCloseFunc());
	}

	public void CloseChaosStatueMsg(MessageInstance _mi, int _sender)
	{
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		if (!IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// _arguments[1] is the HexLandID and _arguments[2] an optional message key. The current
	/// character's animation is frozen here and resumed in CloseFindPoi.
	/// </summary>
	public void ShowFindPoi(MessageInstance _mi, params object[] _arguments)
	{
		AudioManager.Instance.StopBoatMoveSound();
		int playerID = (int)_arguments[0];
		HexLandID hexLandID = (HexLandID)_arguments[1];
		string messageKey = (string)_arguments[2];
		GameLogic.Instance.GetCurrentCOW().m_Avatar.m_Animator.speed = 0f;
		HexLand hexLand = hexLandID.GetHexLand();
		MiniHexInfo poi = hexLand.GetPOI();
		poi.FindPoi(true, true);
		string message = string.Empty;
		Quest currentQuest = GameEventManager.Instance.m_CurrentQuest;
		List<QuestDestInfo> destInfos = new List<QuestDestInfo>();
		if (currentQuest != null)
		{
			destInfos = currentQuest.GetDestinationInfos();
		}
		GameStage cappedStage = GameDefinition.Instance.GetCappedStage(poi.m_HexLand.m_HexInfo.m_Realm);
		int xpReward = cappedStage.GetXpReward(GameStage.GenericRewardTier.VeryLow, GridEditor.FTK_progressionTier.ID.None);
		// Only the owning client grants XP, so the reward is applied once even though every client
		// runs this.
		if (GameLogic.Instance.GetCurrentCOW().IsOwner)
		{
			GameLogic.Instance.GetCurrentCOW().m_CharacterStats.UpdateXP(xpReward, true, true);
		}
		GridEditor.FTK_talkingHead.ID regionalMessageTalker = GameDefinition.Instance.GetGameStage().m_RegionalMessageTalker;
		bool isQuestDestination = false;
		foreach (QuestDestInfo destInfo in destInfos)
		{
			if (destInfo.m_HexLand == hexLand)
			{
				isQuestDestination = true;
				break;
			}
		}
		// Message choice: a current-quest destination uses the quest talker and highlights the
		// hex; with no key, a haunt gets its scourge text and any other POI the regional random
		// text; otherwise the given key is formatted with the POI name.
		if (isQuestDestination)
		{
			regionalMessageTalker = GameEventManager.Instance.GetCurrentQuestTalker();
			poi.HighlightHex(true, true);
			string poiRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, poi.GetPOIDisplayValue());
			message = FTKHub.Localized<Google2u.TextMisc>(GridEditor.FTK_talkingHeadDB.Get(regionalMessageTalker).m_FoundQuestObjective);
			message = string.Format(message, poiRichText);
		}
		else if (string.IsNullOrEmpty(messageKey))
		{
			if (poi is MiniHexHaunt)
			{
				MiniHexHaunt miniHexHaunt = (MiniHexHaunt)poi;
				string hauntRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_ScourgeColor, true, miniHexHaunt.GetPOIDisplayValue());
				string scourgeRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_ScourgeColor, true, GridEditor.FTK_enemyCombatDB.GetDB().GetEntry(miniHexHaunt.GetHauntDBEntry().m_Scourge).GetEnemyDisplay());
				message = FTKHub.Localized<Google2u.TextMisc>("STR_FindPoiHaunt");
				message = string.Format(message, hauntRichText, scourgeRichText);
			}
			else
			{
				string poiRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, poi.GetPOIDisplayValue());
				message = FTKHub.Localized<Google2u.TextMisc>(GridEditor.FTK_talkingHeadDB.Get(regionalMessageTalker).m_FoundRandomPoi);
				message = string.Format(message, poiRichText);
			}
		}
		else
		{
			string poiRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, poi.GetPOIDisplayValue());
			message = FTKHub.Localized<Google2u.TextMisc>(messageKey);
			message = string.Format(message, poiRichText);
		}
		string foundInfoString = poi.GetFoundInfoString();
		string skipTick = string.Empty;
		FTKHub.Instance.m_CameraShakeManager.CameraShake(1, FTKHub.Instance.m_OverworldCamera);
		AudioManager.Instance.AudioEvent("Play_gui_ex_poi_location_reveal", null);
		FTKUI.Instance.EnablePortraitMessage(regionalMessageTalker, FTKUI.GetPortraitMessageObjectiveString(message, skipTick, foundInfoString), _mi.GetCloseFunc(), 0.5f, null, "Play_gui_ex_text_dsplay", true, _mi.HasCloseFunc());
		// Camera follows the POI until CloseFindPoi hands it back to the current character.
		poi.m_FollowHelper.SetCameraTarget(true);
	}

	public void CloseFindPoi(MessageInstance _mi, int _sender)
	{
		if (!IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;
		GameLogic.Instance.GetCurrentCOW().SetCameraTarget(true);
		GameLogic.Instance.GetCurrentCOW().m_Avatar.m_Animator.speed = 1f;
	}

	/// <summary>
	/// _arguments[0] indexes m_QuestTable and _arguments[1] is the QuestMessageType; a Complete
	/// message marks the quest completed on every client.
	/// </summary>
	public void ShowQuestMessage(MessageInstance _mi, params object[] _arguments)
	{
		uiQuestMarkerManager.Instance.m_CanvasGroup.ignoreParentGroups = true;
		Action closeFunc = _mi.GetCloseFunc();
		Action<ContinueFSM, int> closePartFunc = _mi.GetClosePartFunc();
		bool closeFuncAvaliable = false;
		closeFuncAvaliable = _mi.HasCloseFunc();
		int questID = (int)_arguments[0];
		Quest quest = GameLogic.Instance.m_QuestTable[questID];
		GameEventManager.QuestMessageType questMessageType = (GameEventManager.QuestMessageType)_arguments[1];
		if (questMessageType == GameEventManager.QuestMessageType.Complete)
		{
			quest.m_IsCompleted = true;
		}
		// A confirm follows unless this is a Start message for a story quest flagged as having
		// none.
		bool hasQuestConfirm = true;
		if (questMessageType == GameEventManager.QuestMessageType.Start && quest.m_StoryQuest.m_NoQuestConfirmMsg)
		{
			hasQuestConfirm = false;
		}
		_mi.m_UserData = new object[2]
		{
			questMessageType,
			hasQuestConfirm
		};
		MessagePresenter.Instance.PresentMessage(_mi.m_ID, closeFunc, closePartFunc, quest, questMessageType, closeFuncAvaliable);
	}

	public void ShowEngageMessage(MessageInstance _mi, params object[] _arguments)
	{
		uiQuestMarkerManager.Instance.m_CanvasGroup.ignoreParentGroups = true;
		Action closeFunc = _mi.GetCloseFunc();
		Action<ContinueFSM, int> closePartFunc = _mi.GetClosePartFunc();
		bool closeFuncAvaliable = false;
		closeFuncAvaliable = _mi.HasCloseFunc();
		// Engage with false means CheckStoryQuestOpen always returns true and CloseQuestMessage
		// does nothing, since neither value is Start.
		_mi.m_UserData = new object[2]
		{
			GameEventManager.QuestMessageType.Engage,
			false
		};
		EngageMessageType engageMessageType = (EngageMessageType)_arguments[0];
		switch (engageMessageType)
		{
		case EngageMessageType.EnemySet:
		{
			GridEditor.FTK_enemySet.ID enemySetID = (GridEditor.FTK_enemySet.ID)_arguments[1];
			MessagePresenter.Instance.PresentMessage(_mi.m_ID, closeFunc, closePartFunc, EngageMessageType.EnemySet, (int)enemySetID, closeFuncAvaliable);
			break;
		}
		case EngageMessageType.DungeonMiniEncounterEnd:
		case EngageMessageType.DungeonMiniEncounterStart:
		{
			GridEditor.FTK_dungeonEncounter.ID dungeonEncounterID = (GridEditor.FTK_dungeonEncounter.ID)_arguments[1];
			MessagePresenter.Instance.PresentMessage(_mi.m_ID, closeFunc, closePartFunc, engageMessageType, (int)dungeonEncounterID, closeFuncAvaliable);
			break;
		}
		case EngageMessageType.MessageID:
		{
			GridEditor.FTK_Message.ID messageID = (GridEditor.FTK_Message.ID)_arguments[1];
			MessagePresenter.Instance.PresentMessage(_mi.m_ID, closeFunc, closePartFunc, engageMessageType, (int)messageID, closeFuncAvaliable);
			break;
		}
		}
	}

	/// <summary>
	/// Remote clients press the quest confirm's button only for a Start message that has a confirm
	/// window.
	/// </summary>
	public void CloseQuestMessage(MessageInstance _mi, int _sender)
	{
		if (!IsSenderLocal(_sender))
		{
			object[] userData = (object[])_mi.m_UserData;
			GameEventManager.QuestMessageType questMessageType = (GameEventManager.QuestMessageType)userData[0];
			if (questMessageType == GameEventManager.QuestMessageType.Start)
			{
				bool hasQuestConfirm = (bool)userData[1];
				if (hasQuestConfirm)
				{
					FTKUI.Instance.m_QuestConfirm.UseOkayButton();
				}
			}
		}
	}

	/// <summary>
	/// Every client continues the page FSM; remote clients first press the portrait button unless
	/// that page's talker is game code.
	/// </summary>
	public void CloseQuestMessagePart(MessageInstance _mi, int _sender, ContinueFSM _cfsm, int _pageIndex)
	{
		if (!IsSenderLocal(_sender))
		{
			if (!MessagePresenter.Instance.IsMessageTalkerGameCode(_pageIndex))
			{
				FTKUI.Instance.m_PortraitMessage.UseOkayButton();
			}
			_cfsm.Continue(null);
		}
		else
		{
			_cfsm.Continue(null);
		}
	}

	/// <summary>
	/// Only a Start message with a confirm waits for the confirm window; every other case counts as
	/// open.
	/// </summary>
	private bool CheckStoryQuestOpen(MessageInstance _mi)
	{
		object[] userData = (object[])_mi.m_UserData;
		GameEventManager.QuestMessageType questMessageType = (GameEventManager.QuestMessageType)userData[0];
		if (questMessageType == GameEventManager.QuestMessageType.Start)
		{
			bool hasQuestConfirm = (bool)userData[1];
			if (!hasQuestConfirm || CheckQuestConfirmOpen(_mi))
			{
				return true;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// False until the presenter shows this instance. A game-code page counts as open once the
	/// presenter has moved past it, for example page 2 when the current page is 3; other pages wait
	/// for the portrait window.
	/// </summary>
	private bool CheckStoryQuestOpenPart(MessageInstance _mi, int _pageIndex)
	{
		object[] userData = (object[])_mi.m_UserData;
		GameEventManager.QuestMessageType questMessageType = (GameEventManager.QuestMessageType)userData[0];
		if (MessagePresenter.Instance.m_MessageInstanceID != _mi.m_ID)
		{
			return false;
		}
		if (MessagePresenter.Instance.IsMessageTalkerGameCode(_pageIndex))
		{
			return MessagePresenter.Instance.m_CurrentPageIndex > _pageIndex;
		}
		return CheckPortraitMessageOpen(_mi);
	}

	public void ShowStoryIntroCycle(MessageInstance _mi, params object[] _arguments)
	{
		// The third argument tells the intro whether this client initiated the message.
		uiStartGame.Instance.m_StoryIntroCycle.ShowStory(_mi.GetCloseFunc(), _mi.GetClosePartFunc(), IsSenderLocal(_mi.m_Initator));
	}

	/// <summary>
	/// Advances the intro a page on every client; the page FSM is not continued here.
	/// </summary>
	public void CloseStoryIntroCyclePart(MessageInstance _mi, int _sender, ContinueFSM _cfsm, int _pageIndex)
	{
		uiStartGame.Instance.m_StoryIntroCycle.FadeNextPage();
	}

	/// <summary>
	/// First handshake: the master waits for every other client to report ready, then starts
	/// ShowSideQuestMsgReady; other clients only report ready.
	/// </summary>
	public void ShowSideQuestMsg(MessageInstance _mi, params object[] _args)
	{
		int questID = (int)_args[0];
		_mi.m_MessageType = MessageType.SideQuestMessage;
		m_SideQuest = GameLogic.Instance.m_QuestTable[questID];
		if (IsMasterClient)
		{
			WaitForClientReadyNotSelf(MsgCoShowSideQuest, delegate
			{
				ShowSideQuestMsgReady(_mi.m_Initator, _mi.m_ID);
			});
		}
		else
		{
			ClientReady(MsgCoShowSideQuest);
		}
	}

	/// <summary>
	/// On the master this waits on the second key with the close delegate and relays the call to
	/// other clients. SideQuestMessage closes by MasterClient, so the master's delegate is
	/// non-null, and the message closes once each client's camera tour reports ready.
	/// </summary>
	[PunRPC]
	public void ShowSideQuestMsgReady(int _initiator, int _id)
	{
		MessageInstance messageInstance = m_MessageInstances[_initiator][_id];
		if (IsMasterClient)
		{
			WaitForClientReady(MsgCoShowSideQuest2, messageInstance.GetCloseFunc());
			RPCAllButSelf("ShowSideQuestMsgReady", _initiator, _id);
		}
		StartCoroutine(SideQuestCentreCameraCoroutine());
	}

	/// <summary>
	/// Returns true while still waiting: no POI, an airship with no ground POI, no marker yet for
	/// this quest, or a marker that has not landed.
	/// </summary>
	private bool WaitForMarkerAndPOI(HexLand _hl, int _questID)
	{
		if (_hl.GetPOI() == null)
		{
			return true;
		}
		if (_hl.m_AirPOI && _hl.m_AirPOI.m_MiniHexType == MiniHexInfo.MiniHexType.AirShip && _hl.m_POI == null)
		{
			return true;
		}
		MiniHexInfo poi = _hl.GetPOI();
		if (!poi.m_QuestMarkers.ContainsKey(_questID))
		{
			return true;
		}
		uiQuestMarker questMarker = poi.m_QuestMarkers[_questID];
		return !questMarker.m_MarkerLanded;
	}

	/// <summary>
	/// For each destination: pan and wait until the camera is within 0.01, reveal unless hidden,
	/// play the cue, commence the quest and wait for its marker on the first one, then hold for the
	/// configured delay.
	/// </summary>
	private IEnumerator SideQuestCentreCameraCoroutine()
	{
		yield return new WaitForSeconds(MessagePresenter.Instance.m_InitialDelay);
		List<QuestDestInfo> destInfos = m_SideQuest.GetDestinationInfos();
		Debug.Log("SideQuestCentreCameraCoroutine starting");
		for (int i = 0; i < destInfos.Count; i++)
		{
			QuestDestInfo destInfo = destInfos[i];
			OverworldCamera.Instance.m_RtsCamera.FollowPosition(destInfo.m_CameraPanPos, false, false);
			CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.01f);
			Debug.Log("SideQuestCentreCameraCoroutine 1");
			while (!checkDist.CloseEnough())
			{
				yield return null;
			}
			if (!destInfo.m_Hidden)
			{
				destInfo.m_HexLand.RevealNeighbor();
			}
			AudioManager.Instance.AudioEvent("Play_sfx_gui_reveal_sidequest", null);
			bool waitMarker = false;
			if (i == 0)
			{
				gWaitForMarker = true;
				waitMarker = true;
				m_SideQuest.Commence();
			}
			if (waitMarker)
			{
				Debug.Log("SideQuestCentreCameraCoroutine 2");
				while (WaitForMarkerAndPOI(destInfo.m_HexLand, m_SideQuest.m_QuestID))
				{
					yield return null;
				}
			}
			float t = Time.time + MessagePresenter.Instance.m_DelayBetweenLocation;
			Debug.Log("SideQuestCentreCameraCoroutine 3");
			while (Time.time < t)
			{
				yield return null;
			}
			Debug.Log("SideQuestCentreCameraCoroutine 4");
		}
		// Signals the second handshake once the tour ends on this client.
		ClientReady(MsgCoShowSideQuest2);
	}

	/// <summary>
	/// Runs on every client and restores menu, movement, HUD location and camera focus.
	/// </summary>
	public void CloseSideQuestMsg(MessageInstance _mi, int _sender)
	{
		Debug.Log("SideQuestCentreCameraCoroutine done");
		uiGetQuestMenu.Instance.m_BackButton.interactable = true;
		Movement.Instance.enabled = true;
		CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
		uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(currentCOW);
		currentCOW.SetCameraTarget(true);
	}

	/// <summary>
	/// _args[0] indexes m_QuestTable. Only permitted clients get an FSM wrapping the close delegate
	/// and isMessage true.
	/// </summary>
	public void ShowQuestConfirm(MessageInstance _mi, params object[] _args)
	{
		int questID = (int)_args[0];
		Quest quest = GameLogic.Instance.m_QuestTable[questID];
		bool isMessage = false;
		ContinueFSM cfsm = null;
		if (_mi.HasCloseFunc())
		{
			isMessage = true;
			cfsm = new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self);
		}
		string displayHeaderString = FTKHub.Localized<Google2u.TextMisc>("STR_quest");
		FTKUI.Instance.m_QuestConfirm.InitializeMessage(FTKInput.InputMode.InGameUI, quest, displayHeaderString, isMessage, cfsm, 0.5f);
	}

	public void CloseQuestConfirm(MessageInstance _mi, int _sender)
	{
		if (!IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_QuestConfirm.UseOkayButton();
		}
	}

	public void ShowGlobalMessage(MessageInstance _mi, params object[] _args)
	{
		string message = (string)_args[0];
		// Unboxing needs a boxed float; a boxed int here throws InvalidCastException.
		float inOutHoldTime = (float)_args[1];
		// GlobalMessage closes by Anyone, so the delegate is never null here.
		ContinueFSM cfsm = new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self);
		FTKUI.Instance.EnableGlobalMessage(message, cfsm, inOutHoldTime, FTKInput.InputMode.SystemUI, true, false);
	}

	public void CloseGlobalMessage(MessageInstance _mi, int _sender)
	{
		if (!IsSenderLocal(_sender) && !_mi.m_Closed)
		{
			FTKUI.Instance.m_GlobalMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// Same argument layout as ShowGlobalMessage, but only permitted clients get an FSM and it uses
	/// in-game input mode.
	/// </summary>
	public void ShowGlobalMessageCOW(MessageInstance _mi, params object[] _args)
	{
		string message = (string)_args[0];
		float inOutHoldTime = (float)_args[1];
		ContinueFSM cfsm = null;
		if (_mi.HasCloseFunc())
		{
			cfsm = new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self);
		}
		FTKUI.Instance.EnableGlobalMessage(message, cfsm, inOutHoldTime, FTKInput.InputMode.InGameUI, _mi.HasCloseFunc(), false);
	}

	public void CloseGlobalMessageCOW(MessageInstance _mi, int _sender)
	{
		if (!IsSenderLocal(_sender) && !_mi.m_Closed)
		{
			FTKUI.Instance.m_GlobalMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// _args[0] must point at a haunt POI, or the cast throws InvalidCastException; text keys and
	/// talker come from the haunt's id string.
	/// </summary>
	public void ShowHauntMessage(MessageInstance _mi, params object[] _args)
	{
		HexLandID hauntHexID = (HexLandID)_args[0];
		MiniHexHaunt miniHexHaunt = (MiniHexHaunt)hauntHexID.GetHexLand().GetPOI();
		string activateMessage = FTKHub.Localized<Google2u.TextCharacters>("STR_" + miniHexHaunt.GetIDString() + "Activate");
		string globalEffectLabel = FTKHub.Localized<Google2u.TextMisc>("STR_GlobalEffect");
		string effectDescription = FTKHub.Localized<Google2u.TextInfo>("STR_" + miniHexHaunt.GetIDString() + "Effect");
		effectDescription = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_ScourgeColor, true, effectDescription);
		GridEditor.FTK_talkingHead.ID id = GridEditor.FTK_talkingHead.GetEnum(miniHexHaunt.GetIDString());
		FTKUI.Instance.EnablePortraitMessage(id, FTKUI.GetPortraitMessageObjectiveString(activateMessage, globalEffectLabel, effectDescription), _mi.GetCloseFunc(), 1f, miniHexHaunt.gameObject, "Play_gui_ex_text_dsplay", _mi.HasCloseFunc(), true);
	}

	public void CloseHauntMessage(MessageInstance _mi, int _sender)
	{
		if (!IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// _args[0] is the talker and _args[1] text shown as given, without localization here.
	/// </summary>
	public void ShowPortraitMessage(MessageInstance _mi, params object[] _args)
	{
		GridEditor.FTK_talkingHead.ID talker = (GridEditor.FTK_talkingHead.ID)_args[0];
		string message = (string)_args[1];
		FTKUI.Instance.EnablePortraitMessage(talker, message, _mi.GetCloseFunc(), 1f, GameLogic.Instance.GetCurrentCOW().gameObject, "Play_gui_ex_text_dsplay", _mi.HasCloseFunc(), true);
	}

	public void ClosePortraitMessage(MessageInstance _mi, int _sender)
	{
		if (!IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_PortraitMessage.UseOkayButton();
		}
	}

	/// <summary>
	/// Permitted clients resume their close FSM after the tutorial's next flasher.
	/// </summary>
	public void ShowEndGameMessage(MessageInstance _mi, params object[] _args)
	{
		FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.EndGame, true, _mi.HasCloseFunc());
		if (_mi.HasCloseFunc())
		{
			FTKTutorial.Instance.ResumeAfterNextFlasher(new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self));
		}
	}

	/// <summary>
	/// The closing client sends Continue to the quest-status FSM; the others close their tutorial.
	/// </summary>
	public void CloseEndGameMessage(MessageInstance _mi, int _sender)
	{
		if (IsSenderLocal(_sender))
		{
			GameEventManager.Instance.m_CheckQuestStatusFSM.SendEvent("Continue");
		}
		else
		{
			FTKTutorial.Instance.CloseCurrentTutorial();
		}
	}

	/// <summary>
	/// Uses the result-carrying delegate, so the chosen reward object reaches the FSM Continue on
	/// every client.
	/// </summary>
	public void ShowChooseReward(MessageInstance _mi, params object[] _args)
	{
		bool closeFuncAvaliable = _mi.HasCloseFunc();
		CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
		string title = (string)_args[0];
		GridEditor.FTK_chooseReward.ID optionListID = (GridEditor.FTK_chooseReward.ID)_args[1];
		FTKUI.Instance.m_ChooseRewardMenu.InitializeFromDatabase(title, currentCOW, optionListID, new ContinueFSM(_mi.GetCloseFunc_1(), ContinueFSM.WaitClients.Self));
	}

	/// <summary>
	/// Remote clients finish and close the menu that the closer already handled.
	/// </summary>
	public void CloseChooseReward(MessageInstance _mi, int _sender)
	{
		if (!IsSenderLocal(_sender))
		{
			FTKUI.Instance.m_ChooseRewardMenu.ClickFinished();
			FTKUI.Instance.m_ChooseRewardMenu.Close();
		}
	}

	[PunRPC]
	public void ShowEncounterMenu(bool _isOpen, bool _isRevival, HexLandID _hexID, uiEnemyPoiMenu.Mode _enemyMode, ContinueFSM _cfsm)
	{
		CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
		if (_isOpen)
		{
			if (!currentCOW.IsOwner && GameFlow.Instance.m_SpectatorMode)
			{
				Movement.Instance.StopSpectator(true);
			}
			StartCoroutine(ShowEncounterMenuCR(_isRevival, _hexID, _enemyMode, _cfsm));
		}
		else
		{
			StartCoroutine(ShutEncounterMenuCR(currentCOW));
		}
	}

	/// <summary>
	/// Waits until the current character reaches the target hex. The owner gets the caller's FSM,
	/// while others get a local Self FSM so their menu never drives the caller's flow.
	/// </summary>
	private IEnumerator ShowEncounterMenuCR(bool _isRevival, HexLandID _hexID, uiEnemyPoiMenu.Mode _enemyMode, ContinueFSM _cfsm)
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		while (cow.m_HexLand.GetHexLandID() != _hexID)
		{
			yield return null;
		}
		if (cow.m_HexLand.GetPOI())
		{
			switch (cow.m_HexLand.GetPOI().m_MiniHexType)
			{
			case MiniHexInfo.MiniHexType.Enemy:
			case MiniHexInfo.MiniHexType.EnemyCamp:
				FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = _enemyMode;
				break;
			}
		}
		cow.m_HadEncounterThisHex = true;
		if (cow.IsOwner)
		{
			FTKUI.Instance.m_EncounterMenu.m_ContinueFSM = _cfsm;
		}
		else
		{
			FTKUI.Instance.m_EncounterMenu.m_ContinueFSM = new ContinueFSM(ContinueFSM.WaitClients.Self);
		}
		if (_isRevival)
		{
			FTKUI.Instance.m_EncounterMenu.m_MenuFSM.SendEvent("initializeRevival");
		}
		else
		{
			FTKUI.Instance.m_EncounterMenu.m_MenuFSM.SendEvent("initialize");
		}
	}

	/// <summary>
	/// Waits until the menu reaches an open state and its panel finishes zooming, so menuFinished
	/// is not sent mid-transition; non-owners regain panel input and resume spectating.
	/// </summary>
	private IEnumerator ShutEncounterMenuCR(CharacterOverworld _cow)
	{
		while (FTKUI.Instance.m_EncounterMenu.m_MenuFSM.ActiveStateName != "EnableMenu" && FTKUI.Instance.m_EncounterMenu.m_MenuFSM.ActiveStateName != "Revival Menu")
		{
			yield return null;
		}
		while (!FTKUI.Instance.m_EncounterMenu.m_ActiveSubPanel.m_ZoomFinished)
		{
			yield return null;
		}
		if (!_cow.IsOwner)
		{
			CanvasGroup otherPanelGroup = uiCanvasGroupOtherPanel.Instance.GetComponent<CanvasGroup>();
			otherPanelGroup.interactable = true;
			otherPanelGroup.blocksRaycasts = true;
			if (GameFlow.Instance.m_SpectatorMode)
			{
				Movement.Instance.StartSpectator();
			}
		}
		FTKUI.Instance.m_EncounterMenu.m_MenuFSM.SendEvent("menuFinished");
	}

	/// <summary>
	/// Local selection already happened, so only the other clients mirror it.
	/// </summary>
	public void SelectEncounterAction(SubPanelBaseBase.ButtonID _bid)
	{
		RPCAllButSelf("SelectEncounterActionRPC", _bid);
	}

	[PunRPC]
	public void SelectEncounterActionRPC(SubPanelBaseBase.ButtonID _bid)
	{
		if (FTKUI.Instance.m_EncounterMenu.m_ActiveSubPanel)
		{
			FTKUI.Instance.m_EncounterMenu.m_ActiveSubPanel.RemoteButtonSelected(_bid);
		}
	}

	public void ShowSummaryScreen(MessageInstance _mi, params object[] _args)
	{
		ContinueFSM continueFSM = null;
		HexLandID hexLandID = (HexLandID)_args[0];
		if (_mi.HasCloseFunc())
		{
			continueFSM = new ContinueFSM(_mi.GetCloseFunc(), ContinueFSM.WaitClients.Self);
		}
		uiSummaryScreen.Instance.Show(hexLandID, continueFSM, _mi.HasCloseFunc());
	}

	public void CloseSummaryScreen(MessageInstance _mi, int _sender)
	{
		if (!IsSenderLocal(_sender) && !_mi.m_Closed)
		{
			uiSummaryScreen.Instance.CloseSummary();
		}
	}

	public bool CheckSummarScreenOpen(MessageInstance _mi)
	{
		return uiSummaryScreen.Instance.IsOpen();
	}

	public void ShowSlotLegendDungeonEncounterText(bool _open, CharacterOverworld _cow, GridEditor.FTK_dungeonMiniEncounter.ID _id, object[] _o)
	{
		RPCAllSelf("ShowSlotLegendDungeonEncounterTextRPC", _open, _cow.m_FTKPlayerID, _id, _o);
	}

	[PunRPC]
	public void ShowSlotLegendDungeonEncounterTextRPC(bool _open, FTKPlayerID _cowID, GridEditor.FTK_dungeonMiniEncounter.ID _id, object[] _o)
	{
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_cowID);
		if (_open)
		{
			string displayMessage = FTKHub.Localized<Google2u.TextMenu>(GridEditor.FTK_dungeonMiniEncounterDB.Get(_id).m_DisplayButton);
			string detailString = string.Empty;
			switch (_id)
			{
			case GridEditor.FTK_dungeonMiniEncounter.ID.Sanctum:
			{
				GridEditor.FTK_sanctumStats.ID statToBoost = (GridEditor.FTK_sanctumStats.ID)_o[0];
				bool isLarge = (bool)_o[1];
				detailString = MiniHexSanctum.GetSanctumModDisplay(statToBoost, isLarge);
				break;
			}
			case GridEditor.FTK_dungeonMiniEncounter.ID.StoneHero:
			{
				MiniHexStoneHero.StoneHeroType stoneHeroType = (MiniHexStoneHero.StoneHeroType)_o[0];
				detailString = MiniHexStoneHero.GetTributeRewardString(stoneHeroType, cow.m_HexLand.GetRealm());
				detailString = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_Gold, true, FTKHub.Localized<Google2u.TextMenu>("STR_PayTributeToReceive")) + "\n" + detailString;
				break;
			}
			default:
				Debug.Log(_id + " not supported");
				break;
			}
			uiSlotLegend.Instance.InitializeLegendDungeonEncounterTextLocal(displayMessage, detailString);
		}
		else
		{
			uiSlotLegend.Instance.DisengageSlotLegend();
		}
	}

	/// <summary>
	/// A null character sends FTKPlayerID.Null and focus 0; Unity's bool conversion also treats a
	/// destroyed character as absent.
	/// </summary>
	public void ShowSlotLegend(bool _open, CharacterOverworld _cow, GridEditor.FTK_slotOutput.ID _outputID, GridEditor.FTK_weaponStats2.SkillType _skill)
	{
		FTKPlayerID fid = FTKPlayerID.Null;
		int focus = 0;
		if (_cow)
		{
			fid = _cow.m_FTKPlayerID;
			focus = _cow.m_CharacterStats.SpentFocus;
		}
		RPCAllSelf("ShowSlotLegendRPC", _open, fid, focus, _outputID, _skill);
	}

	[PunRPC]
	public void ShowSlotLegendRPC(bool _open, FTKPlayerID _cowID, int _spentFocus, GridEditor.FTK_slotOutput.ID _output, GridEditor.FTK_weaponStats2.SkillType _skill)
	{
		if (_open)
		{
			uiSlotLegend.Instance.InitializeLegendLocal(_open, _cowID, _spentFocus, _output, _skill);
		}
		else
		{
			uiSlotLegend.Instance.DisengageSlotLegend();
		}
	}

	/// <summary>
	/// Shared open check for the chaos, statue, POI, haunt and portrait messages, and for
	/// non-game-code story pages.
	/// </summary>
	private bool CheckPortraitMessageOpen(MessageInstance _mi)
	{
		return FTKUI.Instance.m_PortraitMessage.m_IsFullyOpened;
	}

	private bool CheckQuestConfirmOpen(MessageInstance _mi)
	{
		return FTKUI.Instance.m_QuestConfirm.m_IsFullyOpened;
	}

	private bool CheckGlobalMessageOpen(MessageInstance _mi)
	{
		return FTKUI.Instance.m_GlobalMessage.m_IsFullyOpened;
	}

	private bool CheckSkipTurnUIOpen(MessageInstance _mi)
	{
		return FTKUI.Instance.m_MovementSlots.m_Root.gameObject.activeSelf;
	}
}
