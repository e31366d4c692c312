/*
 * Runs the overlay camera's transitions into and out of a diorama. InitializeSingleton caches the
 * camera's effect components. GetStartPosition records the pose and focal length of the active
 * diorama's "Start" camera shot. StartZoomIn, StartZoomOut and StartFadeIn then run coroutines
 * that move this camera, and for zooms also the overworld camera, over a fixed time while driving
 * blur or fade amounts. Every transition sets m_ZoomMode to a non-None value and sets it back to
 * None when it ends, which IsTransitioningFinished polls. GetStartPosition must run before
 * StartZoomIn or StartFadeIn, because both read the stored start pose.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

public class OverlayCamera : MonoBehaviour, OnOffManager.ISingleton 
{
	/// <summary>
	/// Set by InitializeSingleton, or found lazily by Instance if that has not run yet.
	/// </summary>
	static OverlayCamera gInstance = null;

	/// <summary>
	/// Only None counts as finished in IsTransitioningFinished. Ready is set by GetStartPosition
	/// for a camera transition, In by zoom-in and fade-in, and Out by zoom-out.
	/// </summary>
	public enum ZoomMode
	{
		None,
		Ready,
		In,
		Out
	}

    /// <summary>
    /// Length in seconds of each zoom coroutine. At zero the loop body never runs and only the
    /// final positions are applied.
    /// </summary>
    public float m_ZoomTime = .3f;

	public Transform m_BasePosition;

	public float m_ZoomInDisatnce;
	public float m_ZoomOutDisatnce;
	/// <summary>
	/// During zoom-in, how far the overworld camera travels along the move direction. During
	/// zoom-out, how far behind the character it starts.
	/// </summary>
	public float m_ZoomDistance = 20f;
	/// <summary>
	/// How far back along this camera's forward axis the far end of each zoom lies.
	/// </summary>
	public float m_OverlayZoomDist = 10f;
	/// <summary>
	/// Sampled with the zoom's 0..1 alpha, and drives both radial blur strength and blend image
	/// amount.
	/// </summary>
	public AnimationCurve m_RadialAmountOverTime;

	public FadeToColor m_FadeToColor;
    public Transform m_DungeonReverb;
    public Transform m_ExteriorReverb;
    public ZoomMode m_ZoomMode = ZoomMode.None;
	public GameObject m_GO;
	public Transform m_LootTarget;
	
	/// <summary>
	/// Start pose and focal length are filled by GetStartPosition. m_LerpStartPos is the far end of
	/// the current zoom or fade.
	/// </summary>
	private Vector3 m_StartPosition;
	private Quaternion m_StartRotation;
	private float m_StartFocalLength;
	private Vector3 m_LerpStartPos;

	[NonSerialized]
	public Camera m_Camera;
	[NonSerialized]
	public Colorful.RadialBlur m_RadialBlur;
	[NonSerialized]
	public FTKBlendImage m_BlendImage;

    public enum ReverbType
    {
        Exterior,
        Dungeon
    }

    public Transform m_Parent;

    public Bloom m_CameraBloom;
    public SSAOPro m_CameraSSAO;
    public DepthOfFieldScatter m_CameraDOF;
    public AntialiasingAsPostEffect m_CameraAntiAliasing;
    [NonSerialized]
    public ColorCorrectionCurves m_ColorCorrection;

	public static OverlayCamera Instance
	{
		get 
		{
			if(gInstance == null)
			{
				gInstance = FindObjectOfType<OverlayCamera>();
			}
			return gInstance;
		}
	}

	void Start()
	{
	}

	/// <summary>
	/// Caches the components the coroutines use. m_BlendImage and m_ColorCorrection are only
	/// assigned here, so this must run before any zoom.
	/// </summary>
	public void InitializeSingleton()
	{
		gInstance = this;
		m_GO = this.gameObject;
		m_ZoomMode = ZoomMode.None;
        m_RadialBlur = GetComponent<Colorful.RadialBlur>();
		
		m_FadeToColor = GetComponent<FadeToColor>();
		m_Camera = GetComponent<Camera>();
		m_RadialBlur = GetComponent<Colorful.RadialBlur>();
		m_BlendImage = GetComponent<FTKBlendImage>();
        m_ColorCorrection = GetComponent<ColorCorrectionCurves>();
        SetReverb(ReverbType.Exterior);
	}

    /// <summary>
    /// Leaves exactly one of the two reverb objects active.
    /// </summary>
    public void SetReverb(ReverbType _rt)
    {
        if(_rt == ReverbType.Exterior)
        {
            m_DungeonReverb.gameObject.SetActive(false);
            m_ExteriorReverb.gameObject.SetActive(true);
        }
        else
        {
            m_ExteriorReverb.gameObject.SetActive(false);
            m_DungeonReverb.gameObject.SetActive(true);
        }
    }

	void Awake()
	{


    }

	/// <summary>
	/// Only the rotation is applied to this transform here. The position goes through
	/// CameraCutManager.SetPosition, or later through ApplyStartPosition.
	/// </summary>
	public void GetStartPosition(bool _isCameraTransition)
	{
        CameraShotManager csManager = FTKHub.Instance.m_ActiveDiorama.GetCameraShotManager();
		Transform csStart = csManager.transform.Find("Start");

		if(csStart == null)
		{
			Debug.Log("Cannot find start position");
		}

		CameraShot cs = csStart.GetComponent<CameraShot>();

		if(cs == null)
		{
			Debug.Log("Cannot find start Camera Shot");
		}

		m_StartPosition = csStart.position;
		m_StartRotation = csStart.rotation;
		m_StartFocalLength = cs.m_FocalLength;

		transform.rotation = m_StartRotation;

        // Matches depth of field to the start shot's focal length.
        DepthOfFieldScatter dof = GetComponent<DepthOfFieldScatter>();
        dof.focalLength = m_StartFocalLength;

		m_RadialBlur = GetComponent<Colorful.RadialBlur>();

		CameraCutManager.Instance.SetPosition(m_StartPosition);

		if(_isCameraTransition)
		{
			m_ZoomMode = ZoomMode.Ready;
		}
		else
		{
			m_ZoomMode = ZoomMode.None;
		}
    }

	public void ApplyStartPosition()
	{
		transform.rotation = m_StartRotation;
		transform.position = m_StartPosition;
	}

	/// <summary>
	/// Starts the camera at m_StartPosition, while the coroutine moves it from m_LerpStartPos back
	/// to m_StartPosition. CameraCutManager is disabled, so only the coroutine positions the
	/// camera.
	/// </summary>
	public void StartZoomIn()
	{
		OverworldCamera owc = OverworldCamera.Instance;
		Camera cam = GetComponent<Camera>();
		cam.backgroundColor = FTKHub.Instance.m_ActiveDiorama.m_BackgroundColor;

		// Example: start (0,0,0), forward (0,0,1), m_OverlayZoomDist 10 gives a lerp start of
		// (0,0,-10). The camera then travels 10 units forward.
		m_LerpStartPos = m_StartPosition - transform.forward * m_OverlayZoomDist;
		m_ZoomMode = ZoomMode.In;
		m_FadeToColor.enabled = false;
		transform.position = m_StartPosition;

        CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();

        // Direction from the overworld camera's last position toward the current character, used
        // to push the overworld camera forward.
        m_OverworldCameraMoveDir = (cow.transform.position - owc.m_LastPos).normalized;

		CameraCutManager.Instance.enabled = false;
        StartCoroutine(UpdateZoomIn());
	}

	/// <summary>
	/// The current position becomes m_StartPosition. Because UpdateZoomOut's alpha falls from 1 to
	/// 0, the camera pulls back from here toward m_LerpStartPos.
	/// </summary>
	public void StartZoomOut()
	{
		OverworldCamera owc = OverworldCamera.Instance;
		
		m_FadeToColor.enabled = false;
        m_StartPosition = transform.position;
        m_LerpStartPos = transform.position - transform.forward * m_OverlayZoomDist;
		m_ZoomMode = ZoomMode.Out;
		m_OverworldCameraMoveDir = owc.m_OverlayCamera.transform.forward;
		StartCoroutine(UpdateZoomOut());
	}

	private Vector3 m_OverworldCameraMoveDir;

	/// <summary>
	/// Alpha rises from 0 to 1. With m_ZoomTime 0.3 and 0.15 s left, (0.15 / 0.3) = 0.5, so alpha =
	/// 0.5. Each frame the overworld camera is moved and Capture is called before this camera
	/// moves.
	/// </summary>
	public IEnumerator UpdateZoomIn()
	{
		OverworldCamera owc = OverworldCamera.Instance;

		float stopTime = Time.time + m_ZoomTime;
		while(Time.time < stopTime)
		{
			float alpha = 1f - Mathf.Clamp01((stopTime - Time.time) / m_ZoomTime);

			owc.transform.position = Vector3.Lerp(owc.m_LastPos, owc.m_LastPos + (m_OverworldCameraMoveDir * m_ZoomDistance), alpha);
			owc.Capture();

			transform.position = Vector3.Lerp(m_LerpStartPos, m_StartPosition, alpha);

			m_RadialBlur.Strength = m_RadialAmountOverTime.Evaluate(alpha);

            m_BlendImage.enabled = true;
			m_BlendImage.m_Amount = m_RadialAmountOverTime.Evaluate(alpha);

			yield return null;
		}
		
		// Snaps to the exact end, since the last frame's alpha is usually below 1.
		transform.position = m_StartPosition;
		m_RadialBlur.enabled = false;
		m_BlendImage.enabled = false;
		
		m_ZoomMode = ZoomMode.None;
		m_RadialBlur.enabled = false;
	}

	/// <summary>
	/// Alpha falls from 1 to 0, so each lerp moves toward its first argument. The overworld camera
	/// approaches stopPos, m_LastHeight in front of the character, and this camera approaches
	/// m_LerpStartPos.
	/// </summary>
	public IEnumerator UpdateZoomOut()
	{
		OverworldCamera owc = OverworldCamera.Instance;

		float stopTime = Time.time + m_ZoomTime;

		CharacterOverworld cowA = GameLogic.Instance.GetCurrentCOW();
		
		Vector3 startPos = cowA.transform.position - owc.transform.forward * m_ZoomDistance;
		Vector3 stopPos = cowA.transform.position - owc.transform.forward * owc.m_LastHeight;

		while(Time.time < stopTime)
		{
			float alpha = Mathf.Clamp01((stopTime - Time.time) / m_ZoomTime);

			// Recomputed every frame so the overworld camera follows the character if it moves
			// during the zoom.
			startPos = cowA.transform.position - owc.transform.forward * m_ZoomDistance;
			stopPos = cowA.transform.position - owc.transform.forward * owc.m_LastHeight;

			
			owc.transform.position = Vector3.Lerp(stopPos, startPos, alpha);
			owc.Capture();

			transform.position = Vector3.Lerp(m_LerpStartPos, m_StartPosition, alpha);
			
			m_RadialBlur.Strength = m_RadialAmountOverTime.Evaluate(alpha);

			m_BlendImage.enabled = true;
			m_BlendImage.m_Amount = m_RadialAmountOverTime.Evaluate(alpha);

			yield return null;
		}
		
        // The overworld camera FSM is told "ZoomOutComplete" before the final positions and flags
        // are set.
        PlayMakerFSM overworldCameraFSM = FTKHub.Instance.m_OverworldCameraFSM;
        overworldCameraFSM.SendEvent("ZoomOutComplete");

		transform.position = m_LerpStartPos;
		m_RadialBlur.enabled = false;
		m_BlendImage.enabled = false;
		
		m_ZoomMode = ZoomMode.None;

		// Hands the overworld camera back to RtsCamera, centred on the character.
		owc.GetComponent<RtsCamera>().JumpTo(cowA.transform, true);
	}

	public bool IsTransitioningFinished()
	{
		return (m_ZoomMode == ZoomMode.None);
	}

	/// <summary>
	/// Does not zoom. m_LerpStartPos equals m_StartPosition, so the camera stays put while the
	/// colour fade runs. The active diorama needs both Diorama and DioramaIndoor components.
	/// </summary>
	public void StartFadeIn()
	{
		Camera cam = GetComponent<Camera>();
		cam.backgroundColor = FTKHub.Instance.m_ActiveDiorama.GetComponent<Diorama>().m_BackgroundColor;

        GameLogic.Instance.m_DungeonScroller.EnableFog();

		m_LerpStartPos = m_StartPosition;
		m_ZoomMode = ZoomMode.In;
		m_FadeToColor.enabled = true;
        m_FadeToColor.m_Alpha = 1f;
        m_FadeToColor.m_Color = FTKHub.Instance.m_ActiveDiorama.GetComponent<DioramaIndoor>().m_FadeColor;

        StartCoroutine(UpdateFade(Time.time, 0.016f));
	}

	/// <summary>
	/// Runs for the dungeon scroller's m_StairFadeTime. The overlay only fades out in a Cellar
	/// encounter; elsewhere m_Alpha stays 1 and the overlay stays enabled. Example: 2 s fade, 0.5 s
	/// elapsed, alpha 0.25, m_Alpha 0.75.
	/// </summary>
	public IEnumerator UpdateFade(float _startTime, float _duration)
	{
		transform.position = m_LerpStartPos;
		m_FadeToColor.m_Alpha = 1f;

        float startFadeTime = Time.time;

		startFadeTime = Time.time;
		while(Time.time - startFadeTime < GameLogic.Instance.m_DungeonScroller.m_StairFadeTime)
		{
            if(EncounterSession.Instance.m_EncounterLocation == EncounterSessionMC.EncounterLocation.Cellar)
            {
            	float alpha = Mathf.Clamp01((Time.time - startFadeTime) / GameLogic.Instance.m_DungeonScroller.m_StairFadeTime);
    			m_FadeToColor.m_Alpha = 1f - alpha;
            }

			yield return null;
		}

        if(EncounterSession.Instance.m_EncounterLocation == EncounterSessionMC.EncounterLocation.Cellar)
        {
            m_FadeToColor.enabled = false;
        }

		m_ZoomMode = ZoomMode.None;

		// Marks the scroller's fade-in as done once this camera's fade period ends.
		GameLogic.Instance.m_DungeonScroller.m_FadeIn = true;
	}

	/// <summary>
	/// Moves and orients the parent, not this transform, so the camera keeps its local offset.
	/// </summary>
	public void SetLookAt(Vector3 _pos, Vector3 _forward)
	{
		m_Parent.position = _pos;
		m_Parent.LookAt(_pos + _forward);
	}
	
	public void SetTransform(Vector3 _pos, Quaternion _rot)
	{
		m_Parent.position = _pos;
		m_Parent.rotation = _rot;
	}
}
