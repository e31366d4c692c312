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
        var num = 0;
        int m_BaseSlots;
        if (!FTKUI.Instance.m_MovementSlots.m_HasSlotRolled)
        {
            if (FTKUI.Instance.m_MovementSlots.m_SlotRolling)
            {
                if (FTKUI.Instance.m_MovementSlots.m_SlotRolling2)
                {
                    m_BaseSlots = GridEditor.FTK_realmDB.Get(m_Cow.m_HexLand.m_HexInfo.m_Realm).m_BaseSlots;
                    num = FTKUI.Instance.m_MovementSlots.m_CurrentSuccess + m_BaseSlots;
                }
                else
                {
                    var m_BaseSlots2 = GridEditor.FTK_realmDB.Get(m_Cow.m_HexLand.m_HexInfo.m_Realm).m_BaseSlots;
                    num = m_BaseSlots2;
                }
            }
        }
        else
        {
            num = m_Cow.m_CharacterStats.m_ActionPoints;
        }
        m_ActionPointText.text = num.ToString();
        Vector3 point = m_Cow.transform.position + new Vector3(0f, m_HeightOffset, m_ZOffset * OverworldCamera.Instance.NormalizedHeight());
        var vector2 = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(point);
        Vector3 localPosition;
        localPosition.x = FTKUI.Instance.m_MainCanvas.rect.width * vector2.x - FTKUI.Instance.m_MainCanvas.rect.width / 2f;
        localPosition.y = FTKUI.Instance.m_MainCanvas.rect.height * vector2.y - FTKUI.Instance.m_MainCanvas.rect.height / 2f;
        localPosition.z = 0f;
        var num2 = FTKUI.Instance.m_MainCanvas.rect.width * 0.5f;
        var num3 = FTKUI.Instance.m_MainCanvas.rect.height * 0.5f;
        var flag = false;
        var flag2 = false;
        if (localPosition.x > num2 - VisualParams.Instance.m_ActionPointHBoundary.x)
        {
            flag = true;
            localPosition.x = num2 - VisualParams.Instance.m_ActionPointHBoundary.x;
        }
        else if (localPosition.x < -num2 + VisualParams.Instance.m_ActionPointHBoundary.y)
        {
            flag = true;
            localPosition.x = -num2 + VisualParams.Instance.m_ActionPointHBoundary.y;
        }
        if (localPosition.y > num3 - VisualParams.Instance.m_ActionPointVBoundary.x)
        {
            flag2 = true;
            localPosition.y = num3 - VisualParams.Instance.m_ActionPointVBoundary.x;
        }
        else if (localPosition.y < -num3 + VisualParams.Instance.m_ActionPointVBoundary.y)
        {
            flag2 = true;
            localPosition.y = -num3 + VisualParams.Instance.m_ActionPointVBoundary.y;
        }
        if (flag || flag2)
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
