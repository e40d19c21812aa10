// Stand-in for NGUI's UIScrollView (plain, for running the app on .NET).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition()
    {
        // Nothing is drawn or scrolled.
    }

    public void UpdatePosition()
    {
        // Nothing is drawn or scrolled.
    }
}
