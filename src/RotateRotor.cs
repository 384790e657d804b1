/*
 * Spins this object about its local z axis at -360 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RotateRotor : MonoBehaviour
{
    private float degreesPerSecond = -360.0f;

    void Update()
    {
        transform.Rotate(new Vector3(0, 0, degreesPerSecond) * Time.deltaTime);
    }
}
