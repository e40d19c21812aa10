/*
 * Stores level progress straight in PlayerPrefs: each level's status as an integer under "LS."
 * plus its id, and the last level id under "LastLevel", with an optional prefix so separate
 * progress sets keep separate keys.
 */
using UnityEngine;

/// <summary>
/// A <see cref="SMILevelProgress"/> instance that allows direct modification
/// of the progress.
/// </summary>
public class SMLevelProgress : SMILevelProgress
{
    private string prefix = string.Empty;

    public SMLevelProgress()
    {
    }

    public SMLevelProgress(string prefix)
    {
        if (!string.IsNullOrEmpty(prefix))
        {
            // With prefix "p", the keys become "p_LS.<id>" and "p_LastLevel"; a null or empty
            // prefix leaves them unprefixed.
            this.prefix = prefix + "_";
        }
    }

    public SMLevelStatus this[string levelId]
    {
        get
        {
            return (SMLevelStatus)PlayerPrefs.GetInt(this.prefix + "LS." + levelId, 0);
        }

        set
        {
            PlayerPrefs.SetInt(this.prefix + "LS." + levelId, (int)value);
        }
    }

    public string LastLevelId
    {
        get
        {
            return PlayerPrefs.GetString(this.prefix + "LastLevel", string.Empty);
        }

        set
        {
            PlayerPrefs.SetString(this.prefix + "LastLevel", value);
        }
    }

    public bool HasPlayed
    {
        get
        {
            // True once the key exists, even if it holds an empty id.
            return PlayerPrefs.HasKey(this.prefix + "LastLevel");
        }
    }

    public void ResetLastLevel()
    {
        PlayerPrefs.DeleteKey(this.prefix + "LastLevel");
    }
}
