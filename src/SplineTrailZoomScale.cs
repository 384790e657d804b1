/*
 * Sets the height of a SplineTrailRenderer on the same object from the zoom level.
 * ZoomLevelChanged maps zoom 0 to 30 linearly from scaleHeightMax down to scaleHeightMin and
 * writes the result to the trail. Awake must run first so that the renderer reference is set.
 */
using UnityEngine;
using UnityEngine.Splines;

public class SplineTrailZoomScale : MonoBehaviour
{
    private SplineTrailRenderer splineTrail;
    private float scaledHeight = 0.05f; // setting a default value of a decent size
    [SerializeField] private float scaleHeightMin = 0.08f;
    [SerializeField] private float scaleHeightMax = 0.28f;

    void Awake()
    {
        // Initialized internal references to spline trail
        splineTrail = gameObject.GetComponent<SplineTrailRenderer>();
    }

    public void ZoomLevelChanged(float zoomLevel)
    {
        // Zoom is clamped to 0 to 30. With the defaults, zoom 15 gives 0.28 + 0.5 * (0.08 - 0.28)
        // = 0.18.
        scaledHeight = ScaleNumber(zoomLevel, 0f, 30f, scaleHeightMax, scaleHeightMin);
        splineTrail.height = scaledHeight;
    }

    public float ScaleNumber(float number, float minInput, float maxInput, float minOutput, float maxOutput)
    {
        if (number <= minInput) return minOutput;
        if (number > maxInput) return maxOutput;
        return ((number - minInput)/(maxInput - minInput)) * (maxOutput - minOutput) + minOutput;
    }
}
