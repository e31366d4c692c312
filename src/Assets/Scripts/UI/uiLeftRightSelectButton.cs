/*
 * Holds next and previous events for other components to invoke.
 */
using UnityEngine;
using UnityEngine.Events;

public class uiLeftRightSelectButton : MonoBehaviour 
{
    public UnityEvent m_SelectNext;
    public UnityEvent m_SelectPrev;
}
