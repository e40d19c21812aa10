// Stand-in for the Scene Manager plug-in's SMLevelStatus (plain, for running the app on .NET).

public enum SMLevelStatus
{
    New = 0,
    Visited,
    Done,
}
