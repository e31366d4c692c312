/*
 * Shows quest and encounter dialogue in the UI one page at a time, driven by three PlayMaker loop
 * FSMs that call back into the public delivery methods. A PresentMessage overload first waits for
 * any open portrait message to close. It then saves and forces the UI modal state and builds a
 * flat page list from nested story events. Finally it enables the loop FSM that suits the message
 * type. Each delivery method shows the page at m_CurrentPageIndex, and its close handler advances
 * the index and either sends the FSM "More Message" or ends the sequence. The end of a sequence
 * restores the modal state and invokes the caller's close callback; every loop shares the index,
 * the page list and the current quest.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//this class is responsible for scheduling messages to be displayed by the UI
//in separate chunks.
//it handles the playmaker FSMs responsible for that (located at PartyQuest GO.)

public class MessagePresenter : MonoBehaviour 
{
    /// <summary>
    /// One page to show: the talker portrait and its text. The text is already localized, except
    /// for game-code entries, which hold a raw command line.
    /// </summary>
    public class PresentEntry
    {
        public GridEditor.FTK_talkingHead.ID m_Talker;
        public string                        m_Message;        
    }

	/// <summary>
	/// Cached singleton reference, filled lazily by Instance.
	/// </summary>
	static MessagePresenter gMessagePresenter = null;
	/// <summary>
	/// Looks up the component with FindObjectOfType on first use and caches it. While none exists
	/// in the scene it stays null, and each access searches again.
	/// </summary>
	public static MessagePresenter Instance {
		get {
			if(gMessagePresenter == null) {
				gMessagePresenter = FindObjectOfType<MessagePresenter>();
			}
			return gMessagePresenter;
		}
	}
    
    /// <summary>
    /// Seconds waited before the destination-cycling coroutines move the camera to the first
    /// destination.
    /// </summary>
    public float        m_InitialDelay = 1.0f;
    /// <summary>
    /// Longest time in seconds the camera stays on one destination. The wait ends early if the
    /// portrait panel closes.
    /// </summary>
    public float        m_DelayBetweenLocation = 3.0f;
    
    /// <summary>
    /// Loop for plain sequential pages (complete, pre, post, engage, post-reward, post-start and
    /// encounters). It is advanced with "More Message" and stays disabled while idle.
    /// </summary>
    public PlayMakerFSM m_MessageLoopFSM = null;
    /// <summary>
    /// Loop for a single quest's start message. It receives "Last Message" before the final page
    /// and "More Message" between pages.
    /// </summary>
    public PlayMakerFSM m_StartQuestMsgLoopFSM = null;
    /// <summary>
    /// Loop for a start message of a quest with many subquests. After the quest's own pages it
    /// receives "Sub Quests".
    /// </summary>
    public PlayMakerFSM m_StartMultiQuestMsgLoopFSM = null;

    [System.NonSerialized]
    public List<PresentEntry>               m_Messages = null;     //linearized message list.

    [System.NonSerialized]
    public List<StoryEvent.Event>   m_DialogueMessages = null;     //message list in chapter -> story event -> dialogue format.

    /// <summary>
    /// Set at the end of setup to the caller's instance id; this class does not read it.
    /// </summary>
    [System.NonSerialized]
    public int m_MessageInstanceID = -1;

    /// <summary>
    /// True while the current sequence is an engage message. CheckEngage uses it to decide whether
    /// to wait for the engage camera cut.
    /// </summary>
    [System.NonSerialized]
    public bool m_IsEngageMessage = false;

    /// <summary>
    /// Index into m_Messages of the page being shown. It is shared by all loops and reset to 0 when
    /// each sequence starts.
    /// </summary>
    [System.NonSerialized]
    public int   m_CurrentPageIndex = 0;

    /// <summary>
    /// Invoked once when the whole sequence ends, then cleared in MessagePresentComplete.
    /// </summary>
    System.Action m_MessageClosedCallback;

    /// <summary>
    /// Optional hook run after each page closes with the page index. The step that advances to the
    /// next page is handed over inside a ContinueFSM instead of being called directly, so the
    /// sequence moves on only through that object.
    /// </summary>
    System.Action<ContinueFSM, int> m_MessagePartClosedCallback;

    /// <summary>
    /// Quest whose messages are shown. The encounter overload sets it to null, and
    /// DeliverQuestMessagePart then shows text without formatting.
    /// </summary>
    Quest m_Quest = null;

    /// <summary>
    /// Whether the portrait OK button is enabled. On start-quest messages it is held back until the
    /// destination cycle ends.
    /// </summary>
    bool m_EnableOkButton = false;
    /// <summary>
    /// Kind of quest message being shown; the encounter path always sets Engage.
    /// </summary>
    [System.NonSerialized]public GameEventManager.QuestMessageType   m_QuestMsgType = GameEventManager.QuestMessageType.Start;

    bool    m_ShutDownAfterLastMsg = false;

    /// <summary>
    /// UI modal flag captured when a sequence starts and restored in MessagePresentComplete. A new
    /// sequence that starts before the previous one completes overwrites it.
    /// </summary>
    bool    m_OldModal = false;

    /// <summary>
    /// Which engage source produced the pages. Only EnemySet waits for the camera cut and shows the
    /// boss name.
    /// </summary>
    MessageCoordinator.EngageMessageType    m_EngageMessageType;

    /// <summary>
    /// Publishing the component as a global FSM variable gives the PlayMaker FSMs a target for
    /// their calls into the delivery methods.
    /// </summary>
    void Awake()
    {
        //publish self to globals
        HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("compMessagePresenter").Value = this;
        // The loop stays off until a PresentMessage setup enables it.
        m_MessageLoopFSM.enabled = false;
    }

    //linearizes messages in chapter/storyevent/dialogue structure.
    void    LinearizeMessages(bool _isStoryQuest)
    {
        // Flattens every dialogue of every event into one page that uses the event's talker. For
        // example, two events with 3 and 1 dialogues give 4 pages in order. The list is rebuilt
        // from scratch on each call.
        m_Messages = new List<PresentEntry>();
        foreach(StoryEvent.Event messageEvent in m_DialogueMessages)
        {
            foreach(StoryEvent.Dialogue dialogue in messageEvent.m_Dialogues)
            {
                PresentEntry present = new PresentEntry();

                present.m_Talker = messageEvent.m_Talker;
                // An event without a talker is logged and shown with the fallback portrait, so the
                // page still displays.
                if(present.m_Talker == GridEditor.FTK_talkingHead.ID.None)
                {
                    Debug.LogError("Talker not set");
                    ///fallback
                    present.m_Talker = GridEditor.FTK_talkingHead.ID.hildebrant;
                }

                // Game-code pages keep their text verbatim, because DeliverQuestMessagePart splits
                // it into a command name and arguments.
                if(present.m_Talker != GridEditor.FTK_talkingHead.ID.GameCode)
                {
                    if(_isStoryQuest)
                    {
                        // Story text is localized from the story table and then passed to
                        // GetUserModText with its key, which returns the text to show. Other
                        // quests use the quest table only.
                        var localText = FTKHub.Localized<Google2u.TextStory>(dialogue.m_Text);
                        present.m_Message = GameDefinition.Instance.GetUserModText(dialogue.m_Text, localText);
                    }
                    else
                    {
                        present.m_Message = FTKHub.Localized<Google2u.TextQuest>(dialogue.m_Text);
                    }
                }
                else
                {
                    present.m_Message = dialogue.m_Text;    //game code doesnt have to be localized.
                }

                m_Messages.Add(present);
            }
        }
    }

    /// <summary>
    /// Entry point for quest messages. It returns at once, and setup runs in a coroutine no earlier
    /// than the next frame.
    /// </summary>
    public void PresentMessage ( int _msgInstanceID, System.Action _messageCloseCallback, System.Action<ContinueFSM, int> _msgPartCloseCB, Quest _quest, GameEventManager.QuestMessageType _questMsgType, bool _enableButton ) 
    {
        StartCoroutine(WaitPortraitToClose(_msgInstanceID, _messageCloseCallback, _msgPartCloseCB,  _quest, _questMsgType, _enableButton ));
        
    }

    /// <summary>
    /// The do/while always yields at least one frame before checking the panel, then keeps waiting
    /// while a portrait message is open.
    /// </summary>
    System.Collections.IEnumerator WaitPortraitToClose(int _msgInstanceID, System.Action _messageCloseCallback, System.Action<ContinueFSM, int> _msgPartCloseCB, Quest _quest, GameEventManager.QuestMessageType _questMsgType, bool _enableButton )
    {
        do
        {
            yield return null;
        }while(FTKUI.Instance.m_PortraitMessage.IsMessagePanelOpen());//cant present message if message is in progress/.

        // The modal state is saved before it is forced on, so MessagePresentComplete can put it
        // back.
        m_OldModal = FTKUI.Instance.IsModal;
        FTKUI.Instance.IsModal = true;

        m_EnableOkButton = _enableButton;
        
        // Runs before any page is built or formatted against m_Quest.m_MessageParams.
        _quest.SetMessageDynamicParams();

        m_Quest = _quest;
        m_MessageClosedCallback = _messageCloseCallback;
        m_MessagePartClosedCallback = _msgPartCloseCB;

        //message loop fsm is driven by our functions. disable it for now
        m_MessageLoopFSM.enabled = false;
        // All three loops are disabled before the new page list is built, so none of them reads a
        // half-built sequence. Only the matching loop is enabled again below.
        m_StartQuestMsgLoopFSM.enabled = false;
        m_StartMultiQuestMsgLoopFSM.enabled = false;

        // Every sequence starts at page 0.
        m_CurrentPageIndex = 0;

    
        m_QuestMsgType = _questMsgType;

        m_IsEngageMessage = false;

        // Each branch builds m_Messages first and enables its loop afterwards, so the loop's first
        // delivery call reads the new list. Any message type not listed here leaves every loop
        // disabled.
        if(_questMsgType == GameEventManager.QuestMessageType.Start)
        {
            //start quest message delivery is special. split into subquest.

            m_DialogueMessages = m_Quest.GetStartQuestMessage();
            LinearizeMessages(m_Quest.IsStoryQuest());

            // A multi-many quest shows its own pages first and then one page per subquest, through
            // the multi loop.
            if(m_Quest.IsMultiMany())
            {
                //multi, subquests will be presented separately.
                m_StartMultiQuestMsgLoopFSM.enabled = true;
            }
            else
            {
                m_StartQuestMsgLoopFSM.enabled = true;
            }
        }
        else if(_questMsgType == GameEventManager.QuestMessageType.Complete)
        {
            m_DialogueMessages = m_Quest.GetCompleteQuestMessage();
            LinearizeMessages(m_Quest.IsStoryQuest());

            m_MessageLoopFSM.enabled = true;
        }
        else if( _questMsgType == GameEventManager.QuestMessageType.Pre || 
            _questMsgType == GameEventManager.QuestMessageType.Post ||
            _questMsgType == GameEventManager.QuestMessageType.Engage || 
            _questMsgType == GameEventManager.QuestMessageType.PostReward ||
            _questMsgType == GameEventManager.QuestMessageType.PostStart )
        {
            if(_questMsgType == GameEventManager.QuestMessageType.Pre)
            {
                m_DialogueMessages = m_Quest.GetPreQuestEvents(); 
            }
            else if(_questMsgType == GameEventManager.QuestMessageType.Post)
            {
                m_DialogueMessages = m_Quest.GetPostQuestEvents();
            }
            else if(_questMsgType == GameEventManager.QuestMessageType.Engage)
            {
                m_DialogueMessages = m_Quest.GetEngageQuestEvents();
            }
            else if(_questMsgType == GameEventManager.QuestMessageType.PostReward)
            {
                m_DialogueMessages = m_Quest.GetPostRewardtEvents();
            }
            else if(_questMsgType == GameEventManager.QuestMessageType.PostStart)
            {
                m_DialogueMessages = m_Quest.GetPostStartMessage();
            }

            // Only Engage among these types hides the main game UI and plays the engage camera
            // cut. DeliverQuestMessageClosedPart_B restores the UI at the end.
            m_IsEngageMessage = (_questMsgType == GameEventManager.QuestMessageType.Engage);

            if(m_IsEngageMessage)
            {
                m_EngageMessageType = MessageCoordinator.EngageMessageType.EnemySet;

                //hide game ui
                uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0.0f;
                uiCanvasGroupGameMain.Instance.m_CanvasGroup.interactable = false;

                CameraCutManager.Instance.PlayCameraCutSequence("Engage");
            }

            // Every type in this group is localized as story text.
            LinearizeMessages(true);
            m_MessageLoopFSM.enabled = true;
        }

        // Assigned last, after the loop FSM is already enabled.
        m_MessageInstanceID = _msgInstanceID;
    }

    /// <summary>
    /// The index must be inside m_Messages.
    /// </summary>
    public bool IsMessageTalkerGameCode(int _pageIndex)
    {
        return m_Messages[_pageIndex].m_Talker == GridEditor.FTK_talkingHead.ID.GameCode;
    }

    /// <summary>
    /// Checks the page just before the current one, so it needs m_CurrentPageIndex of at least 1.
    /// </summary>
    public bool IsEndOfGameCode()
    {
        return m_Messages[m_CurrentPageIndex - 1].m_Talker == GridEditor.FTK_talkingHead.ID.GameCode;
    }

    /// <summary>
    /// Non-engage sequences and the three encounter sources that skip the camera cut continue
    /// immediately. EnemySet engages, including quest Engage messages, first wait for the camera
    /// cut.
    /// </summary>
    public void CheckEngage(ContinueFSM _cfsm)
    {
        if(!m_IsEngageMessage)
        {
            _cfsm.Continue();
        }
        else if(m_EngageMessageType != MessageCoordinator.EngageMessageType.DungeonMiniEncounterStart &&
                    m_EngageMessageType != MessageCoordinator.EngageMessageType.DungeonMiniEncounterEnd &&
                    m_EngageMessageType != MessageCoordinator.EngageMessageType.MessageID)
        {
            // The continuation is delayed until WaitForEngageCamera finishes.
            StartCoroutine(WaitForEngageCamera(_cfsm));
        }
        else
        {
            _cfsm.Continue();
        }
    }

    /// <summary>
    /// Polls every frame until no camera cut is running, then shows the boss name and releases the
    /// FSM.
    /// </summary>
    System.Collections.IEnumerator WaitForEngageCamera(ContinueFSM _cfsm)
    {
        while(CameraCutManager.IsCameraCutRunning)
        {
            yield return null;
        }

        // The name key is "STR_" plus the current enemy's combat id; for example, id "x" looks up
        // "STR_x". The panel is hidden again when the sequence ends.
        FTKUI.Instance.m_BossEnemyName.text = FTKHub.Localized<Google2u.TextEnemy>("STR_" + EncounterSession.Instance.GetCurrentEnemy().m_EnemyCombat.m_ID);
        FTKUI.Instance.m_BossEnemyNameGO.gameObject.SetActive(true);

        _cfsm.Continue();
    }

    //////////////////////////////////////
    //sendmessage targets from FSM/////
    ////////////////////////////////////
    //delivers one message in quest sequence.
    public void DeliverQuestMessagePart()
    {
        // A game-code page runs a command instead of showing text. Its close handler goes into a
        // ContinueFSM so the loop advances only when the command finishes.
        if(m_Messages[m_CurrentPageIndex].m_Talker == GridEditor.FTK_talkingHead.ID.GameCode)
        {
            /// output message is a game code.

            //check the remaining game code actions.
            string[] code_tokens = m_Messages[m_CurrentPageIndex].m_Message.Split(' ');
            // A single token is sent with only the continuation as its argument.
            if(code_tokens.Length == 1)
            {
                GameEventManager.Instance.SendMessage(code_tokens[0], new ContinueFSM(DeliverQuestMessageClosedPart, ContinueFSM.WaitClients.Self));
            }
            else
            {
                // With arguments, slot 0 is replaced by the continuation and the rest stay
                // strings. For example, "Name a b" sends "Name" with [continuation, "a", "b"].
                object[] objs = new object[code_tokens.Length];
                objs[0] = new ContinueFSM(DeliverQuestMessageClosedPart, ContinueFSM.WaitClients.Self );
                for(int i = 1; i < objs.Length; ++i)
                {
                    objs[i] = code_tokens[i];
                }

                //func should take care of the rest, including calling DeliverQuestMessageClosedPartevent.
                GameEventManager.Instance.SendMessage(code_tokens[0], objs);
            }
        }
        else
        {
            string msg = m_Messages[m_CurrentPageIndex].m_Message;
            // The encounter path has no quest, so its text is shown as stored.
            if (m_Quest != null)
            {
                m_Quest.SetMessageTalkerParam(m_Messages[m_CurrentPageIndex].m_Talker);

                
                // Null text becomes empty so that string.Format receives a format string.
                if(msg == null)
                    msg = string.Empty;
                // Placeholders such as {0} are filled from the quest parameters, which were just
                // updated for this talker. For example, "Go to {0}" with first parameter "Town"
                // becomes "Go to Town".
                msg = string.Format( msg, m_Quest.m_MessageParams );

                // Passed through the objective formatter with empty objective parts, unlike the
                // final start-quest page.
                string desc = FTKUI.GetPortraitMessageObjectiveString(msg, string.Empty, string.Empty);

                FTKUI.Instance.EnablePortraitMessage(  
                    m_Messages[m_CurrentPageIndex].m_Talker, 
                    desc,
                    DeliverQuestMessageClosedPart, 0.5f, 
                    null, "Play_gui_ex_text_dsplay", true, m_EnableOkButton );
            }
            else
            {
                // Closing this page calls DeliverQuestMessageClosedPart, the same as in the quest
                // branch.
                FTKUI.Instance.EnablePortraitMessage(  
                    m_Messages[m_CurrentPageIndex].m_Talker, 
                    msg,
                    DeliverQuestMessageClosedPart, 0.5f, 
                    null, "Play_gui_ex_text_dsplay", true, m_EnableOkButton );
            }

        }
    }

   /// <summary>
   /// Close handler for the plain loop. It lets the optional part hook take over the advance;
   /// without a hook it advances at once.
   /// </summary>
   public void DeliverQuestMessageClosedPart()
   {
       if(m_MessagePartClosedCallback != null)
       {
           // WaitClients.All is passed here, while the game-code path uses Self.
           m_MessagePartClosedCallback(new ContinueFSM(DeliverQuestMessageClosedPart_B, ContinueFSM.WaitClients.All), m_CurrentPageIndex);
       }
       else
       {
           DeliverQuestMessageClosedPart_B();
       }
   }

   /// <summary>
   /// Advances one page. It asks the FSM for the next page or, past the last page, ends the
   /// sequence.
   /// </summary>
   void DeliverQuestMessageClosedPart_B()
   {
        ++m_CurrentPageIndex;
        // With 3 pages, closing page 2 makes the index 3, which is not below 3, so the sequence
        // ends.
        if(m_CurrentPageIndex < m_Messages.Count)
        {
            //deliver next
            m_MessageLoopFSM.SendEvent("More Message");
        }
        else
        {
            //end of the message.
            OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0.0f;
            // Cleanup for the plain loop: stop the loop, hide the boss name and restore the main
            // UI that an engage message hid. It finishes without the quest confirm dialog.
            m_MessageLoopFSM.enabled = false;

            FTKUI.Instance.m_BossEnemyNameGO.gameObject.SetActive(false);

            uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 1.0f;
            uiCanvasGroupGameMain.Instance.m_CanvasGroup.interactable = true;


            MessagePresentComplete();
        }
   }


    //some quests, like ones that sends detectors, have is message displays separate from others.
    //the fsm has event change equivalent to eDelverStartQuestMsgEvent.(= start quest message)
    public void DeliverStartQuestMsgPart()
    {
        // The OK button follows the caller's setting on every page except the last.
        bool    last_msg = m_EnableOkButton;

        // On the last page the FSM is told first, and the OK button stays off.
        // CycleDestinationStartQuestMsg_CR enables it after the final destination.
        if (m_CurrentPageIndex == m_Messages.Count - 1)
        {
            m_StartQuestMsgLoopFSM.SendEvent("Last Message");
            last_msg = false;
        }


        string msg = m_Messages[m_CurrentPageIndex].m_Message;
        m_Quest.SetMessageTalkerParam(m_Messages[m_CurrentPageIndex].m_Talker);
        msg = string.Format(msg, m_Quest.m_MessageParams );

        // Only the final page gets the quest objectives heading and the quest's one-line
        // description added.
        if (m_CurrentPageIndex == m_Messages.Count - 1)
        {
            var objStr = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_QuestObjectives);
            msg = FTKUI.GetPortraitMessageObjectiveString(msg, objStr, m_Quest.GetLocalizedOneLineDesc());
        }

        // Closing the page calls DeliverStartQuestMsgPartClosed, the same whether or not it was
        // the last page.
        FTKUI.Instance.EnablePortraitMessage( m_Messages[m_CurrentPageIndex].m_Talker, msg, DeliverStartQuestMsgPartClosed, 0.5f, null, "Play_gui_ex_text_dsplay", true, last_msg );
    }


    /// <summary>
    /// Same hook handling as DeliverQuestMessageClosedPart, for the start-quest loop.
    /// </summary>
    public void DeliverStartQuestMsgPartClosed()
    {
        if(m_MessagePartClosedCallback != null)
        {
            m_MessagePartClosedCallback(new ContinueFSM(DeliverStartQuestMsgClosed_B, ContinueFSM.WaitClients.All), m_CurrentPageIndex);
        }
        else
        {
            DeliverStartQuestMsgClosed_B();
        }
    }

    /// <summary>
    /// Past the last page, the loop stops and control passes to the closing camera and confirm
    /// step.
    /// </summary>
    void DeliverStartQuestMsgClosed_B()
    {
        ++m_CurrentPageIndex;
        if(m_CurrentPageIndex < m_Messages.Count)
        {
            //deliver next
            m_StartQuestMsgLoopFSM.SendEvent("More Message");
        }
        else
        {
            // Disabled before the coroutine starts, so the loop receives no further events.
            m_StartQuestMsgLoopFSM.enabled = false;
            StartCoroutine(MessageClosedCoroutine());
        }
    }

    /// <summary>
    /// Starts the camera tour over the quest's destinations in a coroutine.
    /// </summary>
    public void CycleDestinationStartQuestMsg()
    {
        StartCoroutine(CycleDestinationStartQuestMsg_CR());
    }

    /// <summary>
    /// Visits each destination in order. It pans when asked, waits for the camera to arrive,
    /// reveals the tile when not hidden, then dwells until the delay passes or the panel closes.
    /// </summary>
    System.Collections.IEnumerator CycleDestinationStartQuestMsg_CR()
    {
        // Gives the message page time to appear before the camera starts moving.
        yield return new WaitForSeconds(m_InitialDelay);

        List<QuestDestInfo> destInfos = m_Quest.GetDestinationInfos();

        for(int i = 0; i < destInfos.Count; ++i)
        {
            Vector3 pos = destInfos[i].m_CameraPanPos;
            HexLand hl = destInfos[i].m_HexLand;
            bool reveal = !destInfos[i].m_Hidden;

            // Without camera pan the destination is still revealed, and the dwell wait below still
            // applies.
            if(destInfos[i].m_CameraPan)
            {
               OverworldCamera.Instance.m_RtsCamera.FollowPosition(pos, false, false);
                CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.01f );        //pan for 0.01f * ( nearCamHeight - farCamHeight )

                while(!checkDist.CloseEnough())
                {
                    yield return null;
                }
            }

            if(reveal)
            {
                hl.RevealNeighbor();
            }

            // After the last destination, the quest may commence, the OK button is enabled and the
            // goal tracker is refreshed.
            if(i == destInfos.Count - 1)
            {
                //if quest doesn't require story quest completion to commence, 
                //pop Continue button here. if not, quest will take care of it at
                //quest complete time.
                //call SetStoryQuestGoals here
                if(m_Quest.m_CommenceAtRound == -1)
                {
                    // A commence round of -1 means the quest starts now; any other value leaves
                    // commencing to other code.
                    m_Quest.Commence();
                }
                
                // The OK button held back on the final page is enabled here.
                if(m_EnableOkButton)
                {
                    FTKUI.Instance.m_PortraitMessage.EnableButton();
                }

                uiGameTrackerHUD.Instance.SetStoryQuestGoals( GameDefinition.Instance.GetGameStage(), -1);
            }

            // Example: with a delay of 3.0, if the panel closes after 1 second, the loop breaks
            // and the next destination starts at once.
            float endTime = Time.time + m_DelayBetweenLocation;
            while(Time.time < endTime)
            {
                if(!FTKUI.Instance.m_PortraitMessage.IsMessagePanelOpen())
                {
                    break;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Shows the multi quest's own pages, formatted with the quest parameters but without the
    /// objective suffix.
    /// </summary>
    public void DeliverMultiQuestMsgPart()
    {
        string dialogue = m_Messages[m_CurrentPageIndex].m_Message;
        m_Quest.SetMessageTalkerParam(m_Messages[m_CurrentPageIndex].m_Talker);

        // Each subquest page gets its own objective text later, in DeliverMultiQuestMsgClosed_B.
        dialogue = string.Format(dialogue, m_Quest.m_MessageParams );

        FTKUI.Instance.EnablePortraitMessage( m_Messages[m_CurrentPageIndex].m_Talker, dialogue, DeliverMultiQuestMsgClosed, 0.5f, null, "Play_gui_ex_text_dsplay", true, m_EnableOkButton );
    }
    /// <summary>
    /// Same hook handling as the other close handlers, for the multi loop.
    /// </summary>
    public void DeliverMultiQuestMsgClosed()
    {
        if(m_MessagePartClosedCallback != null)
        {
            m_MessagePartClosedCallback(new ContinueFSM(DeliverMultiQuestMsgClosed_B, ContinueFSM.WaitClients.All), m_CurrentPageIndex);
        }
        else
        {
            DeliverMultiQuestMsgClosed_B();
        }
    }
    /// <summary>
    /// Advances one page. When the index reaches the end, the page list is replaced by one page per
    /// subquest.
    /// </summary>
    void DeliverMultiQuestMsgClosed_B()
    {
        ++m_CurrentPageIndex;
        
        // This branch runs once per sequence: after the rebuild the index is reset to 0, and later
        // sub-quest pages are advanced by DeliverSubQuestMsgNext instead of by this method.
        if(m_CurrentPageIndex == m_Messages.Count)
        {
            //start cycling subquests
            GridEditor.FTK_talkingHead.ID talker =  m_Messages[0].m_Talker;
            // The first talker is read before the list is replaced and serves as the portrait for
            // an extra quest that has no start message.
            m_CurrentPageIndex = 0;

           // The list is emptied and refilled with one event per subquest that gets a page.
           m_DialogueMessages.Clear();
            foreach(int sid in m_Quest.m_SubQuestIDs)
            {
                Quest subQ = GameLogic.Instance.m_QuestTable[sid];

                StoryEvent.Event    e = new StoryEvent.Event();

                // Invisible subquests and those without a start message get no page.
                // CycleDestinationSubQuestMsg_CR skips the same ones, so page indices stay aligned
                // with the visited subquests.
                if(!subQ.m_StoryQuest.m_IsInvisibleQuest && subQ.HasStartQuestMessage())
                {
                    var subQuestEvent = subQ.GetStartQuestMessage();
                    e.m_Talker = subQuestEvent[0].m_Talker;
                    if(e.m_Talker == GridEditor.FTK_talkingHead.ID.None)
                    {
                        Debug.LogError("DeliverMultiQuestMsgClosed_B: Talker not set");
                        e.m_Talker = GridEditor.FTK_talkingHead.ID.hildebrant;
                    }

                    // Only the first dialogue of the first start event is used. It is localized,
                    // passed through GetUserModText, formatted and given the objectives suffix
                    // here.
                    string dialogue_text = subQuestEvent[0].m_Dialogues[0].m_Text;
                    string text = FTKHub.Localized<Google2u.TextStory>(dialogue_text); 
                    text = GameDefinition.Instance.GetUserModText(dialogue_text, text); 
                    subQ.SetMessageTalkerParam(e.m_Talker);
                    text = string.Format(text, subQ.m_MessageParams );

                    var objStr = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_QuestObjectives);
                    text = FTKUI.GetPortraitMessageObjectiveString(text, objStr, subQ.GetLocalizedOneLineDesc());

                    e.m_Dialogues.Add(new StoryEvent.Dialogue(text));
                    m_DialogueMessages.Add(e);
                }
            }

            // A nonzero extra quest always adds one page at the end: its start text if it has one,
            // otherwise its one-line description.
            if(m_Quest.m_AdditionalCommenceQuest != 0)
            {
                StoryEvent.Event e = new StoryEvent.Event();
                Quest subQ = GameLogic.Instance.m_QuestTable[m_Quest.m_AdditionalCommenceQuest];

                if(subQ.HasStartQuestMessage())
                {
                    var subQuestEvent = subQ.GetStartQuestMessage();
                    e.m_Talker = subQuestEvent[0].m_Talker;

                    string dialogue_text = subQuestEvent[0].m_Dialogues[0].m_Text;
                    string text = FTKHub.Localized<Google2u.TextStory>(dialogue_text);
                    text = GameDefinition.Instance.GetUserModText(dialogue_text, text);
                    subQ.SetMessageTalkerParam(e.m_Talker);
                    text = string.Format(text, subQ.m_MessageParams );

                    var objStr = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_QuestObjectives);
                    text = FTKUI.GetPortraitMessageObjectiveString(text, objStr, subQ.GetLocalizedOneLineDesc());
                    e.m_Dialogues.Add(new StoryEvent.Dialogue(text));
                }
                else
                {
                    // With no start message the extra quest's page uses the captured talker.
                    e.m_Talker = talker;
                    e.m_Dialogues.Add(new StoryEvent.Dialogue(subQ.GetLocalizedOneLineDesc()));
                }
                
                m_DialogueMessages.Add(e);
            }

            //relinearize. and place the multiquest correctly
            m_Messages = new List<PresentEntry>();
            // Pages are flattened again without LinearizeMessages, because the text above is
            // already localized and formatted.
            foreach(StoryEvent.Event quest_e in m_DialogueMessages)
            {
                foreach(StoryEvent.Dialogue d in quest_e.m_Dialogues)
                {
                    PresentEntry present = new PresentEntry();

                    present.m_Talker = quest_e.m_Talker;
                    present.m_Message = d.m_Text;

                    m_Messages.Add(present);
                }
            }
            // The FSM moves to the subquest phase with the index back at 0.
            m_StartMultiQuestMsgLoopFSM.SendEvent("Sub Quests");
        }
        else if(m_CurrentPageIndex < m_Messages.Count)
        {
            //deliver next
            m_StartMultiQuestMsgLoopFSM.SendEvent("More Message");
        }
    }

    /// <summary>
    /// Starts the subquest tour in a coroutine.
    /// </summary>
    public void CycleDestinationSubQuestMsg()
    {
        StartCoroutine(CycleDestinationSubQuestMsg_CR());
    }

    /// <summary>
    /// Walks each destination with its matching subquest. Visible subquests get a camera move,
    /// reveal and a page, and the loop waits for that page to close. Then the parent quest and any
    /// extra quest are started, and the sequence closes.
    /// </summary>
    System.Collections.IEnumerator CycleDestinationSubQuestMsg_CR()
    {
        yield return new WaitForSeconds(m_InitialDelay);

        List<QuestDestInfo> destInfos = m_Quest.GetDestinationInfos();

        // A copy of the id list, so adding the extra quest does not change m_SubQuestIDs.
        List<int> subQuests = new List<int>(m_Quest.m_SubQuestIDs);

        // The extra quest adds its id and destinations at the end, matching the position of its
        // page.
        if(m_Quest.m_AdditionalCommenceQuest != 0)
        {
            Quest subQuest = GameLogic.Instance.m_QuestTable[m_Quest.m_AdditionalCommenceQuest];
            subQuests.Add(m_Quest.m_AdditionalCommenceQuest);
            destInfos.AddRange(subQuest.GetDestinationInfos());
        }

        m_CurrentPageIndex = 0;

        // Reads subQuests[i] for each destination, so the two lists must line up one to one.
        for(int i = 0; i < destInfos.Count; ++i)
        {

            Quest   subQ = GameLogic.Instance.m_QuestTable[subQuests[i]];
            // Subquests without a page commence at once and leave m_CurrentPageIndex unchanged, so
            // the next visible subquest reads the correct page.
            if(subQ.m_StoryQuest.m_IsInvisibleQuest || !subQ.HasStartQuestMessage())
            {
                subQ.Commence();
            }
            else
            {
                Vector3 pos = destInfos[i].m_CameraPanPos;
                HexLand hl = destInfos[i].m_HexLand;
                bool reveal = !destInfos[i].m_Hidden;

                if(destInfos[i].m_CameraPan)
                {
                    OverworldCamera.Instance.m_RtsCamera.FollowPosition(pos, false, false);
                    CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.01f );        //pan for 0.01f * ( nearCamHeight - farCamHeight )

                    while(!checkDist.CloseEnough())
                    {
                        yield return null;
                    }
                }

                if(reveal)
                {
                    if(destInfos[i].m_RevealPOI)
                    {
                        hl.GetPOI().FindPoi();
                    }

                    hl.RevealNeighbor();
                }

                //deliver the message.
                subQ.Commence();

                // The flag is cleared before the page opens and set by DeliverSubQuestMsgNext when
                // the close completes.
                m_IsCycleSubQuestCloseCBCalled = false;

                FTKUI.Instance.EnablePortraitMessage( m_Messages[m_CurrentPageIndex].m_Talker, m_Messages[m_CurrentPageIndex].m_Message, DeliverSubQuestMsgClosed, 0.5f, null, "Play_gui_ex_text_dsplay", true, m_EnableOkButton );
                // The loop waits here until the part hook, if any, continues or the page closes
                // directly.
                while(!m_IsCycleSubQuestCloseCBCalled)
                {
                    yield return null;
                }

                // Only the master client queues delivery-pickup subquests.
                if(GameLogic.Instance.IsMasterClient && subQ.m_Type == Quest.Type.Delivery && subQ.m_DeliveryType == Quest.DeliveryType.Pickup)
                {
                    GameEventManager.Instance.m_GiveDeliveryItems.Add(subQ);
                }
            }
        }

        //top quest now.
        m_Quest.Commence();


        // The extra quest is also accepted as a side quest, and the HUD list is refreshed.
        if(m_Quest.m_AdditionalCommenceQuest != 0)
        {
            GameEventManager.Instance.AcceptSideQuestRPC(m_Quest.m_AdditionalCommenceQuest);
            uiGameTrackerHUD.Instance.RefreshSideQuestDisplay();
        }

        // The multi loop stops before the closing step, so it receives no more events.
        m_StartMultiQuestMsgLoopFSM.enabled = false;
       
        // An index of -1 is passed after the tour, while DeliverSubQuestMsgNext passes each
        // subquest's page index.
        uiGameTrackerHUD.Instance.SetStoryQuestGoals( GameDefinition.Instance.GetGameStage(), -1);

        StartCoroutine(MessageClosedCoroutine());
    }

    bool    m_IsCycleSubQuestCloseCBCalled = false;
    /// <summary>
    /// Close handler for subquest pages; it routes through the part hook like the others.
    /// </summary>
    public void DeliverSubQuestMsgClosed()
    {
        if(m_MessagePartClosedCallback != null)
        {
            m_MessagePartClosedCallback(new ContinueFSM(DeliverSubQuestMsgNext, ContinueFSM.WaitClients.All), m_CurrentPageIndex);
        }
        else
        {
            DeliverSubQuestMsgNext();
        }
    }
    /// <summary>
    /// Signals the waiting coroutine and advances the page index.
    /// </summary>
    public void DeliverSubQuestMsgNext()
    {
        m_IsCycleSubQuestCloseCBCalled = true;
        // The goal tracker gets the index of the page that just closed, before the increment.
        uiGameTrackerHUD.Instance.SetStoryQuestGoals( GameDefinition.Instance.GetGameStage(), m_CurrentPageIndex);
        ++m_CurrentPageIndex;
    }

    
    //end message.
    //pan the screen to what we're interested in,
    //give control to the subsystem after everything's done.
    System.Collections.IEnumerator MessageClosedCoroutine()
    {
        // A quest whose master is MultiSequential keeps the camera where the story stopped. Any
        // other quest pans back to its start hex and waits until the camera arrives.
        bool panCameraBackToStart = true;
        if(m_Quest.m_MasterQuestID != 0)
        {
            Quest master = GameLogic.Instance.m_QuestTable[m_Quest.m_MasterQuestID];
            if(master.m_Type == Quest.Type.MultiSequential)
            {
                //sequential subquests continue the story from where it's stopped.
                panCameraBackToStart = false;
            }
        }

        if(panCameraBackToStart)
        {
            OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0.0f;
            OverworldCamera.Instance.m_RtsCamera.Follow(m_Quest.m_StartHex.GetHexLand().transform, false);

            CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.01f );        //pan for 0.01f * ( nearCamHeight - farCamHeight )

            while(!checkDist.CloseEnough())
            {
                yield return null;
            }
        }

        string  title = FTKHub.Localized<Google2u.TextMisc>("STR_partyquest");

        // When the quest asks for no confirmation, the camera shift is reset and the sequence
        // completes at once. Otherwise completion waits for the quest confirm dialog.
        if(m_Quest.m_StoryQuest.m_NoQuestConfirmMsg == true)
        {
            OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0.0f;
            OverworldCamera.Instance.m_RtsCamera.m_TargetShiftAlpha = 1.0f;
            MessagePresentComplete();
        }
        else
        {
            // The confirm dialog receives MessagePresentComplete inside a ContinueFSM and ends the
            // sequence through it.
            FTKUI.Instance.m_QuestConfirm.InitializeMessage(FTKInput.InputMode.SystemUI, 
            m_Quest, 
            title, 
            m_EnableOkButton, 
            new ContinueFSM(MessagePresentComplete, ContinueFSM.WaitClients.Self),
            0.5f );
        }
    }


    /// <summary>
    /// Final step of every sequence. It runs the caller's callback once and clears it with the
    /// quest, so a second call does not repeat it.
    /// </summary>
    public void MessagePresentComplete()
    {
        //tell game logic that we're done with displaying the message
        if (m_MessageClosedCallback != null)
		{
            // The callback runs before m_Quest is cleared.
            m_MessageClosedCallback();
            m_Quest = null;
            m_MessageClosedCallback = null;
        }
        // Restored even when there is no callback, to the value captured when the most recent
        // sequence started.
        FTKUI.Instance.IsModal = m_OldModal;
    }

    ////////////////////////////////////////////////
    ////////////////////////////////////////////////
    //for encounter sequences
    public void PresentMessage ( int _msgInstanceID, System.Action _messageCloseCallback, System.Action<ContinueFSM, int> _msgPartCloseCB, MessageCoordinator.EngageMessageType _engageType, int _engageMsgID, bool _enableButton ) 
    {
        // Entry point for encounter messages. It returns at once and sets up in a coroutine after
        // any open portrait closes.
        StartCoroutine(WaitPortraitToClose(_msgInstanceID, _messageCloseCallback, _msgPartCloseCB,  _engageType, _engageMsgID, _enableButton ));
    }  

    /// <summary>
    /// Like the quest setup, but the pages come from an encounter database chosen by _engageType,
    /// and no quest is attached.
    /// </summary>
    System.Collections.IEnumerator WaitPortraitToClose(int _msgInstanceID, System.Action _messageCloseCallback, System.Action<ContinueFSM, int> _msgPartCloseCB,  MessageCoordinator.EngageMessageType _engageType, int _engageMsgID, bool _enableButton )
    {
        do
        {
            yield return null;
        }while(FTKUI.Instance.m_PortraitMessage.IsMessagePanelOpen());//cant present message if message is in progress/.

        m_OldModal = FTKUI.Instance.IsModal;
        FTKUI.Instance.IsModal = true;

        m_EnableOkButton = _enableButton;
     
        m_Quest = null;
        m_MessageClosedCallback = _messageCloseCallback;
        m_MessagePartClosedCallback = _msgPartCloseCB;

        //message loop fsm is driven by our functions. disable it for now
        m_MessageLoopFSM.enabled = false;
        m_StartQuestMsgLoopFSM.enabled = false;
        m_StartMultiQuestMsgLoopFSM.enabled = false;

        m_CurrentPageIndex = 0;
        m_QuestMsgType = GameEventManager.QuestMessageType.Engage;

        bool    doCameraCut = true;
        // The integer id is cast to the id type of the chosen source. Only EnemySet keeps the
        // camera cut.
        if(_engageType == MessageCoordinator.EngageMessageType.EnemySet)
        {
            //engage
            GridEditor.FTK_enemySet.ID engageSetID = (GridEditor.FTK_enemySet.ID)_engageMsgID;
            GridEditor.FTK_enemySet engageSet = GridEditor.FTK_enemySetDB.Get(engageSetID);

            m_DialogueMessages = engageSet.GenerateEngageEvents();
            m_EngageMessageType = MessageCoordinator.EngageMessageType.EnemySet;
            
        }
        else if(_engageType == MessageCoordinator.EngageMessageType.DungeonMiniEncounterStart)
        {
            GridEditor.FTK_dungeonMiniEncounter.ID engageMsgID = (GridEditor.FTK_dungeonMiniEncounter.ID)_engageMsgID;
            GridEditor.FTK_dungeonMiniEncounter engageMsg = GridEditor.FTK_dungeonMiniEncounterDB.Get(engageMsgID);

            m_DialogueMessages = engageMsg.GenerateStartEngageEvents();
            m_EngageMessageType = MessageCoordinator.EngageMessageType.DungeonMiniEncounterStart;
            // Dungeon mini encounters and plain message ids skip the camera cut; CheckEngage lets
            // them continue without waiting.
            doCameraCut = false;
        }
        else if(_engageType == MessageCoordinator.EngageMessageType.DungeonMiniEncounterEnd)
        {
            GridEditor.FTK_dungeonMiniEncounter.ID engageMsgID = (GridEditor.FTK_dungeonMiniEncounter.ID)_engageMsgID;
            GridEditor.FTK_dungeonMiniEncounter engageMsg = GridEditor.FTK_dungeonMiniEncounterDB.Get(engageMsgID);

            m_DialogueMessages = engageMsg.GenerateEndEngageEvents();
            m_EngageMessageType = MessageCoordinator.EngageMessageType.DungeonMiniEncounterEnd;
            doCameraCut = false;
        }
        else if(_engageType == MessageCoordinator.EngageMessageType.MessageID)
        {
            GridEditor.FTK_Message.ID engageMsgID = (GridEditor.FTK_Message.ID)_engageMsgID;
            GridEditor.FTK_Message engageMsg = GridEditor.FTK_MessageDB.Get(engageMsgID);

            m_DialogueMessages = engageMsg.GenerateEngageEvents();
            m_EngageMessageType = MessageCoordinator.EngageMessageType.MessageID;
            doCameraCut = false;
        }

       
        // Every encounter counts as engage and hides the main UI. DeliverQuestMessageClosedPart_B
        // restores it.
        m_IsEngageMessage = true;

        //hide game ui
        uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0.0f;
        uiCanvasGroupGameMain.Instance.m_CanvasGroup.interactable = false;


        // The cut starts before the loop is enabled, and CheckEngage later waits for it to finish.
        if(doCameraCut)
        {
            CameraCutManager.Instance.PlayCameraCutSequence("Engage");
        }

        // Encounter pages are localized as story text and shown through the plain loop.
        LinearizeMessages(true);
        m_MessageLoopFSM.enabled = true;
        

        m_MessageInstanceID = _msgInstanceID;
    }
}
