/*
 * Copies another progress source once, at construction: each configured level's status, whether
 * play has happened, and the last level id. Later reads return these copies, so later changes to
 * the source are not seen; every setter and ResetLastLevel throw NotSupportedException.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// An SMILevelProgress wrapper that prevents modification of the contents.
/// </summary>
public class SMUnmodifiableLevelProgress : SMILevelProgress
{
    private bool hasPlayed;
    private string lastLevelId;
    private Dictionary<string, SMLevelStatus> status
        = new Dictionary<string, SMLevelStatus>();

    public SMUnmodifiableLevelProgress(
        SMILevelProgress levelProgress,
        SMSceneConfiguration sceneConfiguration)
    {
        // Dictionary.Add throws if the configuration lists a level id twice.
        foreach (var level in sceneConfiguration.levels)
            this.status.Add(level, levelProgress[level]);
        this.hasPlayed = levelProgress.HasPlayed;
        this.lastLevelId = levelProgress.LastLevelId;
    }

    public SMLevelStatus this[string levelId]
    {
        get
        {
            if (this.status.ContainsKey(levelId)) return this.status[levelId];
            // Levels absent from the configuration at construction report New.
            return SMLevelStatus.New;
        }

        set
        {
            throw new NotSupportedException();
        }
    }

    public bool HasPlayed
    {
        get
        {
            return this.hasPlayed;
        }
    }

    public string LastLevelId
    {
        get
        {
            return this.lastLevelId;
        }

        set
        {
            throw new NotSupportedException();
        }
    }

    public void ResetLastLevel()
    {
        throw new NotSupportedException();
    }
}
