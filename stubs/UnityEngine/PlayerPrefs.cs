// Stand-in for UnityEngine.PlayerPrefs, kept in PlayerPrefs.json in Application.persistentDataPath (for running the app on .NET).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class CData
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static CData m_Data;
        private static string m_strLoadedFrom;

        private static string strFile(string p_strFolder)
        {
            return Path.Combine(p_strFolder, "PlayerPrefs.json");
        }

        // Loaded lazily, and again when persistentDataPath changes.
        private static CData Data
        {
            get
            {
                string t_strFolder = Application.persistentDataPath;
                if (m_Data == null || m_strLoadedFrom != t_strFolder)
                {
                    string t_strFile = strFile(t_strFolder);
                    m_Data = File.Exists(t_strFile) ? JsonSerializer.Deserialize<CData>(File.ReadAllText(t_strFile)) : new CData();
                    m_strLoadedFrom = t_strFolder;
                }
                return m_Data;
            }
        }

        internal static void vClearCache()
        {
            m_Data = null;
            m_strLoadedFrom = null;
        }

        public static int GetInt(string p_strKey, int p_nDefault = 0)
        {
            int t_nValue;
            return Data.Ints.TryGetValue(p_strKey, out t_nValue) ? t_nValue : p_nDefault;
        }

        public static float GetFloat(string p_strKey, float p_rDefault = 0f)
        {
            float t_rValue;
            return Data.Floats.TryGetValue(p_strKey, out t_rValue) ? t_rValue : p_rDefault;
        }

        public static string GetString(string p_strKey, string p_strDefault = "")
        {
            string t_strValue;
            return Data.Strings.TryGetValue(p_strKey, out t_strValue) ? t_strValue : p_strDefault;
        }

        public static void SetInt(string p_strKey, int p_nValue)
        {
            DeleteKey(p_strKey);
            Data.Ints[p_strKey] = p_nValue;
        }

        public static void SetFloat(string p_strKey, float p_rValue)
        {
            DeleteKey(p_strKey);
            Data.Floats[p_strKey] = p_rValue;
        }

        public static void SetString(string p_strKey, string p_strValue)
        {
            DeleteKey(p_strKey);
            Data.Strings[p_strKey] = p_strValue;
        }

        public static bool HasKey(string p_strKey)
        {
            CData t_Data = Data;
            return t_Data.Ints.ContainsKey(p_strKey) || t_Data.Floats.ContainsKey(p_strKey) || t_Data.Strings.ContainsKey(p_strKey);
        }

        public static void DeleteKey(string p_strKey)
        {
            CData t_Data = Data;
            t_Data.Ints.Remove(p_strKey);
            t_Data.Floats.Remove(p_strKey);
            t_Data.Strings.Remove(p_strKey);
        }

        /// <summary>
        /// Only this call writes the file in this stub, whereas Unity also saves PlayerPrefs on its
        /// own when the application quits.
        /// </summary>
        public static void Save()
        {
            CData t_Data = Data;
            File.WriteAllText(strFile(m_strLoadedFrom), JsonSerializer.Serialize(t_Data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
