/*
 * Bobs and rocks the object in place: each frame local y is set to m_Height·sin(time·m_Speed) and
 * the local rotation to a z tilt of m_RockAmount·sin(time·m_RockSpeed), replacing any other local
 * rotation.
 */
using UnityEngine;

public class SeaRough : MonoBehaviour
{
    public float m_Height;
    public float m_Speed;
    public float m_RockAmount;
    public float m_RockSpeed;

    void Update()
    {
        Vector3 localPos = transform.localPosition;
        localPos.y = m_Height * Mathf.Sin(Time.time * m_Speed);
        transform.localPosition = localPos;

        Quaternion rock = Quaternion.Euler(0.0f, 0.0f, m_RockAmount * Mathf.Sin(Time.time * m_RockSpeed));
        transform.localRotation = rock;
    }
}
