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

        public ContinueFSM m_AfterFinalClick;

        [NonSerialized]
        public bool m_EndReached;

        private bool m_ShowingInEndGame;

        public static CreditScreen Instance
        {
            get
            {
                if (gCreditScreen == null)
                {
                    gCreditScreen = FTKUI.Instance.m_MainCanvas.transform.parent.GetComponentInChildren<CreditScreen>(true);
                }
                return gCreditScreen;
            }
        }

        public void OnCloseButton()
        {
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
            m_Cancel = OnCloseButton;
            base.gameObject.SetActive(true);
            Vector3 localPosition = m_ContentRoot.localPosition;
            RectTransform component = uiSystemDialog.Instance.GetComponent<RectTransform>();
            localPosition.y = (0f - component.rect.height);
            m_ContentRoot.localPosition = localPosition;
            if (m_ContentRoot.childCount == 0)
            {
                foreach (Section section in m_Sections)
                {
                    string text = section.m_NameFile.text.Replace("\r\n", "\n");
                    string[] array = text.Split('\n');
                    List<string> list = FTKUtil.ArrayToList(array);
                    if (section.m_Randomize)
                    {
                        FTKUtil.Shuffle<string>(list);
                    }
                    int num = section.m_Columns;
                    if (num < 1)
                    {
                        num = 1;
                    }
                    Text text3 = UnityEngine.Object.Instantiate(m_SectionPrefab, m_ContentRoot);
                    string text4 = FTKHub.Localized<Google2u.TextInfo>(section.m_Heading);
                    text3.text = text4;
                    HorizontalLayoutGroup component2 = text3.GetComponent<HorizontalLayoutGroup>();
                    component2.spacing = section.m_ColumnSpacing;
                    Text[] array2 = new Text[num];
                    StringBuilder[] array3 = new StringBuilder[num];
                    for (int i = 0; i < num; i++)
                    {
                        array2[i] = UnityEngine.Object.Instantiate(m_ColumnPrefab, text3.transform);
                        array2[i].fontSize = section.m_FontSize;
                        array3[i] = new StringBuilder();
                    }
                    int num3 = 0;
                    foreach (string item in list)
                    {
                        array3[num3].Append(item);
                        array3[num3].Append("\n");
                        num3 = (num3 + 1) % num;
                    }
                    for (int j = 0; j < num; j++)
                    {
                        array2[j].text = array3[j].ToString();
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
            localPosition.y += Time.deltaTime * m_ScrollRate;
            m_ContentRoot.localPosition = localPosition;
            RectTransform component = m_ContentRoot.GetComponent<RectTransform>();
            float num = localPosition.y - component.rect.height;
            if (num > 0f)
            {
                if (m_ShowingInEndGame)
                {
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
            return StartCoroutine(FadeCoroutine(_col, _scrFadeInfo));
        }

        private IEnumerator FadeCoroutine(Color _col, FTKUI.ScreenFadeInfo[] _scrFadeInfo)
        {
            foreach (FTKUI.ScreenFadeInfo scrFade in _scrFadeInfo)
            {
                float _startAlpha = scrFade.m_StartAlpha;
                float _endAlpha = scrFade.m_EndAlpha;
                float stopTime = Time.time + scrFade.m_Duration;
                while (Time.time < stopTime)
                {
                    float num2 = 1f - Mathf.Clamp01((stopTime - Time.time) / scrFade.m_Duration);
                    num2 = Mathf.Lerp(_startAlpha, _endAlpha, num2);
                    m_FadeImage.color = new Color(_col.r, _col.g, _col.b, num2);
                    yield return null;
                }
                m_FadeImage.color = new Color(_col.r, _col.g, _col.b, _endAlpha);
                yield return null;
                if (scrFade.m_ContinueFSM != null)
                {
                    scrFade.m_ContinueFSM.Continue();
                }
            }
        }
    }
}
