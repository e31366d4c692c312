using System;
using System.Text;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

public class SteamHelper
{
    #region instance
    private static SteamHelper m_instance = null;

    private SteamHelper()
    {

    }

    public static SteamHelper Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new SteamHelper();
            return m_instance;
        }
    }
    #endregion

    public void RequestSteamAuthSessionTicketString(Action<AuthSessionTicketStringResponse> _callbackMethod)
    {
        Instance.m_steamAuthSessionTicketString = string.Empty;
#if !UNITY_EDITOR
        if (!SteamManager.Initialized)
        {
            throw new SteamHelperException(100, "SteamManager is not Initialized. No Authentication request is possible");
        }
#endif

        if (_callbackMethod != null)
        {
            Instance.m_callbackMethod = _callbackMethod;

            // the callback of an earlier request would take this ticket's answer too
            if (Instance.m_GetAuthSessionTicketResponse != null)
                Instance.m_GetAuthSessionTicketResponse.Dispose();
            Instance.m_GetAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create(Instance.GetSteamAuthSessionTicketString_callback);

            byte[] ticket = new byte[1024];
            uint ticketSize;
            HAuthTicket handle = SteamUser.GetAuthSessionTicket(ticket, 1024, out ticketSize);
            byte[] ticketArray = new byte[ticketSize];
            System.Array.Copy(ticket, ticketArray, ticketArray.Length);
            StringBuilder sb = new StringBuilder(ticketArray.Length * 2);
            foreach (byte b in ticketArray)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            Instance.m_steamAuthSessionTicketString = sb.ToString();

#if !UNITY_EDITOR
            SteamAPI.RunCallbacks();
#endif

            UnityEngine.Debug.Log("RequestSteamAuthSessionTicketString done");
        }
    }

    private void GetSteamAuthSessionTicketString_callback(GetAuthSessionTicketResponse_t _steamResponse)
    {
        bool _isvalid = _steamResponse.m_hAuthTicket != HAuthTicket.Invalid;

        AuthSessionTicketStringResponse response = new AuthSessionTicketStringResponse(_isvalid ? _steamResponse.m_eResult : EResult.k_EResultFail, Instance.m_steamAuthSessionTicketString);

        Instance.m_callbackMethod.Invoke(response);

        Instance.m_callbackMethod = null;
        Instance.m_steamAuthSessionTicketString = string.Empty;

    }

    public CSteamID GetSteam64()
    {
        return SteamUser.GetSteamID();
    }

    #region Helper class
    public class AuthSessionTicketStringResponse
    {
        public AuthSessionTicketStringResponse(EResult _eResult, string _ticket)
        {
            this.m_eResult = _eResult;
            this.m_ticket = _ticket;
        }

        public AuthSessionTicketStringResponse(string _ticket)
        {
            this.m_ticket = _ticket;
        }


        public string m_ticket { get; set; }
        public EResult m_eResult { get; set; }
    }

    #region DLC
    public class DLCHelper
    {
        public enum DLCID : uint
        {
            BACKER = 807700,
            BACKER_PLUS = 851990,
            SOUNDTRACK = 844340
        }

        private static Dictionary<DLCID, Callback<DlcInstalled_t>> _DlcInstallRequests = new Dictionary<DLCID, Callback<DlcInstalled_t>>();
        private static Dictionary<DLCID, Action<DLCID>> _DlcInstallRequestCallbacks = new Dictionary<DLCID, Action<DLCID>>();

        public static bool HasDLC(DLCID pDlcId)
        {
            AppId_t appId = new AppId_t((uint)pDlcId);
            return SteamApps.BIsDlcInstalled(appId);
        }

        public static bool InstallDLC(DLCID pDlcAppId, Action<DLCID> pCallback)
        {
            if (_DlcInstallRequests.ContainsKey(pDlcAppId)
                || HasDLC(pDlcAppId))
            {
                return false;
            }

            _DlcInstallRequests[pDlcAppId] = Callback<DlcInstalled_t>.Create(HandleInstall);
            _DlcInstallRequestCallbacks[pDlcAppId] = pCallback;

            SteamApps.InstallDLC(new AppId_t((uint)pDlcAppId));

            return true;
        }

        private static void HandleInstall(DlcInstalled_t pResponse)
        {
            DLCID dlcid = (DLCID)pResponse.m_nAppID.m_AppId;

            if (!_DlcInstallRequests.ContainsKey(dlcid))
                return;

            // dispose first to save on resources after callback is done
            _DlcInstallRequests[dlcid].Dispose();
            _DlcInstallRequests[dlcid] = null;
            _DlcInstallRequests.Remove(dlcid);

            if (_DlcInstallRequestCallbacks.ContainsKey(dlcid))
            {
                try
                {
                    _DlcInstallRequestCallbacks[dlcid](dlcid);
                    _DlcInstallRequestCallbacks.Remove(dlcid);
                }
                catch (Exception detec)
                {
                    throw new SteamHelperException(200, "DLC Installed, but there was a problem with the callback: " + detec.Message, detec);
                }
                finally
                {
                    if (_DlcInstallRequestCallbacks.ContainsKey(dlcid))
                        _DlcInstallRequestCallbacks.Remove(dlcid);
                }
            }
        }
    }
    #endregion
    #endregion

    #region Properties
    private Action<AuthSessionTicketStringResponse> m_callbackMethod = null;
    private Callback<GetAuthSessionTicketResponse_t> m_GetAuthSessionTicketResponse = null;
    private string m_steamAuthSessionTicketString = string.Empty;
    #endregion

    #region DLC Stuff
    public bool HasDLC(uint pDlcAppId)
    {
        AppId_t appId = new AppId_t(pDlcAppId);
        return SteamApps.BIsDlcInstalled(appId);
    }

    public bool HasBackerDLC()
    {
        return HasDLC(807700);
    }

    public bool HasBackerPlusDLC()
    {
        return HasDLC(851990);
    }
    #endregion

    #region Exception speciality
    public class SteamHelperException : Exception
    {
        public SteamHelperException() : base()
        {
        }

        public SteamHelperException(int _code, string _message) : base(_message)
        {
            m_code = _code;
        }

        public SteamHelperException(int _code, string _message, Exception _innerException) : base(_message, _innerException)
        {
            m_code = _code;
        }

        protected SteamHelperException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
        {
        }

        public int m_code { get; set; }
    }
    #endregion
}
