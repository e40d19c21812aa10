// Stand-in for the Scene Manager plug-in's SMTransitionState (plain, for running the app on .NET).

public enum SMTransitionState
{
    Out,
    Hold,
    In,
}
