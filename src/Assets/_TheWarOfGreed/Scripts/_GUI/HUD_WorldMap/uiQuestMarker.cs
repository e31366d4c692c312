using UnityEngine;
using UnityEngine.UI;

public class uiQuestMarker : MonoBehaviour
{
    public RawImage     m_RawImage;                 //To hide / show the quest triangle only

    [System.NonSerialized]
    public int          m_QuestID;

    public float        m_YOffset;      // offset for marker on enemy
    public float        m_NonEnemyHeight;           // Height of marker when marker is on top of POI randomly generated

    [System.NonSerialized]
    public float        m_TopHeadHeight;            // the real height of object with collider and marker on top

    [System.NonSerialized]
    public uiMarkerHolder m_MarkerHolder;           // The holder that this marker is attached to

    [System.NonSerialized]
    public Vector3      m_WorldPos;

	[System.NonSerialized]
	public bool 		m_IsPing;

	[System.NonSerialized]
	public bool 		m_MarkerLanded;

    public void Setup(int _questID)
    {
        m_QuestID         = _questID;
    }

    public void AddToMarkerHolder(uiMarkerHolder _markerHolder)
    {
        m_MarkerHolder = _markerHolder;
        // Every add bumps the holder count and RemoveFromMarkerHolder lowers it, so each add
        // should have one matching remove.
        m_MarkerHolder.m_MarkerCount++;
        m_WorldPos = m_MarkerHolder.GetWorldPos();

        // Where it should be
        var rt          = GetComponent<RectTransform>();
        var grid        = _markerHolder.GetComponent<GridLayoutGroup>();
        // Marker takes the holder grid's cell size, since it is parented beside the holder rather
        // than inside its layout.
        rt.sizeDelta    = grid.cellSize;

        {
            // Start point sits m_QuestMarkDropHeight above the holder's world position; the drop
            // coroutine moves the marker down from there.
            Vector3 worldPos = m_WorldPos + new Vector3(0f, VisualParams.Instance.m_QuestMarkDropHeight, 0f);
            Vector3 screenPos = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(worldPos);
            // Viewport 0..1 mapped to canvas space centred on zero, e.g. width 1920, x 0.75 gives
            // 1440 - 960 = 480.
            Vector3 anchoredPos = new Vector3(FTKUI.Instance.m_MainCanvas.rect.width * screenPos.x - FTKUI.Instance.m_MainCanvas.rect.width / 2f, FTKUI.Instance.m_MainCanvas.rect.height * screenPos.y - FTKUI.Instance.m_MainCanvas.rect.height / 2f, 0f);

            rt.localPosition = anchoredPos;

            // Start drop marker
            SerializeGO.Instance.StartCoroutine(SerializeGO.Instance.DropMarkerCoroutine(this, worldPos));
        }
    }

    public void SetMarker(uiMarkerHolder _markerHolder)
    {
        // Leaving another holder first lowers that holder's count before this one is taken.
        if (m_MarkerHolder && m_MarkerHolder != _markerHolder)  // The marker holder is already set, remove it first
        {
            RemoveFromMarkerHolder(m_MarkerHolder);
        }

        m_MarkerHolder = _markerHolder;

        transform.SetParent(m_MarkerHolder.transform.parent, false);

        this.gameObject.SetActive(true);

        // Set TopHeadHeight
        MiniHexInfo mhi = m_MarkerHolder.m_HexLand.GetPOI();
        if(mhi)
        {
            var charEvent = mhi.m_AttachedObject.GetComponent<CharacterEventListener>();
            if(charEvent)
            {
                Vector3 diff = charEvent.m_TargetTopHead.position - mhi.transform.position;
                m_TopHeadHeight = diff.y;
            }
            else
            {
                m_TopHeadHeight = m_NonEnemyHeight;
            }
        }
        else
        {
            m_TopHeadHeight = m_NonEnemyHeight;
        }

        AddToMarkerHolder(m_MarkerHolder);
    }

    public void RemoveFromMarkerHolder(uiMarkerHolder _markerHolder)
    {
        // Only detaches and lowers the count; m_MarkerHolder still points at the old holder.
        transform.SetParent(null);
        _markerHolder.m_MarkerCount--;
    }

    public void OnClick()
    {
        RtsCamera.Instance.FollowPosition(m_MarkerHolder.GetWorldPos(), false, false);
    }
}
