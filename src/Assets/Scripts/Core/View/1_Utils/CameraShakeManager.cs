using UnityEngine;
using System.Collections;
using System;

public class CameraShakeManager : MonoBehaviour
{
    [Serializable]
    public struct CameraShakeInfo
    {
        public float m_Duration;
        public float m_Magnitude;
        public float m_Smooth;
    }
    public CameraShakeInfo[] m_CameraShakeLevels;
    public bool m_IsEnabled = true;

    public void CameraShake(int _level, Camera _cam)
    {
        //get camera
        Vector3 pos = _cam.transform.position;
        var rot = _cam.transform.localToWorldMatrix;
        Quaternion quat = _cam.transform.rotation;

        StartCoroutine(CameraShakeCoroutine(Time.time + m_CameraShakeLevels[_level].m_Duration, _level, _cam, pos, rot, quat));
    }

    public IEnumerator CameraShakeCoroutine(float _finishTime, int _level, Camera _cam, Vector3 _pos, Matrix4x4 _rot, Quaternion _quat)
    {
        float currentX = UnityEngine.Random.value * 10.0f;
        float currentY = UnityEngine.Random.value * 10.0f;
        while (Time.time < _finishTime)
        {
            if (!uiOptionsMenu.Instance.IsPaused)
            {
                float x = (Mathf.PerlinNoise(currentX, currentY) * 2.0f) - 1.0f;
                currentX += m_CameraShakeLevels[_level].m_Smooth; //gets rid of jerky movements
                float y = (Mathf.PerlinNoise(currentX, currentY) * 2.0f) - 1.0f;
                currentX += m_CameraShakeLevels[_level].m_Smooth;
                Vector3 newPos = _pos + ((Vector3)_rot.GetColumn(0) * m_CameraShakeLevels[_level].m_Magnitude * x) + ((Vector3)_rot.GetColumn(1) * m_CameraShakeLevels[_level].m_Magnitude * y);
                if (m_IsEnabled)
                {
                    _cam.transform.position = newPos;
                }
                else
                {
                    _cam.transform.position = _pos;
                }
            }
            yield return null;
        }

        _cam.transform.position = _pos;
    }

    public void CameraShakeIndef(int _level, Camera _cam)
    {
        //get camera
        Vector3 pos = _cam.transform.position;
        var rot = _cam.transform.localToWorldMatrix;
        Quaternion quat = _cam.transform.rotation;

        StartCoroutine(CameraShakeIndef_CR(_level, _cam, pos, rot, quat));
    }

    public IEnumerator CameraShakeIndef_CR(int _level, Camera _cam, Vector3 _pos, Matrix4x4 _rot, Quaternion _quat)
    {
        float currentX = UnityEngine.Random.value * 10.0f;
        float currentY = UnityEngine.Random.value * 10.0f;
        while (_cam.enabled)
        {
            if (!uiOptionsMenu.Instance.IsPaused)
            {
                CameraCutManager.Instance.ForceStopCameraCut();
                float x = (Mathf.PerlinNoise(currentX, currentY) * 2.0f) - 1.0f;
                currentX += m_CameraShakeLevels[_level].m_Smooth; //gets rid of jerky movements
                float y = (Mathf.PerlinNoise(currentX, currentY) * 2.0f) - 1.0f;
                currentX += m_CameraShakeLevels[_level].m_Smooth;
                Vector3 newPos = _pos + ((Vector3)_rot.GetColumn(0) * m_CameraShakeLevels[_level].m_Magnitude * x) + ((Vector3)_rot.GetColumn(1) * m_CameraShakeLevels[_level].m_Magnitude * y);
                if (m_IsEnabled)
                {
                    _cam.transform.position = newPos;
                }
                else
                {
                    _cam.transform.position = _pos;
                }
            }
            yield return null;
        }

        _cam.transform.position = _pos;
    }
}
