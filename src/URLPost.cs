/*
 * Wraps one Unity WWW POST that runs as a coroutine on a MonoBehaviour supplied by the caller.
 * Make takes either headers with a string body or a WWWForm, and by default starts at once. coSend
 * adds default JSON content-type and utf-8 content-encoding headers, sends the request, and checks
 * every 0.1 s until it finishes, errors, times out or vStop is called. It then calls the error or
 * result callback. WebRequest is only exposed once a run has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//File Version: v0.0.0

public class URLPost : Nullable
{
    private MonoBehaviour m_Sender;
    private Callback<WWW> m_cbResultWWW;
    private Callback<Dictionary<string, string>, string> m_cbResultString;
    private Callback<Dictionary<string, string>, JSONObject> m_cbResultJSON;
    private Callback<string> m_cbError;
    private WWW m_WebRequest;
    private WWWForm m_FormData;
    private bool m_fErrored;
    private bool m_fDone;
    private bool m_fForceQuit;
    private string m_strURL = string.Empty;
    private Dictionary<string, string> m_Header = new Dictionary<string, string>();
    private string m_strBody = string.Empty;
    private float m_rTimeout = 5f;
    private float m_rTimer = 5f;

    /// <summary>
    /// When true, coSend logs the headers and body of a string-body request.
    /// </summary>
    public bool fDebug { get; set; }

    public WWW WebRequest
    {
        get
        {
            // Returns null until a run completes. After vStop it stays null, because m_fDone is
            // false.
            if (!m_fDone)
                return null;

            return m_WebRequest;
        }
    }

    public static URLPost Make(MonoBehaviour p_Sender, string p_strURL, Dictionary<string, string> p_dictHeaders, string p_strBody,
        Callback<WWW> p_cbResult = null, Callback<string> p_cbError = null, bool p_fStart = true, float p_rTimeout = 5f)
    {
        URLPost t_Post = new URLPost();
        t_Post.m_strURL = p_strURL;
        // The caller's dictionary is kept by reference, so the default headers added in coSend end
        // up in it.
        t_Post.m_Header = p_dictHeaders;
        t_Post.m_strBody = p_strBody;
        t_Post.m_cbResultWWW = p_cbResult;
        t_Post.m_cbResultString = null;
        t_Post.m_cbResultJSON = null;
        t_Post.m_cbError = p_cbError;
        t_Post.m_rTimeout = p_rTimeout;
        t_Post.m_Sender = p_Sender;

        if (p_fStart)
            t_Post.vStart();

        return t_Post;
    }

    public static URLPost Make(MonoBehaviour p_Sender, string p_strURL, WWWForm p_FormData,
        Callback<WWW> p_cbResult = null, Callback<string> p_cbError = null, bool p_fStart = true, float p_rTimeout = 5f)
    {
        URLPost t_Post = new URLPost();
        t_Post.m_strURL = p_strURL;
        t_Post.m_Header = null;
        t_Post.m_strBody = null;
        t_Post.m_FormData = p_FormData;
        t_Post.m_cbResultWWW = p_cbResult;
        t_Post.m_cbResultString = null;
        t_Post.m_cbResultJSON = null;
        t_Post.m_cbError = p_cbError;
        t_Post.m_rTimeout = p_rTimeout;
        t_Post.m_Sender = p_Sender;

        if (p_fStart)
            t_Post.vStart();

        return t_Post;
    }

    public bool fIsDone()
    {
        return m_fDone;
    }

    public bool fIsError()
    {
        return m_fErrored;
    }

    public void vStart()
    {
        if (m_Sender != null)
        {
            m_Sender.StartCoroutine(coSend());
        }
        else if (m_cbError != null)
        {
            m_cbError("No sending MonoBehaviour was provided!");
        }
    }

    public void vStop()
    {
        m_fForceQuit = true;
    }

    private IEnumerator coSend()
    {
        m_rTimer = m_rTimeout;
        m_WebRequest = null;
        m_fDone = false;
        m_fErrored = false;

        if (m_Header == null)
            m_Header = new Dictionary<string, string>();

        // Keys are only added when missing, so caller values under these exact keys are kept.
        if (!m_Header.ContainsKey("content-type"))
            m_Header.Add("content-type", "application/json");

        if (!m_Header.ContainsKey("content-encoding"))
            m_Header.Add("content-encoding", "utf-8");

        string t_strDebug = string.Empty;

        if (m_FormData != null)
        {
            m_WebRequest = new WWW(m_strURL, m_FormData);
        }
        else if (m_strBody != null)
        {
            // The body bytes come from Encoding.Default, the system default encoding.
            m_WebRequest = new WWW(m_strURL, System.Text.Encoding.Default.GetBytes(m_strBody), m_Header);

            t_strDebug += "Headers:";
            foreach (KeyValuePair<string, string> t_KVP in m_Header)
            {
                t_strDebug += "\n\t" + t_KVP.Key + ": " + t_KVP.Value;
            }
            t_strDebug += "\n\nBody:\n\t" + m_strBody;
        }
        else
        {
            // Reached only when both the form and the body are null; null post data makes WWW send
            // a GET.
            m_WebRequest = new WWW(m_strURL, null, m_Header);
        }

        // The debug text is only built in the body branch, so the other branches log an empty
        // string.
        if (fDebug)
            Debug.Log(t_strDebug);

        if (m_WebRequest == null)
        {
            m_fDone = true;
            m_fErrored = true;
            if (m_cbError != null)
                m_cbError("Error 420: A web request could not be made.");
            yield break;
        }

        if (!string.IsNullOrEmpty(m_WebRequest.error))
        {
            m_fDone = true;
            m_fErrored = true;
            if (m_cbError != null)
                m_cbError(m_WebRequest.error);
            yield break;
        }

        while (!m_WebRequest.isDone && string.IsNullOrEmpty(m_WebRequest.error) && !m_fForceQuit)
        {
            if (m_rTimer <= 0f)
            {
                m_fDone = true;
                m_fErrored = true;
                if (m_cbError != null)
                    m_cbError("408 The server did not respond in a timely manner.");
                yield break;
            }

            yield return new WaitForSeconds(0.1f);

            // Each check subtracts a fixed 0.1 s whatever the real wait was, so the default 5 s
            // timeout allows 50 checks.
            m_rTimer -= 0.1f;
        }

        if (m_fForceQuit)
        {
            // Stopping clears the state and the flag without calling any callback, so the object
            // can be started again.
            m_WebRequest = null;
            m_fDone = false;
            m_fErrored = false;
            m_fForceQuit = false;
            yield break;
        }

        if (!string.IsNullOrEmpty(m_WebRequest.error))
        {
            m_fDone = true;
            m_fErrored = true;
            if (m_cbError != null)
                m_cbError(m_WebRequest.error);
            yield break;
        }

        // Set before the callback so that WebRequest can be read inside it.
        m_fDone = true;

        // Only the first non-null result callback runs; both Make overloads set only the WWW one.
        if (m_cbResultWWW != null)
        {
            m_cbResultWWW(m_WebRequest);
        }
        else if (m_cbResultString != null)
        {
            Dictionary<string, string> t_dictHeader = m_WebRequest.responseHeaders;
            m_cbResultString(t_dictHeader, m_WebRequest.text);
        }
        else if (m_cbResultJSON != null)
        {
            JSONObject t_jsonBody = new JSONObject(m_WebRequest.text, -2, false, false);
            Dictionary<string, string> t_dictHeader = m_WebRequest.responseHeaders;
            m_cbResultJSON(t_dictHeader, t_jsonBody);
        }
    }
}
