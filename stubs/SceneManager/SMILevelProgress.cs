// Stand-in for the Scene Manager plug-in's SMILevelProgress (plain, for running the app on .NET).

public interface SMILevelProgress
{
    SMLevelStatus this[string levelId] { get; set; }

    string LastLevelId { get; set; }

    bool HasPlayed { get; }

    void ResetLastLevel();
}
