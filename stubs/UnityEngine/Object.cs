// Stand-in for Unity's engine (UnityEngine): the base Object, with destroyed-is-null, Destroy and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objectName = "";

        /// <summary>Set once the object is destroyed; from then on it compares equal to null.</summary>
        internal bool destroyed;

        public string name
        {
            get => GetObjectName();
            set => SetObjectName(value);
        }

        internal virtual string GetObjectName() => objectName;
        internal virtual void SetObjectName(string value) => objectName = value ?? "";

        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Unlike Unity, this tests only reference identity. A destroyed object's Equals(null) is
        /// therefore false here, though Unity's Equals treats a destroyed object as equal to null.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>Destroys at the end of the current frame, or at once when called outside a frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (Engine.InFrame) Engine.QueueDestroy(obj);
            else Lifecycle.DestroyNow(obj);
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, null, false, position, rotation);

        public static Object Instantiate(Object original, Transform parent) =>
            Cloner.Clone(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) =>
            Cloner.Clone(original, parent, worldPositionStays, null, null);

        /// <summary>Copy of a plain (non-scene) object: overridden by assets that have state.</summary>
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            copy.instanceId = ++nextId;
            copy.name = name + "(Clone)";
            return copy;
        }
    }

    /// <summary>Values that Instantiate copies by making a new one rather than sharing (UnityEvent).</summary>
    internal interface ICopiedOnInstantiate
    {
        object CopyForClone();
    }

    /// <summary>Instantiate: clones a GameObject hierarchy with its components' serialized fields.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>();
            GameObject cloneRoot = CloneObjects(sourceRoot, map);
            cloneRoot.name = sourceRoot.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);

            Transform t = cloneRoot.transform;
            if (parent != null) t.SetParentQuiet(parent, worldPositionStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;

            if (!Engine.Building && cloneRoot.activeInHierarchy) Lifecycle.Activate(cloneRoot);
            return map[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform);
            clone.activeSelfField = source.activeSelf;
            clone.RefreshActive();
            clone.tag = source.tag;
            source.transform.CopyLocalTo(clone.transform);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                map[c] = clone.AttachQuiet(c.GetType());
            }
            foreach (Transform child in source.transform)
            {
                GameObject childClone = CloneObjects(child.gameObject, map);
                childClone.transform.SetParentQuiet(clone.transform, false);
            }
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var field in Serialization.Fields(from.GetType()))
                field.SetValue(to, Remap(field.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case System.Collections.IList list when value.GetType().IsGenericType &&
                                                         value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                case ICopiedOnInstantiate copied:
                    return copied.CopyForClone();
                // Any other reference value is shared between the original and the clone. Unity
                // deep-copies instances of [Serializable] classes, so here an edited field on one
                // shows through on the other.
                default:
                    return value;
            }
        }
    }

    /// <summary>Which fields Unity would serialize, and so Instantiate copies.</summary>
    internal static class Serialization
    {
        static readonly Dictionary<Type, List<System.Reflection.FieldInfo>> cache = new Dictionary<Type, List<System.Reflection.FieldInfo>>();

        public static List<System.Reflection.FieldInfo> Fields(Type type)
        {
            if (cache.TryGetValue(type, out var list)) return list;
            list = new List<System.Reflection.FieldInfo>();
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Every public instance field is taken whatever its type, so a public
                    // Dictionary or a non-serializable class field is carried into the clone.
                    // Unity skips such types, leaving the clone with its constructor's value.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            }
            cache[type] = list;
            return list;
        }
    }
}
