// Test helpers: each test runs the app from the example's first scene, with the example's scene table, host and
// commands, against the gateway stand-in (started once, its data reset for each test).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class CAppTest : IDisposable
{
    protected readonly List<string> m_lstLog = new List<string>();
    private readonly string m_strDataPath;

    protected CAppTest()
    {
        m_strDataPath = Path.Combine(Path.GetTempPath(), "quiztest-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("QUIZ_DATA_PATH", m_strDataPath);
        Engine.Reset();
        CGlobals.InterimData.vClear();
        Application.logMessageReceived += vOnLog;
        CHost.vStart();
        CHost.Gateway.Reset();
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= vOnLog;
        Engine.Reset();
        Directory.Delete(m_strDataPath, true);
    }

    void vOnLog(string p_strCondition, string p_strStack, LogType p_eType)
    {
        lock (m_lstLog)
        {
            m_lstLog.Add(p_strCondition);
        }
    }

    protected bool fLogged(string p_strText)
    {
        lock (m_lstLog)
        {
            return m_lstLog.Exists(delegate(string p_strLine) { return p_strLine.Contains(p_strText); });
        }
    }

    protected static void vRun(params string[] p_astrCommands)
    {
        foreach (string t_strCommand in p_astrCommands)
        {
            Assert.True(CHost.fRun(t_strCommand));
            CHost.vStep();
        }
    }

    // Steps frames until the condition holds; fails after p_rSeconds of game time (ten times as fast as real time).
    protected static void vWaitUntil(Func<bool> p_Condition, float p_rSeconds = 60f)
    {
        for (float t_rTime = 0; !p_Condition(); t_rTime += CHost.FRAME_TIME)
        {
            Assert.True(t_rTime < p_rSeconds, "timed out");
            CHost.vStep();
        }
    }

    protected static GameObject Find(string p_strName)
    {
        return CHost.FindObject(p_strName);
    }

    protected static bool fExists(string p_strName)
    {
        foreach (GameObject t_Object in Engine.Objects)
        {
            if (t_Object != null && t_Object.activeInHierarchy && (t_Object.name == p_strName || CHost.strPath(t_Object) == p_strName))
            {
                return true;
            }
        }
        return false;
    }

    protected static string strText(string p_strName)
    {
        return Find(p_strName).GetComponent<UILabel>().text;
    }

    protected static bool fOnScreen<T>() where T : Component
    {
        foreach (GameObject t_Object in Engine.Objects)
        {
            if (t_Object != null && t_Object.activeInHierarchy && t_Object.GetComponent<T>() != null)
            {
                return true;
            }
        }
        return false;
    }

    // From the first scene through the splash to the login screen.
    protected void vToLogin()
    {
        vWaitUntil(fOnScreen<CLoginScreen>);
        vWaitUntil(delegate { return !fOnScreen<SMTransition>(); });
    }

    // Logs in and waits until the menu has its lists.
    protected void vToMenu(string p_strUser = "mara.quill", string p_strPassword = "quill-417")
    {
        vToLogin();
        vRun("set LoginUsernameInput " + p_strUser, "set LoginPasswordInput " + p_strPassword, "call Login vLogin");
        vWaitUntil(delegate { return fOnScreen<CMenuScreen>() && !fOnScreen<SMTransition>() && CNetworkManager.Products.Count > 0 && CNetworkManager.Leaderboards.Count > 0 && Find("TeammateTable").transform.childCount > 0 && CNetworkManager.TournamentList != null; });
    }
}
