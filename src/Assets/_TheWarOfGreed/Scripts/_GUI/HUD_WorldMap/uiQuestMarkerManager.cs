/*
 * Spawns world-map quest and ping markers and the holders that group them, with holders parented
 * under this manager. Assign clones a marker prefab and parents it beside the holder, under the
 * holder's parent. AddToMarkerHolder then raises the holder's count, sizes and places the marker
 * on the canvas, and starts its drop, so the holder must come from CreateHolder first.
 */
using UnityEngine;

public class uiQuestMarkerManager:MonoBehaviour, OnOffManager.ISingleton
{
    public uiQuestMarker    m_QuestMarkPrefab;
    public uiQuestMarker    m_PingMarkerPrefab;

    public uiMarkerHolder   m_MarkerHolderPrefab;

    public uiMarkerTimer    m_MarkerTimerPrefab;

    public float m_PingMarkerHeight;

    public CanvasGroup      m_CanvasGroup;

    private static uiQuestMarkerManager gInstance;

    public static uiQuestMarkerManager Instance
    {
        get
        {
            // Falls back to a scene search when InitializeSingleton has not run yet.
            if(gInstance == null)
            {
                gInstance = GameObject.FindObjectOfType<uiQuestMarkerManager>();
            }
            return gInstance;
        }
    }

    public void InitializeSingleton()
    {
        gInstance = this;
    }

    public uiQuestMarker Assign (MiniHexInfo _mhi, uiMarkerHolder _markerHolder, bool _hidden, bool _isEnabled)
    {
        uiQuestMarker clone = GameObject.Instantiate(m_QuestMarkPrefab);
        clone.m_RawImage.enabled = !_hidden;
        clone.transform.SetParent(_markerHolder.transform.parent, false);
        clone.transform.localScale = Vector3.one;
        clone.AddToMarkerHolder(_markerHolder);
        // Activation is set after AddToMarkerHolder, so a disabled marker still counts toward its
        // holder and still gets its drop coroutine started.
        clone.gameObject.SetActive(_isEnabled);

		// For a character, the height is the vertical gap from the POI to its top-head target; any
		// other attached object uses the prefab's fixed height.
		var charEvent = _mhi.m_AttachedObject.GetComponent<CharacterEventListener>();
		if(charEvent)
		{
			Vector3 diff = charEvent.m_TargetTopHead.position - _mhi.transform.position;
			clone.m_TopHeadHeight = diff.y;
		}
		else
		{
			clone.m_TopHeadHeight = clone.m_NonEnemyHeight;
		}

        return clone;
    }

	public uiQuestMarker Assign (uiMarkerHolder _markerHolder)
	{
		uiQuestMarker clone 		= GameObject.Instantiate(m_PingMarkerPrefab);
		clone.m_RawImage.enabled 	= true;
		clone.transform.SetParent(_markerHolder.transform.parent, false);
		clone.transform.localScale 	= Vector3.one;
		clone.AddToMarkerHolder(_markerHolder);

		// Ping markers never sample a character, so they take the fixed height.
		clone.m_TopHeadHeight = clone.m_NonEnemyHeight;
		
		return clone;
	}

    public uiMarkerHolder CreateHolder(HexLand _hexLand, bool _timer = false)
    {
        uiMarkerHolder holder = null;

        if(_timer)
        {
            holder = GameObject.Instantiate(m_MarkerTimerPrefab);
        }
        else
        {
            holder = GameObject.Instantiate(m_MarkerHolderPrefab);
        }

        holder.m_HexLand = _hexLand;
        holder.transform.SetParent(this.transform, false);
        holder.transform.localScale = Vector3.one;
        return holder;
    }

	public void AttachBoatHealth(uiBoatHealthOW _boatHealthBar)
	{
		_boatHealthBar.transform.SetParent(this.transform, false);
		_boatHealthBar.transform.localScale = Vector3.one;
	}
}
