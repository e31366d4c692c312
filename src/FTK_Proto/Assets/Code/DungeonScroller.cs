/*
 * Moves the camera between two dungeon diorama sections as a player advances through a
 * mini-dungeon, and runs the stair fade, mountain-top fade and chest or encounter opening around
 * that move. PrepareScroll picks and places the next section and the camera path. StartScrolling
 * dresses that section for the current encounter type and starts the camera coroutine.
 * ScrollComplete swaps the two section references, and FinishScrolling shows the encounter's
 * message and shifts everything back by one room length. Each step reports back by sending a named
 * event to GameLogic's m_DungeonFlow rather than calling the next step, so PrepareScroll must run
 * before StartScrolling, which must run before the coroutines that read m_StartTime, m_StartPos,
 * m_EndPos and m_FadeToColor.
 */
using UnityEngine;
using System.Collections;
using GridEditor;
using System.Collections.Generic;
using System;

public class DungeonScroller : MonoBehaviour 
{
	#region Member Vars
	/// <summary>
	/// Linear fog distances and colour applied by EnableFog; with the defaults, fog begins 10 units
	/// from the camera and reaches full colour at 20.
	/// </summary>
	public float m_DungeonFogStart = 10.0f;
	public float m_DungeonFogEnd = 20.0f;
	public Color m_DungeonFogColor = Color.black;
	/// <summary>
	/// Seconds for the camera move; UpdateScrolling divides elapsed time by it to get a 0..1
	/// progress value, so with 3 the camera lands after 3 seconds.
	/// </summary>
	public float m_ScrollTime = 3.0f;
	/// <summary>
	/// Length of every fade in this class: UpdateScrolling, FadeInMountainTop, FadeToBlack and
	/// StairPause all divide elapsed time by it.
	/// </summary>
	public float m_StairFadeTime = 1.0f;
	/// <summary>
	/// Seconds StairPause holds the view before it starts fading back in.
	/// </summary>
	public float m_StairPauseTime = 1.0f;
	/// <summary>
	/// Z distance between the two sections: PrepareScroll places the next section this far toward
	/// negative z, and FinishScrolling shifts everything back by the same amount.
	/// </summary>
	public float m_DungeonRoomLength = 12.0f;
	/// <summary>
	/// Maps clamped scroll progress to the interpolation factor between m_StartPos and m_EndPos,
	/// which gives the camera move its easing.
	/// </summary>
	public AnimationCurve m_ScrollCurve;
	/// <summary>
	/// The two sections trade roles: ScrollComplete swaps these references after every scroll, and
	/// the Harazuel branch of PrepareScroll may swap them before it.
	/// </summary>
	public DioramaDungeon m_SectionCurrent;
	public DioramaDungeon m_SectionNext;
	public float m_DoorOpenTime = 1.0f;
	/// <summary>
	/// Player whose dungeon drives the scroll; methods look up this player's overworld character
	/// and cast its hex POI to MiniHexDungeon.
	/// </summary>
	public FTKPlayerID m_CurrentPlayer;
	/// <summary>
	/// Camera path endpoints filled by PrepareScroll from each section's "ScrollStart" marker, or
	/// "StairStand" for stairs, and read by UpdateScrolling.
	/// </summary>
	public Vector3 m_StartPos;
	public Vector3 m_EndPos;
	private CameraCutManager m_CurrentCameraCutManager;
    /// <summary>
    /// Selects what StartScrolling reveals or spawns, which camera cuts play and what
    /// FinishScrolling shows.
    /// </summary>
    public MiniHexDungeon.EncounterType m_EncounterType;
    /// <summary>
    /// Only read for Door encounters: 1 selects the boss door, any other value the normal door.
    /// </summary>
    public int m_EncounterContext = 0;
    /// <summary>
    /// When set, PrepareScroll plays the "ScrollStart" camera cut for every encounter type except
    /// ExitRoom.
    /// </summary>
    public bool m_PlayStartCameraCut;
    /// <summary>
    /// Set by FadeToBlack after a stair fade-out so the next scroll starts under a full overlay and
    /// fades in; cleared when the scroll or mountain-top fade finishes.
    /// </summary>
    public bool m_FadeIn;
    private bool m_ScrollFromStair;
    /// <summary>
    /// False only on the snow mountain's last level, where the next section is the mountain top and
    /// the camera is reset and faded instead of moved.
    /// </summary>
    private bool m_DoScroll = true;
	private FadeToColor m_FadeToColor;
    [System.NonSerialized] public bool m_DungeonMusicPlaying;
    private bool m_IsHarazuel, m_IsSnowMountain;
    /// <summary>
    /// 0 or 1, chosen in PrepareScroll; decides which section of the Harazuel pair becomes current
    /// and which one receives the portal or stair.
    /// </summary>
    private int m_HarazuelRoom;

    #region Dungeon Specific Variables
    /// <summary>
    /// Time.time when StartScrolling ran; UpdateScrolling and FadeInMountainTop both measure their
    /// progress from it.
    /// </summary>
    private float m_StartTime = 0.0f;
	#endregion
	#endregion


	#region Misc Functions
	public delegate void ContinueFunction();
	
	private static DungeonScroller _gDungeonScroller = null;
    /// <summary>
    /// Looked up lazily with FindObjectOfType and cached; while no DungeonScroller exists it
    /// returns null and searches again on the next access.
    /// </summary>
    public static DungeonScroller Instance
    {
        get
        {
            if (_gDungeonScroller == null)
            {
				_gDungeonScroller = GameObject.FindObjectOfType(typeof(DungeonScroller)) as DungeonScroller;					
            }
            
            return _gDungeonScroller;
        }
    }

    public bool IsCameraCutRunning()
    {
        return CameraCutManager.IsCameraCutRunning;
    }

    /// <summary>
    /// Forces the next scroll to present an enemy encounter without the opening camera cut.
    /// </summary>
    public void SetEncounterAfterStair()
    {
        //DungeonStair edits encounter type, but with continued dungeons we want to have an encounter after stairs
        m_EncounterType = MiniHexDungeon.EncounterType.Enemy;
        m_PlayStartCameraCut = false;
    }

	/// <summary>
	/// Linear mode makes fog grow evenly between m_DungeonFogStart and m_DungeonFogEnd; DungeonExit
	/// turns fog off again.
	/// </summary>
	public void EnableFog()
	{
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogStartDistance = m_DungeonFogStart;
		RenderSettings.fogEndDistance = m_DungeonFogEnd;
		RenderSettings.fogColor = m_DungeonFogColor;
	}

	//========================================================
	// 01: Prepare Scroll
	//========================================================
	public void PrepareScroll()
	{
        // Resets the HUD and player dummies, caches the overlay camera's fade component for later
        // steps, and takes the section paired with the current one as the next section.
        uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Dungeon);
        FTKHub.Instance.ResetPlayerDummies();
        m_FadeToColor = FTKHub.Instance.m_OverlayCamera.GetComponent<FadeToColor>();
        m_SectionNext = (DioramaDungeon)DioramaManager.Instance.GetDungeonPair(m_SectionCurrent);
	
		CharacterOverworld co___ = FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);
		// The current player's hex must hold a MiniHexDungeon; the cast throws otherwise.
		MiniHexDungeon mhd___ = (MiniHexDungeon)co___.m_HexLand.GetPOI();

		m_DoScroll = true;
        m_IsHarazuel = mhd___.m_ID == FTK_dungeonEncounter.ID.Harazuel;
        m_IsSnowMountain = mhd___.m_ID == FTK_dungeonEncounter.ID.SnowMountain;
        // On Harazuel's last level, Stair and Enemy encounters lead to room 1 and every other type
        // unlocks the final-room achievement and leads to room 0; on earlier levels Enemy leads to
        // room 0 and everything else to room 1.
        if (m_IsHarazuel)
        {
            if (mhd___.IsAtLastLevel())
            {
                if (m_EncounterType == MiniHexDungeon.EncounterType.Stair)
                {
                    //Goes to first stair room
                    m_HarazuelRoom = 1;
                }
                else if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
                {
                    m_HarazuelRoom = 1;
                }
                else
                {
                    StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_FINAL_ROOM_HARAZUEL, true);

                    m_HarazuelRoom = 0;
                }
            }
            else if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
            {
                //Going to the back half of the enemy room
                m_HarazuelRoom = 0;
            }
            else
            {
                //Going to the exit dungeon
                m_HarazuelRoom = 1;
            }

            // Room 0 needs a section that is not DioramaDungeonHarazuel as current and room 1
            // needs one that is, so the references are swapped when they are the wrong way round;
            // the DioramaDungeonHarazuel2 section then gets a portal on the last level and a stair
            // otherwise.
            if(m_HarazuelRoom == 0)
            {
                //Going to back half of harazuel
                if(m_SectionCurrent is DioramaDungeonHarazuel)
                {
                    DioramaDungeon tempRoom = m_SectionNext;
                    m_SectionNext = m_SectionCurrent;
                    m_SectionCurrent = tempRoom;
                }

                //Set up the next room pices
                DioramaDungeonHarazuel2 harazuelRoom = (DioramaDungeonHarazuel2)m_SectionCurrent;
                if (mhd___.IsAtLastLevel())
                {
                    harazuelRoom.SetPortal();
                }
                else
                {
                    harazuelRoom.SetStair();
                }
            }
            else
            {
                //Going to front half of harazuel
                if (!(m_SectionCurrent is DioramaDungeonHarazuel))
                {
                    DioramaDungeon tempRoom = m_SectionNext;
                    m_SectionNext = m_SectionCurrent;
                    m_SectionCurrent = tempRoom;
                }

                //Activate the front room (to enable dioramacleanup to clean up dummy)
                m_SectionCurrent.gameObject.SetActive(true);

                //Set up props of next room
                DioramaDungeonHarazuel2 harazuelRoom = (DioramaDungeonHarazuel2)m_SectionNext;
                if (mhd___.IsAtLastLevel())
                {
                    harazuelRoom.SetPortal();
                }
                else
                {
                    harazuelRoom.SetStair();
                }
            }
        }
        else if (m_IsSnowMountain)
        {
            // The last mountain level does not scroll: the mountain-top section becomes next and
            // m_DoScroll is cleared, which later sends "dontScroll" and takes the fade branch of
            // ScrollComplete.
            if (mhd___.IsAtLastLevel())
            {
                m_SectionNext = (DioramaDungeon)DioramaManager.Instance.GetMountainTop();
                m_DoScroll = false;
            }
            else
            {
                //Turn off the stair and room
                if (m_SectionCurrent.m_Stair)
                {
                    m_SectionCurrent.m_Stair.gameObject.SetActive(false);
                }
                if (m_SectionCurrent.m_Room)
                {
                    m_SectionCurrent.m_Room.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            //Turn off the stair and room
            if (m_SectionCurrent.m_Stair)
            {
                m_SectionCurrent.m_Stair.gameObject.SetActive(false);
            }
            if (m_SectionCurrent.m_Room)
            {
                m_SectionCurrent.m_Room.gameObject.SetActive(true);
            }
        }
		

	
		// The next section is cleaned and activated here, before it is positioned below and
		// dressed by StartScrolling.
		m_SectionNext.CleanUpDiorama();
		m_SectionNext.gameObject.SetActive(true);

        m_CurrentCameraCutManager = CameraCutManager.Instance;

        if (m_DoScroll)
        {
            // Places the next section one room length toward negative z, e.g. current at z=0 with
            // length 12 puts next at z=-12.
            Vector3 pos = m_SectionCurrent.transform.position;
            pos.z -= m_DungeonRoomLength;
            m_SectionNext.transform.position = pos;

            // Both endpoints come from the sections' "ScrollStart" markers, so the camera travels
            // from the same spot in one section to the matching spot in the other.
            m_StartPos = m_SectionCurrent.GetCameraShotManager().transform.Find("ScrollStart").position;
            m_EndPos = m_SectionNext.GetCameraShotManager().transform.Find("ScrollStart").position;
            // For Harazuel room 0 the start is derived from the end instead: with the end at z=-8
            // and m_ScrollDist 5, the camera starts at z=-3 and travels 5 units.
            if (m_IsHarazuel && m_HarazuelRoom == 0)
            {
                DioramaDungeonHarazuel harazulRooms = (DioramaDungeonHarazuel)m_SectionNext;
                m_StartPos.z = m_EndPos.z + harazulRooms.m_ScrollDist;
            }
            // ExitRoom plays no opening cut; Stair also retargets the end to the next section's
            // "StairStand" marker so the camera stops at the stair.
            switch (m_EncounterType)
            {
                case (MiniHexDungeon.EncounterType.ExitRoom):
                    break;
                case (MiniHexDungeon.EncounterType.Enemy):
                case (MiniHexDungeon.EncounterType.Trap1):
                case (MiniHexDungeon.EncounterType.Trap2):
                case (MiniHexDungeon.EncounterType.Trap3):
                case (MiniHexDungeon.EncounterType.UnlockedChest):
                case (MiniHexDungeon.EncounterType.LockedChest):
                case (MiniHexDungeon.EncounterType.UnlockedChestMimic):
                case (MiniHexDungeon.EncounterType.LockedChestMimic):
                case (MiniHexDungeon.EncounterType.RoyalChest):
                case (MiniHexDungeon.EncounterType.Door):
                case (MiniHexDungeon.EncounterType.EmptyRoom):
                case (MiniHexDungeon.EncounterType.DungeonMiniEncounter):
                    if (m_PlayStartCameraCut)
                    {
                        m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollStart");
                    }
                    break;
                case (MiniHexDungeon.EncounterType.Stair):
                    if (m_PlayStartCameraCut)
                    {
                        m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollStart");
                    }
                    m_EndPos = m_SectionNext.GetCameraShotManager().transform.Find("StairStand").position;
                    break;
                case (MiniHexDungeon.EncounterType.Cleared):
                    if (m_PlayStartCameraCut)
                    {
                        m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollStart");
                    }
                    break;
            }
        }

		// A pending fade-in or an empty room sends "startDontWait", any other case "startWait".
		if(m_FadeIn || m_EncounterType == MiniHexDungeon.EncounterType.EmptyRoom)
		{
			GameLogic.Instance.m_DungeonFlow.SendEvent("startDontWait");
		}
		else
		{
			GameLogic.Instance.m_DungeonFlow.SendEvent("startWait");
		}
	}

    //========================================================
    // 02: Start Scrolling
    //========================================================
    public void StartScrolling()
    {
        AudioManager.Instance.AudioEvent("Play_sfx_dungeon_tunnel_transition");

        // Re-reads the player's dungeon and makes the next section the active diorama before
        // configuring it.
        CharacterOverworld characterOverworld = FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);
        MiniHexDungeon mhd = (MiniHexDungeon)characterOverworld.m_HexLand.GetPOI();
        
        uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Dungeon);
        FTKHub.Instance.OnSetDiorama(m_SectionNext, false);

        //Update dungeon floor counter
        HudTextManager.Instance.IncrementCounter();

        //Hide buttons for turn order display or static message
        if ((FTKHub.Instance.m_ActiveDiorama != null) && (FTKHub.Instance.m_ActiveDiorama.m_PlayerCountChanged))
        {
            CharacterOverworld currentCOW = GameFlow.Instance.m_DungeonEnterCow;
            //When arriving at a new dungeon floor with multiple players, take the current UI and freeze for the enter cow
            if (currentCOW.m_WaitForRespawn)
            {
                currentCOW = characterOverworld; 
            }

            //This will take the state from the current player, then set them back when they're actually the current player
            currentCOW.m_UIPlayMainHud.SetInteraction(false, false);
            currentCOW.m_UIPlayMainHud.SetOtherInteraction(false, false);
            currentCOW.m_UIPlayMainHud.SetTurnUi(true);
        }

        // A static message left on screen is cleared before the next room appears.
        if (uiStaticMessageHud.Instance.m_StaticMessageOn)
        {
            uiStaticMessageHud.Instance.DisableStaticMessage();
        }

        //Each player has a different new room/door/chests to turn on
        uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(characterOverworld);
        // Every door and room starts off so each case below turns on only what its encounter
        // needs; the end room shows only while the player is in the dungeon's last room.
        m_SectionNext.TurnOffAllDoorsAndRooms();

        bool isLastRoom = mhd.IsInLastRoom();
        if (m_SectionNext.m_EndRoom)
        {
            m_SectionNext.m_EndRoom.gameObject.SetActive(isLastRoom);
        }
        
        switch (m_EncounterType)
        {
            case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
                {
                    m_SectionNext.m_DungeonEncounter.Initialize(mhd.m_CurrentDungeonMiniEncounter, mhd);
                    // Harazuel sections keep their room hidden for mini encounters.
                    if(!m_IsHarazuel)
                    {
                        m_SectionNext.m_Room.gameObject.SetActive(true);
                    }
                }
                break;                
            case MiniHexDungeon.EncounterType.ExitRoom:
                {
                    m_SectionNext.m_ExitAsset.gameObject.SetActive(true);
                    m_SectionNext.m_Room.gameObject.SetActive(true);
                    break;
                }
            case MiniHexDungeon.EncounterType.EmptyRoom:
                {
                    m_SectionNext.m_Room.gameObject.SetActive(true);
                    break;
                }
            case MiniHexDungeon.EncounterType.Enemy:
                {
                    // Enemy dummies from an earlier fight are told their combat is finished before
                    // new ones are set up from the dungeon's encounter IDs.
                    foreach (GameObject obj in FTKHub.Instance.m_Dummies)
                    {
                        EnemyDummy _enemyDummy = obj.GetComponent<EnemyDummy>();
                        if (_enemyDummy)
                        {
                            _enemyDummy.CombatFinished();
                        }
                    }

                    string[] encounterIDs = FTKUtil.ListToArray<string>(mhd.m_EncounterObjects);
                    EncounterSession.Instance.InitEnemyDummyForCombat(encounterIDs);

                    m_SectionNext.m_Room.gameObject.SetActive(true);
                    break;
                }
            case MiniHexDungeon.EncounterType.Stair:
                {
                    // Harazuel sections got their stair or portal in PrepareScroll, so only other
                    // dungeons switch on a stair here, and a missing one is logged.
                    if (!m_IsHarazuel)
                    {
                        if (m_SectionNext.m_Stair)
                        {
                            m_SectionNext.m_Stair.gameObject.SetActive(true);
                        }
                        else
                        {
                            Debug.LogError("This dungeon has no stair");
                        }
                    }
                    break;
                }
            case MiniHexDungeon.EncounterType.Door:
                {
                    // The chosen door is kept in m_DoorToBash, which FinishScrolling later reads
                    // for the static message, and its animator starts at its "Start" state.
                    if(m_EncounterContext == 1)
                    {
                        m_SectionNext.m_DoorToBash = m_SectionNext.m_BossDoor;
                    }
                    else
                    {
                        m_SectionNext.m_DoorToBash = m_SectionNext.m_Door;
                    }

                    m_SectionNext.m_Room.gameObject.SetActive(true);
                    m_SectionNext.m_DoorToBash.gameObject.SetActive(true);
                    m_SectionNext.m_DoorToBash.m_Animator.Play("Start");
                    break;
                }
            case MiniHexDungeon.EncounterType.UnlockedChest:
            case MiniHexDungeon.EncounterType.LockedChest:
            case MiniHexDungeon.EncounterType.UnlockedChestMimic:
            case MiniHexDungeon.EncounterType.LockedChestMimic:
            case MiniHexDungeon.EncounterType.RoyalChest:
                {
                    // The chest kind comes from parsing the first encounter object string as a
                    // FTK_treasureChests.ID, falling back to treasureA when it does not parse;
                    // that chest's skin picks the prefab SpawnChest places at the section's
                    // default enemy target.
                    FTK_treasureChests.ID chestID = FTK_treasureChests.ID.None;
                    try
                    {
                        chestID = (FTK_treasureChests.ID)Enum.Parse(typeof(FTK_treasureChests.ID), EncounterSession.Instance.m_EncounterObjects[0]);
                    }
                    catch (ArgumentException)
                    {
                        //Use fallback excuse for backwards compatibility with GameTracker
                        chestID = FTK_treasureChests.ID.treasureA;
                    }

                    FTK_treasureChestSkins.ID _skinID = FTK_treasureChestsDB.Get(chestID).m_Skin;
                    this.SpawnChest(_skinID, m_SectionNext.GetDefaultEnemyTarget());

                    m_SectionNext.m_Room.gameObject.SetActive(true);
                    break;
                }
            case MiniHexDungeon.EncounterType.Trap1:
            case MiniHexDungeon.EncounterType.Trap2:
            case MiniHexDungeon.EncounterType.Trap3:
                {
                    m_SectionNext.m_Room.gameObject.SetActive(true);
                    // Each trap type is prepared by the section itself.
                    m_SectionNext.Prepare(m_EncounterType);
                    break;
                }
        }

		// Start time shared with the coroutines; with a pending fade-in the overlay starts fully
		// covered in the next section's fade colour.
		m_StartTime = Time.time;
		if(m_FadeIn)
		{
			m_FadeToColor.enabled = true;
			m_FadeToColor.m_Alpha = 1.0f;
			m_FadeToColor.m_Color = m_SectionNext.m_FadeColor;
		}
        // Without scrolling the flow gets "dontScroll" at once and no camera coroutine runs.
        if (m_DoScroll)
        {
            StartCoroutine(UpdateScrolling());
        }
        else
        {
            //No scrolling?
            GameLogic.Instance.m_DungeonFlow.SendEvent("dontScroll");
        }
	}

	//========================================================
	// 03: Update Scrolling
	//========================================================
	public IEnumerator UpdateScrolling()
    {
        // Move and fade progress are both measured from m_StartTime and the loop runs until both
        // reach 1, so a 3 second scroll with a 1 second fade lasts about 3 seconds, the fade
        // ending after the first second.
        float alpha = (Time.time - m_StartTime) / m_ScrollTime;
        float fadeAlpha = (Time.time - m_StartTime) / m_StairFadeTime;
        bool swapRoom = false;

        while (alpha < 1.0f || fadeAlpha < 1.0f)
        {
            alpha = (Time.time - m_StartTime) / m_ScrollTime;
            fadeAlpha = (Time.time - m_StartTime) / m_StairFadeTime;

            if(m_FadeIn)
			{
				// Overlay alpha falls from 1 to 0 as the fade progresses and is clamped to stay at
				// 0 while the scroll continues.
				m_FadeToColor.m_Alpha = Mathf.Clamp01(1.0f - fadeAlpha);
			}
			
			// Progress is clamped before the curve because elapsed time can overshoot 1 on the
			// last frame.
			float smooth = m_ScrollCurve.Evaluate(Mathf.Clamp01(alpha));
            FTKHub.Instance.m_OverlayCamera.transform.position = Vector3.Lerp(m_StartPos, m_EndPos, smooth);

            // At most once per scroll, when the current section can see the next and progress
            // passes its m_SwapRoomAt, the current section is moved one room length past the next
            // one (next at -12 puts it at -24), reactivated and cleaned.
            if (!swapRoom)
            {
                if (m_SectionCurrent.m_CanSeeNextRoom)
                {
                    if (alpha >= m_SectionCurrent.m_SwapRoomAt)
                    {
                        Vector3 pos = m_SectionNext.transform.position;
                        pos.z -= m_DungeonRoomLength;
                        m_SectionCurrent.transform.position = pos;
                        m_SectionCurrent.gameObject.SetActive(true);
                        m_SectionCurrent.CleanUpDiorama();
                        swapRoom = true;
                    }
                }
            }

            yield return null;
        }

        // The camera is snapped to the exact end point because the curve at 1 need not return
        // exactly 1, then "scrollDone" is reported.
        m_FadeToColor.enabled = false;
        m_FadeIn = false;

        CameraCutManager.Instance.SetPosition(m_EndPos);
        FTKHub.Instance.m_OverlayCamera.transform.position = m_EndPos;
        GameLogic.Instance.m_DungeonFlow.SendEvent("scrollDone");
    }

    //========================================================
    // 04: Scroll Complete
    //========================================================
    public void ScrollComplete()
    {
        // The section just scrolled to becomes current; the old one is hidden unless it has
        // m_CanSeeNextRoom.
        DioramaDungeon swapTemp = m_SectionCurrent;
        m_SectionCurrent = m_SectionNext;
        m_SectionNext = swapTemp;
        if (!m_SectionNext.m_CanSeeNextRoom)
        {
            m_SectionNext.gameObject.SetActive(false);
        }

        if (m_DoScroll)
        {
            string message = string.Empty;
            // Enemy encounters play the "ScrollEnd" cut and the other listed types
            // "ScrollEndTrap", and the flow is told to wait for the cut.
            switch (m_EncounterType)
            {
                case (MiniHexDungeon.EncounterType.Enemy):
                    m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollEnd");
                    message = "waitCameraCut";
                    break;
                case (MiniHexDungeon.EncounterType.Trap1):
                case (MiniHexDungeon.EncounterType.Trap2):
                case (MiniHexDungeon.EncounterType.Trap3):
                case (MiniHexDungeon.EncounterType.UnlockedChest):
                case (MiniHexDungeon.EncounterType.LockedChest):
                case (MiniHexDungeon.EncounterType.UnlockedChestMimic):
                case (MiniHexDungeon.EncounterType.LockedChestMimic):
                case (MiniHexDungeon.EncounterType.RoyalChest):
                case (MiniHexDungeon.EncounterType.Door):
                case (MiniHexDungeon.EncounterType.Stair):
                case (MiniHexDungeon.EncounterType.EmptyRoom):
                case (MiniHexDungeon.EncounterType.ExitRoom):
                case (MiniHexDungeon.EncounterType.Cleared):
                case (MiniHexDungeon.EncounterType.DungeonMiniEncounter):
                    m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollEndTrap");
                    message = "waitCameraCut";
                    break;
            }

            GameLogic.Instance.m_DungeonFlow.SendEvent(message);
        }
        else
        {
            //Mountain is odd in that we don't just scroll down into the next room
            //it doesn't even need a stair because we can revisit the past rooms
            //one scroll logic here in index 0 we disable the diorama so that while we fade
            //we won't clip with the next diorama
            m_SectionNext.m_SceneDiorama.m_Prefab.gameObject.SetActive(false);
            DioramaManager.Instance.GetDungeonPair((DioramaDungeon)m_SectionNext.m_SceneDiorama.m_Prefab).gameObject.SetActive(false);

            //We also need to reset the camera to the start
            OverlayCamera.Instance.GetStartPosition(false);
            OverlayCamera.Instance.ApplyStartPosition();

            // The fade is timed from m_StartTime set in StartScrolling, so time already spent
            // since then counts toward m_StairFadeTime.
            StartCoroutine(FadeInMountainTop());
        }
    }
    /// <summary>
    /// Clears the overlay over m_StairFadeTime measured from m_StartTime; if that time has already
    /// passed the loop is skipped. Alpha only changes when m_FadeIn is set, but the component is
    /// disabled and "fadeInFinished" sent either way.
    /// </summary>
    IEnumerator FadeInMountainTop()
    {
        float fadeAlpha = (Time.time - m_StartTime) / m_StairFadeTime;
        while (fadeAlpha < 1.0f)
        {
            fadeAlpha = (Time.time - m_StartTime) / m_StairFadeTime;
            if (m_FadeIn)
            {
                m_FadeToColor.m_Alpha = 1.0f - Mathf.Clamp01(fadeAlpha);
            }

            yield return null;
        }

        m_FadeToColor.enabled = false;
        m_FadeIn = false;

        GameLogic.Instance.m_DungeonFlow.SendEvent("fadeInFinished");
    }

	//========================================================
	// 05: Finish Scrolling
	//========================================================
	public void FinishScrolling()
	{
		CharacterOverworld charOW = FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);
		DioramaDungeon _diorama = FTKHub.Instance.GetDioramaDungeon();
        // gotoEncounter is never cleared here, so player dummies are set up for every type;
        // dettachHexHit is set only for enemies and skips turning dummies toward the exit;
        // triggerComplete is cleared only for unhandled types.
        bool gotoEncounter = true;
        bool dettachHexHit = false;
        bool triggerComplete = true;
        switch (m_EncounterType)
        {
            case MiniHexDungeon.EncounterType.EmptyRoom:
                {
                    //It's just moving to the next dungeon floor, no "empty room"
                    break;
                }
            case MiniHexDungeon.EncounterType.ExitRoom:
                {
                    //Shouldn't be possible to trigger
                    Debug.LogError("Not handled");

                    string text = FTKHub.Localized<Google2u.TextMisc>("STR_dungeonExitRoom");
                    uiStaticMessageHud.Instance.ShowStaticMessage(text, string.Empty);
                    break;
                }
            case MiniHexDungeon.EncounterType.Enemy:
                {
                    dettachHexHit = true;
                    GameLogic.Instance.m_DungeonFlow.SendEvent("gotoComplete");
                    AudioManager.Instance.StartCombatMusic();
                    break;
                }
            case MiniHexDungeon.EncounterType.Trap1:
            case MiniHexDungeon.EncounterType.Trap2:
            case MiniHexDungeon.EncounterType.Trap3:
                {
                    _diorama.m_ActiveTrap.DisplayStaticMessage();
                    break;
                }
            case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
                {
                    // The merchant mini encounter gets its own appearance sound before the
                    // encounter shows its name and reacts to the finished scroll.
                    if (_diorama.m_DungeonEncounter.m_EncounterObject.m_DungeonMiniEncounterID == FTK_dungeonMiniEncounter.ID.DungeonMerchant)
                    {
                        AudioManager.Instance.AudioEvent("Play_sfx_dungeon_goblin_merchant_appear");
                    }

                    _diorama.m_DungeonEncounter.m_EncounterObject.DisplayStaticName();
                    _diorama.m_DungeonEncounter.m_EncounterObject.OnScrollComplete();
                    break;
                }
            case MiniHexDungeon.EncounterType.Stair:
                {
                    string nextLevelString = FTKHub.Localized<Google2u.TextMisc>("STR_dungeonNextLevel"); 
                    uiStaticMessageHud.Instance.ShowStaticMessage(nextLevelString, string.Empty);
                    break;
                }
            case MiniHexDungeon.EncounterType.Cleared:
                {
                    //Nothing to do, its an empty room or were a regular card draw
                    break;
                }
            case MiniHexDungeon.EncounterType.Door:
                {
                    _diorama.m_DoorToBash.DisplayStaticMessage();
                    break;
                }
            case MiniHexDungeon.EncounterType.UnlockedChest:
            case MiniHexDungeon.EncounterType.LockedChest:
            case MiniHexDungeon.EncounterType.UnlockedChestMimic:
            case MiniHexDungeon.EncounterType.LockedChestMimic:
            case MiniHexDungeon.EncounterType.RoyalChest:
                {
                    // SpawnChest stored the chest on the next section, which ScrollComplete has
                    // since made current, so it is read from m_SectionCurrent here.
                    EncounterChest _chest = (EncounterChest)m_SectionCurrent.m_EncounterProps;
                    _chest.DisplayStaticMessage(Instance.m_EncounterType, false);
                    break;
                }
            default:
                Debug.LogError("Handle case " + m_EncounterType.ToString());
                triggerComplete = false;
                break;
        }

        if(triggerComplete)
        {
            GameLogic.Instance.m_DungeonFlow.SendEvent("gotoComplete");
        }

        if(gotoEncounter)
        {
            EncounterSession.Instance.InitPlayerDummyForCombat();

            if(!dettachHexHit)
            {
                EncounterSession.Instance.LookAtAllPlayerDummies(m_SectionCurrent.m_ExitTarget);
            }
		}

        //NOTE: Reset the position for two diorama rooms, otherwise refresh is broken
        m_SectionCurrent.transform.position += new Vector3(0.0f, 0.0f, m_DungeonRoomLength);
        // Together with the previous line this undoes PrepareScroll's offset: the new current
        // section moves from -12 back to 0 in the usual example, and the other section moves by
        // the same length.
        m_SectionNext.transform.position += new Vector3(0.0f, 0.0f, m_DungeonRoomLength);
		m_SectionNext.CleanUpDiorama();

		// Encounter objects, all dummies and the overlay camera are shifted by the same room
		// length, so they keep their positions relative to the rooms.
		switch(m_EncounterType)
		{
			case(MiniHexDungeon.EncounterType.DungeonMiniEncounter):
                {
                    m_SectionCurrent.m_DungeonEncounter.m_EncounterObject.transform.position += new Vector3(0.0f, 0.0f, m_DungeonRoomLength);
                    break;
                }
            case MiniHexDungeon.EncounterType.UnlockedChest:
            case MiniHexDungeon.EncounterType.LockedChest:
            case MiniHexDungeon.EncounterType.UnlockedChestMimic:
            case MiniHexDungeon.EncounterType.LockedChestMimic:
            case MiniHexDungeon.EncounterType.RoyalChest:
                {
                    m_SectionCurrent.m_EncounterProps.transform.position += new Vector3(0.0f, 0.0f, m_DungeonRoomLength);
                    break;
                }
		}
        
		foreach (CharacterDummy obj in EncounterSession.Instance.m_Dummies.Values)
		{
			obj.transform.position += new Vector3(0.0f, 0.0f, m_DungeonRoomLength);
		}
		OverlayCamera.Instance.transform.position += new Vector3(0.0f, 0.0f, m_DungeonRoomLength);
	}

	//========================================================
	// 06: Transition Complete
	//========================================================
	public void TransitionComplete()
	{
		// Final step; only tells the encounter session that the dungeon scroll is complete.
		EncounterSession.Instance.DungeonScrollComplete();
	}

    public void ScrollToDarkness()
    {
        // Starts the stair camera cut and a fade from transparent to the next section's fade
        // colour; the fade component is looked up again here rather than taken from
        // PrepareScroll's cache.
        m_CurrentCameraCutManager.PlayCameraCutSequence("ScrollToStair");

        m_FadeToColor = FTKHub.Instance.m_OverlayCamera.GetComponent<FadeToColor>();
		m_FadeToColor.m_Alpha = 0.0f;
        m_FadeToColor.m_Color = m_SectionNext.m_FadeColor;
		m_FadeToColor.enabled = true;

        StartCoroutine(FadeToBlack());
    }

	//========================================================
	// 07: FadeToBlack
	//========================================================
	public IEnumerator FadeToBlack()
    {
        float startTime = Time.time;

        // The overlay becomes opaque over m_StairFadeTime, but the loop keeps running at alpha 1
        // until the camera cut has also ended, so "fadeOutFinished" is not sent during the cut.
        while ((Time.time - startTime < m_StairFadeTime) || CameraCutManager.IsCameraCutRunning)
        {
            float alpha = Mathf.Clamp01((Time.time - startTime) / m_StairFadeTime);
            m_FadeToColor.m_Alpha = alpha;
            yield return null;
        }

        // Flags the scroller held by GameLogic to fade in, so the following PrepareScroll and
        // StartScrolling begin under a full overlay.
        GameLogic.Instance.m_DungeonScroller.m_FadeIn = true;
        GameLogic.Instance.m_DungeonFlow.SendEvent("fadeOutFinished");
    }

	//========================================================
	// 08: Stair Another Encounter
	//========================================================
	public void StairAnotherEncounter()
	{
		// Stops the dungeon flow; only the owning client then clears the room through an RPC to
		// all and sends "stairEncounter" to the character's turn flow.
		GameLogic.Instance.m_DungeonFlow.enabled = false;

		//Owning cow took the stair, tile is still engaged, need to clear it
		if(GameLogic.Instance.GetCurrentCOW().IsOwner)
		{
			CharacterOverworld charOW = GameLogic.Instance.GetCurrentCOW();
			MiniHexDungeon miniDungeon = (MiniHexDungeon)charOW.m_HexLand.GetPOI();
			miniDungeon.RPCAllSelf("ClearedRoom");
			GameLogic.Instance.GetCurrentCOW().m_TurnEngage.SendEvent("stairEncounter");
		}
	}

	//========================================================
	// 12: StairPause
	//========================================================
	public IEnumerator StairPause()
    {
        // Puts the camera at the current section's scroll start and turns it along its horizontal
        // forward, removing any pitch.
        Transform camTran = FTKHub.Instance.m_OverlayCamera.transform;
        Vector3 pos = m_SectionCurrent.GetCameraShotManager().transform.Find("ScrollStart").position;
        camTran.position = pos;
        camTran.LookAt(camTran.position + new Vector3(camTran.forward.x, 0, camTran.forward.z));

        // Replaces the next section's stair with its room before the pause and fade-in.
        m_SectionNext.m_Stair.gameObject.SetActive(false);
        m_SectionNext.m_Room.gameObject.SetActive(true);

        float startTime = Time.time;
        while (Time.time - startTime < m_StairPauseTime)
        {
            yield return null;
        }

        // After the pause the overlay clears from the current section's fade colour over
        // m_StairFadeTime, then "fadeInFinished" is reported.
        startTime = Time.time;
        m_FadeToColor.m_Color = m_SectionCurrent.m_FadeColor;
        while (Time.time - startTime < m_StairFadeTime)
        {
            float alpha = Mathf.Clamp01((Time.time - startTime) / m_StairFadeTime);
            m_FadeToColor.m_Alpha = 1.0f - alpha;
            yield return null;
        }

        m_FadeToColor.enabled = false;
        GameLogic.Instance.m_DungeonFlow.SendEvent("fadeInFinished");
    }

	//========================================================
	// 13: Dungeon Exit
	//========================================================
	public void DungeonExit()
    {
        RenderSettings.fog = false;

        // Either section reference may be unset or destroyed; Unity's null check skips cleaning it
        // in that case.
        if (m_SectionCurrent)
        {
            m_SectionCurrent.CleanUpDiorama();
        }

        if (m_SectionNext)
        {
            m_SectionNext.CleanUpDiorama();
        }

        uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Overworld);
    }

    //========================================================
    // N: Encounter Open (animation prep, state for ms cow)
    //========================================================
    public void EncounterOpen(FTKPlayerID _player)
    {
        m_CurrentPlayer = _player;
        CharacterOverworld _characterOW = FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);

        // Characters with the mimic whisper skill play an ability event when the encounter is a
        // mimic chest.
        if(m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic || m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic)
        {
            if(_characterOW.m_CharacterStats.m_CharacterSkills.m_MimicWhisper)
            {
                _characterOW.m_CurrentDummy.PlayCharacterAbilityEventRPC(CharacterEventListener.CombatAnimTrigger.ItemUse, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudMimicWhisper"), "Play_exp_abi_counter_attack");
            }
        }

        // For every chest type the props open first with EncounterOpenComplete as their
        // open-finished callback; any other encounter completes at once.
        if (m_EncounterType == MiniHexDungeon.EncounterType.LockedChest || m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic || m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic || m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest || m_EncounterType == MiniHexDungeon.EncounterType.RoyalChest)
        {
            m_SectionCurrent.m_EncounterProps.m_OpenFinishedCallback = EncounterOpenComplete;
            m_SectionCurrent.m_EncounterProps.Open();
        }
        else
        {
            EncounterOpenComplete();
        }
    }

    //========================================================
    // N: Encounter Open Complete (after animations is done)
    //========================================================
    public void EncounterOpenComplete()
    {
        CharacterOverworld _characterOW = FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);
        MiniHexDungeon _mhd = (MiniHexDungeon)_characterOW.m_HexLand.GetPOI();
        DioramaDungeon _diorama = FTKHub.Instance.GetDioramaDungeon();
        // Decisions below use the type GetActualDungeonEncounter returns for this character, not
        // m_EncounterType directly.
        MiniHexDungeon.EncounterType remapChestType = _characterOW.GetActualDungeonEncounter(m_EncounterType);
        if (remapChestType == MiniHexDungeon.EncounterType.LockedChestMimic || remapChestType == MiniHexDungeon.EncounterType.UnlockedChestMimic)
        {
            //Cleanup the props, so its not blocking but STILL also instantiate enemy dummy for combat
            _diorama.ClearCurrentEncounterProps();
        }

        // Mini encounters other than DungeonDeadAdventurer resolve through AttemptSuccess on any
        // client that reaches this; the remaining outcomes run only on the Photon master client.
        if (remapChestType == MiniHexDungeon.EncounterType.DungeonMiniEncounter && !(m_SectionCurrent.m_DungeonEncounter.m_EncounterObject is DungeonDeadAdventurer))
        {
            m_SectionCurrent.m_DungeonEncounter.m_EncounterObject.AttemptSuccess(_characterOW);
        }
        else if (PhotonNetwork.isMasterClient)
        {
            // A mimic starts a reveal battle with the mimic enemy listed in the chest entry named
            // by the dungeon's first encounter object; plain and royal chests and a dead
            // adventurer are settled directly as player victories under their IDs.
            if (remapChestType == MiniHexDungeon.EncounterType.LockedChestMimic || remapChestType == MiniHexDungeon.EncounterType.UnlockedChestMimic)
            {
                //Still create these dummies, gets logic instantiation using the fake enemy ids spawn at the end
                FTK_enemyCombat.ID mimicID = FTK_treasureChestsDB.GetDB().GetEntryByStringID(_mhd.m_EncounterObjects[0]).m_MimicID;
                EncounterSessionMC.Instance.RPC("CommenceRevealBattle", new string[] { mimicID.ToString() }, m_CurrentPlayer);
            }
            else if (remapChestType == MiniHexDungeon.EncounterType.LockedChest || remapChestType == MiniHexDungeon.EncounterType.UnlockedChest || remapChestType == MiniHexDungeon.EncounterType.RoyalChest)
            {
                EncounterSessionMC.Instance.CombatPlayerVictory(new string[] { _mhd.m_EncounterObjects[0] }, new string[0], m_CurrentPlayer);
            }
            else if (remapChestType == MiniHexDungeon.EncounterType.DungeonMiniEncounter && m_SectionCurrent.m_DungeonEncounter.m_EncounterObject is DungeonDeadAdventurer)
            {
                EncounterSessionMC.Instance.CombatPlayerVictory(new string[] { _diorama.m_DungeonEncounter.m_EncounterObject.GetIDString() }, new string[0], m_CurrentPlayer);
            }
        }
    }

    //========================================================
    // SFX: Trap
    //========================================================
    public void PlayTrapAnimation(FTKPlayerID _player)
    {
        Debug.LogError("PlayTrapAnimation Error");
    }

	//========================================================
	// SFX: Door Open Proceed
	//========================================================
	public void DoorOpenProceed()
	{
		// Ends the door encounter through an RPC on EncounterSessionMC.
		EncounterSessionMC.Instance.RPC("EncounterFinished", true, false);
	}

    /// <summary>
    /// Polls each frame until the current section's door animator is in its "reset" state on layer
    /// 0, then sets the "reset" trigger.
    /// </summary>
    private IEnumerator UpdateDoorOpen()
    {
        while (!m_SectionCurrent.m_Door.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("reset"))
        {
            yield return null;
        }
        m_SectionCurrent.m_Door.m_Animator.SetTrigger("reset");
    }

    /// <summary>
    /// Instantiates the skin's chest prefab at the target's position and rotation and initializes
    /// it with that skin. It becomes the next section's encounter props and is added to that
    /// section's m_DioramaCleanup list, which is why FinishScrolling finds it on the current
    /// section after the swap.
    /// </summary>
    public void SpawnChest(FTK_treasureChestSkins.ID _skinID, Transform _target)
    {
        EncounterChest _chest = (GameObject.Instantiate(FTK_treasureChestSkinsDB.GetDB().GetEntry(_skinID).m_Asset, _target.position, _target.rotation) as EncounterChest);
        _chest.InitializeChest(_skinID);

        m_SectionNext.m_EncounterProps = _chest;
        m_SectionNext.m_DioramaCleanup.Add(m_SectionNext.m_EncounterProps.gameObject);
    }
	#endregion
}
