/*
 * Shakes cameras by moving them each frame along their local x and y axes by Perlin noise offsets,
 * at intensity levels set in m_CameraShakeLevels. CameraShake runs a timed coroutine per camera
 * and remembers its rest position, so a second shake on the same camera first stops the old one
 * and snaps back before starting again. CameraShakeIndef keeps shaking until the camera is
 * disabled. Both coroutines hold still while the options menu reports pause, and m_IsEnabled
 * switches between moving the camera and holding it at rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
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
    /// <summary>
    /// Indexed by the _level argument, so an index outside the array throws when a shake starts.
    /// </summary>
    public CameraShakeInfo[] m_CameraShakeLevels;
    public bool m_IsEnabled = true;

    /// <summary>
    /// Keyed by camera, this holds the running timed shake, and the next field holds the position
    /// to restore; the timed coroutine removes both entries when it ends.
    /// </summary>
    private readonly Dictionary<Camera, Coroutine> m_ActiveShakes = new Dictionary<Camera, Coroutine>();
    private readonly Dictionary<Camera, Vector3> m_ShakeRestPositions = new Dictionary<Camera, Vector3>();

    public void CameraShake(int _level, Camera _cam)
    {
        Coroutine running;
        // A camera that is already shaking gets its rest position back first; otherwise the new
        // shake would record a displaced position as its rest point.
        if (m_ActiveShakes.TryGetValue(_cam, out running))
        {
            StopCoroutine(running);
            _cam.transform.position = m_ShakeRestPositions[_cam];
            m_ActiveShakes.Remove(_cam);
        }

        //get camera
        Vector3 pos = _cam.transform.position;
        var rot = _cam.transform.localToWorldMatrix;
        Quaternion quat = _cam.transform.rotation;

        m_ShakeRestPositions[_cam] = pos;
        Coroutine shake = StartCoroutine(CameraShakeCoroutine(Time.time + m_CameraShakeLevels[_level].m_Duration, _level, _cam, pos, rot, quat));
        if (m_ShakeRestPositions.ContainsKey(_cam))
        {
            m_ActiveShakes[_cam] = shake;
        }
    }

    public IEnumerator CameraShakeCoroutine(float _finishTime, int _level, Camera _cam, Vector3 _pos, Matrix4x4 _rot, Quaternion _quat)
    {
        float currentX = UnityEngine.Random.value * 10.0f;
        float currentY = UnityEngine.Random.value * 10.0f;
        while (Time.time < _finishTime)
        {
            if (!uiOptionsMenu.Instance.IsPaused)
            {
                // PerlinNoise returns roughly 0..1, so *2-1 maps it to about -1..1; for example
                // 0.75 gives 0.5, an offset of half the magnitude.
                float x = (Mathf.PerlinNoise(currentX, currentY) * 2.0f) - 1.0f;
                currentX += m_CameraShakeLevels[_level].m_Smooth; //gets rid of jerky movements
                float y = (Mathf.PerlinNoise(currentX, currentY) * 2.0f) - 1.0f;
                currentX += m_CameraShakeLevels[_level].m_Smooth;
                // Columns 0 and 1 of the matrix are the camera's local x and y axes in world
                // space, so the camera moves sideways and up or down but never along its view
                // direction.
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
        m_ActiveShakes.Remove(_cam);
        m_ShakeRestPositions.Remove(_cam);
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
        // Loops for as long as the camera stays enabled, and keeps stopping camera cuts on each
        // unpaused frame.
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
