// Stand-in for NGUI's UISprite (plain, for running the app on .NET).

public class UISprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both,
    }

    public float fillAmount = 1f;
    public bool invert;
    public Flip flip = Flip.Nothing;

    public void SetFlip(Flip p_eFlip)
    {
        flip = p_eFlip;
    }
}
