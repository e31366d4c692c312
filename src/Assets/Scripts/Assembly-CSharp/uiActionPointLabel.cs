/*
 * A floating action point counter that follows a character on the overworld. Show picks the
 * character, either the one given or the current one, and tints the label. It stays hidden instead
 * when that character's hex has a POI or air POI and a portrait holder. Every frame, LateUpdate
 * recomputes the number from the movement slot roll state and places the label over the character
 * in canvas space, pinned inside the screen margins. A lazily found static instance gives other
 * code access to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiActionPointLabel : MonoBehaviour
{
    public Text m_ActionPointText;
    public RectTransform m_DisplayRoot;
    public int m_LeftPaddingPortraitOn;
    public int m_LeftPaddingPortraitOff;
    public float m_HeightOffset;
    public float m_ZOffset;
    public float m_GroupArrowHO;
    public float m_GroupArrowZO;
    public float m_ArrowNameTagHO;
    public float m_ArrowNameTagZO;
    [System.NonSerialized]
    private CanvasGroup m_CanvasGroup;
    
    private CharacterOverworld m_Cow;
    
    private static uiActionPointLabel gActionPointLabel;
    
    /// <summary>
    /// Returns the instance set in Awake, or searches the scene when none is set yet.
    /// </summary>
    public static uiActionPointLabel Instance
    {
        get
        {
            if (gActionPointLabel == null)
            {
                gActionPointLabel = FindObjectOfType<uiActionPointLabel>();
            }
            return gActionPointLabel;
        }
    }
    
    public void OnClick()
    {
        m_Cow.SetCameraTarget(false);
    }
    
    /// <summary>
    /// Awake hides the object, so LateUpdate, which reads m_Cow, first runs only after Show has
    /// activated it.
    /// </summary>
    private void Awake()
    {
        gActionPointLabel = this;
        m_CanvasGroup = GetComponent<CanvasGroup>();
        Hide();
    }
    
    public void Show(CharacterOverworld _cow = null)
    {
        if (_cow)
        {
            m_Cow = _cow;
        }
        else
        {
            m_Cow = GameLogic.Instance.GetCurrentCOW();
        }
        // When the hex has a POI or air POI and a portrait holder, the floating label stays
        // hidden.
        if (m_Cow.m_HexLand && 
            (m_Cow.m_HexLand.m_POI || m_Cow.m_HexLand.m_AirPOI) && 
            m_Cow.m_HexLand.m_PortraitHolder)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        m_DisplayRoot.gameObject.SetActive(true);
        m_DisplayRoot.GetComponent<Image>().color = VisualParams.Instance.m_ColorTints.GetColorCorrect(m_Cow.m_CharacterStats.m_ColorMain);
        transform.localScale = Vector3.one;
    }
    
    private void LateUpdate()
    {
        var actionPoints = 0;
        int baseSlots;
        // While slots are rolling, the count is the realm's base slots, plus m_CurrentSuccess once
        // m_SlotRolling2 is set. Before any roll it is 0, and after the roll it is the character's
        // own m_ActionPoints. For example, 2 base slots and 3 successes give 5.
        if (!FTKUI.Instance.m_MovementSlots.m_HasSlotRolled)
        {
            if (FTKUI.Instance.m_MovementSlots.m_SlotRolling)
            {
                if (FTKUI.Instance.m_MovementSlots.m_SlotRolling2)
                {
                    baseSlots = GridEditor.FTK_realmDB.Get(m_Cow.m_HexLand.m_HexInfo.m_Realm).m_BaseSlots;
                    actionPoints = FTKUI.Instance.m_MovementSlots.m_CurrentSuccess + baseSlots;
                }
                else
                {
                    var realmBaseSlots = GridEditor.FTK_realmDB.Get(m_Cow.m_HexLand.m_HexInfo.m_Realm).m_BaseSlots;
                    actionPoints = realmBaseSlots;
                }
            }
        }
        else
        {
            actionPoints = m_Cow.m_CharacterStats.m_ActionPoints;
        }
        m_ActionPointText.text = actionPoints.ToString();
        // The depth offset is scaled by the camera's normalized height.
        Vector3 point = m_Cow.transform.position + new Vector3(0f, m_HeightOffset, m_ZOffset * OverworldCamera.Instance.NormalizedHeight());
        var viewportPoint = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(point);
        Vector3 localPosition;
        // Maps the viewport range 0..1 to a canvas origin at the centre. On a 1920-wide canvas, x
        // = 0.75 gives 1440 - 960 = 480.
        localPosition.x = FTKUI.Instance.m_MainCanvas.rect.width * viewportPoint.x - FTKUI.Instance.m_MainCanvas.rect.width / 2f;
        localPosition.y = FTKUI.Instance.m_MainCanvas.rect.height * viewportPoint.y - FTKUI.Instance.m_MainCanvas.rect.height / 2f;
        localPosition.z = 0f;
        var halfWidth = FTKUI.Instance.m_MainCanvas.rect.width * 0.5f;
        var halfHeight = FTKUI.Instance.m_MainCanvas.rect.height * 0.5f;
        var clampedX = false;
        var clampedY = false;
        // The boundary's .x is the margin kept from the right or top edge, and .y the margin kept
        // from the left or bottom edge.
        if (localPosition.x > halfWidth - VisualParams.Instance.m_ActionPointHBoundary.x)
        {
            clampedX = true;
            localPosition.x = halfWidth - VisualParams.Instance.m_ActionPointHBoundary.x;
        }
        else if (localPosition.x < -halfWidth + VisualParams.Instance.m_ActionPointHBoundary.y)
        {
            clampedX = true;
            localPosition.x = -halfWidth + VisualParams.Instance.m_ActionPointHBoundary.y;
        }
        if (localPosition.y > halfHeight - VisualParams.Instance.m_ActionPointVBoundary.x)
        {
            clampedY = true;
            localPosition.y = halfHeight - VisualParams.Instance.m_ActionPointVBoundary.x;
        }
        else if (localPosition.y < -halfHeight + VisualParams.Instance.m_ActionPointVBoundary.y)
        {
            clampedY = true;
            localPosition.y = -halfHeight + VisualParams.Instance.m_ActionPointVBoundary.y;
        }
        // Only a label clamped to an edge blocks raycasts, so it can be clicked to run OnClick and
        // retarget the camera only while pinned.
        if (clampedX || clampedY)
        {
            m_CanvasGroup.blocksRaycasts = true;
        }
        else
        {
            m_CanvasGroup.blocksRaycasts = false;
        }
        transform.localPosition = localPosition;
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
