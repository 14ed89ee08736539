// Stand-in for Unity's engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField?.transform;

        internal override string GetObjectName() => gameObjectField != null ? gameObjectField.name : base.GetObjectName();

        internal override void SetObjectName(string value)
        {
            if (gameObjectField != null) gameObjectField.name = value;
            else base.SetObjectName(value);
        }

        public string tag
        {
            get => gameObjectField.tag;
            set => gameObjectField.tag = value;
        }

        public T GetComponent<T>() => gameObjectField.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectField.GetComponent(type);
        public Component GetComponent(string type) => gameObjectField.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectField.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectField.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectField.GetComponentsInChildren<T>(includeInactive);

        internal override Object CloneAsset() => throw new InvalidOperationException();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool enabledValue = true;

        /// <summary>Switching it on an active object sends OnEnable/OnDisable (after Awake, outside build mode).</summary>
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour behaviour) Lifecycle.EnabledChanged(behaviour);
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObjectField != null && gameObjectField.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state: Awake sent, OnEnable sent (and no OnDisable since), Start sent.
        internal bool awoken, enableSent, started;
        internal MethodInfo[] messages;     // this type's message methods, cached

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        /// <summary>Starts an IEnumerator method found by name (private too) with none or one argument.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Lifecycle.FindMethod(GetType(), methodName,
                m => typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length <= 1);
            if (method == null)
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started: no such method on {GetType().Name}.");
                return null;
            }
            if (!Scheduler.CanStart(this)) return null;
            object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException ?? e);
                return null;
            }
            return Scheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) => Scheduler.Stop(c => ReferenceEquals(c.owner, this) && c.methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(c => ReferenceEquals(c.owner, this) && c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(c => ReferenceEquals(c.owner, this) && ReferenceEquals(c, routine));
        public void StopAllCoroutines() => Scheduler.Stop(c => ReferenceEquals(c.owner, this));

        public void Invoke(string methodName, float time) => Scheduler.AddTimer(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.AddTimer(this, methodName, time, repeatRate);
        public void CancelInvoke() => Scheduler.CancelTimers(this, null);
        public void CancelInvoke(string methodName) => Scheduler.CancelTimers(this, methodName);
    }
}
