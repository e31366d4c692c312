/*
 * Animates a UI panel growing from one tenth scale to full size, either in place or flying from
 * the on-screen position of a world object to a spot left, right or at the center of the main
 * canvas. StartZoom picks the target from the canvas width and launches one of two coroutines.
 * These blend scale, and in ZoomUi position, over FTKUI's m_MenuZoomTime and then notify
 * m_ZoomCallback through IWorldSpaceZoom. Awake records the panel's resting local position, which
 * both coroutines reuse. OnEnable starts a zoom automatically unless m_IgnoreEnable is set.
 */
using System.Collections;
using UnityEngine;

public class uiWorldSpaceZoom : MonoBehaviour
{
    /// <summary>
    /// m_ZoomCallback is cast to this interface when a zoom finishes, so the assigned component
    /// must implement it.
    /// </summary>
    public interface IWorldSpaceZoom
    {
        void ZoomInFinished();
    }

    public enum ZoomTarget
    {
        Center = 0,
        Left = 1,
        Right = 2
    }

    public enum VerticalPos
    {
        High = 0,
        Low = 1
    }

    public ZoomTarget m_ZoomTarget;
    /// <summary>
    /// Fraction of the canvas width used for the Left and Right targets.
    /// </summary>
    public float m_MenuShift = 0.27f;
    /// <summary>
    /// Copied into RtsCamera.m_TargetShift when ZoomUi starts.
    /// </summary>
    public float m_TargetShift = 0.27f;
    public bool m_Has1610Override = false;
    public float m_MenuShift1610 = 0f;
    public bool m_IgnoreEnable;
    public bool m_IsSimpleZoom;
    /// <summary>
    /// Local y the panel settles at when ZoomUi receives VerticalPos.Low.
    /// </summary>
    public float m_LowPos;
    public MonoBehaviour m_ZoomCallback;
    private Vector3 m_StartPos;
    private Vector3 m_ZoomTargetPos;
    private RectTransform m_ThisRectTransform;
    private RectTransform m_CanvasRectTransform;
    [System.NonSerialized]
    private bool m_UseRealTime;

    private void Awake()
    {
        // Runs before any zoom moves the panel, so m_StartPos holds the layout position.
        m_ThisRectTransform = GetComponent<RectTransform>();
        m_StartPos.x = m_ThisRectTransform.localPosition.x;
        m_StartPos.y = m_ThisRectTransform.localPosition.y;
        m_StartPos.z = m_ThisRectTransform.localPosition.z;
    }

    private void OnEnable()
    {
        if (!m_IgnoreEnable)
        {
            StartZoom(null);
        }
    }

    /// <summary>
    /// Worked example: a 1920 wide canvas with m_MenuShift 0.27 gives a shift of 518.4, so Left
    /// targets x = -518.4 and Right targets x = 518.4; Center uses the canvas origin.
    /// </summary>
    public void StartZoom(GameObject _zoomFrom, VerticalPos _vp = VerticalPos.High, bool _realTime = false)
    {
        m_UseRealTime = _realTime;
        m_CanvasRectTransform = FTKUI.Instance.m_MainCanvas;
        float menuShift = m_MenuShift;
        if (m_Has1610Override && OverworldCamera.Instance.Is1610())
        {
            menuShift = m_MenuShift1610;
        }
        float shiftDistance = m_CanvasRectTransform.rect.width * menuShift;
        switch (m_ZoomTarget)
        {
            case ZoomTarget.Center:
                m_ZoomTargetPos = Vector3.zero;
                break;
            case ZoomTarget.Left:
                m_ZoomTargetPos = new Vector3(-shiftDistance, 0f, 0f);
                break;
            case ZoomTarget.Right:
                m_ZoomTargetPos = new Vector3(shiftDistance, 0f, 0f);
                break;
        }
        // Activating here lets callers start a zoom on an inactive panel, since StartCoroutine
        // requires an active object.
        gameObject.SetActive(true);
        if (m_IsSimpleZoom)
        {
            StartCoroutine(SimpleZoom());
        }
        else
        {
            StartCoroutine(ZoomUi(_zoomFrom, _vp));
        }
    }

    private IEnumerator SimpleZoom()
    {
        float currentTime = 0f;
        // SimpleZoom keeps the panel at m_StartPos and only grows its scale, replacing the target
        // computed by StartZoom with the start position.
        Vector3 startScale = new Vector3(0.1f, 0.1f, 0.1f);
        Vector3 pos;
        m_ZoomTargetPos.x = (pos.x = m_StartPos.x);
        m_ZoomTargetPos.y = (pos.y = m_StartPos.y);
        m_ZoomTargetPos.z = (pos.z = m_StartPos.z);
        m_ThisRectTransform.localPosition = pos;
        float alpha = 0f;
        float lastTime = Time.realtimeSinceStartup;
        // The do-while always yields at least one frame, and alpha is clamped to 1 once the
        // elapsed time passes m_MenuZoomTime.
        do
        {
            alpha = Mathf.Clamp01(currentTime / FTKUI.Instance.m_MenuZoomTime);
            Vector3 scale = Vector3.Lerp(startScale, Vector3.one, alpha);
            m_ThisRectTransform.localScale = scale;
            Vector3 p = Vector3.Lerp(pos, m_ZoomTargetPos, alpha);
            if (m_UseRealTime)
            {
                currentTime += Time.realtimeSinceStartup - lastTime;
                lastTime = Time.realtimeSinceStartup;
            }
            else
            {
                currentTime += Time.deltaTime;
            }
            yield return null;
        }
        while (currentTime < FTKUI.Instance.m_MenuZoomTime);
        Vector3 endPos = m_ZoomTargetPos;
        // Scale is set exactly to one after the loop because the last blended frame can stop short
        // of alpha 1.
        m_ThisRectTransform.localScale = Vector3.one;
        if (m_ZoomCallback)
        {
            var zoomListener = (IWorldSpaceZoom)m_ZoomCallback;
            if (zoomListener != null)
            {
                zoomListener.ZoomInFinished();
            }
        }
    }

    private IEnumerator ZoomUi(GameObject _zoomFrom, VerticalPos _vp)
    {
        bool execute = true;
        // Without a source object, the fallback order is the spectator's character, then the
        // current character, then the start POI. If none exists, nothing animates and no callback
        // fires.
        if (!_zoomFrom)
        {
            if (GameFlow.Instance.m_SpectatorMode)
            {
                _zoomFrom = GameFlow.Instance.m_SpectatorCow.gameObject;
            }
            else if (GameLogic.Instance.GetCurrentCOW())
            {
                _zoomFrom = GameLogic.Instance.GetCurrentCOW().gameObject;
            }
            else if (FTKHub.Instance.m_StartPOI)
            {
                _zoomFrom = FTKHub.Instance.m_StartPOI.gameObject;
            }
            if (!_zoomFrom)
            {
                execute = false;
            }
        }
        if (execute)
        {
            // Converts viewport coordinates (0 to 1) to canvas local units centred on the origin:
            // viewport x 0.75 on a 1920 wide canvas gives (0.75 - 0.5) * 2 * 960 = 480.
            Vector3 ZoomFromVieweportSpace = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(_zoomFrom.transform.position);
            float canvasSpace = (ZoomFromVieweportSpace.x - 0.5f) * 2f;
            canvasSpace *= FTKUI.Instance.m_MainCanvas.rect.width * 0.5f;
            float canvasSpaceY = (ZoomFromVieweportSpace.y - 0.5f) * 2f;
            canvasSpaceY *= FTKUI.Instance.m_MainCanvas.rect.height * 0.5f;
            float currentTime = 0f;
            Vector3 startScale = new Vector3(0.1f, 0.1f, 0.1f);
            Vector3 pos;
            pos.x = canvasSpace;
            // The target keeps the x from StartZoom but takes y from m_StartPos, or m_LowPos for
            // Low, and z from m_StartPos. The start point's y is then replaced by the object's
            // projected y.
            m_ZoomTargetPos.y = (pos.y = m_StartPos.y);
            if (_vp == VerticalPos.Low)
            {
                m_ZoomTargetPos.y = (pos.y = m_LowPos);
            }
            m_ZoomTargetPos.z = (pos.z = m_StartPos.z);
            pos.y = canvasSpaceY;
            m_ThisRectTransform.localPosition = pos;
            float alpha = 0f;
            RtsCamera.Instance.m_TargetShift = m_TargetShift;
            RtsCamera.Instance.m_TargetShiftAlpha = 1f;
            float lastTime = Time.realtimeSinceStartup;
            if (m_UseRealTime)
            {
                // The camera is switched to real time only when asked. It is fed each frame's
                // unscaled delta inside the loop and switched off after it.
                RtsCamera.Instance.m_IsRealtimeMode = m_UseRealTime;
            }
            do
            {
                alpha = Mathf.Clamp01(currentTime / FTKUI.Instance.m_MenuZoomTime);
                Vector3 scale = Vector3.Lerp(startScale, Vector3.one, alpha);
                m_ThisRectTransform.localScale = scale;
                Vector3 p = Vector3.Lerp(pos, m_ZoomTargetPos, alpha);
                m_ThisRectTransform.localPosition = p;
                if (m_UseRealTime)
                {
                    float d = Time.realtimeSinceStartup - lastTime;
                    currentTime += d;
                    lastTime = Time.realtimeSinceStartup;
                    RtsCamera.Instance.m_RealTimeDeltaTime = d;
                }
                else
                {
                    currentTime += Time.deltaTime;
                }
                yield return null;
            }
            while (currentTime < FTKUI.Instance.m_MenuZoomTime);
            // Position and scale are snapped to the target after the loop, since the last frame's
            // blend may fall short.
            Vector3 endPos = m_ZoomTargetPos;
            m_ThisRectTransform.localPosition = endPos;
            m_ThisRectTransform.localScale = Vector3.one;
            RtsCamera.Instance.m_IsRealtimeMode = false;
            if (m_ZoomCallback)
            {
                var zoomListener = (IWorldSpaceZoom)m_ZoomCallback;
                if (zoomListener != null)
                {
                    zoomListener.ZoomInFinished();
                }
            }
        }
    }
}
