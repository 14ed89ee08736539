// Stand-in for Unity's engine (UnityEngine.Events): UnityAction and UnityEvent (listeners added in code).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Listeners run in the order added; Instantiate gives the clone its own event with the same listeners.</summary>
    public abstract class UnityEventBase : ICopiedOnInstantiate
    {
        internal List<Delegate> listeners = new List<Delegate>();

        object ICopiedOnInstantiate.CopyForClone()
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.listeners = new List<Delegate>(listeners);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}
