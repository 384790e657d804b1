// Stand-ins for the two store add-ons the scripts use: Joystick, an on-screen stick whose
// Horizontal the player sets, and SplineTrailRenderer, a trail of points dropped as its transform
// moves. The trail draws nothing; maxLength and height are only kept as drawing settings.
using System.Collections.Generic;
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal;
}

public class SplineTrailRenderer : MonoBehaviour
{
    public class TrailSpline
    {
        internal readonly List<Vector3> points = new List<Vector3>();

        public float Length()
        {
            float length = 0;
            for (int i = 1; i < points.Count; i++) length += Vector3.Distance(points[i - 1], points[i]);
            return length;
        }

        /// <summary>The direction of the trail at the given distance from its first point.</summary>
        public Vector3 FindTangentFromDistance(float distance)
        {
            for (int i = 1; i < points.Count; i++)
            {
                float d = Vector3.Distance(points[i - 1], points[i]);
                if (distance <= d || i == points.Count - 1) return (points[i] - points[i - 1]).normalized;
                distance -= d;
            }
            return Vector3.zero;
        }
    }

    public TrailSpline spline = new TrailSpline();
    /// <summary>How much of the trail, back from its newest point, is drawn.</summary>
    public float maxLength = 500f;
    public float height = 0.05f;

    Vector3? last;

    /// <summary>Empties the trail; the next one starts where the transform is now.</summary>
    public void Clear()
    {
        spline.points.Clear();
        last = transform.position;
    }

    void LateUpdate()
    {
        Vector3 position = transform.position;
        if (last.HasValue && Vector3.Distance(last.Value, position) > 0.01f)
        {
            if (spline.points.Count == 0) spline.points.Add(last.Value);
            spline.points.Add(position);
        }
        last = position;
    }
}
