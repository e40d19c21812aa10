// Stand-in for NGUI's TweenPosition (plain, for running the app on .NET).
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float p_rFactor)
    {
        transform.localPosition = Vector3.Lerp(from, to, p_rFactor);
    }
}
