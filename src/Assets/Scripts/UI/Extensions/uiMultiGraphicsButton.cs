/* Button class to allow buttons to effect multiple graphics
 * 
 * Attach this script to a button gameobject.
 * Each graphic under the target graphic will be affected.
 */

using UnityEngine;

using UnityEngine.UI;

public class uiMultiGraphicsButton : Button 
{
	/// <summary>
	/// Filled on the first read of Graphics and never refreshed, so graphics added under the target
	/// later are not tinted.
	/// </summary>
	Graphic[] m_graphics;

	protected Graphic[] Graphics
	{
		get
		{
			if ( m_graphics == null )
			{
				m_graphics = targetGraphic.GetComponentsInChildren<Graphic>();
			}
			return m_graphics;
		}
	}

	/// <summary>
	/// Normal, Highlighted, Pressed and Disabled map to their configured colours, and any other
	/// state uses black. Only the ColorTint transition is handled; any other transition throws
	/// while the object is active in the hierarchy.
	/// </summary>
	protected override void DoStateTransition( SelectionState state, bool instant )
	{
		Color tintColor;
		switch (state)
		{
		case SelectionState.Normal:
			tintColor = colors.normalColor;
			break;
		case SelectionState.Highlighted:
			tintColor = colors.highlightedColor;
			break;
		case SelectionState.Pressed:
			tintColor = colors.pressedColor;
			break;
		case SelectionState.Disabled:
			tintColor = colors.disabledColor;
			break;
		default:
			tintColor = Color.black;
			break;
		}

		if (gameObject.activeInHierarchy)
		{
			switch (transition)
			{
			case Transition.ColorTint:
				ColorTween(tintColor * colors.colorMultiplier, instant);
				break;
			default:
				throw new System.NotSupportedException();
			}
		}
	}

	private void ColorTween ( Color targetColor, bool instant )
	{
		// The check comes before Graphics is read, because that getter dereferences targetGraphic.
		if ( targetGraphic == null )
			return;
		
		foreach ( Graphic graphic in Graphics )
		{
			// A fade time of zero applies the colour at once; the two true arguments ignore time
			// scale and include alpha.
			graphic.CrossFadeColor( targetColor, (instant ? 0f : colors.fadeDuration), true, true );
		}
	}

}
