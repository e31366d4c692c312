using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The multiplayer chat: a message list and an input line whose text goes to everyone (GameFlow.ChatMessage).
public class uiChatBox : MonoBehaviour
{
    private static uiChatBox gInstance;
    public static uiChatBox Instance { get { return gInstance; } }

    public InputField m_InputField;
    public Text m_ChatText;
    public ScrollRect m_ScrollRect;
    public int m_MaxMessages = 50;

    private List<string> m_Messages = new List<string>();

    public bool HasFocus
    {
        get { return m_InputField && m_InputField.isFocused; }
    }

    private void Awake()
    {
        gInstance = this;
        if (m_InputField)
        {
            m_InputField.onEndEdit.AddListener(OnEndEdit);
        }
    }

    private void OnDestroy()
    {
        if (gInstance == this)
        {
            gInstance = null;
        }
    }

    public bool IsTextInputInFocus()
    {
        return HasFocus;
    }

    public void AddMessage(Color _color, string _name, string _msg)
    {
        string line = _msg;
        if (!string.IsNullOrEmpty(_name))
        {
            line = FTKUI.GetKeyInfoRichText(_color, false, _name) + ": " + _msg;
        }
        m_Messages.Add(line);
        while (m_Messages.Count > m_MaxMessages)
        {
            m_Messages.RemoveAt(0);
        }
        if (m_ChatText)
        {
            m_ChatText.text = string.Join("\n", m_Messages);
        }
        if (m_ScrollRect)
        {
            m_ScrollRect.verticalNormalizedPosition = 0f;
        }
    }

    // A deselect (the EventSystem is selecting another object) also ends the edit: the text then stays unsent.
    private void OnEndEdit(string _s)
    {
        if (EventSystem.current == null || !EventSystem.current.alreadySelecting)
        {
            OnSubmit(_s);
        }
    }

    public void OnSubmit(string _s)
    {
        if (string.IsNullOrEmpty(_s) || string.IsNullOrEmpty(_s.Trim()))
        {
            return;
        }
        GameFlow.Instance.ChatMessage(_s);
        m_InputField.text = string.Empty;
    }
}
