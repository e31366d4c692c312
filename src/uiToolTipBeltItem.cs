/*
 * Pointer enter and exit handlers for a belt item; both bodies are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class uiToolTipBeltItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public void OnPointerEnter( PointerEventData eventData )
	{
	}
	
	public void OnPointerExit( PointerEventData eventData )
	{
	}
}
