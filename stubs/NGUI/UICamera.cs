// Stand-in for NGUI's UICamera (plain, for running the app on .NET): only the current touch.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 totalDelta;
    }

    // Set by the host before it sends OnPress for a swipe.
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}
