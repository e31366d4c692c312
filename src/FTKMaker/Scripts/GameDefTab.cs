/*
 * Holds a tab's filter text and the Transform holding its content.
 */
using UnityEngine;

public class GameDefTab : MonoBehaviour
{
    public string m_FilterString = null;
    public Transform m_Content;
}
