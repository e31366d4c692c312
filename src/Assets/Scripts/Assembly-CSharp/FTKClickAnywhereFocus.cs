/*
 * Per-screen settings for click-to-continue: input mode, prompt tag and okay sound. Activate
 * refreshes the button prompt, then hands these settings to the shared FTKClickAnywhere instance.
 */
using UnityEngine;

public class FTKClickAnywhereFocus : MonoBehaviour
{
    public FTKInput.InputMode m_InputMode;

    public uiButtonPromptTag m_ButtonPromptTag;
    public AkEventID m_OkaySound;

    public void UpdateButtonPrompt()
    {
        if (this.m_ButtonPromptTag)
        {
            // The prompt gets the current player's overworld character only when the hub has an
            // entry for that player, otherwise null.
            if (FTKHub.Instance.m_PlayersOverworldByFID.ContainsKey(GameLogic.Instance.m_CurrentPlayer))
            {
                this.m_ButtonPromptTag.Initialize(GameLogic.Instance.GetCurrentCOW());
            }
            else
            {
                this.m_ButtonPromptTag.Initialize(null);
            }
        }
    }

    public void Activate(ContinueFSM _cfsm, bool _saveState = true, bool _canClose = true)
    {
        UpdateButtonPrompt();
        // A null m_OkaySound makes the shared instance fall back to its default click sound.
        FTKClickAnywhere.Instance.Activate(this.m_InputMode, _cfsm, m_OkaySound, _saveState, _canClose);
    }
}
