// Stand-in for NGUI's UIWidget (plain, for running the app on .NET).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    // Public fields, so copies of a prefab keep them.
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}
