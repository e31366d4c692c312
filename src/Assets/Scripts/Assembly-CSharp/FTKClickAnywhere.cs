/*
 * Single shared input focus that waits for a click or cancel and then resumes a ContinueFSM.
 * InitializeSingleton registers and hides it. Activate stores the sound, mode and cancel rule
 * before requesting focus. The SetFocus override shows the object and OnClose hides it.
 */
using UnityEngine;

public class FTKClickAnywhere : FTKInputFocus, OnOffManager.ISingleton
{
	public uiFTKButton m_Button;
    public AkEventID m_DefaultClickSound;

    private ContinueFSM m_Continue;

	private static FTKClickAnywhere gFTKClickAnywhere;
    public static FTKClickAnywhere Instance { get { return gFTKClickAnywhere; } }

    public void InitializeSingleton()
    {
        // Instance stays null until this runs.
        gFTKClickAnywhere = this;
        this.gameObject.SetActive(false);
    }
    private bool m_CanClose;

    public void Activate(FTKInput.InputMode _mode, ContinueFSM _cfsm, AkEventID _clickSound = null, bool _saveState = true, bool _canClose = true)
    {
        // A null sound argument restores the default, so a custom sound never carries over to a
        // later activation.
        if(_clickSound != null)
        {
            this.m_Button.m_ClickSound = _clickSound;
        }
        else
        {
            this.m_Button.m_ClickSound = m_DefaultClickSound;
        }
        this.m_Continue = _cfsm;
        this.m_InputMode = _mode;
        this.m_CanClose = _canClose;
        // With closing disallowed, cancel has no handler and OnClick does nothing, so only
        // ForceClose can end it.
        if(this.m_CanClose)
        {
            this.m_Cancel = OnClick;
        }
        else
        {
            this.m_Cancel = null;
        }
        FTKInput.Instance.SetFocus(this, null, _saveState);
    }

    public override void SetFocus(FTKSelectable _selectCurrent)
    {
        this.gameObject.SetActive(true);
        base.SetFocus(_selectCurrent);
    }

    public override void OnClose()
    {
        this.gameObject.SetActive(false);
        base.OnClose();
    }

    public void OnClick()
    {
        if (this.m_CanClose)
        {
            // Focus is released before the FSM continues.
            FTKInput.Instance.Close(this);
            this.m_Continue.Continue(null);
        }
    }

    public void ForceClose()
    {
        // Skips the m_CanClose check, so it ends the focus even when user closing was disabled.
        FTKInput.Instance.Close(this);
        this.m_Continue.Continue(null);
    }

}
