// Stand-in for NGUI's UITweener (plain, for running the app on .NET; not abstract here).
using System.Collections.Generic;
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public static UITweener current;

    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float m_rFactor;
    private bool m_fForward = true;
    private bool m_fPlaying;

    public float tweenFactor
    {
        get { return m_rFactor; }
        set { m_rFactor = Mathf.Clamp01(value); }
    }

    // True from PlayForward or PlayReverse until the tween reaches its end.
    internal bool fIsPlaying
    {
        get { return m_fPlaying; }
    }

    public void PlayForward()
    {
        vPlay(true);
    }

    public void PlayReverse()
    {
        vPlay(false);
    }

    private void vPlay(bool p_fForward)
    {
        m_fForward = p_fForward;
        m_fPlaying = true;
        enabled = true;
    }

    protected void Update()
    {
        if (!m_fPlaying)
        {
            return;
        }

        float t_rStep = duration > 0f ? Time.deltaTime / duration : 1f;
        m_rFactor = Mathf.Clamp01(m_rFactor + (m_fForward ? t_rStep : -t_rStep));
        OnUpdate(m_rFactor);

        bool t_fDone = m_fForward ? m_rFactor >= 1f : m_rFactor <= 0f;
        if (!t_fDone)
        {
            return;
        }

        // Stopped before the callbacks, so one of them may play it again.
        m_fPlaying = false;
        enabled = false;

        UITweener t_Previous = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = t_Previous;
    }

    // Applies the tween at p_rFactor (0 = start, 1 = end).
    protected virtual void OnUpdate(float p_rFactor)
    {
    }
}
