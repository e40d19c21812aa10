// Stand-in for the quiz gateway server (HTTP on 127.0.0.1 with System.Net.HttpListener, for running the app on .NET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Serves /mobilegateway/?r=... from the data in memory and /img/... with a blank PNG.
/// Requests are answered one at a time on a background thread.
/// </summary>
public class CGatewayServer
{
    HttpListener m_Listener;
    Thread m_Thread;
    CGatewayData m_Data;
    string m_strSeedPath;
    readonly object m_Lock = new object();

    int nPort { get; set; }

    /// <summary>
    /// The address the app uses as URL_GP (QUIZ_GATEWAY_URL).
    /// </summary>
    public string Url
    {
        get { return strBaseURL + "/mobilegateway/"; }
    }

    string strBaseURL
    {
        get { return "http://127.0.0.1:" + nPort; }
    }

    /// <summary>
    /// Starts the stand-in on the port (a free one for 0) with the seed file beside the assembly.
    /// </summary>
    public static CGatewayServer Start(int p_nPort = 0)
    {
        CGatewayServer t_Server = new CGatewayServer();
        t_Server.nPort = (p_nPort > 0) ? p_nPort : nFreePort();
        t_Server.m_strSeedPath = Path.Combine(Path.GetDirectoryName(typeof(CGatewayServer).Assembly.Location), "seed.json");
        t_Server.m_Data = CGatewayData.Load(t_Server.m_strSeedPath, t_Server.strBaseURL);
        t_Server.m_Listener = new HttpListener();
        t_Server.m_Listener.Prefixes.Add(t_Server.strBaseURL + "/");
        t_Server.m_Listener.Start();
        t_Server.m_Thread = new Thread(t_Server.vServe);
        t_Server.m_Thread.IsBackground = true;
        t_Server.m_Thread.Start();
        return t_Server;
    }

    /// <summary>
    /// Drops everything changed while running and reloads the seed data.
    /// </summary>
    public void Reset()
    {
        lock (m_Lock)
        {
            m_Data = CGatewayData.Load(m_strSeedPath, strBaseURL);
        }
    }

    public void Stop()
    {
        m_Listener.Stop();
        m_Listener.Close();
        m_Thread.Join();
    }

    static int nFreePort()
    {
        TcpListener t_Probe = new TcpListener(IPAddress.Loopback, 0);
        t_Probe.Start();
        int t_nPort = ((IPEndPoint)t_Probe.LocalEndpoint).Port;
        t_Probe.Stop();
        return t_nPort;
    }

    void vServe()
    {
        while (true)
        {
            HttpListenerContext t_Context;
            try
            {
                t_Context = m_Listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (InvalidOperationException)
            {
                return;
            }
            vAnswer(t_Context);
        }
    }

    void vAnswer(HttpListenerContext p_Context)
    {
        string t_strRaw = p_Context.Request.RawUrl;
        int t_nQuery = t_strRaw.IndexOf('?');
        string t_strPath = (t_nQuery < 0) ? t_strRaw : t_strRaw.Substring(0, t_nQuery);
        string t_strQuery = (t_nQuery < 0) ? string.Empty : t_strRaw.Substring(t_nQuery + 1);

        byte[] t_aBody;
        if (t_strPath.StartsWith("/img/"))
        {
            t_aBody = CBlankPng.aBytes;
            p_Context.Response.ContentType = "image/png";
        }
        else
        {
            Dictionary<string, string> t_dictForm = new Dictionary<string, string>();
            if (p_Context.Request.HasEntityBody)
            {
                using (StreamReader t_Reader = new StreamReader(p_Context.Request.InputStream, Encoding.UTF8))
                {
                    t_dictForm = dictParseForm(t_Reader.ReadToEnd());
                }
            }
            Dictionary<string, string> t_dictQuery = dictParseForm(t_strQuery);
            string t_strJSON;
            lock (m_Lock)
            {
                if (t_strPath == "/mobilegateway/" || t_strPath == "/mobilegateway")
                {
                    t_strJSON = m_Data.strAnswer(t_dictQuery, t_dictForm);
                }
                else
                {
                    t_strJSON = m_Data.strAnswer(new Dictionary<string, string>(), t_dictForm);
                }
            }
            t_aBody = Encoding.UTF8.GetBytes(t_strJSON);
            p_Context.Response.ContentType = "application/json; charset=utf-8";
        }

        p_Context.Response.StatusCode = 200;
        p_Context.Response.ContentLength64 = t_aBody.Length;
        try
        {
            p_Context.Response.OutputStream.Write(t_aBody, 0, t_aBody.Length);
            p_Context.Response.Close();
        }
        catch (HttpListenerException)
        {
            // The client went away before the answer was written.
        }
    }

    /// <summary>
    /// Splits "a=1&b=2" (a query or an urlencoded body) into decoded fields.
    /// </summary>
    static Dictionary<string, string> dictParseForm(string p_strText)
    {
        Dictionary<string, string> t_dictFields = new Dictionary<string, string>();
        foreach (string t_strPair in p_strText.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int t_nEquals = t_strPair.IndexOf('=');
            string t_strKey = (t_nEquals < 0) ? t_strPair : t_strPair.Substring(0, t_nEquals);
            string t_strValue = (t_nEquals < 0) ? string.Empty : t_strPair.Substring(t_nEquals + 1);
            t_dictFields[WebUtility.UrlDecode(t_strKey)] = WebUtility.UrlDecode(t_strValue);
        }
        return t_dictFields;
    }
}
