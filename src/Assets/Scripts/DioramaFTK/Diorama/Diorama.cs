using System.Collections.Generic;
using UnityEngine;

public class Diorama : MonoBehaviour
{
	public Color m_BackgroundColor = Color.black;

	public TimeOfDayProperties.TimeOfDay m_PreviewTimeOfDay;

	public AkEventID m_StartSoundEvent;
	public AkEventID m_StopSoundEvent;
	public string m_SoundBank = string.Empty;

	// Where the dummies stand: index 0 left, 1 centre, 2 right (players); 1 left, 0 centre, 2 right (enemies).
	public Transform[] m_PlayerTargets = new Transform[0];
	public Transform[] m_EnemyTargets = new Transform[0];
	public Transform m_CenterTargetPlayer;
	public Transform m_CenterTargetEnemy;
	public Transform m_LookAtTarget;
	public Transform m_ExitTarget;

	[System.NonSerialized]
	public SceneDiorama m_SceneDiorama;

	[System.NonSerialized]
	public List<GameObject> m_DioramaCleanup = new List<GameObject>();

	[System.NonSerialized]
	public bool m_PlayerCountChanged = true;

	private int m_PlayerCount = -1;
	private int m_EnemyCount = -1;
	private readonly Queue<int> m_PlayerTargetQueue = new Queue<int>();
	private readonly Queue<int> m_EnemyTargetQueue = new Queue<int>();

	private static readonly int[][] s_PlayerOrder = { new int[0], new[] { 1 }, new[] { 0, 1 }, new[] { 0, 1, 2 } };
	private static readonly int[][] s_EnemyOrder = { new int[0], new[] { 0 }, new[] { 0, 1 }, new[] { 0, 1, 2 } };

	public void InitForCombat(int _playerCount, int _enemyCount)
	{
		m_PlayerCountChanged = _playerCount != m_PlayerCount;
		m_PlayerCount = _playerCount;
		m_EnemyCount = _enemyCount;
	}

	public void ResetTargetQueue()
	{
		m_PlayerTargetQueue.Clear();
		m_EnemyTargetQueue.Clear();
		foreach (int i in s_PlayerOrder[Mathf.Clamp(m_PlayerCount, 0, 3)])
			m_PlayerTargetQueue.Enqueue(i);
		foreach (int i in s_EnemyOrder[Mathf.Clamp(m_EnemyCount, 0, 3)])
			m_EnemyTargetQueue.Enqueue(i);
	}

	// _index is the logical place (for left/right neighbours), _id the target transform to stand on.
	public void PopTarget(out int _index, out int _id)
	{
		_index = m_PlayerTargetQueue.Count > 0 ? m_PlayerTargetQueue.Dequeue() : NextFree(m_PlayerTargets.Length);
		_id = _index;
	}

	public void EnemyPopTarget(out int _index, out int _id)
	{
		_index = m_EnemyTargetQueue.Count > 0 ? m_EnemyTargetQueue.Dequeue() : NextFree(m_EnemyTargets.Length);
		_id = _index;
	}

	private static int NextFree(int _count)
	{
		return Mathf.Max(0, _count - 1);
	}

	public Transform GetTarget(int _id)
	{
		if (_id >= 0 && _id < m_PlayerTargets.Length && m_PlayerTargets[_id])
			return m_PlayerTargets[_id];
		return GetCenterTargetPlayer();
	}

	public Transform GetTargetEnemy(int _id)
	{
		if (_id >= 0 && _id < m_EnemyTargets.Length && m_EnemyTargets[_id])
			return m_EnemyTargets[_id];
		return GetCenterTargetEnemy();
	}

	public Transform GetCenterTargetPlayer()
	{
		if (m_CenterTargetPlayer)
			return m_CenterTargetPlayer;
		if (m_PlayerTargets.Length > 1 && m_PlayerTargets[1])
			return m_PlayerTargets[1];
		return m_PlayerTargets.Length > 0 && m_PlayerTargets[0] ? m_PlayerTargets[0] : transform;
	}

	public Transform GetCenterTargetEnemy()
	{
		if (m_CenterTargetEnemy)
			return m_CenterTargetEnemy;
		return m_EnemyTargets.Length > 0 && m_EnemyTargets[0] ? m_EnemyTargets[0] : transform;
	}

	public Vector3 GetLookAtPosition()
	{
		if (m_LookAtTarget)
			return m_LookAtTarget.position;
		return GetCenterTargetEnemy().position;
	}

	public CameraShotManager GetCameraShotManager()
	{
		return GetComponentInChildren<CameraShotManager>(true);
	}

	public virtual bool IsShowWeather()
	{
		return true;
	}

	public virtual void ClearCurrentEncounterProps()
	{
	}

	public virtual void CleanUpDiorama()
	{
		foreach (GameObject go in m_DioramaCleanup)
		{
			if (go)
				Destroy(go);
		}
		m_DioramaCleanup.Clear();
	}

	public void LoadSound()
	{
		if (!string.IsNullOrEmpty(m_SoundBank))
			AkBankManager.LoadBank(m_SoundBank, false, false);
		foreach (DioramaSound ds in GetComponentsInChildren<DioramaSound>())
			ds.StartAmbient();
	}

	public void UnloadSound()
	{
		foreach (DioramaSound ds in GetComponentsInChildren<DioramaSound>(true))
			ds.StopAmbient();
		if (!string.IsNullOrEmpty(m_SoundBank))
			AkBankManager.UnloadBank(m_SoundBank);
	}

	public void UpdateLighting()
	{
		DioramaManager dm = DioramaManager.Instance;
		if (dm)
		{
			WeatherManager wm = GameLogic.Instance ? GameLogic.Instance.m_WeatherManager : null;
			bool show = IsShowWeather() && wm;
			SetActive(dm.m_DioramaRainFX, show && wm.IsItRaining() && !wm.IsItChaosWeather());
			SetActive(dm.m_DioramaChaosRainFX, show && wm.IsItChaosWeather());
			SetActive(dm.m_DioramaSandFX, show && wm.IsItStormy());
		}

		TimeOfDayProperties tod = FTKHub.Instance.m_TimeOfDayProperties;
		DioramaIndoor indoor = this as DioramaIndoor;
		if (indoor && !indoor.m_ForceOutdoorLight)
		{
			if (tod)
			{
				if (tod.m_Sun) tod.m_Sun.enabled = false;
				if (tod.m_RealMoonLight) tod.m_RealMoonLight.enabled = false;
			}
			RenderSettings.ambientSkyColor = indoor.m_SkyColor;
			RenderSettings.ambientGroundColor = indoor.m_GroundColor;
			RenderSettings.ambientEquatorColor = indoor.m_EquatorColor;
			RenderSettings.ambientIntensity = indoor.m_AmbientIntensity;
		}
		else if (tod && tod.m_TimeOfDayForRound != null && tod.m_LightingValuesEachRound != null)
		{
			tod.HardSetTimeOfDay(GameFlow.Instance.TimeIndex);
		}
	}

	public void PreviewLighting()
	{
		TimeOfDayProperties tod = FTKHub.Instance.m_TimeOfDayProperties;
		if (tod && tod.m_TODLightingValues != null && tod.m_TODLightingValues.ContainsKey(m_PreviewTimeOfDay))
			tod.PreviewSetTimeOfDay(m_PreviewTimeOfDay);
	}

	private static void SetActive(GameObject _go, bool _on)
	{
		if (_go)
			_go.SetActive(_on);
	}
}
