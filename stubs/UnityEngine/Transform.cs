// Stand-in for Unity's engine (UnityEngine): Transform and RectTransform (hierarchy, local and world placement).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Local position, rotation and scale under a parent; the world values compose the parents'
    /// (world point = parent.TransformPoint(localPosition + localRotation * (localScale * p))).
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = Quaternion.Normalize(value); }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 localEulerAngles
        {
            get => localRotationValue.eulerAngles;
            set => localRotationValue = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parentField is null ? localPositionValue : parentField.TransformPoint(localPositionValue);
            set => localPositionValue = parentField is null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField is null ? localRotationValue : parentField.rotation * localRotationValue;
            set => localRotation = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parentField is null ? localScaleValue : Vector3.Scale(parentField.lossyScale, localScaleValue);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentField is null ? inParent : parentField.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentField is null ? point : parentField.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
            return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
        }

        /// <summary>Local to world, as one matrix (used for collider boxes).</summary>
        internal Affine WorldMatrix()
        {
            Affine local = Affine.TRS(localPositionValue, localRotationValue, localScaleValue);
            return parentField is null ? local : parentField.WorldMatrix() * local;
        }

        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        // Hierarchy

        public Transform parent
        {
            get => parentField;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>Reparents; objects whose activeInHierarchy changes get OnEnable/OnDisable.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent is object && parent.destroyed) parent = null;
            if (ReferenceEquals(parent, parentField)) return;
            for (Transform p = parent; p is object; p = p.parentField)
                if (ReferenceEquals(p, this)) throw new InvalidOperationException("A transform cannot be parented under itself.");
            Lifecycle.ChangeHierarchy(gameObject, () => SetParentQuiet(parent, worldPositionStays));
        }

        internal void SetParentQuiet(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, scale = lossyScale;
            Quaternion worldRotation = rotation;
            parentField?.children.Remove(this);
            parentField = parent;
            parent?.children.Add(this);
            gameObjectField.RefreshActive();
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
            Vector3 parentScale = parent is null ? Vector3.one : parent.lossyScale;
            localScaleValue = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
        }

        internal void CopyLocalTo(Transform other)
        {
            other.localPositionValue = localPositionValue;
            other.localRotationValue = localRotationValue;
            other.localScaleValue = localScaleValue;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Finds a descendant by a path of child names ("A/B"), each step among direct children.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                    if (child.gameObjectField.name == part) { next = child; break; }
                if (next is null) return null;
                current = next;
            }
            return current;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub; Unity reorders root objects within
            // the scene.
            if (parentField is null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(Math.Max(0, Math.Min(index, parentField.children.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>The direct children, in order (a snapshot, so the loop may reparent them).</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            // With no anchors or pivot here, this is just localPosition's x and y; in Unity it is
            // the pivot's offset from the anchors' reference point, which in general differs from
            // localPosition.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D
        {
            get => localPosition;
            set => localPosition = value;
        }
    }

    /// <summary>A 3x4 affine matrix: rotation and scale (m) and translation (t).</summary>
    internal struct Affine
    {
        public float m00, m01, m02, m10, m11, m12, m20, m21, m22, tx, ty, tz;

        public static Affine TRS(Vector3 t, Quaternion r, Vector3 s)
        {
            float xx = r.x * r.x, yy = r.y * r.y, zz = r.z * r.z, xy = r.x * r.y, xz = r.x * r.z, yz = r.y * r.z;
            float wx = r.w * r.x, wy = r.w * r.y, wz = r.w * r.z;
            return new Affine
            {
                m00 = (1 - 2 * (yy + zz)) * s.x, m01 = 2 * (xy - wz) * s.y, m02 = 2 * (xz + wy) * s.z,
                m10 = 2 * (xy + wz) * s.x, m11 = (1 - 2 * (xx + zz)) * s.y, m12 = 2 * (yz - wx) * s.z,
                m20 = 2 * (xz - wy) * s.x, m21 = 2 * (yz + wx) * s.y, m22 = (1 - 2 * (xx + yy)) * s.z,
                tx = t.x, ty = t.y, tz = t.z,
            };
        }

        public Vector3 MultiplyPoint(Vector3 p) => new Vector3(
            m00 * p.x + m01 * p.y + m02 * p.z + tx,
            m10 * p.x + m11 * p.y + m12 * p.z + ty,
            m20 * p.x + m21 * p.y + m22 * p.z + tz);

        public static Affine operator *(Affine a, Affine b) => new Affine
        {
            m00 = a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20,
            m01 = a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21,
            m02 = a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22,
            m10 = a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20,
            m11 = a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21,
            m12 = a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22,
            m20 = a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20,
            m21 = a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21,
            m22 = a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22,
            tx = a.m00 * b.tx + a.m01 * b.ty + a.m02 * b.tz + a.tx,
            ty = a.m10 * b.tx + a.m11 * b.ty + a.m12 * b.tz + a.ty,
            tz = a.m20 * b.tx + a.m21 * b.ty + a.m22 * b.tz + a.tz,
        };
    }
}
