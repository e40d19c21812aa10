// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient on the thread pool, file:// reads (for running the app on .NET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> m_lstFields = new List<KeyValuePair<string, string>>();

        public void AddField(string p_strName, string p_strValue)
        {
            m_lstFields.Add(new KeyValuePair<string, string>(p_strName, p_strValue));
        }
    }

    /// <summary>
    /// Unity's WWW also has progress, uploadProgress, Dispose, audioClip, assetBundle and
    /// LoadImageIntoTexture, and this stub has none of them, so code using them will not build
    /// against it.
    /// </summary>
    public class WWW
    {
        private static readonly HttpClient m_Client = new HttpClient();
        // Requests still on their way (Engine.Reset lets them finish).
        internal static int m_nPending;

        private volatile bool m_fDone;
        private string m_strError;
        private byte[] m_aBytes = new byte[0];
        private Dictionary<string, string> m_dictHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Texture2D m_Texture;

        public string url { get; private set; }

        public WWW(string p_strURL) : this(p_strURL, (byte[])null, null)
        {
        }

        public WWW(string p_strURL, WWWForm p_Form)
        {
            url = p_strURL;
            HttpRequestMessage t_Request;
            try
            {
                t_Request = new HttpRequestMessage(HttpMethod.Post, p_strURL);
            }
            catch (Exception t_Exception)
            {
                vFail(t_Exception.Message);
                return;
            }
            t_Request.Content = new FormUrlEncodedContent(p_Form.m_lstFields);
            vSend(t_Request);
        }

        public WWW(string p_strURL, byte[] p_aPostData, Dictionary<string, string> p_dictHeaders)
        {
            url = p_strURL;
            if (p_strURL != null && p_strURL.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => vReadFile());
                return;
            }
            HttpRequestMessage t_Request;
            try
            {
                t_Request = new HttpRequestMessage(p_aPostData != null ? HttpMethod.Post : HttpMethod.Get, p_strURL);
            }
            catch (Exception t_Exception)
            {
                vFail(t_Exception.Message);
                return;
            }
            if (p_aPostData != null)
            {
                t_Request.Content = new ByteArrayContent(p_aPostData);
            }
            if (p_dictHeaders != null)
            {
                foreach (KeyValuePair<string, string> t_Header in p_dictHeaders)
                {
                    bool t_fContentHeader = string.Equals(t_Header.Key, "content-type", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(t_Header.Key, "content-encoding", StringComparison.OrdinalIgnoreCase);
                    if (t_fContentHeader && t_Request.Content != null)
                    {
                        t_Request.Content.Headers.Remove(t_Header.Key);
                        t_Request.Content.Headers.TryAddWithoutValidation(t_Header.Key, t_Header.Value);
                    }
                    else
                    {
                        // Headers HttpClient refuses on the request are skipped.
                        t_Request.Headers.TryAddWithoutValidation(t_Header.Key, t_Header.Value);
                    }
                }
            }
            vSend(t_Request);
        }

        public bool isDone
        {
            get { return m_fDone; }
        }

        public string error
        {
            get { return m_fDone ? m_strError : null; }
        }

        public byte[] bytes
        {
            get { return m_fDone ? m_aBytes : new byte[0]; }
        }

        public string text
        {
            get { return m_fDone ? Encoding.UTF8.GetString(m_aBytes).TrimStart('\uFEFF') : string.Empty; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return m_fDone ? m_dictHeaders : new Dictionary<string, string>(); }
        }

        // A blank placeholder named after the last part of the URL's path.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    string t_strPath = url.Split('?')[0].TrimEnd('/');
                    // Unity decodes the downloaded image bytes into this texture and takes its
                    // size from the image; here the bytes are never read, so the texture stays 2
                    // by 2 whatever the server sent.
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.name = Uri.UnescapeDataString(t_strPath.Substring(t_strPath.LastIndexOf('/') + 1));
                }
                return m_Texture;
            }
        }

        public static string EscapeURL(string p_strText)
        {
            return WebUtility.UrlEncode(p_strText);
        }

        private void vFail(string p_strError)
        {
            m_strError = p_strError;
            m_fDone = true;
        }

        private void vReadFile()
        {
            string t_strPath = url.Substring("file://".Length);
            try
            {
                if (!File.Exists(t_strPath))
                {
                    m_strError = "Couldn't open file " + t_strPath;
                }
                else
                {
                    m_aBytes = File.ReadAllBytes(t_strPath);
                }
            }
            catch (Exception t_Exception)
            {
                m_strError = t_Exception.Message;
            }
            m_fDone = true;
        }

        private void vSend(HttpRequestMessage p_Request)
        {
            Interlocked.Increment(ref m_nPending);
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage t_Response = await m_Client.SendAsync(p_Request))
                    {
                        m_aBytes = await t_Response.Content.ReadAsByteArrayAsync();
                        foreach (KeyValuePair<string, IEnumerable<string>> t_Header in t_Response.Headers)
                        {
                            m_dictHeaders[t_Header.Key] = string.Join(", ", t_Header.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> t_Header in t_Response.Content.Headers)
                        {
                            m_dictHeaders[t_Header.Key] = string.Join(", ", t_Header.Value);
                        }
                        m_dictHeaders["STATUS"] = "HTTP/" + t_Response.Version + " " + (int)t_Response.StatusCode + " " + t_Response.ReasonPhrase;
                        if (!t_Response.IsSuccessStatusCode)
                        {
                            m_strError = (int)t_Response.StatusCode + " " + t_Response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception t_Exception)
                {
                    m_strError = t_Exception.Message;
                }
                m_fDone = true;
                Interlocked.Decrement(ref m_nPending);
            });
        }
    }
}
