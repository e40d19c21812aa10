// Stand-in for the Scene Manager plug-in's SMTransitionUtils (plain, for running the app on .NET).
using UnityEngine;

public static class SMTransitionUtils
{
    // Smoothstep of how far p_rElapsed is through [p_rStart, p_rStart + p_rDuration], from 0 to 1.
    public static float SmoothProgress(float p_rStart, float p_rDuration, float p_rElapsed)
    {
        float t_rT = Mathf.Clamp01((p_rElapsed - p_rStart) / p_rDuration);
        return t_rT * t_rT * (3f - 2f * t_rT);
    }
}
