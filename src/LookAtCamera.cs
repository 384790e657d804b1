using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Copies the camera's rotation rather than pointing at its position, so the object stays
        // parallel to the view plane.
        transform.rotation = Camera.main.transform.rotation;
    }
}
