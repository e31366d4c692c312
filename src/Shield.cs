/*
 * Measures the shield's per-frame velocity from its position changes so that, when detached, it
 * can be unparented, queued for diorama cleanup and launched as a physics body carrying that
 * motion.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    public Rigidbody m_Rigidbody;
    Vector3 m_Vel;
    Vector3 m_PrevPos;

    public string m_ShieldHolderName = "SHIELD_HOLDER";

    public AkShieldID m_ShieldID = new AkShieldID();

    public float m_DetachVelScale = 1;

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        // This is a finite difference of world position: moving 0.1 units in a 0.02 s frame gives
        // 5 units/s. On the first frame m_PrevPos is still the zero vector.
        m_Vel = (transform.position - m_PrevPos) / Time.deltaTime;
        m_PrevPos = transform.position;
    }

    public void Detach()
    {
        transform.SetParent(null);
        FTKHub.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(gameObject);
        m_Rigidbody.isKinematic = false;
        // This uses the velocity from the most recent Update, multiplied by m_DetachVelScale. With
        // the default scale of 1, the shield keeps its measured speed.
        m_Rigidbody.velocity = m_Vel * m_DetachVelScale;
    }
}
