// Stand-in for NGUI's EventDelegate (plain, for running the app on .NET).
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private Callback m_cbMethod;

    public EventDelegate(Callback p_cbMethod)
    {
        m_cbMethod = p_cbMethod;
    }

    public void Execute()
    {
        if (m_cbMethod != null)
        {
            m_cbMethod();
        }
    }

    public static void Set(List<EventDelegate> p_lstDelegates, Callback p_cbMethod)
    {
        p_lstDelegates.Clear();
        p_lstDelegates.Add(new EventDelegate(p_cbMethod));
    }

    public static void Add(List<EventDelegate> p_lstDelegates, Callback p_cbMethod)
    {
        p_lstDelegates.Add(new EventDelegate(p_cbMethod));
    }

    public static void Execute(List<EventDelegate> p_lstDelegates)
    {
        // A copy, so a callback may change the list while it runs.
        List<EventDelegate> t_lstCopy = new List<EventDelegate>(p_lstDelegates);
        for (int i = 0; i < t_lstCopy.Count; ++i)
        {
            t_lstCopy[i].Execute();
        }
    }
}
