// Stand-in for UnityEngine.Application (plain, for running the app on .NET).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // QUIZ_DATA_PATH, else $HOME/.quizapp; read on each access.
        public static string persistentDataPath
        {
            get
            {
                string t_strPath = Environment.GetEnvironmentVariable("QUIZ_DATA_PATH");
                if (string.IsNullOrEmpty(t_strPath))
                {
                    t_strPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".quizapp");
                }
                Directory.CreateDirectory(t_strPath);
                return t_strPath;
            }
        }

        public static void LoadLevel(string p_strName)
        {
            Engine.vLoadScene(p_strName, false);
        }

        public static void LoadLevelAdditive(string p_strName)
        {
            Engine.vLoadScene(p_strName, true);
        }

        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string p_strURL)
        {
            Debug.Log("OpenURL: " + p_strURL);
        }

        internal static void vRaiseLog(string p_strCondition, string p_strStackTrace, LogType p_Type)
        {
            LogCallback t_Handler = logMessageReceived;
            if (t_Handler != null)
            {
                t_Handler(p_strCondition, p_strStackTrace, p_Type);
            }
        }
    }
}
