using UnityEngine;

public class DioramaSound : MonoBehaviour
{
    public AkEventID m_StartEvent;
    public AkEventID m_StopEvent;

    public void StartAmbient()
    {
        AudioManager.Instance.AudioEvent(m_StartEvent, gameObject);
    }

    public void StopAmbient()
    {
        AudioManager.Instance.AudioEvent(m_StopEvent, gameObject);
    }
}
