/*
 * On click, opens the gold menu at the pointer position for GetCurrentCOW's result.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class uiGoldMenuButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData _ped)
    {
        FTKUI.Instance.m_GoldMenu.Show(_ped.position, GameLogic.Instance.GetCurrentCOW());
    }
}
