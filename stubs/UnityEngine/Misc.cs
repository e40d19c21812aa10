// Stand-in for UnityEngine's Debug, Time, Screen, Input, KeyCode, LogType, attributes, MissingReferenceException and the
// placeholder assets TextAsset, Texture, Texture2D and AudioClip (plain, for running the app on .NET).
using System;
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// Supplies logging, frame time, screen size, key input, attributes and placeholder assets.
    /// Debug writes each message to the console and also passes it to Application.vRaiseLog, and
    /// Time moves forward only when vAdvance is called.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object p_Message)
        {
            vWrite(LogType.Log, string.Empty, p_Message);
        }

        public static void LogWarning(object p_Message)
        {
            vWrite(LogType.Warning, "Warning: ", p_Message);
        }

        public static void LogError(object p_Message)
        {
            vWrite(LogType.Error, "Error: ", p_Message);
        }

        public static void LogException(Exception p_Exception)
        {
            Console.WriteLine("Exception: " + p_Exception);
            Application.vRaiseLog(p_Exception.GetType().Name + ": " + p_Exception.Message, p_Exception.StackTrace ?? string.Empty, LogType.Exception);
        }

        private static void vWrite(LogType p_Type, string p_strPrefix, object p_Message)
        {
            string t_strMessage = p_Message == null ? "Null" : p_Message.ToString();
            Console.WriteLine(p_strPrefix + t_strMessage);
            Application.vRaiseLog(t_strMessage, string.Empty, p_Type);
        }
    }

    public static class Time
    {
        private static Stopwatch m_Stopwatch = Stopwatch.StartNew();
        internal static double m_dTime;

        public static float deltaTime { get; private set; }

        /// <summary>
        /// Returns the raw deltaTime in this stub, whereas Unity returns a smoothed value.
        /// </summary>
        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        public static float time
        {
            get { return (float)m_dTime; }
        }

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)m_Stopwatch.Elapsed.TotalSeconds; }
        }

        internal static void vAdvance(float p_rDeltaTime)
        {
            deltaTime = p_rDeltaTime;
            m_dTime += p_rDeltaTime;
            ++frameCount;
        }

        internal static void vReset()
        {
            deltaTime = 0f;
            m_dTime = 0.0;
            frameCount = 0;
            m_Stopwatch.Restart();
        }
    }

    public static class Screen
    {
        // A phone held upright by default.
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        /// <summary>
        /// The fullscreen flag is ignored in this stub and the new size applies at once, whereas
        /// Unity also switches fullscreen mode and applies the change only after the current frame.
        /// </summary>
        public static void SetResolution(int p_nWidth, int p_nHeight, bool p_fFullscreen)
        {
            width = p_nWidth;
            height = p_nHeight;
        }

        internal static void vReset()
        {
            SetResolution(1080, 1920, true);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode p_Key)
        {
            return Engine.m_setKeysDown.Contains(p_Key);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type p_Type)
        {
            m_Type0 = p_Type;
        }

        public RequireComponent(Type p_Type0, Type p_Type1)
        {
            m_Type0 = p_Type0;
            m_Type1 = p_Type1;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string p_strMessage) : base(p_strMessage)
        {
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string p_strText)
        {
            text = p_strText;
        }
    }

    // Blank placeholder; nothing is drawn.
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int p_nWidth, int p_nHeight)
        {
            width = p_nWidth;
            height = p_nHeight;
        }
    }

    // Blank placeholder; the host makes them.
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string p_strName, float p_rLength)
        {
            name = p_strName;
            length = p_rLength;
        }
    }
}
