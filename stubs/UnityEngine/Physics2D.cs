// Stand-in for Unity's engine (UnityEngine): 2D colliders. No solver: once a frame the enabled colliders are tested for overlap
// (boxes as world-space AABBs, circles) and OnTriggerEnter2D/OnTriggerExit2D go to both sides when at least one of the two is a
// trigger. Unlike Unity, no Rigidbody2D is needed for a trigger contact.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private Vector2 m_Offset;
        private bool m_IsTrigger;

        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        /// <summary>World centre; for a box the half size of its world AABB, for a circle (r, r).</summary>
        internal abstract void Shape(out Vector2 center, out Vector2 half, out bool circle);

        internal Vector2 WorldCenter => transform.TransformPoint(m_Offset);
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = new Vector2(1f, 1f);
        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override void Shape(out Vector2 center, out Vector2 half, out bool circle)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float hx = Math.Abs(m_Size.x * s.x) * 0.5f, hy = Math.Abs(m_Size.y * s.y) * 0.5f;
            float a = t.eulerAngles.z * Mathf.Deg2Rad, cos = Math.Abs((float)Math.Cos(a)), sin = Math.Abs((float)Math.Sin(a));
            center = WorldCenter;
            // Overlap uses this axis-aligned box around the rotated box, unlike Unity, which tests
            // the rotated shape exactly. A 1 by 1 box turned 45° gets half = (0.707, 0.707), so
            // its triggers also fire in the empty corners of that square.
            half = new Vector2(cos * hx + sin * hy, sin * hx + cos * hy);
            circle = false;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override void Shape(out Vector2 center, out Vector2 half, out bool circle)
        {
            Vector3 s = transform.lossyScale;
            float r = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            center = WorldCenter;
            half = new Vector2(r, r);
            circle = true;
        }
    }

    internal static class Physics2D
    {
        private static Dictionary<(int, int), (Collider2D a, Collider2D b)> s_Contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        internal static void Reset() => s_Contacts.Clear();

        private static bool Overlaps(Vector2 c1, Vector2 h1, bool circle1, Vector2 c2, Vector2 h2, bool circle2)
        {
            if (circle1 && circle2) return (c1 - c2).sqrMagnitude < (h1.x + h2.x) * (h1.x + h2.x);
            if (!circle1 && !circle2) return Math.Abs(c1.x - c2.x) < h1.x + h2.x && Math.Abs(c1.y - c2.y) < h1.y + h2.y;
            if (circle1) return Overlaps(c2, h2, false, c1, h1, true);
            var closest = new Vector2(Mathf.Clamp(c2.x, c1.x - h1.x, c1.x + h1.x), Mathf.Clamp(c2.y, c1.y - h1.y, c1.y + h1.y));
            return (closest - c2).sqrMagnitude < h2.x * h2.x;
        }

        /// <summary>Sweep along x over world AABBs, exact test, then Enter/Exit against last frame's contacts.</summary>
        internal static void TriggerPass()
        {
            var shapes = new List<(Collider2D col, Vector2 c, Vector2 h, bool circle)>();
            foreach (Object o in Engine.FindObjects(typeof(Collider2D), false))
            {
                var col = (Collider2D)o;
                if (!col.m_Enabled) continue;
                col.Shape(out Vector2 c, out Vector2 h, out bool circle);
                shapes.Add((col, c, h, circle));
            }
            shapes.Sort((p, q) => (p.c.x - p.h.x).CompareTo(q.c.x - q.h.x));
            var current = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                var a = shapes[i];
                for (int j = i + 1; j < shapes.Count && shapes[j].c.x - shapes[j].h.x < a.c.x + a.h.x; j++)
                {
                    var b = shapes[j];
                    if ((!a.col.isTrigger && !b.col.isTrigger) || !Overlaps(a.c, a.h, a.circle, b.c, b.h, b.circle)) continue;
                    bool aFirst = a.col.m_InstanceID < b.col.m_InstanceID;
                    Collider2D x = aFirst ? a.col : b.col, y = aFirst ? b.col : a.col;
                    current[(x.m_InstanceID, y.m_InstanceID)] = (x, y);
                }
            }
            var previous = s_Contacts;
            s_Contacts = current;
            foreach (var p in previous)
            {
                if (!current.ContainsKey(p.Key)) Dispatch(p.Value.a, p.Value.b, "OnTriggerExit2D");
            }
            // A pair found in both frames gets no message, unlike Unity, which also sends
            // OnTriggerStay2D while two colliders stay in contact.
            foreach (var p in current)
            {
                if (!previous.ContainsKey(p.Key)) Dispatch(p.Value.Item1, p.Value.Item2, "OnTriggerEnter2D");
            }
        }

        private static void Dispatch(Collider2D a, Collider2D b, string message)
        {
            Send(a, b, message);
            Send(b, a, message);
        }

        /// <summary>To every MonoBehaviour of the collider's object, enabled or not, as Unity does.</summary>
        private static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self.m_Destroyed) return;
            foreach (Component c in self.m_GameObject.m_Components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_Destroyed) Engine.Send(c, message, other, true);
            }
        }
    }
}
