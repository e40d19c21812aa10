// Stand-in for NGUI's RealTime (plain, for running the app on .NET).
using UnityEngine;

public static class RealTime
{
    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }
}
