// Stand-in for the engine's Transform and RectTransform (UnityEngine): a parent/child hierarchy of
// positions, rotations and scales, and UI rects laid out by anchors, pivot, size and offsets. A UI
// element's world position is its screen position in pixels.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public virtual Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Transform parent { get => parentTf; set => SetParent(value, true); }
        public Transform root => parentTf == null ? this : parentTf.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 position
        {
            get => parentTf == null ? localPosition : parentTf.TransformPoint(localPosition);
            set => localPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTf == null ? localRotation : parentTf.rotation * localRotation;
            set => localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTf == null ? localScale : Vector3.Scale(parentTf.lossyScale, localScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// Lossy scale is applied along this transform's own axes. Under rotated, non-uniformly
        /// scaled parents this gives other points than Unity, which multiplies each ancestor's full
        /// matrix.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            parentTf?.children.Remove(this);
            parentTf = newParent;
            newParent?.children.Add(this);
            // Only position and rotation are kept here. Unity also changes localScale so that the
            // world scale stays the same.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Engine.ActivationChanged(go, wasActive);
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal bool MatchesPath(string[] parts, bool fromRoot)
        {
            Transform t = this;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.go.name != parts[i]) return false;
                t = t.parentTf;
            }
            return !fromRoot || t == null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition;
        float z;

        Rect ParentRect => parentTf is RectTransform p ? p.rect
            : parentTf == null ? new Rect(0, 0, Screen.width, Screen.height) : new Rect(0, 0, 0, 0);

        Vector2 AnchorReference
        {
            get
            {
                Rect p = ParentRect;
                Vector2 a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return p.min + Vector2.Scale(new Vector2(p.width, p.height), a);
            }
        }

        public override Vector3 localPosition
        {
            get { Vector2 v = AnchorReference + anchoredPosition; return new Vector3(v.x, v.y, z); }
            set { anchoredPosition = (Vector2)value - AnchorReference; z = value.z; }
        }

        public Rect rect
        {
            get
            {
                Rect p = ParentRect;
                float w = p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                float h = p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        internal void CopyPlacement(RectTransform from)
        {
            anchorMin = from.anchorMin; anchorMax = from.anchorMax; pivot = from.pivot;
            sizeDelta = from.sizeDelta; anchoredPosition = from.anchoredPosition; z = from.z;
        }

        /// <summary>The rect in screen pixels (rotation is not applied).</summary>
        internal Rect ScreenRect
        {
            get
            {
                Rect r = rect;
                Vector3 a = TransformPoint(r.min), b = TransformPoint(r.max);
                return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
            }
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.ScreenRect.Contains(screenPoint);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored, the point is taken at z 0, and the result is always true.
            // Unity uses the camera for canvases that are not overlays and returns false when the
            // point cannot be projected onto the rect's plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
