/*
 * Swaps a UI Button's sprites between a mouse look and a controller look. Awake caches the Button,
 * so Set must only run after Awake. Set puts the chosen normal sprite on the button's target
 * graphic, which it casts to Image, and puts the highlighted, pressed and disabled sprites into
 * the button's sprite state.
 */
using System;
using UnityEngine;
using Rewired;
using UnityEngine.UI;

public class uiControllerImageButton : MonoBehaviour
{
	private void Awake()
	{
		this.m_Button = base.GetComponent<Button>();
	}

	public void Set(ControllerType _type, uiButtonPromptTag.ControllerModel _model, bool _isLeft)
	{
		if (_type == ControllerType.Mouse)
		{
			Image image = (Image)this.m_Button.targetGraphic;
			image.sprite = this.m_MouseSpriteSet.m_Normal;
			// SpriteState is a struct, so this copy is edited and then assigned back; editing it
			// without that assignment would leave the button unchanged.
			SpriteState spriteState = this.m_Button.spriteState;
			spriteState.highlightedSprite = this.m_MouseSpriteSet.m_HightLight;
			spriteState.pressedSprite = this.m_MouseSpriteSet.m_Pressed;
			spriteState.disabledSprite = this.m_MouseSpriteSet.m_Disabled;
			this.m_Button.spriteState = spriteState;
		}
		else
		{
			Image image2 = (Image)this.m_Button.targetGraphic;
			image2.sprite = this.m_ControllerSpriteSet.m_Normal;
			SpriteState spriteState2 = this.m_Button.spriteState;
			spriteState2.highlightedSprite = this.m_ControllerSpriteSet.m_HightLight;
			spriteState2.pressedSprite = this.m_ControllerSpriteSet.m_Pressed;
			spriteState2.disabledSprite = this.m_ControllerSpriteSet.m_Disabled;
			this.m_Button.spriteState = spriteState2;
		}
	}

	public uiControllerImageButton.SpriteSet m_MouseSpriteSet;

	public uiControllerImageButton.SpriteSet m_ControllerSpriteSet;

	private Button m_Button;

	/// <summary>
	/// Inspector-editable group of the four sprites a Button shows for its states.
	/// </summary>
	[Serializable]
	public class SpriteSet
	{
		public Sprite m_Normal;

		public Sprite m_HightLight;

		public Sprite m_Pressed;

		public Sprite m_Disabled;
	}
}
