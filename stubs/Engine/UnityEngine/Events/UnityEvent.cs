// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent(<T>) with runtime listeners (Invoke calls them in order; exceptions reach the caller),
// and a UnityEvent's persistent listeners (the scene's), called first.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        // The scene's listeners (UnityEditor.Events.UnityEventTools): called first, and RemoveAllListeners leaves them.
        readonly List<UnityAction> m_PersistentCalls = new List<UnityAction>();

        internal void AddPersistentListener(UnityAction call)
        {
            m_PersistentCalls.Add(call);
        }

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Listeners.Remove(call);
        }

        public override void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_PersistentCalls.ToArray())
                call();
            foreach (UnityAction call in m_Listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_Listeners.Remove(call);
        }

        public override void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Listeners.ToArray())
                call(arg0);
        }
    }
}
