/*
 * Lets a child object fly off on its own. Update estimates its velocity every frame from position
 * change, e.g. 0.1 units in 0.02 s is 5 units/s. Detach unparents it, adds it to the active
 * diorama's cleanup list, and hands it to physics with that velocity times m_DetachVelScale.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class Detachable : MonoBehaviour {

    public float m_DetachVelScale;

    private Vector3 m_Vel;
    private Vector3 m_PrevPos;
    
    private Rigidbody m_Rigidbody;

	void Start () 
    {
        m_Rigidbody = GetComponent<Rigidbody>();
	}
	
	void Update () 
    {
        m_Vel = (transform.position - m_PrevPos) / Time.deltaTime;
        m_PrevPos = transform.position;
	}

    public bool IsDetach()
    {
        return !m_Rigidbody.isKinematic;
    }
    
    public void Detach()
    {
        transform.SetParent(null);
        FTKHub.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(gameObject);

        m_Rigidbody.isKinematic = false;
        m_Rigidbody.velocity = m_Vel * m_DetachVelScale;

    }
}
