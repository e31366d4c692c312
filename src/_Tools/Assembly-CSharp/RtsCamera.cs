using UnityEngine;

// The overworld camera controller: looks at a point on the map from a distance and a tilt, follows a target or a position,
// keeps inside the map bounds, and can shift its target sideways while a menu covers part of the screen.
public class RtsCamera : MonoBehaviour
{
	public Vector3 LookAt;
	public float Distance = 30f;
	public float MinDistance = 12f;
	public float MaxDistance = 60f;
	public float Tilt = 50f;
	public float Rotation;
	public bool Smoothing = true;
	public float MoveDampening = 6f;
	public float ZoomDampening = 6f;
	public float PanSpeed = 25f;
	public float ZoomSpeed = 40f;
	public bool LimitBounds = true;
	public Vector3 MinBounds = new Vector3(-1000f, 0f, -1000f);
	public Vector3 MaxBounds = new Vector3(1000f, 0f, 1000f);
	// Sideways shift of the look-at point, in world units, blended by m_TargetShiftAlpha.
	public float m_TargetShift;
	public float m_TargetShiftAlpha = 1f;
	// While following the cursor, the camera pans to keep the movement hex cursor within this radius of its target.
	public float m_CursorEdgeRadius = 12f;
	[System.NonSerialized]
	public bool m_FollowCursor = true;
	[System.NonSerialized]
	public bool m_IsRealtimeMode;
	[System.NonSerialized]
	public float m_RealTimeDeltaTime;

	[System.NonSerialized]
	public float _currDistance;
	[System.NonSerialized]
	public float _currTilt;
	[System.NonSerialized]
	public float _currRotation;
	[System.NonSerialized]
	public Vector3 _currLookAt;
	[System.NonSerialized]
	public float _currTargetShift;

	private Transform m_FollowTarget;
	private bool m_FollowingPosition;
	private bool m_InputLocked;

	private static RtsCamera gInstance;

	public static RtsCamera Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<RtsCamera>();
			}
			return gInstance;
		}
	}

	void Awake()
	{
		gInstance = this;
		Snap();
	}

	public void Follow(Transform _target, bool _snap)
	{
		m_FollowTarget = _target;
		m_FollowingPosition = false;
		if (_target != null)
		{
			LookAt = _target.position;
		}
		if (_snap)
		{
			Snap();
		}
	}

	public void FollowPosition(Vector3 _pos, bool _snap = false, bool _lockInput = false)
	{
		m_FollowTarget = null;
		m_FollowingPosition = true;
		m_InputLocked = _lockInput;
		LookAt = _pos;
		if (_snap)
		{
			Snap();
		}
	}

	public void EndFollow()
	{
		m_FollowTarget = null;
		m_FollowingPosition = false;
		m_InputLocked = false;
	}

	public void JumpTo(Transform _target, bool _follow)
	{
		if (_target == null)
		{
			return;
		}
		LookAt = _target.position;
		Snap();
		m_FollowTarget = _follow ? _target : null;
		m_FollowingPosition = false;
	}

	// Moves the look-at point by a screen-aligned amount (x: right, y: forward); ends any follow.
	public void Pan(Vector2 _delta)
	{
		if (m_InputLocked)
		{
			return;
		}
		m_FollowTarget = null;
		m_FollowingPosition = false;
		Quaternion yaw = Quaternion.Euler(0f, _currRotation, 0f);
		LookAt += yaw * new Vector3(_delta.x, 0f, _delta.y);
	}

	public void Zoom(float _delta)
	{
		Distance = Mathf.Clamp(Distance - _delta, MinDistance, MaxDistance);
	}

	public float GetDeltaTime()
	{
		return m_IsRealtimeMode ? m_RealTimeDeltaTime : Time.deltaTime;
	}

	void Snap()
	{
		ClampTargets();
		_currLookAt = LookAt;
		_currDistance = Distance;
		_currTilt = Tilt;
		_currRotation = Rotation;
		_currTargetShift = m_TargetShift * m_TargetShiftAlpha;
		Apply();
	}

	void ClampTargets()
	{
		Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);
		if (LimitBounds)
		{
			LookAt.x = Mathf.Clamp(LookAt.x, Mathf.Min(MinBounds.x, MaxBounds.x), Mathf.Max(MinBounds.x, MaxBounds.x));
			LookAt.z = Mathf.Clamp(LookAt.z, Mathf.Min(MinBounds.z, MaxBounds.z), Mathf.Max(MinBounds.z, MaxBounds.z));
		}
	}

	void LateUpdate()
	{
		if (m_FollowTarget != null)
		{
			LookAt = m_FollowTarget.position;
		}
		else if (m_FollowCursor && !m_FollowingPosition)
		{
			KeepCursorInView();
		}
		ClampTargets();

		float dt = GetDeltaTime();
		float shift = m_TargetShift * m_TargetShiftAlpha;
		if (Smoothing)
		{
			float m = Mathf.Clamp01(dt * MoveDampening);
			float z = Mathf.Clamp01(dt * ZoomDampening);
			_currLookAt = Vector3.Lerp(_currLookAt, LookAt, m);
			_currTargetShift = Mathf.Lerp(_currTargetShift, shift, m);
			_currDistance = Mathf.Lerp(_currDistance, Distance, z);
			_currTilt = Mathf.Lerp(_currTilt, Tilt, z);
			_currRotation = Mathf.LerpAngle(_currRotation, Rotation, m);
		}
		else
		{
			_currLookAt = LookAt;
			_currTargetShift = shift;
			_currDistance = Distance;
			_currTilt = Tilt;
			_currRotation = Rotation;
		}
		Apply();
	}

	void KeepCursorInView()
	{
		Movement movement = Movement.Instance;
		if (movement == null || movement.m_CursorHexRenderer == null || !movement.m_CursorHexRenderer.gameObject.activeInHierarchy)
		{
			return;
		}
		Vector3 d = movement.m_CursorHexRenderer.position - LookAt;
		d.y = 0f;
		float mag = d.magnitude;
		if (mag > m_CursorEdgeRadius)
		{
			LookAt += d * ((mag - m_CursorEdgeRadius) / mag);
		}
	}

	void Apply()
	{
		Quaternion rot = Quaternion.Euler(_currTilt, _currRotation, 0f);
		Vector3 right = Quaternion.Euler(0f, _currRotation, 0f) * Vector3.right;
		Vector3 target = _currLookAt - right * _currTargetShift;
		transform.rotation = rot;
		transform.position = target - rot * Vector3.forward * _currDistance;
	}
}
