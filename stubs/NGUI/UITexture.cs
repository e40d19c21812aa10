// Stand-in for NGUI's UITexture (plain, for running the app on .NET).
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
