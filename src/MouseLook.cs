/*
 * Rotates the object with the mouse while the right button is held, adding scaled axis deltas to
 * its world Euler angles; releasing the button snaps the rotation back to identity.
 * debugEnableMouseLook gates only the start of a rotation.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{


    private bool isRotating = false;
    public float mouseSensitivity = 20f;
    public float clampAngle = 80f;
    public bool debugEnableMouseLook = true;

    void Update()
    {
        if (debugEnableMouseLook && Input.GetMouseButtonDown(1))
        {
            isRotating = true;
        }

        else if (Input.GetMouseButtonUp(1))
        {
            isRotating = false;
            transform.rotation = Quaternion.identity;
        }

        if (isRotating == true)
        {


            float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
            float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity;

            transform.eulerAngles += new Vector3(-mouseY, mouseX, 0.0f);
        }
    }
}
