using System;
using System.Collections;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

// A random "did you know" tip, shown while a screen loads and faded out after a while.
public class uiDidYouKnow : MonoBehaviour
{
    public Text m_Text;
    public CanvasGroup m_CanvasGroup;
    public float m_ShowTime = 10f;
    public float m_FadeTime = 1f;

    private void OnEnable()
    {
        Array tips = Enum.GetValues(typeof(TextDidYouKnow.rowIds));
        TextDidYouKnow.rowIds tip = (TextDidYouKnow.rowIds)tips.GetValue(UnityEngine.Random.Range(0, tips.Length));
        m_Text.text = FTKHub.Localized<TextDidYouKnow>(tip);
        m_CanvasGroup.alpha = 1f;
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        float stopTime = Time.time + m_ShowTime;
        while (Time.time < stopTime)
        {
            yield return null;
        }
        float disappearTime = Time.time + m_FadeTime;
        while (Time.time < disappearTime)
        {
            m_CanvasGroup.alpha = Mathf.Clamp01((disappearTime - Time.time) / m_FadeTime);
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
