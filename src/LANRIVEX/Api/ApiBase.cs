using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace LANRIVEX.Api
{
    /// <summary>
    /// Base of every server call. A subclass sets Url and IsMsgPack, writes its request in
    /// Serialize and reads Response in Deserialize; WebRequester sends it and calls back through
    /// OnCompleteForMsgPack, onComplete or m_errorCallback.
    /// </summary>
    public abstract class ApiBase
    {
        /// <summary>
        /// Path under G.WebApiUrl.
        /// </summary>
        protected string Url { get; set; }

        public bool IsMsgPack { get; protected set; }

        public ApiResponseBase Response { get; protected set; }

        /// <summary>
        /// Form fields, sent when the call is not MessagePack.
        /// </summary>
        public Dictionary<string, string> m_forms = new Dictionary<string, string>();

        public ApiErrorConfig.eSCREENID m_screenId;
        public int m_errorCode;
        private string m_errorMessage = string.Empty;

        private ApiCompleteCallback m_completeCallback;
        public ApiErrorCallback m_errorCallback;

        public void Initialize(ApiErrorConfig.eSCREENID screenId, ApiCompleteCallback onComplete, ApiErrorCallback onError)
        {
            m_screenId = screenId;
            m_completeCallback = onComplete;
            m_errorCallback = onError;
            m_errorCode = 0;
            m_errorMessage = string.Empty;
        }

        public string getUrl()
        {
            return G.WebApiUrl + Url;
        }

        public void addPostData(string key, string value)
        {
            m_forms[key] = value;
        }

        /// <summary>
        /// Sends the call and gives a coroutine to yield on until it answers; GetWaitObject then
        /// tells whether it failed.
        /// </summary>
        public UnityEngine.Coroutine RequestSync()
        {
            m_webWait = new WebWait(this);
            return m_webWait.Request();
        }

        public WebWait GetWaitObject()
        {
            return m_webWait;
        }

        private WebWait m_webWait;

        public void SetError(int errorCode, string errorMessage)
        {
            m_errorCode = errorCode;
            m_errorMessage = errorMessage;
        }

        public virtual byte[] Serialize()
        {
            return null;
        }

        public virtual void Deserialize(byte[] bytes)
        {
        }

        /// <summary>
        /// Success of a MessagePack call: Response is already read.
        /// </summary>
        public void OnCompleteForMsgPack()
        {
            if (m_completeCallback != null)
            {
                m_completeCallback(this);
            }
        }

        /// <summary>
        /// Success of a JSON call: the subclass takes its values from the parsed answer first.
        /// </summary>
        public void onComplete(IDictionary response)
        {
            onSetParameter(response);
            if (m_completeCallback != null)
            {
                m_completeCallback(this);
            }
        }

        protected abstract void onSetParameter(IDictionary response);
    }
}
