// Stand-in for NGUI's UIPlayTween (plain, for running the app on .NET).
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private UITweener[] m_aTweens;
    private bool m_fPlaying;

    // Plays the tweeners on this game object; onFinished fires in a later Update once all are done.
    public void PlayForward()
    {
        m_aTweens = GetComponents<UITweener>();
        for (int i = 0; i < m_aTweens.Length; ++i)
        {
            m_aTweens[i].PlayForward();
        }
        m_fPlaying = true;
        enabled = true;
    }

    protected void Update()
    {
        if (!m_fPlaying)
        {
            return;
        }
        for (int i = 0; i < m_aTweens.Length; ++i)
        {
            if (m_aTweens[i] != null && m_aTweens[i].fIsPlaying)
            {
                return;
            }
        }

        m_fPlaying = false;
        EventDelegate.Execute(onFinished);
    }
}
