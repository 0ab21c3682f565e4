using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine.MailAnalysis;
using RenmeRa.Extensions;
using RenmeRa.Properties;
using RenmeRa.WCF;

namespace RenmeRa.Engine
{
    /// <summary>
    /// Helper to simulate http form submitter
    /// </summary>
    public class PostSubmitter : TalsatoObject
    {
        #region Request Custom Object

        /// <summary>
        /// This custom object will be associated to the asynchronous request at its creation. It will help to:
        /// - post asynchronous request traitment when receiving server response
        /// - previously traitment to clean up specific objects that cannot be cleaned during asynchronous calls processing
        /// </summary>
        private class AsynchronousRequestCustomObject
        {
            #region Fields

            /// <summary>
            /// The HttpWebRequest associated with the AsynchronousRequestCustomObject instance
            /// </summary>
            public readonly HttpWebRequest Request;
            /// <summary>
            /// The MailAnalysisInputItem instance associated with the AsynchronousRequestCustomObject instance
            /// </summary>
            public readonly MailAnalysisInputItem Item;
            /// <summary>
            /// The RDOSession instance associated with the AsynchronousRequestCustomObject instance
            /// </summary>
            public readonly Redemption.RDOSession RdoSession;
            /// <summary>
            /// Request completion callback
            /// </summary>
            public readonly AsynchronousRequestCompletionCallback CompletionCallback;

            #endregion

            #region Ctor

            /// <summary>
            /// Custom object constructor
            /// </summary>
            /// <param name="webRequest">The request webRequest</param>
            /// <param name="item">The analysis method calling object request</param>
            /// <param name="rdoSession">The initiator Redemption session</param>
            /// <param name="callback">The callback to be called when analysis request will complete</param>
            public AsynchronousRequestCustomObject(HttpWebRequest webRequest, MailAnalysisInputItem item, Redemption.RDOSession rdoSession, AsynchronousRequestCompletionCallback callback)
            {
                #region Traces

                try
                {
                    #endregion

                    Request = webRequest;
                    Item = item;
                    RdoSession = rdoSession;
                    CompletionCallback = callback;

                    #region Traces

                }
                catch (System.Exception ex)
                {
                    AddinModule.CurrentInstance.LogActivityException(ex);
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// The access token to use with Caltadex requests
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// The target url
        /// </summary>
        private Uri _url;

        /// <summary>
        /// Enable http basic authentication
        /// </summary>
        private bool _httpAuthentication;

        /// <summary>
        /// The target server login (used for HTTP basic authentication)
        /// </summary>
        private string _serverLogin = String.Empty;

        /// <summary>
        /// The target server password (used for HTTP basic authentication)
        /// </summary>
        private string _serverPassword = String.Empty;

        /// <summary>
        /// The parameters collection (key=value)
        /// </summary>
        private NameValueCollection _values = new NameValueCollection();

        /// <summary>
        /// The post mode
        /// </summary>
        private PostTypeEnum _postType = PostTypeEnum.Post;

        /// <summary>
        /// HttpWebRequest storage for getting possibility to abort a request
        /// </summary>
        private HttpWebRequest _currentRequest;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor (no http authentication)
        /// </summary>
        /// <param name="url">The target url</param>
        /// <param name="accessToken">The access token</param>
        public PostSubmitter(Uri url, string accessToken)
        {
            #region Traces

            try
            {
                #endregion

                AccessToken = accessToken;
                _url = url;
                #region Traces

            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            #endregion
        }

        /// <summary>
        /// Constructor (with server authentication)
        /// </summary>
        /// <param name="url">The target url</param>
        /// <param name="login">The login</param>
        /// <param name="password">The password</param>
        /// <param name="accessToken">The access token</param>
        public PostSubmitter(Uri url, string login, string password, string accessToken)
            : this(url, accessToken)
        {
            #region Traces

            try
            {
                #endregion

                _httpAuthentication = true;
                _serverLogin = login;
                _serverPassword = password;

                #region Traces

            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            #endregion
        }

        /// <summary>
        /// Constructor (no server authentication)
        /// </summary>
        /// <param name="url">The target url</param>
        /// <param name="accessToken">The access token</param>
        /// <param name="values">The parameter name/values collection</param>
        public PostSubmitter(Uri url, string accessToken, NameValueCollection values)
            : this(url, accessToken)
        {
            #region Traces

            try
            {
                #endregion

                _values = values;
                // Only this constructor appends the access token to the caller's collection, and
                // it changes that collection in place. The login/password overload with parameters
                // does not add it.
                _values.Add("accessToken", accessToken);

                #region Traces

            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            #endregion
        }

        /// <summary>
        /// Constructor (with server authentication)
        /// </summary>
        /// <param name="url">The target url</param>
        /// <param name="login">The login</param>
        /// <param name="password">The password</param>
        /// <param name="accessToken">The access token</param>
        /// <param name="parameters">The parameter name/values collection</param>
        public PostSubmitter(Uri url, string login, string password, string accessToken, NameValueCollection parameters)
            : this(url, login, password, accessToken)
        {
            #region Traces

            try
            {
                #endregion

                // The given collection replaces the empty default as it is. No access token is
                // added here, so the caller must include one if the server expects it.
                _values = parameters;

                #region Traces

            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the target url
        /// </summary>
        public Uri Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// Gets or sets the parameters collection
        /// </summary>
        public NameValueCollection Parameters
        {
            get { return _values; }
            set { _values = value; }
        }

        /// <summary>
        /// Gets or sets the post request type
        /// </summary>
        protected PostTypeEnum Type
        {
            get { return _postType; }
            set { _postType = value; }
        }

        /// <summary>
        /// Gets or sets the http authentication username
        /// </summary>
        public string Login
        {
            get { return _serverLogin; }
            set
            {
                _serverLogin = value;
                // Setting a login, even an empty one, turns basic authentication on for every
                // later request. There is no way to turn it back off.
                _httpAuthentication = true;
            }
        }

        /// <summary>
        /// Gets or sets the http authentication user password
        /// </summary>
        public string Password
        {
            get { return _serverPassword; }
            set
            {
                _serverPassword = value;
                // Same rule as Login: any assignment enables basic authentication.
                _httpAuthentication = true;
            }
        }

        /// <summary>
        /// Gets the post timer stopWatch.
        /// This stopwatch must be started just on the first asynchronous analysis request and must be stopped when the last analysis request is completed
        /// </summary>
        public Stopwatch Stopwatch { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Post transaction through http (synchronous mode) - Url taken from member
        /// </summary>
        /// <returns>Returns the response of the server</returns>
        public string SynchronousPost()
        {
            #region Traces

            try
            {
                #endregion

                // With no network interface up, the method returns an empty string rather than
                // null. Callers can tell "offline" from "failed" (null) by this.
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    TraceUtil.TraceWarning("Network is not available => leave {0}", MethodBase.GetCurrentMethod().Name);
                    return string.Empty;
                }

                // A null parameter collection yields null without touching the network or the
                // stopwatch.
                if (_values == null)
                {
                    return null;
                }

                // The form body is built from the collection, with multivalued keys handled by the
                // extension's list. The result must already be URL-encoded for the form content
                // type.
                return SynchronousPostData(_url, _values.ToHttpRequestString(MailItemExtensions.MultivaluedParameters, true));

                #region Traces

            }
            catch (TimeoutException)
            {
                // A timeout is rethrown so that callers can react to it. Every other exception is
                // logged and turned into a null result.
                throw;
            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            return null;

            #endregion
        }

        /// <summary>
        /// Post transaction through http (synchronous mode)
        /// </summary>
        /// <param name="url">The target url</param>
        /// <returns>Returns the response from the server</returns>
        public string SynchronousPost(Uri url)
        {
            // This overwrites the stored url, so later calls without a url reuse this one.
            _url = url;
            return SynchronousPost();
        }

        /// <summary>
        /// Post transaction through http (synchronous mode)
        /// </summary>
        /// <param name="url">The target url</param>
        /// <param name="parameters">The parameter name/values collection</param>
        /// <returns>Returns the response from the server</returns>
        public string SynchronousPost(Uri url, NameValueCollection parameters)
        {
            // This replaces the stored parameters for all later calls on this instance.
            _values = parameters;
            return SynchronousPost(url);
        }

        /// <summary>
        /// Post transaction through http (asynchronous mode)
        /// </summary>
        /// <param name="item">The initiator method object reference</param>
        /// <param name="rdoSession">The session reference</param>
        /// <param name="callback">The callback to be called on call completion (asynchronous analysis request return)</param>
        public void AsynchronousPost(MailAnalysisInputItem item, Redemption.RDOSession rdoSession, AsynchronousRequestCompletionCallback callback)
        {
            #region Traces

            try
            {
                #endregion

                // With no parameters, the callback is never invoked, so the caller gets no
                // completion signal.
                if (_values == null)
                {
                    return;
                }

                AsynchronousPostData(_url, _values.ToHttpRequestString(MailItemExtensions.MultivaluedParameters, true), item, rdoSession, callback);

                #region Traces

            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            #endregion
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Build the Post or Get web request
        /// </summary>
        /// <param name="url">The target url</param>
        /// <param name="postData">The http raw data</param>
        /// <returns>The HttpWebRequest instance if well created and built else null</returns>
        private HttpWebRequest BuildRequest(Uri url, string postData)
        {
            HttpWebRequest webRequest = null;

            #region Traces

            try
            {
                #endregion

                // For GET the credential entry must match the full URI, query string included.
                // That is why the effective URI is tracked separately.
                Uri currentRequestUri = url;

                if (Type == PostTypeEnum.Post)
                {
                    webRequest = (HttpWebRequest)WebRequest.Create(url);

                    webRequest.Method = "POST";
                    webRequest.ContentType = @"application/x-www-form-urlencoded";
                    // The same setting bounds both the wait for a response and each read or write
                    // on the stream. Its unit is milliseconds, as HttpWebRequest expects.
                    webRequest.Timeout = Settings.Default.MailAnalysisTimeout;
                    webRequest.ReadWriteTimeout = Settings.Default.MailAnalysisTimeout;
                    // Each post opens a fresh connection instead of reusing a pooled one.
                    webRequest.KeepAlive = false;
                }
                else
                {
                    // In GET mode the data goes in the query string. The url is assumed to have no
                    // query of its own, otherwise a second "?" is appended.
                    string requestString = url.AbsoluteUri + "?" + postData;
                    currentRequestUri = new Uri(requestString);

                    webRequest = (HttpWebRequest)WebRequest.Create(currentRequestUri);
                    webRequest.Method = "GET";
                }

                #region server authentication

                if (_httpAuthentication)
                {
                    CredentialCache credentialCache = new CredentialCache
                    {
                        { currentRequestUri, "Basic", new NetworkCredential(Login, Password) }
                    };
                    webRequest.Credentials = credentialCache;

                    // Besides the credential cache, the header is also set by hand so it goes out
                    // on the first request instead of waiting for a 401 challenge. Example:
                    // "user:pw" becomes "Basic dXNlcjpwdw==". The bytes use the system ANSI code
                    // page, so non-ASCII characters depend on the machine.
                    string authInfo = Login + ":" + Password;
                    authInfo = Convert.ToBase64String(Encoding.Default.GetBytes(authInfo));
                    webRequest.Headers["Authorization"] = "Basic " + authInfo;
                }

                #endregion

                if (Type == PostTypeEnum.Post)
                {
                    // Passing false keeps the byte order mark out of the body, which would
                    // otherwise corrupt the first form field.
                    UTF8Encoding utf8Encoding = new UTF8Encoding(false);
                    // Getting the request stream opens the connection now. Disposing the writer
                    // closes the stream, and the body must be complete before GetResponse or
                    // BeginGetResponse is called.
                    using (StreamWriter streamWriter = new StreamWriter(webRequest.GetRequestStream(), utf8Encoding))
                    {
                        streamWriter.Write(postData);
                    }
                }

                #region Traces

            }
            catch (System.Exception ex)
            {
                // On failure the request may be null or partly built, and callers must check for
                // that.
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            #endregion

            return webRequest;
        }

        /// <summary>
        /// Log the current request
        /// </summary>
        private void Log()
        {
            #region Traces

            try
            {
                #endregion

                StringBuilder sb = new StringBuilder();
                sb.Append("Send request").Append(Environment.NewLine);

                foreach (string key in _values.AllKeys)
                {
                    // The access token is masked so it never reaches the trace output. Other
                    // values, possibly mail content, are written in full.
                    string value = string.Equals(key, "accessToken", StringComparison.OrdinalIgnoreCase) ? "***" : _values.Get(key);
                    sb.Append("\t").Append(key).Append(":").Append(value).Append(Environment.NewLine);
                }

                TraceUtil.TraceInformation(sb.ToString());

                #region Traces

            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            #endregion
        }

        /// <summary>
        /// Abort current synchronous analysis request
        /// </summary>
        public void Abort()
        {
            // This only affects a synchronous request in flight. Asynchronous requests are not
            // stored in this field and cannot be aborted here.
            if (_currentRequest != null)
            {
                TraceUtil.TraceInformation("Aborting current PostSubmitter request");
                _currentRequest.Abort();
                _currentRequest = null;
            }
        }

        /// <summary>
        /// Post data (synchronous mode)
        /// </summary>
        /// <param name="url">The target url</param>
        /// <param name="postData">Raw data</param>
        /// <returns>Server response</returns>
        private string SynchronousPostData(Uri url, string postData)
        {
            string result = null;

            try
            {
                // A new stopwatch replaces any running one, so overlapping posts on one instance
                // share the last started timing.
                Stopwatch = Stopwatch.StartNew();

                // The request is stored before blocking so that Abort, called from another thread,
                // can cancel it.
                _currentRequest = BuildRequest(url, postData);

                // If BuildRequest returned null, this throws NullReferenceException, which is
                // caught below and gives a null result.
                using (HttpWebResponse response = _currentRequest.GetResponse() as HttpWebResponse)
                {
                    Stopwatch.Stop();
                    if (response != null)
                    {
                        Addin.LogActivity(LogActivityType.General, "HttpWebResponse status = {0}", response.StatusCode);
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            using (Stream responseStream = response.GetResponseStream())
                            {
                                if (responseStream != null)
                                {
                                    using (StreamReader reader = new StreamReader(responseStream, Encoding.UTF8))
                                    {
                                        result = reader.ReadToEnd();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any non-200 status yields null and triggers a log report. In
                            // practice most error statuses raise a WebException instead.
                            Addin.ReportLogToCaltadex();
                        }
                    }
                }
            }
            #region Traces
            catch (WebException ex)
            {
                // An error answer keeps its connection until closed; the next posts would wait for it.
                ex.Response?.Close();
                switch (ex.Status)
                {
                    case WebExceptionStatus.Timeout:
                        Addin.LogActivity(LogActivityType.CynevanError, "Timeout exception during Http request: {0}", ex);
                        // The timeout is rethrown as TimeoutException, which SynchronousPost lets
                        // through to its caller.
                        throw new TimeoutException();
                    case WebExceptionStatus.ConnectionClosed:
                        TraceUtil.TraceWarning("The connection to Caltadex server has been lost while processing an analysis request, leave");
                        // A dropped connection is reported like "network unavailable": an empty
                        // string, not null.
                        return string.Empty;
                }

                Addin.LogActivityException(ex);
                TraceUtil.TraceError("WebException with status = {0}", ex.Status);
                TraceUtil.TraceError(ex);

                result = null;
            }
            catch (System.Exception ex)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "Exception during Http request: {0}", ex);
                result = null;
            }
            #endregion
            finally
            {
                // The stored request is cleared in every case, so a later Abort has nothing stale
                // to cancel.
                _currentRequest = null;
            }

            return result;
        }

        /// <summary>
        /// Post data (asynchronous mode)
        /// </summary>
        /// <param name="url">The target url</param>
        /// <param name="postData">Raw data</param>
        /// <param name="item">The analysis method calling object request</param>
        /// <param name="rdoSession">The initiatior Redemption session</param>
        /// <param name="callback">The callback to be called when analysis request will complete</param>
        private void AsynchronousPostData(Uri url, string postData, MailAnalysisInputItem item, Redemption.RDOSession rdoSession, AsynchronousRequestCompletionCallback callback)
        {
            #region Traces

            try
            {
                #endregion

                // This stopwatch is shared by all asynchronous posts on this instance. Each call
                // restarts it, so the elapsed time logged at completion covers only the most
                // recent post.
                Stopwatch = Stopwatch.StartNew();

                HttpWebRequest webRequest = BuildRequest(url, postData);
                if (webRequest == null)
                {
                    return;
                }

                try
                {
                    // The request, item, session and callback travel in the async state object,
                    // because the completion runs on a thread-pool thread with no other link to
                    // them.
                    IAsyncResult asyncResult = webRequest.BeginGetResponse(OnAsynchronousPostComplete, new AsynchronousRequestCustomObject(webRequest, item, rdoSession, callback));
                    ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, OnAsynchronousPostTimeout, webRequest, webRequest.Timeout, true);
                }
                catch (ThreadAbortException)
                {
                    TraceUtil.TraceInformation("PostSubmitter.AsynchronousPostData aborting current HttpWebRequest");
                    // If the thread is being aborted while the request is starting, the request is
                    // aborted too so it does not finish unobserved. The ThreadAbortException is
                    // still re-raised at the end of the catch block.
                    webRequest.Abort();
                }

                #region Traces

            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }

            #endregion
        }

        /// <summary>
        /// HttpWebRequest.Timeout does not bound BeginGetResponse, so a request still waiting when
        /// it runs out is aborted here; its completion then sees the abort as an error.
        /// </summary>
        private static void OnAsynchronousPostTimeout(object state, bool timedOut)
        {
            HttpWebRequest request = state as HttpWebRequest;
            if (timedOut && request != null)
            {
                request.Abort();
            }
        }

        /// <summary>
        /// Traitment to be done when an asynchronous request will complete
        /// </summary>
        /// <param name="asyncResult">The object reference returned by HttpWebRequest.BeginGetResponse</param>
        private void OnAsynchronousPostComplete(IAsyncResult asyncResult)
        {
            bool callbackInvoked = false;
            // This runs on a thread-pool thread, so the callback must not assume it is on the UI
            // thread.
            AsynchronousRequestCustomObject customObject = asyncResult.AsyncState as AsynchronousRequestCustomObject;
            #region Traces

            try
            {
                #endregion

                HttpWebRequest request = customObject.Request;

                #region Get CYNEVAN server response

                string responseFromServer = string.Empty;

                // EndGetResponse throws WebException on errors and timeouts. In that case the
                // outer catch logs it and calls the completion callback with an empty response.
                using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asyncResult))
                {
                    Stopwatch.Stop();

                    Addin.LogActivity(LogActivityType.EndAnalysis, "Asynchronous analysis request complete after {0}ms", Stopwatch.ElapsedMilliseconds);

                    Addin.LogActivity(LogActivityType.General, "HttpWebResponse status = {0}", response.StatusCode);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        #region response encoding

                        // The server's declared charset is honoured here, unlike the synchronous
                        // path, which always reads UTF-8. Unknown charset names fall back to
                        // UTF-8.
                        Encoding responseEncoding = Encoding.UTF8;
                        string responseCharacterSet = response.CharacterSet;
                        if (!string.IsNullOrEmpty(responseCharacterSet))
                        {
                            try
                            {
                                responseEncoding = Encoding.GetEncoding(responseCharacterSet);
                            }
                            catch (ArgumentException)
                            {
                                TraceUtil.TraceInformation("PostSubmitter.OnAsynchronousPostComplete: bad encoding name '{0}', use UTF8", responseCharacterSet);
                            }
                        }

                        #endregion

                        using (Stream responseStream = response.GetResponseStream())
                        {
                            if (responseStream != null)
                            {
                                using (StreamReader reader = new StreamReader(responseStream, responseEncoding))
                                {
                                    responseFromServer = reader.ReadToEnd();
                                }
                            }
                        }
                    }
                }

                #endregion

                // A non-200 status still invokes the callback, but with an empty response string.
                callbackInvoked = true;
                customObject.CompletionCallback(customObject.Item, responseFromServer, customObject.RdoSession);

                #region Traces

            }
            catch (System.Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                if (!callbackInvoked && customObject != null)
                {
                    try
                    {
                        customObject.CompletionCallback(customObject.Item, string.Empty, customObject.RdoSession);
                    }
                    catch (System.Exception callbackEx)
                    {
                        AddinModule.CurrentInstance.LogActivityException(callbackEx);
                    }
                }
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Post Mode
        /// Get or Post data
        /// </summary>
        protected enum PostTypeEnum
        {
            /// <summary>
            /// Get Content
            /// </summary>
            Get,
            /// <summary>
            /// Post Content
            /// </summary>
            Post
        }
    }
}
