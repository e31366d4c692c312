/*
 * Holds a single, lazily created instance with private state for an auth session ticket request
 * and its callback. Nested types pass a ticket string back to a caller and carry a numeric error
 * code with an exception.
 */
using System;
using System.Runtime.Serialization;

public class GOGHelper
{
    #region --- response types ---
    /// <summary>
    /// Wraps the ticket string that is handed to a request callback.
    /// </summary>
    public class AuthSessionTicketStringResponse
    {
        public AuthSessionTicketStringResponse(string _ticket)
        {
            this.m_ticket = _ticket;
        }

        public string m_ticket { get; set; }
    }
    #endregion

    #region --- exception types ---
    /// <summary>
    /// Adds an integer code alongside the message; the parameterless and serialization constructors
    /// leave the code at 0.
    /// </summary>
    public class GOGHelperException : Exception
    {
        public GOGHelperException() { }

        public GOGHelperException(int _code, string _message)
            : base(_message)
        {
            this.m_code = _code;
        }

        public GOGHelperException(int _code, string _message, Exception _innerException)
            : base(_message, _innerException)
        {
            this.m_code = _code;
        }

        protected GOGHelperException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public int m_code { get; set; }
    }
    #endregion


    private static GOGHelper m_instance;
    private string m_authSessionTicketString = string.Empty;
    private Action<AuthSessionTicketStringResponse> m_callbackMethod;
    private bool m_ListenerAdded;

    private GOGHelper()
    {
    }

	public static GOGHelper Instance
    {
        get
        {
            // The instance is created on first access, and every later read returns that same
            // object.
            if (m_instance == null)
            {
                m_instance = new GOGHelper();
            }
            return m_instance;
        }
    }

    public void RequestGogAuthSessionTicketString(Action<AuthSessionTicketStringResponse> pCallbackMethod)
    {
    }

    private void RequestCallback(bool pSuccess)
    {
    }

    public bool HasDLC(int pDlcAppId)
    {
        bool result = false;
        return result;
    }
}
