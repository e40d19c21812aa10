// Stand-in for NGUI's UIEventTrigger (plain, for running the app on .NET).
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;
}
