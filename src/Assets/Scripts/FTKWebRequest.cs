using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

// One web request: sent in the background, its answer handed to the callbacks on the game's thread (from a coroutine), then the runner object goes.
public class FTKWebRequest : MonoBehaviour
{
    public class FTKWebRequestException : Exception
    {
        public string m_Endpoint;
        public int m_StatusCode;

        public FTKWebRequestException(string _message, string _endpoint, int _statusCode, Exception _inner = null)
            : base(_message, _inner)
        {
            m_Endpoint = _endpoint;
            m_StatusCode = _statusCode;
        }
    }

    private class Result
    {
        public int m_Status;
        public string m_Body;
    }

    private static readonly HttpClient gClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

    private Task<Result> m_Task;
    private string m_Endpoint;
    private Action<string> m_OnSuccess;
    private Action<Exception> m_OnError;

    public static FTKWebRequest Send(string _method, string _url, string _jsonBody, float _timeout, Action<string> _onSuccess, Action<Exception> _onError)
    {
        GameObject go = new GameObject("FTKWebRequest");
        DontDestroyOnLoad(go);
        FTKWebRequest request = go.AddComponent<FTKWebRequest>();
        request.m_Endpoint = _url;
        request.m_OnSuccess = _onSuccess;
        request.m_OnError = _onError;
        request.m_Task = Run(_method, _url, _jsonBody, _timeout);
        request.StartCoroutine(request.WaitForAnswer());
        return request;
    }

    private static async Task<Result> Run(string _method, string _url, string _jsonBody, float _timeout)
    {
        using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(_timeout > 0f ? _timeout : 30f)))
        using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(_method), _url))
        {
            if (_jsonBody != null)
                message.Content = new StringContent(_jsonBody, Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await gClient.SendAsync(message, cts.Token).ConfigureAwait(false))
            {
                string body = await response.Content.ReadAsStringAsync(cts.Token).ConfigureAwait(false);
                return new Result { m_Status = (int)response.StatusCode, m_Body = body };
            }
        }
    }

    private IEnumerator WaitForAnswer()
    {
        while (!m_Task.IsCompleted)
            yield return null;

        Exception error = null;
        if (m_Task.IsFaulted || m_Task.IsCanceled)
        {
            Exception inner = m_Task.Exception != null ? m_Task.Exception.GetBaseException() : null;
            string reason = m_Task.IsCanceled || inner is OperationCanceledException ? "The request timed out" : "The request failed: " + (inner != null ? inner.Message : "unknown error");
            error = new FTKWebRequestException(reason, m_Endpoint, 0, inner);
        }
        else if (m_Task.Result.m_Status < 200 || m_Task.Result.m_Status >= 300)
        {
            error = new FTKWebRequestException("The server answered " + m_Task.Result.m_Status + ": " + m_Task.Result.m_Body, m_Endpoint, m_Task.Result.m_Status);
        }
        else
        {
            try
            {
                if (m_OnSuccess != null)
                    m_OnSuccess(m_Task.Result.m_Body);
            }
            catch (Exception e)
            {
                error = new FTKWebRequestException("The answer could not be used: " + e.Message, m_Endpoint, m_Task.Result.m_Status, e);
            }
        }

        if (error != null)
        {
            if (m_OnError != null)
                m_OnError(error);
            else
                Debug.LogWarning("[FTKWebRequest] " + error.Message + " ENDPOINT " + m_Endpoint);
        }
        Destroy(gameObject);
    }
}
