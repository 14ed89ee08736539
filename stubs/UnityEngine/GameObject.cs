// Stand-in for Unity's engine (UnityEngine): GameObject, with activation and component lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object", false) { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            transform = rectTransform ? new RectTransform() : new Transform();
            transform.gameObjectField = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;

        public string tag
        {
            get => tagValue;
            // Any string is accepted here, and null or empty becomes "Untagged", unlike Unity,
            // which throws for a tag not defined in the tag manager.
            set => tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => tagValue == tag;

        public bool activeSelf => activeSelfField;

        /// <summary>Kept up to date by SetActive and SetParent (see RefreshActive).</summary>
        public bool activeInHierarchy => activeInHierarchyField && !destroyed;

        internal bool activeInHierarchyField = true;

        /// <summary>Recomputes activeInHierarchy for this object and its descendants.</summary>
        internal void RefreshActive()
        {
            Transform parent = transform.parentField;
            activeInHierarchyField = activeSelfField && (parent is null || parent.gameObjectField.activeInHierarchyField);
            foreach (Transform child in transform.children) child.gameObjectField.RefreshActive();
        }

        /// <summary>Sends OnEnable/OnDisable (and a first Awake) to the objects whose activeInHierarchy changes.</summary>
        public void SetActive(bool value)
        {
            if (destroyed || activeSelfField == value) return;
            Lifecycle.ChangeHierarchy(this, () =>
            {
                activeSelfField = value;
                RefreshActive();
            });
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                throw new ArgumentException("A GameObject has exactly one Transform.");
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (require.type != null && GetComponent(require.type) == null) AddComponent(require.type);
            Component component = AttachQuiet(componentType);
            if (component is MonoBehaviour behaviour && !Engine.Building && activeInHierarchy)
                Lifecycle.AwakeAndEnable(behaviour);
            return component;
        }

        /// <summary>Adds a component without sending any message (Instantiate and AddComponent use it).</summary>
        internal Component AttachQuiet(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObjectField = this;
            components.Add(component);
            Engine.Register(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed) return found;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        /// <summary>Self first, then the children depth first; inactive objects only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObjectField.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (GameObject go in Lifecycle.Subtree(this))
                if (includeInactive || go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }

        internal override Object CloneAsset() => throw new InvalidOperationException();
    }
}
