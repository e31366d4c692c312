/*
 * Lets a character hand gold to the other characters linked to it, with one input row per
 * recipient. Show fills and wires a row for each linked player other than the giver, places the
 * panel at a screen point and nudges it back on screen. The up, down, typed and give-all handlers
 * all pass through SetGold, which clamps the edited row and one other row against the giver's gold
 * and updates the remaining count. OnButtonGive credits each recipient that is still linked and
 * deducts the total from the giver. Awake must run before Show, since it prepares the row list and
 * the cancel callback.
 */
using System.Collections;
using System.Collections.Generic;

using Google2u;

using UnityEngine;
using UnityEngine.UI;

public class uiGoldMenuEntry : MonoBehaviour {
    public RawImage m_Portrait;
    public FTKInputFieldSelectable m_InputField;
    public Button m_UpButton;
    public Button m_DownButton;
    public Button m_GiveAllButton;
    [System.NonSerialized] public CharacterOverworld m_Cow;

    /// <summary>
    /// Links each of this entry's four controls in _dir to the matching control of _entry, or
    /// clears the link when _entry is null.
    /// </summary>
    public void SetNavigate (uiItemIcon.NavDir _dir, uiGoldMenuEntry _entry) {
        uiItemIcon.SetNavigate (m_InputField.m_TextButton.transform, _dir, _entry ? _entry.m_InputField.m_TextButton.transform : null);
        uiItemIcon.SetNavigate (m_DownButton.transform, _dir, _entry ? _entry.m_DownButton.transform : null);
        uiItemIcon.SetNavigate (m_UpButton.transform, _dir, _entry ? _entry.m_UpButton.transform : null);
        uiItemIcon.SetNavigate (m_GiveAllButton.transform, _dir, _entry ? _entry.m_GiveAllButton.transform : null);
    }
    /// <summary>
    /// Points all four controls in _dir at one shared target, such as the Give button.
    /// </summary>
    public void SetNavigate (uiItemIcon.NavDir _dir, Transform _t) {
        uiItemIcon.SetNavigate (m_InputField.m_TextButton.transform, _dir, _t);
        uiItemIcon.SetNavigate (m_DownButton.transform, _dir, _t);
        uiItemIcon.SetNavigate (m_UpButton.transform, _dir, _t);
        uiItemIcon.SetNavigate (m_GiveAllButton.transform, _dir, _t);
    }
    /// <summary>
    /// Works in the reverse direction: sets _t's link in _dir to this entry's give-all button.
    /// </summary>
    public void SetNavigate (Transform _t, uiItemIcon.NavDir _dir) {
        uiItemIcon.SetNavigate(_t, _dir, m_GiveAllButton.transform);
        uiItemIcon.SetNavigate(_t, _dir, m_GiveAllButton.transform);
        uiItemIcon.SetNavigate(_t, _dir, m_GiveAllButton.transform);
        uiItemIcon.SetNavigate(_t, _dir, m_GiveAllButton.transform);
    }

}

public class uiGoldMenu : FTKInputFocus {
    public Text m_GoldCount;
    public Text m_Message;
    public Transform m_ButtonsRoot;
    public uiGoldMenuEntry m_FirstEntry;
    public List<uiGoldMenuEntry> m_GoldEntries = new List<uiGoldMenuEntry> ();
    List<uiGoldMenuEntry> m_CurrentGoldEntries = new List<uiGoldMenuEntry> ();
    CharacterOverworld[] m_OtherCows;
    CharacterOverworld m_Cow;
    CharacterStats m_Stats;
    public Button m_GiveButton;
    public Button m_CancelButton;
    int m_CurrentGold;
    [System.NonSerialized] public FTKInputFocus m_InputFocus;

    #region monobehaviour
    /// <summary>
    /// Appends the scene entry and one clone to m_GoldEntries. Show indexes this list once per
    /// other linked player, so it must hold at least that many entries.
    /// </summary>
    void Awake () {
        m_InputFocus = gameObject.GetComponent<FTKInputFocus>();
        m_InputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
        m_InputFocus.m_Cancel = OnButtonCancel;
        m_GoldEntries.Add (m_FirstEntry);
        var ne = Instantiate (m_FirstEntry);
        ne.transform.SetParent (m_FirstEntry.transform.parent, false);
        m_GoldEntries.Add (ne);
    }

    void Start () {
    }
    #endregion

    public void Show (Vector2 _spos, CharacterOverworld _cow) {

        // The menu opens only for a character that is waiting to respawn or whose IsOwner is true;
        // otherwise nothing changes.
        bool isOK = _cow.m_WaitForRespawn || _cow.IsOwner;
        if (!isOK) {
            return;
        }
        gameObject.SetActive (true);
        m_OtherCows = new CharacterOverworld[2];
        m_Cow = _cow;
        m_Stats = m_Cow.GetComponent<CharacterStats>();
        m_CurrentGold = m_Stats.m_Gold;
        m_GoldCount.text = m_Stats.m_Gold.ToString ();
        foreach (var ge in m_GoldEntries) {
            ge.gameObject.SetActive (false);
        }
        int i = 0;
        m_CurrentGoldEntries.Clear ();
        foreach (var co in m_Cow.GetLinkedPlayers(false)) {
            if(co == m_Cow) {
                continue;
            }
            uiGoldMenuEntry ge = m_GoldEntries [i++];
            ge.m_InputField.text = "0";
            ge.gameObject.SetActive (true);
            ge.m_Portrait.texture = co.GetPortraitTexture ();
            ge.m_Cow = co;
            m_CurrentGoldEntries.Add (ge);
        }
        uiGoldMenuEntry lentry = null;
        // The first entry has no up target, and each pair of neighbours is linked up and down. The
        // last entry leads down to Give, and Give and Cancel lead up to the last entry's give-all
        // button.
        for (i = 0; i < m_CurrentGoldEntries.Count; ++i) {
            var ge = m_CurrentGoldEntries [i];
            lentry = ge;
            if (i == 0) {
                ge.SetNavigate (uiItemIcon.NavDir.up, (Transform)null);
            }
            if (i < m_CurrentGoldEntries.Count - 1) {
                var nge = m_CurrentGoldEntries [i + 1];
                nge.SetNavigate (uiItemIcon.NavDir.up, ge);
                ge.SetNavigate (uiItemIcon.NavDir.down, nge);
            } else if (i == m_CurrentGoldEntries.Count - 1) {
                ge.SetNavigate (uiItemIcon.NavDir.down, m_GiveButton.transform);
            }
        }
        if (lentry) {
            lentry.SetNavigate (m_GiveButton.transform, uiItemIcon.NavDir.up);
            lentry.SetNavigate (m_CancelButton.transform, uiItemIcon.NavDir.up);
        }
        // The no-recipient message and the Give button are mutually exclusive, keyed on whether
        // any entry was filled.
        m_Message.gameObject.SetActive (m_CurrentGoldEntries.Count == 0);
        m_ButtonsRoot.gameObject.SetActive (true);
        m_GiveButton.gameObject.SetActive(m_CurrentGoldEntries.Count > 0);
        RectTransform rt = GetComponent<RectTransform>();
        // Converts the screen point to canvas-local coordinates: viewport 0..1 is recentred to
        // -1..1 and scaled by half the canvas size. For example, viewport x 0.75 on a 1920-wide
        // canvas gives 0.5 * 960 = 480.
        Vector3 upos = FTKHub.Instance.m_OverworldCamera.ScreenToViewportPoint(_spos);
        Vector3 pos = (upos - new Vector3(0.5f, 0.5f, 0)) * 2;
        float x = pos.x;
        pos.x = x * (FTKUI.Instance.m_MainCanvas.rect.width * 0.5f);
        float y = pos.y;
        pos.y = y * (FTKUI.Instance.m_MainCanvas.rect.height * 0.5f);

        rt.localPosition = pos;
        rt.localScale = Vector3.one;
        m_InputFocus.m_SelectableParent = transform;
        if (m_CurrentGoldEntries.Count > 0) {
            FTKInput.Instance.SetFocus(m_InputFocus, m_CurrentGoldEntries[0].m_GiveAllButton.GetComponent<FTKSelectable>());
        } else {
            FTKInput.Instance.SetFocus(m_InputFocus, m_CancelButton.GetComponent<FTKSelectable>());
        }

        StartCoroutine (CheckMenuBoundary ());
    }

    IEnumerator CheckMenuBoundary () {
        // Waits for the end of the frame so the rect is measured at its new position.
        yield return new WaitForEndOfFrame ();

        Canvas canvas = FTKUI.Instance.m_MainCanvas.GetComponent<Canvas> ();
        RectTransform thisRectTransform = GetComponent<RectTransform> ();
        Rect screenRect = FTKUtil.GetScreenRect (thisRectTransform, canvas, false);
        // A bottom edge below the screen, such as a yMin of -30, moves the menu up by 30, and a
        // right edge past Screen.width moves it left by the overflow. The top and left edges are
        // not checked.
        if (screenRect.yMin < 0.0f) {
            float delta = -screenRect.yMin;
            var pos = thisRectTransform.position;
            pos.y += delta;
            thisRectTransform.position = pos;
        }

        if (screenRect.xMax > Screen.width) {

            float delta = screenRect.xMax - Screen.width;
            var pos = thisRectTransform.position;
            pos.x -= delta;
            thisRectTransform.position = pos;
        }


    }
    public override void OnClose () {
        gameObject.SetActive (false);
        base.OnClose ();
    }

    /// <summary>
    /// Clamps this entry to [0, total gold], then clamps the first other entry to what remains, and
    /// shows the rest. With 100 gold, asking for 70 while the other holds 50 gives 70, 30 and 0
    /// left.
    /// </summary>
    void SetGold (uiGoldMenuEntry _ge, int thisGold) {
        int otherGold = 0;
        uiGoldMenuEntry otherge = null;

        foreach (var ge in m_CurrentGoldEntries) {
            if(ge != _ge) {
                int.TryParse(ge.m_InputField.text, out otherGold);
                otherge = ge;
                break;
            }
        }
        thisGold = Mathf.Clamp(thisGold, 0, m_Stats.m_Gold);

        m_CurrentGold = m_Stats.m_Gold - thisGold;
        otherGold = Mathf.Clamp(otherGold, 0, m_CurrentGold);

        m_CurrentGold -= otherGold;
        _ge.m_InputField.text = thisGold.ToString();
        if (otherge) {
            otherge.m_InputField.text = otherGold.ToString();
        }
        m_GoldCount.text = m_CurrentGold.ToString();
    }
    public void OnButtonValueChangeUp (uiGoldMenuEntry _en) {
        // Unparseable text leaves v at 0, and a step below zero is clamped back to 0 by SetGold.
        var v = 0;
        try {
            v = int.Parse (_en.m_InputField.text) + 1;
        } catch {
        }
        SetGold (_en, v);
    }
    public void OnButtonValueChangeDown (uiGoldMenuEntry _en) {
        var v = 0;
        try {
            v = int.Parse (_en.m_InputField.text) - 1;
        } catch {
        }
        SetGold (_en, v);
    }
    public void OnInputGoldValueChange (uiGoldMenuEntry _en) {
        var v = 0;
        // Empty or unparseable input counts as 0.
        if (!string.IsNullOrEmpty (_en.m_InputField.text)) {
            int.TryParse (_en.m_InputField.text, out v);
        }
        SetGold (_en, v);
    }
    public void OnButtonGive () {
        var goldOwned = 0;
        var targetError = false;
        foreach (var ge in m_CurrentGoldEntries) {
            var v = 0;
            try {
                v = int.Parse (ge.m_InputField.text);
            } catch {
            }
            // A recipient that is no longer linked gets nothing and its share is not deducted, and
            // the range dialog is shown only after all transfers are done.
            if (m_Cow.GetLinkedPlayers(false).Contains (ge.m_Cow)) {
                goldOwned += v;
                ge.m_Cow.m_CharacterStats.ChangeGold (v, true, true, false);
            } else {
                targetError = true;
            }
        }

        // The giver is charged once, after every recipient has been credited, for exactly the sum
        // handed out.
        m_Stats.ChangeGold (-goldOwned, true, true, false);

        if (targetError) {
            FTKInput.Instance.Close (this);
            string message_0 = FTKHub.Localized<TextMenu> ("STR_rangeTitle");
            string message_1 = FTKHub.Localized<TextMenu> ("STR_promptRange");
            string message_2 = FTKHub.Localized<TextMenu> ("STR_promptRange2");
            uiSystemDialog.Instance.Show (message_0, message_1, message_2, FTKHub.Localized<TextMenu> ("STR_buttonOK"), null, null);
        } else {
            FTKInput.Instance.Close (this);
        }
    }
    /// <summary>
    /// Overload matching the input focus cancel callback set in Awake.
    /// </summary>
    public void OnButtonCancel (FTKInputFocus _if) {
        OnButtonCancel ();
    }
    public void OnButtonCancel () {
        FTKInput.Instance.Close (this);
    }
    /// <summary>
    /// Asks for the full gold total; SetGold then clamps the other entry to 0.
    /// </summary>
    public void GiveAll (uiGoldMenuEntry _ge) {
        SetGold (_ge, m_Stats.m_Gold);
    }

    /// <summary>
    /// Any loss of focus hides the menu, as OnClose does.
    /// </summary>
    public override void OnLostFocus () {
        base.OnLostFocus ();
        gameObject.SetActive (false);
    }
}
