// Stand-in for the Unity engine's events (UnityEngine.Events): only the members this project calls,
// under Unity's names.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        private UnityAction calls_;

        public void AddListener(UnityAction call) => calls_ += call;
        public void RemoveListener(UnityAction call) => calls_ -= call;
        /// <summary>
        /// Only listeners added in code run here; Unity also calls those set in the inspector.
        /// </summary>
        public void Invoke() => calls_?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private UnityAction<T0> calls_;

        public void AddListener(UnityAction<T0> call) => calls_ += call;
        public void RemoveListener(UnityAction<T0> call) => calls_ -= call;
        public void Invoke(T0 arg0) => calls_?.Invoke(arg0);
    }
}
