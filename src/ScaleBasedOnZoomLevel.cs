using UnityEngine;

/// <summary>
/// Scales its own transform uniformly from the camera zoom level, clamping outside the 0 to 30 zoom
/// range.
/// </summary>
public class ScaleBasedOnZoomLevel : MonoBehaviour
{
	private float zoomScaleVal = 0.05f; // setting a default value of a decent size
	[SerializeField] private float zoomScaleMin = 0.05f; // setting a default value of a decent size
	[SerializeField] private float zoomScaleMax = 0.12f; // setting a default value of a decent size

    public void ZoomLevelChanged(float zoomLevel)
    {
        // Output range is passed max-first, so zoom 0 gives zoomScaleMax and zoom 30 gives
        // zoomScaleMin; zoom 15 gives 0.085 with the defaults.
        zoomScaleVal = ScaleNumber(zoomLevel, 0f, 30f, zoomScaleMax, zoomScaleMin);
        transform.localScale = new Vector3(zoomScaleVal, zoomScaleVal, zoomScaleVal);
    }

    /// <summary>
    /// Linear remap with clamping; the lower bound is inclusive and the upper bound exclusive,
    /// which give the same endpoint values.
    /// </summary>
    public float ScaleNumber(float number, float minInput, float maxInput, float minOutput, float maxOutput)
    {
        if (number <= minInput) return minOutput;
        if (number > maxInput) return maxOutput;
        return ((number - minInput)/(maxInput - minInput)) * (maxOutput - minOutput) + minOutput;
    }
}
