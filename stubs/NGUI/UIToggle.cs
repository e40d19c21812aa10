// Stand-in for NGUI's UIToggle (plain, for running the app on .NET).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool m_fValue;

    public bool value
    {
        get { return m_fValue; }
        set
        {
            if (m_fValue == value)
            {
                return;
            }
            m_fValue = value;

            UIToggle t_Previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = t_Previous;
        }
    }

    // A tap (sent by the host).
    public void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
