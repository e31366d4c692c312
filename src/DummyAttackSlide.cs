/*
 * Moves its object to the midpoint of two transforms, and holds a distance array.
 */
using UnityEngine;

public class DummyAttackSlide : MonoBehaviour
{
    public float[] m_Distances;

    public void SetMidPoint(Transform _ta, Transform _tb)
    {
        base.transform.position = (_ta.position + _tb.position) * 0.5f;
    }
}
