using UnityEngine;

public class SoundEvent : MonoBehaviour 
{
    public string m_Comment;
    public AkEventID m_AkEvent;
}
