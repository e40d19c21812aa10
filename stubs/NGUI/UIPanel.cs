// Stand-in for NGUI's UIPanel (plain, for running the app on .NET).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;

    public void Refresh()
    {
        // Nothing is drawn, so there is nothing to rebuild.
    }
}
