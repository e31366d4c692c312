/*
 * After the base selection, sends the named message to the owner's GameObject, but only when both
 * the owner and the message name are set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiExploreDungeonButton : uiFTKButton, IPointerEnterHandler
{
    public MonoBehaviour m_Owner;
    public string m_OnSelectEvent;


    public override void Select()
    {
        base.Select();
        if ( !string.IsNullOrEmpty(m_OnSelectEvent) &&
              m_Owner != null)
        {
            m_Owner.SendMessage(m_OnSelectEvent);
        }
    }
}
