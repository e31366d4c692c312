/*
 * Scene references for one house-rule row: title, info and value texts, slider, tint image and
 * change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseRuleSlider : MonoBehaviour
{
	public Text m_TitleText;

	public Text m_InfoText;

	public Slider m_Slider;

	public int m_SliderMin;

	public int m_SliderMax;

	public Text m_ValueText;

	public Image m_DifficultyColor;

	public bool m_BestFit;

	public Slider.SliderEvent m_OnChangeEvent;
}
