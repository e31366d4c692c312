using UnityEngine;
using UnityEngine.UI;

public class uiTransitionBar : MonoBehaviour
{
    public Slider m_MainSlider;
    public Slider m_TransitionSlider;
    public float m_TransitionSpeed = 0.5f;
    public float m_CountSpeed = 20f;

    private Text[] m_Texts;
    private float m_ShownCount;
    private int m_TargetCount;
    private int m_Max;

    public void SetValue(float _value, Text[] _texts = null, int _is = 0, int _max = 0, bool _byPassTransition = false)
    {
        _value = Mathf.Clamp01(_value);
        if (m_MainSlider)
            m_MainSlider.value = _value;

        m_Texts = _texts;
        m_TargetCount = _is;
        m_Max = _max;

        if (_byPassTransition || !m_TransitionSlider || m_TransitionSlider.value <= _value)
        {
            if (m_TransitionSlider)
                m_TransitionSlider.value = _value;
            m_ShownCount = _is;
        }
        RefreshTexts();
    }

    private void RefreshTexts()
    {
        if (m_Texts == null)
            return;
        foreach (Text t in m_Texts)
        {
            if (t)
                t.text = Mathf.RoundToInt(m_ShownCount) + " / " + m_Max;
        }
    }

    private void Update()
    {
        if (m_TransitionSlider && m_MainSlider && m_TransitionSlider.value > m_MainSlider.value)
            m_TransitionSlider.value = Mathf.MoveTowards(m_TransitionSlider.value, m_MainSlider.value, m_TransitionSpeed * Time.deltaTime);

        if (Mathf.RoundToInt(m_ShownCount) != m_TargetCount)
        {
            m_ShownCount = Mathf.MoveTowards(m_ShownCount, m_TargetCount, m_CountSpeed * Time.deltaTime);
            RefreshTexts();
        }
    }
}
