/*
 * Wraps one Unity WWW request that runs as a coroutine on a MonoBehaviour supplied by the caller.
 * Make builds the request from a URL plus either headers (GET) or a WWWForm (POST), and by default
 * starts it at once. coSend waits in 0.1 s steps until the request finishes, errors, times out or
 * vStop is called. It then updates fIsDone/fIsError and calls the error or result callback. A
 * stopped request reports neither done nor errored and gets no callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//File Version: v0.0.0

public class URLGet : Nullable
{
    private MonoBehaviour m_Sender;
    private Callback<WWW> m_cbResultWWW;
    private Callback<Dictionary<string, string>, string> m_cbResultString;
    private Callback<Dictionary<string, string>, JSONObject> m_cbResultJSON;
    private Callback<string> m_cbError;
    private WWWForm m_FormData;
    private bool m_fErrored;
    private bool m_fDone;
    private bool m_fForceQuit;
    private string m_strURL = string.Empty;
    private Dictionary<string, string> m_Header = new Dictionary<string, string>();
    /// <summary>
    /// Timeout in seconds. m_rTimer counts it down during a run and is reset from this value at the
    /// start of coSend.
    /// </summary>
    private float m_rTimeout = 5f;
    private float m_rTimer = 5f;

    public WWW WebRequest { get; private set; }

    public URLGet()
    {
        WebRequest = null;
    }

    public static URLGet Make(MonoBehaviour p_Sender, string p_strURL, Dictionary<string, string> p_dictHeaders,
        Callback<WWW> p_cbResult = null, Callback<string> p_cbError = null, bool p_fStart = true, float p_rTimeout = 5f)
    {
        URLGet t_Get = new URLGet()
        {
            m_strURL = p_strURL,
            m_Header = p_dictHeaders,
            m_cbResultWWW = p_cbResult,
            m_cbError = p_cbError,
            m_rTimeout = p_rTimeout,
            m_Sender = p_Sender
        };

        Debug.Log("GET: " + p_strURL);

        // With p_fStart false, the caller must call vStart later, and that call needs the sender
        // to run the coroutine.
        if (p_fStart)
            t_Get.vStart();

        return t_Get;
    }

    public static URLGet Make(MonoBehaviour p_Sender, string p_strURL, WWWForm p_FormData,
        Callback<WWW> p_cbResult = null, Callback<string> p_cbError = null, bool p_fStart = true, float p_rTimeout = 5f)
    {
        URLGet t_Get = new URLGet()
        {
            m_strURL = p_strURL,
            m_FormData = p_FormData,
            m_cbResultWWW = p_cbResult,
            m_cbError = p_cbError,
            m_rTimeout = p_rTimeout,
            m_Sender = p_Sender
        };

        if (p_fStart)
            t_Get.vStart();

        return t_Get;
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
        // Without a sender nothing runs. The only signal is the error callback, and fIsDone stays
        // false.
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
        // Only the wait loop reads this flag, so it ends the wait at the next check rather than
        // cancelling the WWW directly.
        m_fForceQuit = true;
    }

    private IEnumerator coSend()
    {
        m_rTimer = m_rTimeout;
        WebRequest = null;
        m_fDone = false;
        m_fErrored = false;

        // A null header dictionary passed to Make is replaced by an empty one before the WWW is
        // built.
        if (m_Header == null)
            m_Header = new Dictionary<string, string>();

        // With a form, WWW posts that form; otherwise the null post data gives a GET that carries
        // m_Header.
        if (m_FormData != null)
            WebRequest = new WWW(m_strURL, m_FormData);
        else
            WebRequest = new WWW(m_strURL, null, m_Header);

        if (WebRequest == null)
        {
            m_fDone = true;
            m_fErrored = true;
            if (m_cbError != null)
                m_cbError("Error 420: A web request could not be made.");
            yield break;
        }

        // An error can already be set right after construction, before any waiting.
        if (!string.IsNullOrEmpty(WebRequest.error))
        {
            m_fDone = true;
            m_fErrored = true;
            if (m_cbError != null)
                m_cbError(WebRequest.error);
            yield break;
        }

        float t_rTimeLast = RealTime.time;
        while (!WebRequest.isDone && string.IsNullOrEmpty(WebRequest.error) && !m_fForceQuit)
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

            // The timer drops by the real time that passed between checks, so longer waits count
            // fully. With a 5 s timeout and 0.25 s between checks, it expires after about 20
            // checks.
            m_rTimer -= RealTime.time - t_rTimeLast;
            t_rTimeLast = RealTime.time;
        }

        if (m_fForceQuit)
        {
            // Stopping clears the state and resets the flag so the same object can be started
            // again; no callback is called.
            WebRequest = null;
            m_fDone = false;
            m_fErrored = false;
            m_fForceQuit = false;
            yield break;
        }

        if (!string.IsNullOrEmpty(WebRequest.error))
        {
            m_fDone = true;
            m_fErrored = true;
            if (m_cbError != null)
                m_cbError(WebRequest.error);
            yield break;
        }

        m_fDone = true;

        // Only the first non-null result callback runs, in this order.
        if (m_cbResultWWW != null)
        {
            m_cbResultWWW(WebRequest);
        }
        else if (m_cbResultString != null)
        {
            Dictionary<string, string> t_dictHeader = WebRequest.responseHeaders;
            m_cbResultString(t_dictHeader, WebRequest.text);
        }
        else if (m_cbResultJSON != null)
        {
            JSONObject t_jsonBody = new JSONObject(WebRequest.text, -2, false, false);
            Dictionary<string, string> t_dictHeader = WebRequest.responseHeaders;
            m_cbResultJSON(t_dictHeader, t_jsonBody);
        }
    }
}
