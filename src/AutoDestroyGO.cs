/*
 * Counts down m_Time seconds after each enable, then deactivates or destroys its GameObject.
 */
using UnityEngine;

public class AutoDestroyGO : MonoBehaviour {
    
    public float m_Time = 4f;
    
    public bool m_Deactivate;
    
    private float m_Timer;
    
    private void OnEnable() {
        // Reset on every enable, so a reused, deactivated object waits its full delay again.
        this.m_Timer = this.m_Time;
    }
    
    private void Update() {
        if ((this.m_Timer <= 0f)) {
            if (this.m_Deactivate) {
                base.gameObject.SetActive(false);
            }
            else {
                Destroy(base.gameObject);
            }
        }
        else {
            this.m_Timer = (this.m_Timer - Time.deltaTime);
        }
    }
}
