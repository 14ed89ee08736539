// Stand-in for Unity's engine (UnityEngine): colliders as world boxes, and OnTriggerEnter when two start to overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }

    public class Collider : Component
    {
        [SerializeField] bool enabledValue = true;

        public bool enabled { get => enabledValue; set => enabledValue = value; }

        /// <summary>The axis-aligned world box around the collider.</summary>
        public Bounds bounds => WorldBounds();

        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>The box's corners through the world matrix, boxed again along the world axes.</summary>
        internal override Bounds WorldBounds()
        {
            Affine m = transform.WorldMatrix();
            Vector3 c = m.MultiplyPoint(center), e = size * 0.5f;
            var extents = new Vector3(
                Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
            return new Bounds(c, extents * 2f);
        }
    }

    /// <summary>Once a frame: pairs of enabled colliders on active objects that overlap now and did not last frame.</summary>
    internal static class Physics
    {
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        public static void Clear() => touching.Clear();

        public static void Step()
        {
            var live = new List<(Collider collider, Vector3 min, Vector3 max)>();
            foreach (Collider c in Engine.colliders)
            {
                if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                Bounds box = c.WorldBounds();
                live.Add((c, box.min, box.max));
            }
            live.Sort((a, b) => a.min.z.CompareTo(b.min.z));

            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider first, Collider second)>();
            for (int i = 0; i < live.Count; i++)
            {
                var (_, min, max) = live[i];
                for (int j = i + 1; j < live.Count && live[j].min.z < max.z; j++)
                {
                    Vector3 otherMin = live[j].min, otherMax = live[j].max;
                    if (!(min.x < otherMax.x && otherMin.x < max.x && min.y < otherMax.y && otherMin.y < max.y)) continue;
                    Collider a = live[i].collider, b = live[j].collider;
                    if (a.GetInstanceID() > b.GetInstanceID()) (a, b) = (b, a);
                    var key = (a.GetInstanceID(), b.GetInstanceID());
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add((a, b));
                }
            }
            touching = now;

            entered.Sort((p, q) => p.first.GetInstanceID() != q.first.GetInstanceID()
                ? p.first.GetInstanceID().CompareTo(q.first.GetInstanceID())
                : p.second.GetInstanceID().CompareTo(q.second.GetInstanceID()));
            foreach (var (a, b) in entered)
            {
                // Unlike Unity, no Rigidbody and no isTrigger flag are needed: any two overlapping
                // boxes send OnTriggerEnter both ways. OnTriggerStay, OnTriggerExit and collision
                // messages are never sent.
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
        }

        static void SendTrigger(Collider self, Collider other)
        {
            if (self.destroyed) return;
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && !b.destroyed) Lifecycle.Send(b, Message.OnTriggerEnter, other);
        }
    }
}
