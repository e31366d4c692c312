/*
 * Small UI subclasses: an input field that keeps the default selection behaviour, and a selectable
 * that forwards pointer clicks to its bound FTKDataUIInput.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UIWidgets;

public class FTKDataUIInputField : UnityEngine.UI.InputField
{
	public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		base.OnSelect(eventData);
	}
}
public class FTKItemButton : Selectable , IDeselectHandler, IPointerClickHandler
{
	public FTKDataUIInput m_DataUIInput;
	/// <summary>
	/// m_DataUIInput must be assigned before clicks arrive.
	/// </summary>
	public virtual void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		m_DataUIInput.OnPointerClick(eventData);
	}
}
