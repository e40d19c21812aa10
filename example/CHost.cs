// The host's part of the example, in place of the Unity player and a finger: starts the gateway stand-in,
// steps the engine stand-in's frame loop and runs the typed commands in place of taps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// vStart registers the scenes and loads the first one, so it runs before any vStep or fRun.
/// Otherwise Engine has no scene table and FindObject has nothing to search.
/// </summary>
public static class CHost
{
    /// <summary>
    /// The fixed step is about 0.0333 s. It is the delta Engine.Step gets in fast mode and the
    /// increment vWait counts by.
    /// </summary>
    public const float FRAME_TIME = 1f / 30f;

    // The example runs in real time; the tests let the app run ten times as fast, which the network keeps up with.
    public static bool RealTime = false;
    /// <summary>
    /// Set only when vStart launched a gateway itself. It stays null when QUIZ_GATEWAY_URL already
    /// came from the environment, so callers check it before stopping it.
    /// </summary>
    public static CGatewayServer Gateway { get; private set; }

    /// <summary>
    /// Restarted on every step, so its elapsed time is the length of the last frame, sleep
    /// included.
    /// </summary>
    private static Stopwatch m_Clock = Stopwatch.StartNew();

    public static void vStart()
    {
        // A local gateway starts only when none runs and no URL is configured. Writing its Url
        // back into the variable lets code reading QUIZ_GATEWAY_URL find it, and a second vStart
        // then starts no other.
        if (Gateway == null && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("QUIZ_GATEWAY_URL")))
        {
            Gateway = CGatewayServer.Start();
            Environment.SetEnvironmentVariable("QUIZ_GATEWAY_URL", Gateway.Url);
        }
        // Registration comes first because LoadLevel looks the name up in the table CScenes fills.
        CScenes.vRegister();
        Application.LoadLevel(CScenes.FIRST_SCENE);
    }

    public static void vStep()
    {
        // In fast mode every frame reports a full 1/30 s but sleeps only int(3.33) = 3 ms, so game
        // time runs about ten times faster than wall time.
        float t_rDelta = FRAME_TIME;
        if (RealTime)
        {
            Thread.Sleep((int)(FRAME_TIME * 1000));
            // The delta is the measured time since the last restart, capped at 0.1 s. A stall,
            // such as a slow command, then advances the game by at most three frames' worth.
            t_rDelta = Math.Min((float)m_Clock.Elapsed.TotalSeconds, 0.1f);
        }
        else
        {
            Thread.Sleep((int)(FRAME_TIME * 100));
        }
        // Restarting after the sleep and before Engine.Step makes the next measurement include
        // this step's work plus the next sleep.
        m_Clock.Restart();
        Engine.Step(t_rDelta);
    }

    public static void vWait(float p_rSeconds)
    {
        // Counts game time, not wall time: "wait 1" runs about 30 steps, and float accumulation
        // can change that by one.
        for (float t_rTime = 0; t_rTime < p_rSeconds; t_rTime += FRAME_TIME)
        {
            vStep();
        }
    }

    // Runs one command line; returns false on quit.
    public static bool fRun(string p_strLine)
    {
        // Quoted names count as one word, so t_lstWords[1] can contain spaces. A missing word
        // makes the indexing below throw, which the general catch reports.
        List<string> t_lstWords = lstSplit(p_strLine);
        if (t_lstWords.Count == 0)
        {
            // Blank lines do nothing and keep the app running.
            return true;
        }
        try
        {
            switch (t_lstWords[0])
            {
                case "screen":
                    Console.Write(strScreen());
                    break;
                case "set":
                    // The value comes from the raw line, so it keeps its spaces. For "set Name Ann
                    // Lee", strRest drops "set" and "Name" and leaves "Ann Lee".
                    FindObject(t_lstWords[1]).GetComponent<UIInput>().value = strRest(p_strLine, 2);
                    break;
                case "click":
                    vClick(FindObject(t_lstWords[1]));
                    break;
                case "call":
                    // The optional fourth word names the object that vCall exposes as NGUI's
                    // current toggle, input or event trigger.
                    vCall(FindObject(t_lstWords[1]), t_lstWords[2], t_lstWords.Count > 3 ? FindObject(t_lstWords[3]) : null);
                    break;
                case "drag":
                    // A drag is reduced to moving the object to the given index among its
                    // siblings.
                    FindObject(t_lstWords[1]).transform.SetSiblingIndex(int.Parse(t_lstWords[2]));
                    break;
                case "swipe":
                    // The horizontal travel is set before the release, so a handler of
                    // OnPress(false) that reads UICamera.currentTouch.totalDelta sees a swipe of
                    // that length.
                    UICamera.currentTouch.totalDelta = new Vector2(float.Parse(t_lstWords[2]), 0);
                    FindObject(t_lstWords[1]).SendMessage("OnPress", false);
                    break;
                case "key":
                    // Key names match without regard to case, e.g. "escape" gives KeyCode.Escape.
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), t_lstWords[1], true));
                    break;
                case "wait":
                    // Steps frames inside the command itself, so no further input is handled until
                    // the wait ends.
                    vWait(float.Parse(t_lstWords[1]));
                    break;
                case "load":
                    Application.LoadLevel(t_lstWords[1]);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("Unknown command: " + t_lstWords[0]);
                    break;
            }
        }
        catch (TargetInvocationException t_Error)
        {
            // Logged, as Unity does for a handler that throws.
            UnityEngine.Debug.LogException(t_Error.InnerException);
        }
        catch (Exception t_Error)
        {
            // Bad numbers, missing words and unknown objects land here; the app keeps running.
            Console.WriteLine("Command failed: " + t_Error.Message);
        }
        return true;
    }

    // Words split on spaces; "double quotes" hold a name with spaces.
    static List<string> lstSplit(string p_strLine)
    {
        List<string> t_lstWords = new List<string>();
        StringBuilder t_Word = null;
        bool t_fQuoted = false;
        // A quote toggles quoting and starts a word even if nothing follows it. For example, click
        // "Menu/Start Button" gives [click, Menu/Start Button], and "" gives one empty word.
        foreach (char t_c in p_strLine.Trim())
        {
            if (t_c == '"')
            {
                t_fQuoted = !t_fQuoted;
                t_Word = t_Word ?? new StringBuilder();
            }
            else if (char.IsWhiteSpace(t_c) && !t_fQuoted)
            {
                // t_Word is null until a character or quote arrives, so runs of spaces add no
                // empty words.
                if (t_Word != null)
                {
                    t_lstWords.Add(t_Word.ToString());
                }
                t_Word = null;
            }
            else
            {
                t_Word = (t_Word ?? new StringBuilder()).Append(t_c);
            }
        }
        // The last word is kept at the end of the line even if its quote is never closed.
        if (t_Word != null)
        {
            t_lstWords.Add(t_Word.ToString());
        }
        return t_lstWords;
    }

    // The text after the first p_nWords words.
    static string strRest(string p_strLine, int p_nWords)
    {
        string t_strRest = p_strLine.Trim();
        for (int i = 0; i < p_nWords; i++)
        {
            // A leading quote ends the word after its closing quote; otherwise the word ends at
            // the next space. When neither is found the end is 0 or -1 and the rest becomes empty.
            int t_nEnd = t_strRest.StartsWith("\"") ? t_strRest.IndexOf('"', 1) + 1 : t_strRest.IndexOf(' ');
            t_strRest = t_nEnd <= 0 ? string.Empty : t_strRest.Substring(t_nEnd).TrimStart();
        }
        return t_strRest;
    }

    public static string strPath(GameObject p_Object)
    {
        Transform t_Parent = p_Object.transform.parent;
        // Names are joined from the root down with "/", e.g. UIRoot/Menu/StoreToggle.
        return t_Parent == null ? p_Object.name : strPath(t_Parent.gameObject) + "/" + p_Object.name;
    }

    // An object by its path or its name; an active one first.
    public static GameObject FindObject(string p_strName)
    {
        GameObject t_Found = null;
        // Both a bare name and a full path match; the first active match in Engine.Objects order
        // wins. An inactive match is kept only as a fallback, so hidden templates can still be
        // named.
        foreach (GameObject t_Object in Engine.Objects)
        {
            if (t_Object != null && (t_Object.name == p_strName || strPath(t_Object) == p_strName))
            {
                if (t_Object.activeInHierarchy)
                {
                    return t_Object;
                }
                t_Found = t_Found ?? t_Object;
            }
        }
        if (t_Found == null)
        {
            throw new ArgumentException("no object named " + p_strName);
        }
        return t_Found;
    }

    // Every active object with a label, input, toggle or texture, with its text or value.
    public static string strScreen()
    {
        StringBuilder t_Out = new StringBuilder();
        foreach (GameObject t_Object in Engine.Objects)
        {
            // Walks from root objects only, so each object is printed once, by its root's walk.
            if (t_Object != null && t_Object.transform.parent == null)
            {
                vScreen(t_Object, t_Out);
            }
        }
        return t_Out.ToString();
    }

    // The object and its children, in their order.
    static void vScreen(GameObject p_Object, StringBuilder p_Out)
    {
        // Children are reached only through active parents, so activeSelf here means every printed
        // object is active in the hierarchy.
        if (!p_Object.activeSelf)
        {
            return;
        }
        string t_strPath = strPath(p_Object);
        UILabel t_Label = p_Object.GetComponent<UILabel>();
        UIInput t_Input = p_Object.GetComponent<UIInput>();
        UIToggle t_Toggle = p_Object.GetComponent<UIToggle>();
        UITexture t_Texture = p_Object.GetComponent<UITexture>();
        if (t_Label != null)
        {
            p_Out.AppendLine(t_strPath + " = \"" + t_Label.text + "\"");
        }
        if (t_Input != null)
        {
            p_Out.AppendLine(t_strPath + " [input] \"" + t_Input.value + "\"");
        }
        if (t_Toggle != null)
        {
            p_Out.AppendLine(t_strPath + " [toggle] " + t_Toggle.value);
        }
        if (t_Texture != null)
        {
            p_Out.AppendLine(t_strPath + " [texture] " + (t_Texture.mainTexture == null ? "none" : t_Texture.mainTexture.name));
        }
        for (int i = 0; i < p_Object.transform.childCount; i++)
        {
            vScreen(p_Object.transform.GetChild(i).gameObject, p_Out);
        }
    }

    // A tap, as NGUI delivers it: nothing when the object's collider is off, else OnClick to its components.
    public static void vClick(GameObject p_Object)
    {
        // A disabled collider stands for NGUI ignoring the tap. An object without a collider still
        // receives OnClick.
        Collider t_Collider = p_Object.GetComponent<Collider>();
        if (t_Collider != null && !t_Collider.enabled)
        {
            Console.WriteLine("(tap ignored: " + p_Object.name + " takes no taps now)");
            return;
        }
        // Goes to the components on this object only, not to its children.
        p_Object.SendMessage("OnClick");
    }

    // A public method of a component on the object, as a button wired in the inspector would call it.
    public static void vCall(GameObject p_Object, string p_strMethod, GameObject p_Source)
    {
        // The source toggle flips before the call, as a tap would, so the handler reads its new
        // value through UIToggle.current.
        UIToggle t_Toggle = p_Source == null ? null : p_Source.GetComponent<UIToggle>();
        if (t_Toggle != null)
        {
            t_Toggle.value = !t_Toggle.value;
        }
        // These statics hold only for this call; finally clears them even when the method throws
        // or is not found.
        UIToggle.current = t_Toggle;
        UIInput.current = p_Source == null ? null : p_Source.GetComponent<UIInput>();
        UIEventTrigger.current = p_Source == null ? null : p_Source.GetComponent<UIEventTrigger>();
        try
        {
            foreach (MonoBehaviour t_Component in p_Object.GetComponents<MonoBehaviour>())
            {
                // Only public, parameterless instance methods qualify. Components are tried in
                // GetComponents order, and just the first one that has the method is called.
                MethodInfo t_Method = t_Component.GetType().GetMethod(p_strMethod, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (t_Method != null)
                {
                    // An exception from the handler comes back wrapped in
                    // TargetInvocationException, which fRun logs.
                    t_Method.Invoke(t_Component, null);
                    return;
                }
            }
            throw new ArgumentException("no public method " + p_strMethod + " on " + p_Object.name);
        }
        finally
        {
            UIToggle.current = null;
            UIInput.current = null;
            UIEventTrigger.current = null;
        }
    }
}
