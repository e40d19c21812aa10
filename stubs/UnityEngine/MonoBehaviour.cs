// Stand-in for UnityEngine.MonoBehaviour and the coroutine yield types (plain, for running the app on .NET).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only StartCoroutine(IEnumerator) and StopAllCoroutines are given here, while Unity's
    /// MonoBehaviour also has StopCoroutine, string-named coroutines and Invoke.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_fStarted;

        public Coroutine StartCoroutine(IEnumerator p_Routine)
        {
            return Engine.coStart(this, p_Routine);
        }

        public void StopAllCoroutines()
        {
            Engine.vStopCoroutines(this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_rSeconds;

        public WaitForSeconds(float p_rSeconds)
        {
            m_rSeconds = p_rSeconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal Stack<IEnumerator> m_stkRoutines = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_dWakeTime;
        internal int m_nYieldFrame;
        internal bool m_fDone;

        internal Coroutine(MonoBehaviour p_Owner, IEnumerator p_Routine)
        {
            m_Owner = p_Owner;
            m_stkRoutines.Push(p_Routine);
        }
    }
}
