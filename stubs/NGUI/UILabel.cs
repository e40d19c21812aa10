// Stand-in for NGUI's UILabel (plain, for running the app on .NET).

public class UILabel : UIWidget
{
    public string text = string.Empty;
}
