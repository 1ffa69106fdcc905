// Stands in for UnityEngine.Transform and RectTransform (hierarchy, local/world placement, UI rect layout).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each Transform keeps only its local position, rotation and scale, and recomputes world
    /// values by walking up the parent chain on every read. Scale is carried as a per-axis product
    /// and applied before rotation, so under a rotated, non-uniformly scaled parent, world points
    /// and lossyScale differ from Unity, whose full matrices can skew. RectTransform derives its
    /// local position from anchors, pivot and the parent rect.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 lpos;
        [NonSerialized] internal Quaternion lrot = Quaternion.identity;
        [NonSerialized] internal Vector3 lscale = Vector3.one;

        internal virtual Vector3 LocalPos { get => lpos; set => lpos = value; }
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => LocalPos; set => LocalPos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 lossyScale => parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale);
        public Vector3 position
        {
            get => parentT == null ? LocalPos : parentT.TransformPoint(LocalPos);
            set => LocalPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lrot : parentT.rotation * lrot;
            set => lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (var t = p; t != null; t = t.parentT) if (t == this) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; lscale = p == null ? ws : Div(ws, p.lossyScale); }
            Host.Reparented(go, was);
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        public int GetSiblingIndex() => parentT == null ? Host.RootIndex(this) : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // Root transforms keep their order here, unlike Unity, which reorders the root objects
            // of the scene.
            if (parentT == null) return;
            var l = parentT.children; l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position = position + (relativeTo == Space.Self ? rotation * translation : translation);
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo) => Apply(Quaternion.Euler(eulers.x, eulers.y, eulers.z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo) => Apply(Quaternion.AngleAxis(angle, axis), relativeTo);
        void Apply(Quaternion q, Space s) { if (s == Space.Self) lrot = lrot * q; else rotation = q * rotation; }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // swaps this plain Transform for a RectTransform (AddComponent<RectTransform>)
        internal void ReplaceWith(Transform n)
        {
            n.go = go; n.parentT = parentT; n.children = children; n.lrot = lrot; n.lscale = lscale; n.LocalPos = lpos;
            foreach (var c in children) c.parentT = n;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = n;
            go.comps[go.comps.IndexOf(this)] = n;
            go.tr = n;
            destroyed = true;
        }
        internal virtual void CopyLocal(Transform s) { lpos = s.lpos; lrot = s.lrot; lscale = s.lscale; }

        internal static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    public sealed class RectTransform : Transform
    {
        [NonSerialized] Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), aPos, size = new Vector2(100, 100);
        [NonSerialized] float z;

        Vector2 ParentSize { get { var p = parentT as RectTransform; return p == null ? Vector2.zero : p.rect.size; } }
        Vector2 RefPoint()
        {
            var p = parentT as RectTransform;
            if (p == null) return Vector2.zero;
            var r = p.rect;
            return new Vector2(r.x + r.width * (aMin.x + (aMax.x - aMin.x) * piv.x), r.y + r.height * (aMin.y + (aMax.y - aMin.y) * piv.y));
        }
        internal override Vector3 LocalPos
        {
            get { var r = RefPoint(); return new Vector3(r.x + aPos.x, r.y + aPos.y, z); }
            set { var r = RefPoint(); aPos = new Vector2(value.x - r.x, value.y - r.y); z = value.z; }
        }
        internal override void CopyLocal(Transform s)
        {
            base.CopyLocal(s);
            var o = (RectTransform)s;
            aMin = o.aMin; aMax = o.aMax; piv = o.piv; aPos = o.aPos; size = o.size; z = o.z;
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                float w = ps.x * (aMax.x - aMin.x) + size.x, h = ps.y * (aMax.y - aMin.y) + size.y;
                return new Rect(-piv.x * w, -piv.y * h, w, h);
            }
        }
        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Vector2 pivot { get => piv; set => piv = value; }
        public Vector2 anchoredPosition { get => aPos; set => aPos = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 offsetMin
        {
            get => new Vector2(aPos.x - size.x * piv.x, aPos.y - size.y * piv.y);
            set { var max = offsetMax; size = max - value; aPos = new Vector2(value.x + size.x * piv.x, value.y + size.y * piv.y); }
        }
        public Vector2 offsetMax
        {
            get => new Vector2(aPos.x + size.x * (1 - piv.x), aPos.y + size.y * (1 - piv.y));
            set { var min = offsetMin; size = value - min; aPos = new Vector2(min.x + size.x * piv.x, min.y + size.y * piv.y); }
        }
        // corners: bottom-left, top-left, top-right, bottom-right, in world space
        public void GetWorldCorners(Vector3[] corners)
        {
            // A null or short array throws here, where Unity logs an error and returns.
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.x, r.y, 0));
            corners[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0));
            corners[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
            corners[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0));
        }
    }
}
