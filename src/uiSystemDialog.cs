using System;
using UnityEngine;
using UnityEngine.UI;

// The modal system dialog (a message with one or two buttons, optionally a text input) and the bug report form.
// Each button continues the ContinueFSM given for it; cancel picks the second button when there is one.
public class uiSystemDialog : FTKInputFocus, OnOffManager.ISingleton
{
    private static uiSystemDialog gInstance;

    public static uiSystemDialog Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = FindObjectOfType<uiSystemDialog>();
            }
            return gInstance;
        }
    }

    public Transform m_DialogRoot;
    public Text m_TitleText;
    public Text m_MessageText;
    public Text m_QuestionText;
    public Button m_Button1;
    public Text m_Button1Text;
    public Button m_Button2;
    public Text m_Button2Text;
    public Transform m_InputRoot;
    public InputField m_InputField;

    public Transform m_BugFormRoot;
    public InputField m_Email;
    public InputField m_Description;
    public Button m_SendButton;
    public Text m_BugFormStatus;

    [NonSerialized]
    public FTKBugReport m_BugReport;
    [NonSerialized]
    public bool m_RequestClientBugReport;
    [NonSerialized]
    public uiQuickPlayerCreate m_CreateCharacterUI;

    private ContinueFSM m_Continue1;
    private ContinueFSM m_Continue2;
    private Action<string> m_InputCallback;
    private bool m_TwoButtons;

    public void InitializeSingleton()
    {
        gInstance = this;
        m_IsModal = true;
        m_InputMode = FTKInput.InputMode.SystemUI;
        m_DialogRoot.gameObject.SetActive(false);
        m_BugFormRoot.gameObject.SetActive(false);
    }

    public void Show(string _title, string _msg, string _question, string _button1, ContinueFSM _cfsm1)
    {
        Show(_title, _msg, _question, _button1, null, _cfsm1, null, true);
    }

    public void Show(string _title, string _msg, string _question, string _button1, string _button2, ContinueFSM _cfsm1, ContinueFSM _cfsm2 = null, bool _saveState = true)
    {
        m_InputCallback = null;
        m_InputRoot.gameObject.SetActive(false);
        Open(_title, _msg, _question, _button1, _button2, _cfsm1, _cfsm2, _saveState);
    }

    public void ShowInput(string _title, string _msg, string _default, string _button1, string _button2, Action<string> _inputCallback, ContinueFSM _cfsm1, ContinueFSM _cfsm2)
    {
        m_InputCallback = _inputCallback;
        m_InputRoot.gameObject.SetActive(true);
        m_InputField.text = _default ?? string.Empty;
        Open(_title, _msg, string.Empty, _button1, _button2, _cfsm1, _cfsm2, true);
        m_InputField.ActivateInputField();
    }

    private void Open(string _title, string _msg, string _question, string _button1, string _button2, ContinueFSM _cfsm1, ContinueFSM _cfsm2, bool _saveState)
    {
        m_Continue1 = _cfsm1;
        m_Continue2 = _cfsm2;
        m_TitleText.text = _title ?? string.Empty;
        m_MessageText.text = _msg ?? string.Empty;
        m_QuestionText.text = _question ?? string.Empty;
        m_QuestionText.gameObject.SetActive(!string.IsNullOrEmpty(_question));
        m_Button1Text.text = _button1 ?? string.Empty;
        m_TwoButtons = !string.IsNullOrEmpty(_button2);
        m_Button2.gameObject.SetActive(m_TwoButtons);
        if (m_TwoButtons)
        {
            m_Button2Text.text = _button2;
            uiItemIcon.SetNavigatePairLeftRight(m_Button1.transform, m_Button2.transform);
        }
        m_Cancel = OnCancelDialog;
        m_SelectableParent = m_DialogRoot;
        gameObject.SetActive(true);
        m_DialogRoot.gameObject.SetActive(true);
        if (m_CreateCharacterUI)
        {
            m_CreateCharacterUI.m_InputFocus.enabled = false;
        }
        FTKInput.Instance.SetFocus(this, m_Button1.GetComponent<FTKSelectable>(), _saveState);
    }

    public void OnButton1()
    {
        string input = m_InputRoot.gameObject.activeSelf ? m_InputField.text : null;
        Action<string> inputCallback = m_InputCallback;
        ContinueFSM cfsm = m_Continue1;
        CloseDialog();
        if (inputCallback != null)
        {
            inputCallback(input);
        }
        if (cfsm != null)
        {
            cfsm.Continue();
        }
    }

    public void OnButton2()
    {
        ContinueFSM cfsm = m_Continue2;
        CloseDialog();
        if (cfsm != null)
        {
            cfsm.Continue();
        }
    }

    private void OnCancelDialog()
    {
        if (m_TwoButtons)
        {
            OnButton2();
        }
        else
        {
            OnButton1();
        }
    }

    private void CloseDialog()
    {
        m_Continue1 = null;
        m_Continue2 = null;
        m_InputCallback = null;
        FTKInput.Instance.Close(this);
    }

    // The create-character UI a dialog is shown over: its input is held while the dialog is up.
    public void SetCreateCharacterUI(bool _on, uiQuickPlayerCreate _ui)
    {
        if (!_on && m_CreateCharacterUI)
        {
            m_CreateCharacterUI.m_InputFocus.enabled = true;
        }
        m_CreateCharacterUI = _on ? _ui : null;
    }

    public void CreateBugReport()
    {
        m_BugReport = new FTKBugReport();
        m_RequestClientBugReport = GameLogic.Instance.IsMultiplayer() && uiStartGame.Instance.IsMasterClient;
    }

    public void ShowBugForm(Action _afterOpen = null)
    {
        if (m_BugReport == null)
        {
            CreateBugReport();
        }
        m_Email.text = PlayerPrefs.GetString("BugReportEmail", string.Empty);
        m_Description.text = string.Empty;
        m_BugFormStatus.text = string.Empty;
        m_SendButton.interactable = true;
        m_Cancel = OnCancelBugForm;
        m_SelectableParent = m_BugFormRoot;
        gameObject.SetActive(true);
        m_BugFormRoot.gameObject.SetActive(true);
        FTKInput.Instance.SetFocus(this, m_Email.GetComponent<FTKSelectable>(), true);
        if (_afterOpen != null)
        {
            _afterOpen();
        }
    }

    public void OnSendBugReport()
    {
        if (string.IsNullOrEmpty(m_Description.text))
        {
            m_BugFormStatus.text = FTKHub.Localized<Google2u.TextMenu>("STR_error");
            return;
        }
        PlayerPrefs.SetString("BugReportEmail", m_Email.text);
        m_BugReport.m_Email = m_Email.text;
        m_BugReport.m_Description = m_Description.text;
        if (m_RequestClientBugReport)
        {
            m_BugReport.m_GroupReportId = Guid.NewGuid().ToString();
            foreach (PhotonPlayer player in PhotonNetwork.otherPlayers)
            {
                uiStartGame.Instance.RPC_Client("RequestClientBugReport", new FTKPlayerID(player), m_BugReport.m_GroupReportId);
            }
        }
        m_SendButton.interactable = false;
        DaltaRiaApi api = new DaltaRiaApi();
        api.SetExceptionHandler(OnBugReportException);
        api.SubmitBugReport(m_BugReport, OnBugReportSent);
    }

    private void OnBugReportSent(DaltaRiaApiBugReportResponse _response)
    {
        if (_response != null && _response.success)
        {
            CloseBugForm();
        }
        else
        {
            m_BugFormStatus.text = FTKHub.Localized<Google2u.TextMenu>("STR_error");
            m_SendButton.interactable = true;
        }
    }

    private void OnBugReportException(Exception _x)
    {
        Debug.Log("[uiSystemDialog] Bug report not sent: " + _x.Message);
        m_BugFormStatus.text = FTKHub.Localized<Google2u.TextMenu>("STR_error");
        m_SendButton.interactable = true;
    }

    public void OnCancelBugForm()
    {
        CloseBugForm();
    }

    private void CloseBugForm()
    {
        m_BugReport = null;
        m_RequestClientBugReport = false;
        if (SerializeGO.Instance)
        {
            SerializeGO.Instance.m_BugFormShowing = false;
        }
        FTKInput.Instance.Close(this);
    }

    public override void OnClose()
    {
        m_DialogRoot.gameObject.SetActive(false);
        m_BugFormRoot.gameObject.SetActive(false);
        base.OnClose();
    }
}
