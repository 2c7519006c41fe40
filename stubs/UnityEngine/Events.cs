// Stand-in for Unity's UnityEngine.Events: listeners are runtime delegates, not serialized, so copies start with none.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        UnityAction _calls;

        public void AddListener(UnityAction call) { _calls += call; }
        public void RemoveAllListeners() { _calls = null; }
        public void Invoke() { _calls?.Invoke(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        UnityAction<T0> _calls;

        public void AddListener(UnityAction<T0> call) { _calls += call; }
        public void RemoveAllListeners() { _calls = null; }
        public void Invoke(T0 arg0) { _calls?.Invoke(arg0); }
    }
}
