using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

// Client of the game's web service (bug reports, server warning message). Its address is the setting FTK_WEB_API.
public class DaltaRiaApi
{
    public const string WEB_API_SETTING = "FTK_WEB_API";

    private float m_Timeout = 10f;
    private Action<Exception> m_ExceptionHandler;

    public static string BaseUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable(WEB_API_SETTING) ?? string.Empty;
            return url.EndsWith("/") ? url : url + "/";
        }
    }

    public void SetTimeout(float _seconds)
    {
        m_Timeout = _seconds;
    }

    public void SetExceptionHandler(Action<Exception> _handler)
    {
        m_ExceptionHandler = _handler;
    }

    public void SubmitBugReport(FTKBugReport _report, Action<DaltaRiaApiBugReportResponse> _callback)
    {
        string url = null;
        try
        {
            url = BaseUrl + "v1/bugreport";
            _report.ConvertFiles();
            string body = JsonConvert.SerializeObject(_report);
            FTKWebRequest.Send("POST", url, body, m_Timeout, (string _answer) =>
            {
                DaltaRiaApiBugReportResponse response = JsonConvert.DeserializeObject<DaltaRiaApiBugReportResponse>(_answer);
                if (_callback != null)
                    _callback(response);
            }, HandleException);
        }
        catch (Exception e)
        {
            HandleException(new FTKWebRequest.FTKWebRequestException(e.Message, url, 0, e));
        }
    }

    public void GetServerWarningMessage(CloudRegionCode _region, Action<string> _callback)
    {
        string url = null;
        try
        {
            url = BaseUrl + "v1/servermessage?region=" + Uri.EscapeDataString(_region.ToString());
            FTKWebRequest.Send("GET", url, null, m_Timeout, (string _answer) =>
            {
                JToken message = JObject.Parse(_answer)["message"];
                if (_callback != null)
                    _callback(message == null ? string.Empty : (string)message);
            }, HandleException);
        }
        catch (Exception e)
        {
            HandleException(new FTKWebRequest.FTKWebRequestException(e.Message, url, 0, e));
        }
    }

    private void HandleException(Exception _x)
    {
        if (m_ExceptionHandler != null)
            m_ExceptionHandler(_x);
        else
            Debug.LogWarning("[DaltaRiaApi] " + _x.Message);
    }
}
