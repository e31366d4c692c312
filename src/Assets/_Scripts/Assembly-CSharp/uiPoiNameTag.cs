/*
 * Floats a name label over a point-of-interest hex on the overworld. Initialize binds the hex and
 * sets the name, and LateUpdate projects the raised hex position into main-canvas coordinates each
 * frame. The label shows only while the hex is revealed and the overlay camera is inactive. For
 * town hexes, Update shows one siege icon per step of siege-quest progress, cloning icons as
 * needed, and shows new-quest or new-shop markers only when there is no siege. HightlightNameTag
 * grows the name text over m_HighlightTime, and ResetHighlight or a modal UI cuts it short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiPoiNameTag : MonoBehaviour
{
    public GameObject m_DisplayRoot;

    public Text m_NameDisplay;

    public Image m_NewQuest;

    public Image m_NewShop;

    public Image m_Siege;

    private RectTransform m_ThisRect;

    [NonSerialized]
    public MiniHexInfo m_Hex;

    public float m_HeightOffset;

    public float m_DisplayOffset;

    public float m_DisplayAngle;

    public bool m_Highlight;

    public float m_HighlightScale = 1.15f;

    public float m_HighlightTime = 0.1f;

    /// <summary>
    /// Pool of siege icons. Awake puts m_Siege in slot 0, and it serves as the template for clones;
    /// the pool grows but never shrinks.
    /// </summary>
    private List<Image> m_Sieges = new List<Image>();

    public uiPoiNameTag()
    {
    }

    private void Awake()
    {
        m_Sieges.Add(m_Siege);
    }

    private void Start()
    {
        m_ThisRect = base.GetComponent<RectTransform>();
        // The label stays hidden until LateUpdate finds the hex visible.
        m_DisplayRoot.SetActive(false);
        ResetHighlight();
    }

    private void Update()
    {
        // Only town hexes get siege and new-content markers; other hex types leave them untouched.
        if (m_Hex is MiniHexTown)
        {
            MiniHexTown miniHexTown = (MiniHexTown)m_Hex;
            bool flag = miniHexTown.HasSiegeQuest();
            if (flag)
            {
                Quest quest = GameLogic.Instance.m_QuestTable[miniHexTown.GetSiegeQuest().m_MasterQuestID];
                int multiProgress = quest.GetMultiProgress();
                // Example: progress 3 with one pooled icon clones two more; if progress later
                // drops to 1, icons 2 and 3 are hidden rather than destroyed.
                if (multiProgress > m_Sieges.Count)
                {
                    int num = multiProgress - m_Sieges.Count;
                    for (int i = 0; i < num; i++)
                    {
                        // Clones are parented beside the template so they appear in the same
                        // container.
                        m_Sieges.Add(Instantiate(m_Sieges[0], m_Sieges[0].transform.parent));
                    }
                }
                for (int j = 0; j < m_Sieges.Count; j++)
                {
                    m_Sieges[j].gameObject.SetActive(j < multiProgress);
                }
            }
            else
            {
                for (int k = 0; k < m_Sieges.Count; k++)
                {
                    m_Sieges[k].gameObject.SetActive(false);
                }
            }
            // New-quest and new-shop markers are suppressed while a siege is active or the town is
            // locked.
            m_NewQuest.gameObject.SetActive(!flag && miniHexTown.m_NewQuestCounter > 0 && !miniHexTown.m_Locked);
            m_NewShop.gameObject.SetActive(!flag && miniHexTown.m_NewShopCounter > 0 && !miniHexTown.m_Locked);
        }
    }

    private void LateUpdate()
    {
        // Unity's null check also treats a destroyed hex as missing, so before Initialize or after
        // the hex is destroyed nothing moves.
        if (!(m_Hex != null))
        {
            return;
        }
        if (m_Hex.IsRevealed() && !FTKHub.Instance.m_OverlayCamera.gameObject.activeSelf)
        {
            // The height offset lifts the anchor point above the hex before projection, giving
            // viewport coordinates from 0 to 1.
            Vector3 vector = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(m_Hex.transform.position + new Vector3(0f, m_HeightOffset, 0f));
            Vector3 localPosition;
            // Converts the viewport position into an offset from the canvas centre. Example: width
            // 1920 and x 0.75 give 1440 - 960 = 480.
            localPosition.x = FTKUI.Instance.m_MainCanvas.rect.width * vector.x - FTKUI.Instance.m_MainCanvas.rect.width / 2f;
            localPosition.y = FTKUI.Instance.m_MainCanvas.rect.height * vector.y - FTKUI.Instance.m_MainCanvas.rect.height / 2f;
            localPosition.z = 0f;
            m_ThisRect.localPosition = localPosition;
            // Activation is changed only when the state differs, not every frame.
            if (!m_DisplayRoot.activeSelf)
            {
                m_DisplayRoot.SetActive(true);
            }
        }
        else if (m_DisplayRoot.activeSelf)
        {
            m_DisplayRoot.SetActive(false);
        }
    }

    public void Initialize(MiniHexInfo _mhi)
    {
        m_Hex = _mhi;
        m_NameDisplay.text = _mhi.GetPOIDisplayValue();
    }

    public void HightlightNameTag()
    {
        StartCoroutine(HighlightNameTagSequence());
    }

    private IEnumerator HighlightNameTagSequence()
    {
        // If a modal is already open, the sequence does nothing.
        if (!FTKUI.Instance.IsModal)
        {
            m_Highlight = true;
            float currentTime = 0f;
            Vector3 scaleUp = Vector3.one * m_HighlightScale;
            while (currentTime < m_HighlightTime)
            {
                currentTime += Time.deltaTime;
                // Vector3.Lerp clamps its factor, so the last frame lands exactly on
                // m_HighlightScale even when time overshoots. The enlarged scale stays until
                // ResetHighlight.
                m_NameDisplay.transform.localScale = Vector3.Lerp(Vector3.one, scaleUp, currentTime / m_HighlightTime);
                // Checked on every frame after scaling, so clearing m_Highlight or opening a modal
                // restores normal size and ends the sequence.
                if (!m_Highlight || FTKUI.Instance.IsModal)
                {
                    ResetHighlight();
                    yield break;
                }
                yield return null;
            }
        }
    }

    public void ResetHighlight()
    {
        // Clearing the flag also makes any running highlight sequence reset and stop on its next
        // frame.
        m_Highlight = false;
        m_NameDisplay.transform.localScale = Vector3.one;
    }
}
