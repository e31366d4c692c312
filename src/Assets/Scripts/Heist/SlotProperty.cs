/*
 * Shows one slot's result icon and reports whether that result counts as a success. Show uses the
 * combo image for ghost previews, which appear at full scale with no animation. Otherwise it uses
 * the result image, which starts at zero scale and is grown in by SlotAnimation. Show then tints
 * the icon, sets its sprite and optionally plays the slot system's success or fail sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlotProperty : MonoBehaviour {
    public Image m_result;
    public Image m_combo;

    public bool Show(SlotSystemBase _slotSystem, string _slotToShow, bool _isLast, bool _ghost, bool _deadSlot, bool _isFocused, bool _skip, bool _playSound) {
        Color c = Color.white;
        Image currentIcon = m_combo;
        Transform rt = m_combo.transform;
        if (_ghost) {
            m_combo.gameObject.SetActive(true);
            m_result.gameObject.SetActive(false);
            rt.localScale = Vector3.one;
        }
        else {
            m_result.gameObject.SetActive(true);
            currentIcon = m_result;
            rt = m_result.transform;
            rt.localScale = Vector3.zero;
        }
        currentIcon.enabled = true;
        // Focus tint takes priority, so a focused dead slot keeps its own value instead of being
        // replaced by "deadslot".
        if (_isFocused) {
            c = VisualParams.Instance.m_ColorTints.m_Gold;
        }
        else if (_ghost || _deadSlot) {
            c = VisualParams.Instance.m_ColorTints.m_GhostSlotColor;
            if (_deadSlot) _slotToShow = "deadslot";
        }

        // Only "miss", "vexxed", "distract", "badweather" and the royal droll value count as
        // failures; any other value, including "deadslot", is a success.
        bool success = true;
        if (_slotToShow == "miss") {
            c = VisualParams.Instance.m_ColorTints.m_MissedSlotColor;
            rt.localScale = Vector3.one * VisualParams.Instance.m_SlotRollScale;
            success = false;
        }
        else if (_slotToShow == "vexxed" || _slotToShow == "distract" || _slotToShow == "badweather" || _slotToShow == SlotSystemBase.RoyalDrollSlotValue) {
            success = false;
        }

        if (_playSound && !_skip) {
            if (success) AudioManager.Instance.AudioEvent(_slotSystem.m_SlotSuccessSoundID, null);
            else AudioManager.Instance.AudioEvent(_slotSystem.m_SlotFailSoundID, null);
        }

        currentIcon.color = c;
        currentIcon.sprite = FTKUI.Instance.GetSlotIconSprite(_slotToShow);
        gameObject.SetActive(true);
        if (gameObject.activeSelf) {
            if (!_ghost) StartCoroutine(SlotAnimation(_slotSystem));
        }
        else {
            Debug.Log(_slotSystem.gameObject.name + " is inactive but is trying to display slot value");
        }
        return success;
    }

    IEnumerator SlotAnimation(SlotSystemBase _slotSystem) {
        // Stops early when the slot system sets its skip flag.
        float stopTime = VisualParams.Instance.m_SlotEachAnimTime + Time.time;
        while (Time.time < stopTime && !_slotSystem.m_Skip ) {
            // Alpha rises from 0 to 1 over the animation time; with a time of 0.5 and 0.2 s left,
            // alpha is 1 - 0.4 = 0.6. The curve value is used as both scale and opacity.
            float alpha = 1 - Mathf.Clamp01( ( stopTime - Time.time ) / VisualParams.Instance.m_SlotEachAnimTime );
            float s = VisualParams.Instance.m_SlotEachCurve.Evaluate(alpha);
            m_result.transform.localScale = new Vector3(s , s , s );
            Color c = m_result.color;
            c.a = s;
            m_result.color = c;
            yield return null;
        }
        // Once time runs out or skip is set, the icon snaps to full scale and full opacity.
        m_result.transform.localScale = Vector3.one;
        Color cc = m_result.color;
        cc.a = 1;
        m_result.color = cc;
    }

}
