// Stand-in for NGUI's UIButton (plain, for running the app on .NET).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool isEnabled = true;

    // A tap (sent by the host).
    public void OnClick()
    {
        if (!isEnabled || !enabled)
        {
            return;
        }

        UIButton t_Previous = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = t_Previous;
    }
}
