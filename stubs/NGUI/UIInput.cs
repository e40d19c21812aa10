// Stand-in for NGUI's UIInput (plain, for running the app on .NET).
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public string value = string.Empty;
}
