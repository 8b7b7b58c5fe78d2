/*
 * Sends one JSON POST per component and hands the reply to callbacks on Unity's main thread.
 * Create builds a GameObject holding the URL, body, success callback and timeout, and Request
 * starts the exchange. The HttpWebRequest callbacks run off the main thread and only set flags and
 * the response string. Update polls those flags every frame, runs the success, timeout or
 * connect-failed callback and aborts the request when needed. A time-out abort surfaces in the
 * response callback as a cancelled request, and that case is ignored there so it is not reported
 * twice.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

namespace Joker.Network
{
    public class ClientAsyncHttp : MonoBehaviour
    {
        /// <summary>
        /// Both failure callbacks are public fields set by the caller after Create; when left null,
        /// that failure is only logged.
        /// </summary>
        public System.Action OnConnectFailed;
        public System.Action OnRequestTimeOut;
        Action<string> _onResponseSucceed;
        HttpWebRequest _webRequest;
        [SerializeField]
        string _requestBody;
        [SerializeField]
        string _responseString;
        [SerializeField]
        string _dstUrl;
        [SerializeField]
        float _requestTimer;
        [SerializeField]
        float _timeOut;
        [SerializeField]
        bool _isResponseTriggered;
        [SerializeField]
        bool _isTimeOutTriggered;
        [SerializeField]
        bool _isWaitingResponse;
        bool _isConnectFailedTriggered;

        /// <summary>
        /// With no timeout given, 30 seconds is used, so a call with only a URL, body and callback
        /// times out after 30 s of real time.
        /// </summary>
        public static ClientAsyncHttp Create(string url,string body,Action<string> callback, float? timeOut = null)
        {
            var _timeout = timeOut != null ? timeOut.Value : 30;
            string description = string.Format("request_{0}", url);
            GameObject httpRequestor = new GameObject(description, typeof(ClientAsyncHttp));
            ClientAsyncHttp res = httpRequestor.GetComponent<ClientAsyncHttp>();
            res._dstUrl = url;
            res._onResponseSucceed = callback;
            res._requestBody = body;
            res._timeOut = _timeout;
            return res;
        }

        /// <summary>
        /// A non-empty requestString replaces the body from Create for this and later calls, while
        /// null or empty keeps the stored body.
        /// </summary>
        public void Request(string requestString = null)
        {
            // All flags are reset before the request starts, so a component can be reused without
            // results from the previous request firing.
            _isConnectFailedTriggered = false;
            _isResponseTriggered = false;
            _isTimeOutTriggered = false;
            _isWaitingResponse = true;

            // Real time since startup is used so the timeout keeps counting when Time.timeScale is
            // zero or the game is paused.
            _requestTimer = Time.realtimeSinceStartup;
            if (!System.String.IsNullOrEmpty(requestString)) {
                this._requestBody = requestString;
            }
            this.StartAsyncRequest(new Uri(_dstUrl));
            Debug.LogFormat("[request]:{0}, [post]:{1} at:{2}s, time out:{3}s", _requestBody, _dstUrl, _requestTimer, _timeOut);
        }

        void Update()
        {
            if (_isResponseTriggered)
            {
                if (this._onResponseSucceed != null)
                {
                    this._onResponseSucceed(this._responseString);
                }
                // For example, a reply 0.25 s after Request logs elapsed:250ms.
                int elapsed = (int)((Time.realtimeSinceStartup - this._requestTimer) * 1000);
                Debug.LogFormat("[response]:{0}, <color=white>elapsed:{1}ms</color>", _dstUrl, elapsed);
                _isResponseTriggered = false;
                _isWaitingResponse = false;
            }

            // The _isTimeOutTriggered guard makes the timeout fire once, because
            // _isWaitingResponse stays true after a timeout.
            if (CheckTimeOut() && _isWaitingResponse && !_isTimeOutTriggered)
            {
                _isTimeOutTriggered = true;
                if (OnRequestTimeOut != null)
                {
                    OnRequestTimeOut();
                }
                // Abort makes the pending EndGetResponse throw a RequestCanceled WebException,
                // which the response callback skips.
                _webRequest.Abort();
                Debug.LogFormat("<color=yellow>[request]:{0} TIME OUT</color>", this._dstUrl);
            }


            // Set when the connection failed while writing the body (other exceptions there are only
            // logged and leave the request to the timeout), or when getting the response failed.
            if (_isConnectFailedTriggered) {
                // The flag is cleared first so the failure is reported once, not on every frame.
                _isConnectFailedTriggered = false;
                _isWaitingResponse = false;
                if (OnConnectFailed != null) {
                    OnConnectFailed();
                }
                _webRequest.Abort();
                Debug.LogFormat("<color=yellow>[request]:{0} CONNECT FAILED</color>", this._dstUrl);
            }
        }

        /// <summary>
        /// True once the real time since Request exceeds _timeOut, for example 30.1 s against a 30
        /// s limit.
        /// </summary>
        bool CheckTimeOut()
        {
            return Time.realtimeSinceStartup - this._requestTimer > this._timeOut;
        }

        void StartAsyncRequest(Uri uri)
        {
            // KeepAlive off and a null proxy make each request open its own direct connection; the
            // body is sent only once the request stream is ready.
            this._webRequest = (HttpWebRequest)WebRequest.Create(uri);
            this._webRequest.ProtocolVersion = HttpVersion.Version11;
            this._webRequest.AutomaticDecompression = DecompressionMethods.None;
            this._webRequest.Method = "POST";
            this._webRequest.ContentType = "application/json;charset=UTF-8";
            this._webRequest.KeepAlive = false;
            this._webRequest.Proxy = null;
            _webRequest.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), _webRequest);
        }

        void GetRequestStreamCallback(IAsyncResult ar)
        {
            HttpWebRequest webRequest = (HttpWebRequest)ar.AsyncState;
            try
            {
                Stream postStream = webRequest.EndGetRequestStream(ar);
                // The body is encoded as UTF-8 to match the charset declared in ContentType.
                byte[] bytes = Encoding.UTF8.GetBytes(this._requestBody);
                postStream.Write(bytes, 0, bytes.Length);
                postStream.Close();
                webRequest.BeginGetResponse(new AsyncCallback(OnRequestServerResponse), webRequest);
            }
            catch (System.Exception ex)
            {
                // The exact type is compared, so a subclass of WebException does not count as a
                // connection failure.
                if (ex.GetType() == typeof(WebException)) {
                    _isConnectFailedTriggered = true;
                }
                Debug.LogFormat("GetRequestStreamCallback Failed! {0}", ex);
            }
            
        }

        /// <summary>
        /// HttpWebRequest calls this on a background thread once the response arrives or the
        /// request fails.
        /// </summary>
        void OnRequestServerResponse(IAsyncResult ar)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)ar.AsyncState;
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.EndGetResponse(ar);
                OnResponseReceived(webResponse, webRequest);
            }
            catch (Exception ex)
            {
                // .NET connects here. Any failure but the abort of a time-out (already reported) is
                // one: no connection, an error status (its response is closed), an unreadable reply.
                WebException webException = ex as WebException;
                if (webException == null || webException.Status != WebExceptionStatus.RequestCanceled) _isConnectFailedTriggered = true;
                if (webException != null && webException.Response != null) webException.Response.Close();
            }
        }

        void OnResponseReceived(HttpWebResponse response, HttpWebRequest request)
        {
            // A non-OK success status is only logged and sets no flag, so the caller learns of it
            // only through the timeout.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream, Encoding.UTF8);
                // The whole body is read into a string before the flag is set, so Update hands the
                // callback a complete reply.
                this._responseString = reader.ReadToEnd();
                responseStream.Close();
                reader.Close();
                response.Close();
                // This is the only place the success flag is set; Update picks it up on the next
                // frame.
                this._isResponseTriggered = true;

            }
            else
            {
                Debug.LogFormat("<color=yellow>接收请求失败，状态{0}</color>", response.StatusCode);
                response.Close();
            }
        }
    }
}
