// Stand-in for Unity's Transform and RectTransform: parent/children, sibling order, local and
// world position/rotation/scale (TRS chain), TransformPoint, Translate, Rotate.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parent_ != null) t = t.parent_; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, whereas Unity reorders root objects within
            // the scene.
            if (parent_ == null) return;
            parent_.children.Remove(this);
            parent_.children.Insert(System.Math.Min(System.Math.Max(index, 0), parent_.children.Count), this);
        }

        /// <summary>A direct child by name, or a path "a/b" below this transform.</summary>
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent_) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parent_ != null) parent_.children.Remove(this);
            else Engine.roots.Remove(go);
            parent_ = p;
            if (p != null) p.children.Add(this);
            else if (!go.isAsset) Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos;
                localRotation = p == null ? rot : Quaternion.Inverse(p.rotation) * rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive) Engine.Activate(go);
            else if (wasActive && !nowActive) Engine.Deactivate(go);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        Vector3 Local(Vector3 p) { return localPosition + localRotation * Vector3.Scale(localScale, p); }
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = Local(p);
            return parent_ == null ? v : parent_.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parent_ == null ? p : parent_.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (q - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
            set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }
        public Vector3 lossyScale { get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
    }

    /// <summary>
    /// A RectTransform with centred anchors: anchoredPosition is the local position, rect is the
    /// sizeDelta centred on the pivot.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>Stretching anchors (0,0)-(1,1) add the parent's size to sizeDelta, as a panel filling its parent.</summary>
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Rect rect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                Rect pr = p == null ? new Rect() : p.rect;
                float w = sizeDelta.x + pr.width * (anchorMax.x - anchorMin.x), h = sizeDelta.y + pr.height * (anchorMax.y - anchorMin.y);
                return new Rect(-w / 2, -h / 2, w, h);
            }
        }
        public Vector2 offsetMin
        {
            get { return new Vector2(localPosition.x - sizeDelta.x / 2, localPosition.y - sizeDelta.y / 2); }
            set { SetEdges(value, offsetMax); }
        }
        public Vector2 offsetMax
        {
            get { return new Vector2(localPosition.x + sizeDelta.x / 2, localPosition.y + sizeDelta.y / 2); }
            set { SetEdges(offsetMin, value); }
        }
        void SetEdges(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            localPosition = new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, localPosition.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point to the rect's local point; the screen centre is the canvas origin.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the result is always true, whereas Unity projects through
            // the camera for canvases that are not screen-space overlay and returns false when the
            // point does not reach the rectangle's plane.
            Vector3 world = new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0);
            Transform root = rect.root;
            world = root.TransformPoint(world);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
