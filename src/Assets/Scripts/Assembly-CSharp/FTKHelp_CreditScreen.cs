/*
 * Builds and runs the scrolling credits, both from a menu and at the end of a game. Show places
 * the content root below the dialog and, the first time only, fills it with one heading per
 * section and that section's names spread across columns. Update then moves the content up each
 * frame until it has passed fully out of view. What happens at the end depends on
 * m_ShowingInEndGame: normal showings close, while end-game showings set m_EndReached and leave
 * closing to a continue step. FadeCoroutine tints m_FadeImage through a list of timed alpha steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
namespace FTKHelp
{
    public class CreditScreen : FTKInputFocus
    {
        /// <summary>
        /// One credits block: a localized heading, a text asset of names with one name per line,
        /// and how those names are laid out in columns.
        /// </summary>
        [Serializable]
        public class Section
        {
            public string m_Heading;

            public TextAsset m_NameFile;

            public bool m_Randomize;

            public int m_Columns = 1;

            public float m_ColumnSpacing = 80f;

            public int m_FontSize = 22;
        }

        public string m_HeaderFormat;

        public List<Section> m_Sections;

        public int m_TestSectionCount = 1;

        public int m_TestNamesPerSection = 10;

        public float m_ScrollRate = 1f;

        public Text m_FinalClickText;

        public Image m_FadeImage;

        public Image m_EndGameImage;

        public Transform m_ContentRoot;

        public Text m_SectionPrefab;

        public Text m_ColumnPrefab;

        public GameObject m_WinnerName;

        private static CreditScreen gCreditScreen;

        public float m_CreditWaitBlack = 0.8f;

        public float m_CreditWaitVisible = 3f;

        public float m_FadeTimeBlackToClear = 0.5f;

        public float m_FadeTimeClearToBlack = 0.5f;

        public float m_CameraHeight = 20f;

        public float m_CameraTargetShift = 0.25f;

        /// <summary>
        /// Continued by OnCloseButton during an end-game showing, once the final click text is
        /// visible.
        /// </summary>
        public ContinueFSM m_AfterFinalClick;

        [NonSerialized]
        public bool m_EndReached;

        /// <summary>
        /// Changes how closing works: true means closing goes through the final click and
        /// m_AfterFinalClick, false means closing hides the screen directly.
        /// </summary>
        private bool m_ShowingInEndGame;

        public static CreditScreen Instance
        {
            get
            {
                // Searches with inactive objects included, so the screen is found even while its
                // object is switched off.
                if (gCreditScreen == null)
                {
                    gCreditScreen = FTKUI.Instance.m_MainCanvas.transform.parent.GetComponentInChildren<CreditScreen>(true);
                }
                return gCreditScreen;
            }
        }

        public void OnCloseButton()
        {
            // In end-game mode a close request does nothing until the final click text is active
            // and a continue step is set.
            if (m_ShowingInEndGame)
            {
                if (m_FinalClickText.gameObject.activeInHierarchy && m_AfterFinalClick != null)
                {
                    m_AfterFinalClick.Continue();
                }
            }
            else
            {
                Close();
            }
        }

        public void Awake()
        {
            Instance.m_EndGameImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// The fade image starts fully opaque black, and m_EndReached is cleared before Show so a
        /// stale value from an earlier run is not read.
        /// </summary>
        public void ShowEndGame()
        {
            FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(true);
            m_FadeImage.color = new Color(0f, 0f, 0f, 1f);
            m_ShowingInEndGame = true;
            m_EndReached = false;
            Show();
        }

        public void Show(Action _closeCallback = null)
        {
            m_FinalClickText.gameObject.SetActive(false);
            // Cancel input goes through OnCloseButton so it obeys the end-game rules.
            m_Cancel = OnCloseButton;
            base.gameObject.SetActive(true);
            Vector3 localPosition = m_ContentRoot.localPosition;
            RectTransform dialogRect = uiSystemDialog.Instance.GetComponent<RectTransform>();
            // Starts the content one dialog height below its origin, so the credits scroll in from
            // the bottom of the view.
            localPosition.y = (0f - dialogRect.rect.height);
            m_ContentRoot.localPosition = localPosition;
            // The content is built only once, so later showings reuse the existing heading and
            // column objects.
            if (m_ContentRoot.childCount == 0)
            {
                foreach (Section section in m_Sections)
                {
                    // Line endings are normalized so that names read from CRLF files do not keep a
                    // trailing carriage return.
                    string nameFileText = section.m_NameFile.text.Replace("\r\n", "\n");
                    string[] nameLines = nameFileText.Split('\n');
                    List<string> names = FTKUtil.ArrayToList(nameLines);
                    if (section.m_Randomize)
                    {
                        FTKUtil.Shuffle<string>(names);
                    }
                    int columnCount = section.m_Columns;
                    // Clamping to at least one column keeps the modulo below and the array sizes
                    // valid.
                    if (columnCount < 1)
                    {
                        columnCount = 1;
                    }
                    Text sectionText = UnityEngine.Object.Instantiate(m_SectionPrefab, m_ContentRoot);
                    string heading = FTKHub.Localized<Google2u.TextInfo>(section.m_Heading);
                    sectionText.text = heading;
                    HorizontalLayoutGroup sectionLayout = sectionText.GetComponent<HorizontalLayoutGroup>();
                    // The columns are children of the heading's horizontal layout, so this value
                    // sets the gap between the columns.
                    sectionLayout.spacing = section.m_ColumnSpacing;
                    Text[] columnTexts = new Text[columnCount];
                    StringBuilder[] columnBuilders = new StringBuilder[columnCount];
                    for (int i = 0; i < columnCount; i++)
                    {
                        columnTexts[i] = UnityEngine.Object.Instantiate(m_ColumnPrefab, sectionText.transform);
                        columnTexts[i].fontSize = section.m_FontSize;
                        columnBuilders[i] = new StringBuilder();
                    }
                    int column = 0;
                    foreach (string creditName in names)
                    {
                        columnBuilders[column].Append(creditName);
                        columnBuilders[column].Append("\n");
                        // Names are dealt out in turn, so with 3 columns and 7 names the columns
                        // get names 0,3,6 then 1,4 then 2,5.
                        column = (column + 1) % columnCount;
                    }
                    for (int j = 0; j < columnCount; j++)
                    {
                        columnTexts[j].text = columnBuilders[j].ToString();
                    }
                }
            }
            FTKInput.Instance.SetFocus(this, null, true, _closeCallback);
        }

        public override void OnClose()
        {
            if (m_ShowingInEndGame)
            {
                m_ShowingInEndGame = false;
                FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(false);
            }
            base.gameObject.SetActive(false);
            base.OnClose();
        }

        protected override void Update()
        {
            base.Update();
            Vector3 localPosition = m_ContentRoot.localPosition;
            // Moves up m_ScrollRate units per second. With a 1080 dialog height, content 2000 tall
            // and a rate of 50, the end comes after (1080+2000)/50 = 61.6 seconds.
            localPosition.y += Time.deltaTime * m_ScrollRate;
            m_ContentRoot.localPosition = localPosition;
            RectTransform contentRect = m_ContentRoot.GetComponent<RectTransform>();
            // Above zero, the content's bottom edge has gone past the top of the view.
            float scrolledPast = localPosition.y - contentRect.rect.height;
            if (scrolledPast > 0f)
            {
                if (m_ShowingInEndGame)
                {
                    // In end-game mode scrolling keeps going; only the flag is raised.
                    m_EndReached = true;
                }
                else
                {
                    Close();
                }
            }
        }

        public Coroutine ScreenFade(Color _col, FTKUI.ScreenFadeInfo[] _scrFadeInfo)
        {
            // Returns the Coroutine so callers can yield until every fade step has finished.
            return StartCoroutine(FadeCoroutine(_col, _scrFadeInfo));
        }

        private IEnumerator FadeCoroutine(Color _col, FTKUI.ScreenFadeInfo[] _scrFadeInfo)
        {
            // The steps run one after another; each one fades alpha from its start value to its
            // end value over its own duration.
            foreach (FTKUI.ScreenFadeInfo scrFade in _scrFadeInfo)
            {
                float startAlpha = scrFade.m_StartAlpha;
                float endAlpha = scrFade.m_EndAlpha;
                float stopTime = Time.time + scrFade.m_Duration;
                while (Time.time < stopTime)
                {
                    // Fraction of time elapsed: with a 0.5 s duration and 0.2 s left, this gives
                    // 0.6, and a fade from 1 to 0 gives alpha 0.4.
                    float alpha = 1f - Mathf.Clamp01((stopTime - Time.time) / scrFade.m_Duration);
                    alpha = Mathf.Lerp(startAlpha, endAlpha, alpha);
                    m_FadeImage.color = new Color(_col.r, _col.g, _col.b, alpha);
                    yield return null;
                }
                // The exact end alpha is set after the loop, because frame timing may stop short
                // of it. A zero duration skips the loop and lands here at once.
                m_FadeImage.color = new Color(_col.r, _col.g, _col.b, endAlpha);
                yield return null;
                // The step's continue callback fires one frame after its final alpha is applied.
                if (scrFade.m_ContinueFSM != null)
                {
                    scrFade.m_ContinueFSM.Continue();
                }
            }
        }
    }
}
