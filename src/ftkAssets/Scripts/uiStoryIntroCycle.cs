/*
 * Plays the story intro: ShowStory stores both callbacks, takes input focus, loads the title and
 * body, and fades the screen to black. At full black FirstPage activates the object and shows the
 * first entry while the screen fades back in. Next passes the current page index to the caller's
 * callback, FadeNextPage advances it, and after the last entry a fade to black leads to
 * GoIntoGame, which hides the panel and runs the close callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiStoryIntroCycle : FTKInputFocus
{
    public uiStartGame m_Owner;
    public Text m_TextHeader;
    public Text m_TextBody;
    public Button m_Button;

    private int m_Index;

    /// <summary>
    /// Each ShowStory call appends one body entry and never clears the list.
    /// </summary>
    private List<string> m_StoryEntries = new List<string>();
    private Action<ContinueFSM, int> m_NextPageCB;
    private Action m_CloseCB;

    public float m_FadeTime = 0.5f;

    public void ShowStory(Action _closeCallback, Action<ContinueFSM, int> _nextPageCallback, bool _canClose)
    {
        m_NextPageCB = _nextPageCallback;
        m_CloseCB = _closeCallback;

        m_Button.interactable = _canClose;

        FTKInput.Instance.SetFocus(this, m_FirstSelected, false, null, false);

        m_TextHeader.text = GameDefinition.Instance.GetIntroTitle();
        string entry1 = GameDefinition.Instance.GetIntroBody();
        m_StoryEntries.Add(entry1);

        FTKUI.ScreenFadeInfo[] fadeInfo = new FTKUI.ScreenFadeInfo[]
        {
            new FTKUI.ScreenFadeInfo(0f, 1f, 0.5f, new ContinueFSM(FirstPage, ContinueFSM.WaitClients.Self)),
            new FTKUI.ScreenFadeInfo(1f, 0f, 0.5f, null),
        };

        FTKUI.Instance.ScreenFade(Color.black, fadeInfo, false);
    }

    public void FirstPage()
    {
        gameObject.SetActive(true);
        ShowNextStorySequence(0);
    }

    void ShowNextStorySequence(int _index)
    {
        StartCoroutine(ShowText(_index));
    }

    IEnumerator ShowText(int _index)
    {
        // Waits for the end of the frame before swapping the body text.
        yield return new WaitForEndOfFrame();
        m_TextBody.text = m_StoryEntries[_index];
    }

    public void Next()
    {
        // Does not move the page itself; m_Index only advances in FadeNextPage.
        m_NextPageCB(new ContinueFSM(ContinueFSM.WaitClients.Self), m_Index);
    }

    public void FadeNextPage()
    {
        ++m_Index;
        // With one entry the first call makes the index 1, which equals the count, so the intro
        // ends.
        if (m_Index >= m_StoryEntries.Count)
        {
            // Disabled so no further presses land during the closing fade.
            m_Button.interactable = false;

            FTKUI.ScreenFadeInfo[] fadeInfo = new FTKUI.ScreenFadeInfo[]
            {
            new FTKUI.ScreenFadeInfo(0f, 1f, 0.5f, new ContinueFSM(GoIntoGame, ContinueFSM.WaitClients.Self)),
            };
            FTKUI.Instance.ScreenFade(Color.black, fadeInfo, false);
        }
        else
        {
            ShowNextStorySequence(m_Index);
        }
    }

    public void GoIntoGame()
    {
        gameObject.SetActive(false);
        m_CloseCB();
    }
}
