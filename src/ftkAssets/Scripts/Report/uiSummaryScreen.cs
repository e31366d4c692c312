/*
 * Shows the end-of-run room summary for a dungeon. Show hides the game HUD, reads the room count
 * from the current point of interest and checks it against the stored room-count statistic, then
 * starts ShowCR. ShowCR lays out one torch per room in rows, revealing one at a time with a sound
 * on real-time delays, then shows the record badge and, when asked, arms a click-anywhere handler
 * that calls CloseSummary. CloseSummary hides the panel and resumes the ContinueFSM handed to
 * Show, while IsOpen turns true only once the reveal has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using StatsAchievements;

public class uiSummaryScreen : FTKClickAnywhereFocus
{
    /// <summary>
    /// Filled lazily by Instance through a scene search, so the first access costs a
    /// FindObjectOfType call.
    /// </summary>
    private static uiSummaryScreen gInstance;

    public Transform m_MainPanel;

    public Text m_RoomCountText;
    public GameObject m_NewRecord;
    public Transform m_TorchRoot;
    public uiSummaryTorch m_TorchPrefab;
    public uiSummaryTorch m_TorchLastPrefab;
    public int m_Spacing;

    //these are temporary, just for testing
    public bool m_TryAgain;
    public bool m_IsTesting;

    private bool m_CanClose;

    /// <summary>
    /// Number of torches to build; set only when the point of interest is a dungeon, otherwise it
    /// keeps its previous value.
    /// </summary>
    private int m_RoomCount;

    /// <summary>
    /// Cleared by Show and set at the very end of ShowCR, so IsOpen stays false while torches are
    /// still appearing.
    /// </summary>
    private bool m_IsOpened;

    private bool m_CheckClick;

    public uiSummaryScreen() { }

    public static uiSummaryScreen Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = FindObjectOfType<uiSummaryScreen>();
            }
            return gInstance;
        }
    }

    public int m_RoomsPerRow = 10;
    public float m_WaitPerTorch = 0.2f;
    public int m_TestRoomCount = 32;

    private ContinueFSM m_ContinueFSM;
    private bool m_IsNewRecord;

    /// <summary>
    /// When _checkClick is false no close handler is armed and the caller must call CloseSummary
    /// itself.
    /// </summary>
    public void Show(HexLandID _hexLandID, ContinueFSM _cfsm, bool _checkClick)
    {
        //disable the hud
        var cg = uiGameTrackerHUD.Instance.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0;

        m_NewRecord.gameObject.SetActive(false);

        //set up count
        var hex = _hexLandID.GetHexLand();
        var offhex = hex.GetPOI();

        int level = 0;
        if (offhex.m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon)
        {
            var minihex = (MiniHexDungeon)offhex;
            // The overall index is treated as zero-based: an index of 4 gives 5 rooms and
            // therefore 5 torches.
            m_RoomCount = minihex.GetRoomOverallIndex(1) + 1;
            
            m_RoomCountText.text = m_RoomCount.ToString();
            level = minihex.m_Level + 1;
        }
        //check for new record
        var stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(GridEditor.FTK_statistic.ID.STAT_CELLAR_ROOM_COUNT);
        int? val = stat.Value;
        m_IsNewRecord = false;
        // A record is flagged only when a stored value exists. With a stored 4, a count of 6 gives
        // 5 > 4, a record; a count of 5 gives 4, no record.
        if (val != null)
        {
            if (val == null || m_RoomCount - 1 > val) //subtract 1 since you beat the current level only when you die
            {
                m_IsNewRecord = true;
            }
        }

        m_ContinueFSM = _cfsm;
        m_IsOpened = false;
        m_CheckClick = _checkClick;

        // Runs on this component, so the GameObject must be active when Show is called.
        StartCoroutine(ShowCR());
    }

    IEnumerator ShowCR()
    {
        //populate
        m_MainPanel.gameObject.SetActive(true);

        // Repeats only in test mode, where setting m_TryAgain replays the whole reveal.
        do
        {
            if (m_IsTesting)
            {
                m_IsNewRecord = true;
                m_RoomCount = m_TestRoomCount;
            }
            //the torches
            uiSummaryTorch[] torches = new uiSummaryTorch[m_RoomCount];
            for (int i = 0; i < m_RoomCount; i++)
            {
                uiSummaryTorch torch = null;
                if (i == m_RoomCount - 1)
                {
                    torch = Instantiate(m_TorchLastPrefab);
                }
                else
                {
                    torch = Instantiate(m_TorchPrefab);
                }
                torch.transform.parent = m_TorchRoot;
                torches[i] = torch;
            }
            foreach (uiSummaryTorch torch in torches)
            {
                torch.gameObject.SetActive(false);
            }

            // x = spacing*(i % perRow) - spacing*half + spacing/2; with 10 per row and spacing 40,
            // i=0 gives -180 and i=9 gives 180, centring the row on m_TorchRoot.
            int half = m_RoomsPerRow / 2;
            Vector3 position = Vector3.zero;
            int thisRow = m_RoomsPerRow;
            for (int i = 0; i < m_RoomCount; i++)
            {
                m_RoomCountText.text = (i).ToString();
                position
                    .x = -m_Spacing * half + i % m_RoomsPerRow * m_Spacing + m_Spacing * .5f;

                var torch = torches[i];
                torch.transform.localScale = Vector3.one;
                torch.transform.localPosition = position;
                
                torch.gameObject.SetActive(true);

                if (i == m_RoomCount-1)
                {
                    AudioManager.Instance.AudioEvent("Play_sfx_gui_death_token_thud", null);
                }
                else
                {
                    AudioManager.Instance.AudioEvent("Play_sfx_gui_room_token_thud", null);
                }

                // Counts down the torches left in the row; at zero the next row starts one spacing
                // lower while x wraps through the modulo.
                thisRow--;
                if (thisRow == 0)
                {
                    thisRow = m_RoomsPerRow;
                    position.y += -m_Spacing;
                }

                // Real-time wait, so the reveal keeps going even when the game time scale is zero.
                yield return new WaitForSecondsRealtime(m_WaitPerTorch);

            }

            // Waits for m_TryAgain, destroys this run's torches and resets the flag before the
            // loop rebuilds them.
            if (m_IsTesting)
            {
                while (!m_TryAgain)
                {
                    yield return null;
                }

                for (int i = 0; i < m_RoomCount; i++)
                {
                    Destroy(torches[i].gameObject);
                }
                m_TryAgain = false;
            }
            yield return null;
        } while (m_IsTesting);
        // Badge and fanfare come only after every torch has appeared.
        m_NewRecord.gameObject.SetActive(m_IsNewRecord);

        if (m_IsNewRecord)
        {
            AudioManager.Instance.AudioEvent("Play_sfx_gui_room_number_fanfare", null);
            AudioManager.Instance.AudioEvent("Play_sfx_gui_new_record_cheer", null);
        }
        yield return new WaitForSecondsRealtime(1);
        if (m_CheckClick)
        {
            // The click handler's continuation is CloseSummary, which in turn resumes
            // m_ContinueFSM.
            FTKClickAnywhere.Instance.Activate(FTKInput.InputMode.SystemUI, new ContinueFSM(CloseSummary, ContinueFSM.WaitClients.Self), null, true, true);
        }
        m_IsOpened = true;
    }

    public bool IsOpen()
    {
        return m_IsOpened;
    }

    /// <summary>
    /// Resumes the state machine passed to Show, when one was given.
    /// </summary>
    public void CloseSummary()
    {
        m_MainPanel.gameObject.SetActive(false);
        if (m_ContinueFSM != null)
        {
            m_ContinueFSM.Continue(null);
        }
    }
}
