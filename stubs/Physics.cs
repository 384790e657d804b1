// Stand-in for the engine's physics and cameras (UnityEngine): box and sphere colliders as simple
// bounds, trigger enter/exit sent once per new or ended overlap after each fixed step, raycasts and
// sphere overlaps with a layer mask, layers by name, and orthographic or perspective cameras that
// turn screen points into rays and back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
        internal virtual Vector3 Center => transform.position;
        internal virtual Vector3 Extents => Vector3.zero;
        internal virtual bool IsSphere => false;
        internal float Radius => Extents.x;

        internal bool Overlaps(Collider o)
        {
            if (IsSphere && o.IsSphere) return Vector3.Distance(Center, o.Center) <= Radius + o.Radius;
            if (IsSphere || o.IsSphere)
            {
                Collider s = IsSphere ? this : o, b = IsSphere ? o : this;
                return DistanceToBox(s.Center, b) <= s.Radius;
            }
            // Boxes are treated as axis-aligned in world space, so the transform's rotation is
            // ignored here (only its scale and position count), while Unity's box collider turns
            // with its transform.
            Vector3 d = Center - o.Center, e = Extents + o.Extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }

        static float DistanceToBox(Vector3 p, Collider box)
        {
            Vector3 c = box.Center, e = box.Extents;
            float dx = Math.Max(Math.Abs(p.x - c.x) - e.x, 0), dy = Math.Max(Math.Abs(p.y - c.y) - e.y, 0), dz = Math.Max(Math.Abs(p.z - c.z) - e.z, 0);
            return MathF.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>Distance along the ray to the first point inside this collider, or null.</summary>
        internal float? Intersect(Ray ray)
        {
            // When the ray starts inside a collider, a box gives distance 0 and a sphere the
            // distance to its far side, so it counts as a hit, while Unity's raycasts do not
            // detect colliders that contain the ray's origin.
            Vector3 o = ray.origin - Center, d = ray.direction;
            if (IsSphere)
            {
                float b = Vector3.Dot(o, d), c = Vector3.Dot(o, o) - Radius * Radius, disc = b * b - c;
                if (disc < 0) return null;
                float t = -b - MathF.Sqrt(disc);
                if (t < 0) t = -b + MathF.Sqrt(disc);
                return t < 0 ? (float?)null : Math.Max(t, 0);
            }
            float tMin = 0, tMax = float.MaxValue;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, ea = { Extents.x, Extents.y, Extents.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(da[i]) < 1e-8f) { if (Math.Abs(oa[i]) > ea[i]) return null; continue; }
                float t1 = (-ea[i] - oa[i]) / da[i], t2 = (ea[i] - oa[i]) / da[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return null;
            }
            return tMin;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center => transform.TransformPoint(center);
        internal override Vector3 Extents
        {
            get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2; }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override bool IsSphere => true;
        internal override Vector3 Center => transform.TransformPoint(center);
        internal override Vector3 Extents
        {
            get { Vector3 s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Vector3(r, r, r); }
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        /// <summary>The project's layer names by index, as its tag manager holds them; the host adds its own.</summary>
        public static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(Names, name);
        public static int GetMask(params string[] names) =>
            names.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | (1 << i));
    }

    public static class Physics
    {
        const int IgnoreRaycast = 1 << 2;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int mask) => Engine.FindObjects(typeof(Collider)).Cast<Collider>()
            .Where(c => c.Live && (mask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray, out hitInfo, maxDistance, ~IgnoreRaycast);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            // The Ignore Raycast layer is removed even from an explicit mask that includes it,
            // while Unity's raycast hits that layer when the given mask asks for it.
            foreach (var c in Colliders(layerMask & ~IgnoreRaycast))
            {
                float? t = c.Intersect(ray);
                if (t.HasValue && t.Value <= best)
                {
                    best = t.Value;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = t.Value, point = ray.GetPoint(t.Value) };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var probe = new ProbeCollider { at = position, r = radius };
            return Colliders(layerMask).Where(c => c.Overlaps(probe)).ToArray();
        }

        class ProbeCollider : Collider
        {
            internal Vector3 at;
            internal float r;
            internal override bool IsSphere => true;
            internal override Vector3 Center => at;
            internal override Vector3 Extents => new Vector3(r, r, r);
        }

        /// <summary>After each fixed step: OnTriggerEnter for each new overlap, OnTriggerExit for each ended one between live colliders.</summary>
        internal static void SimulateTriggers()
        {
            var live = Colliders(~0).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].gameObject != live[j].gameObject && live[i].Overlaps(live[j]))
                        now.Add((live[i], live[j]));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Notify(pair, "OnTriggerEnter");
            // A collider disabled or deactivated inside a trigger gets no exit, as in the engine.
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Notify(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>Trigger messages reach disabled scripts too, as the engine sends them.</summary>
        static void Notify((Collider a, Collider b) pair, string message)
        {
            foreach (var m in pair.a.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, pair.b);
            foreach (var m in pair.b.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, message, pair.a);
        }

        internal static void Reset() => touching.Clear();
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// New cameras start orthographic in this stub, while a Camera added in Unity starts with a
        /// perspective projection.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => Engine.FindObjects(typeof(Camera)).Cast<Camera>()
            .FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float Aspect => Screen.width * rect.width / (Screen.height * rect.height);

        Vector2 Viewport(Vector3 p) => new Vector2((p.x / Screen.width - rect.x) / rect.width, (p.y / Screen.height - rect.y) / rect.height);

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector2 v = Viewport(p);
            float dx = (v.x - 0.5f) * 2, dy = (v.y - 0.5f) * 2;
            if (orthographic)
                return new Ray(transform.position + transform.right * (dx * orthographicSize * Aspect) + transform.up * (dy * orthographicSize), transform.forward);
            float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Ray(transform.position, transform.forward + transform.right * (dx * tan * Aspect) + transform.up * (dy * tan));
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Ray r = ScreenPointToRay(p);
            return orthographic ? r.GetPoint(p.z) : r.GetPoint(p.z / Math.Max(Vector3.Dot(r.direction, transform.forward), 1e-6f));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float vx, vy;
            if (orthographic) { vx = local.x / (2 * orthographicSize * Aspect) + 0.5f; vy = local.y / (2 * orthographicSize) + 0.5f; }
            else
            {
                float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2), z = Math.Max(local.z, 1e-6f);
                vx = local.x / (2 * z * tan * Aspect) + 0.5f; vy = local.y / (2 * z * tan) + 0.5f;
            }
            return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, local.z);
        }
    }
}
