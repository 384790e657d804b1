// Stand-in for the engine's spline package (UnityEngine.Splines): a container holds one spline of
// knots in its local space, read as straight segments; positions and tangents are evaluated at
// 0..1 along its whole length, in world space.
using System.Collections.Generic;

namespace UnityEngine.Splines
{
    public class Spline
    {
        /// <summary>Knot positions in the container's local space.</summary>
        public List<Vector3> Knots = new List<Vector3>();
    }

    public class SplinePath<T> where T : Spline { }

    public class SplineContainer : MonoBehaviour
    {
        public Spline Spline = new Spline();

        List<Vector3> WorldKnots()
        {
            var points = new List<Vector3>();
            foreach (var k in Spline.Knots) points.Add(transform.TransformPoint(k));
            return points;
        }

        public float CalculateLength()
        {
            var p = WorldKnots();
            float length = 0;
            for (int i = 1; i < p.Count; i++) length += Vector3.Distance(p[i - 1], p[i]);
            return length;
        }

        /// <summary>The segment at fraction t of the length, and how far along it the point lies.</summary>
        (Vector3 from, Vector3 to, float along) Segment(float t)
        {
            var p = WorldKnots();
            if (p.Count == 0) return (Vector3.zero, Vector3.zero, 0);
            if (p.Count == 1) return (p[0], p[0], 0);
            float remaining = Mathf.Clamp01(t) * CalculateLength();
            for (int i = 1; i < p.Count; i++)
            {
                float d = Vector3.Distance(p[i - 1], p[i]);
                if (remaining <= d || i == p.Count - 1) return (p[i - 1], p[i], d == 0 ? 0 : Mathf.Clamp01(remaining / d));
                remaining -= d;
            }
            return (p[p.Count - 2], p[p.Count - 1], 1);
        }

        public Vector3 EvaluatePosition(float t)
        {
            var (from, to, along) = Segment(t);
            return from + (to - from) * along;
        }

        public Vector3 EvaluateTangent(float t)
        {
            var (from, to, _) = Segment(t);
            return (to - from).normalized;
        }
    }
}
