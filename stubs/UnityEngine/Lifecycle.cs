// Stand-in for Unity's engine (UnityEngine): the messages (Awake, OnEnable, ...) found by name and sent as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal enum Message
    {
        Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter, OnApplicationQuit, OnApplicationPause
    }

    internal static class Lifecycle
    {
        static readonly Type[][] parameters =
        {
            Type.EmptyTypes, Type.EmptyTypes, Type.EmptyTypes, Type.EmptyTypes, Type.EmptyTypes, Type.EmptyTypes,
            Type.EmptyTypes, new[] { typeof(Collider) }, Type.EmptyTypes, new[] { typeof(bool) },
        };

        static readonly Dictionary<Type, MethodInfo[]> tables = new Dictionary<Type, MethodInfo[]>();

        /// <summary>The message methods of a type: on the type itself, else the nearest base that declares one.</summary>
        static MethodInfo[] Table(Type type)
        {
            if (tables.TryGetValue(type, out var table)) return table;
            var names = (Message[])Enum.GetValues(typeof(Message));
            table = new MethodInfo[names.Length];
            foreach (Message message in names)
            {
                Type[] wanted = parameters[(int)message];
                table[(int)message] = FindMethod(type, message.ToString(), m => SameParameters(m, wanted));
            }
            return tables[type] = table;
        }

        static bool SameParameters(MethodInfo method, Type[] wanted)
        {
            ParameterInfo[] have = method.GetParameters();
            if (have.Length != wanted.Length) return false;
            for (int i = 0; i < have.Length; i++)
                if (have[i].ParameterType != wanted[i]) return false;
            return true;
        }

        /// <summary>A method by name, public or not, on the runtime type and then up its base types.</summary>
        public static MethodInfo FindMethod(Type type, string name, Func<MethodInfo, bool> match)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && match(m)) return m;
            return null;
        }

        static MethodInfo[] TableOf(MonoBehaviour behaviour) => behaviour.messages ??= Table(behaviour.GetType());

        public static bool Has(MonoBehaviour behaviour, Message message) => TableOf(behaviour)[(int)message] != null;

        public static void Send(MonoBehaviour behaviour, Message message, object argument = null)
        {
            MethodInfo method = TableOf(behaviour)[(int)message];
            if (method == null) return;
            object result = Call(behaviour, method, parameters[(int)message].Length == 0 ? null : new[] { argument });
            if (message == Message.Start && result is System.Collections.IEnumerator routine)
                behaviour.StartCoroutine(routine);
        }

        /// <summary>Calls a script method; an exception is printed and kept, and the frame goes on.</summary>
        public static object Call(MonoBehaviour behaviour, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Awake (the first time) and OnEnable (when enabled), for a behaviour on an active object.</summary>
        public static void AwakeAndEnable(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, Message.Awake);
            }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Send(b, Message.OnEnable);
            }
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Send(b, Message.OnDisable);
        }

        public static void EnabledChanged(MonoBehaviour b)
        {
            // While Building, a change to enabled sends nothing, and Awake and OnEnable wait for
            // EndBuild. Unity has no build mode: there, enabling an awoken behaviour on an active
            // object sends OnEnable at once, and disabling it sends OnDisable at once.
            if (Engine.Building || !b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, Message.OnEnable);
            }
            else if (!b.enabled) Disable(b);
        }

        /// <summary>The object and its descendants, depth first, self first.</summary>
        public static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(GameObject go)
            {
                list.Add(go);
                foreach (Transform child in go.transform.children) Walk(child.gameObjectField);
            }
            Walk(root);
            return list;
        }

        static List<GameObject> ActiveSubtree(GameObject root) => Subtree(root).FindAll(go => go.activeInHierarchy);

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) yield return b;
        }

        /// <summary>
        /// Applies a change (SetActive, SetParent) to root; if root's activeInHierarchy flips, its
        /// subtree gets OnDisable and loses its coroutines, or gets Awake/OnEnable (not in build mode).
        /// </summary>
        public static void ChangeHierarchy(GameObject root, Action change)
        {
            bool before = root.activeInHierarchy;
            List<GameObject> wasActive = before ? ActiveSubtree(root) : null;
            change();
            bool after = root.activeInHierarchy;
            if (before == after) return;
            if (after)
            {
                // In build mode, a subtree that becomes active gets no Awake or OnEnable until
                // EndBuild. In Unity, SetActive(true) sends Awake and OnEnable to the subtree's
                // scripts immediately.
                if (!Engine.Building) Activate(root);
                return;
            }
            foreach (GameObject go in wasActive)
                foreach (MonoBehaviour b in Behaviours(go))
                {
                    Scheduler.Stop(c => ReferenceEquals(c.owner, b));
                    Disable(b);
                }
        }

        public static void Activate(GameObject root)
        {
            foreach (GameObject go in ActiveSubtree(root))
                foreach (MonoBehaviour b in Behaviours(go))
                    AwakeAndEnable(b);
        }

        /// <summary>Destroys at once: OnDisable (if enabled), then OnDestroy (if it had Awake).</summary>
        public static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject root:
                    List<GameObject> all = Subtree(root);
                    foreach (GameObject go in all)
                        foreach (MonoBehaviour b in Behaviours(go)) Disable(b);
                    foreach (GameObject go in all)
                        foreach (MonoBehaviour b in Behaviours(go))
                        {
                            Scheduler.Forget(b);
                            if (b.awoken) Send(b, Message.OnDestroy);
                        }
                    foreach (GameObject go in all)
                    {
                        go.destroyed = true;
                        foreach (Component c in go.components) c.destroyed = true;
                    }
                    root.transform.parentField?.children.Remove(root.transform);
                    root.transform.parentField = null;
                    Engine.ObjectsDestroyed();
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component component:
                    if (component is MonoBehaviour behaviour)
                    {
                        Scheduler.Forget(behaviour);
                        Disable(behaviour);
                        if (behaviour.awoken) Send(behaviour, Message.OnDestroy);
                    }
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                    Engine.ObjectsDestroyed();
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }
    }
}
