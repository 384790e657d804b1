/*
 * Moves the camera in the ground plane while the left mouse button is held, as long as canMoveCam
 * is set. Each frame's screen delta is rotated by the camera's yaw, scaled by dragSpeed and
 * subtracted from the position, so the scene follows the cursor. Example: with yaw 0 and dragSpeed
 * 0.15, a 10-pixel drag right moves the camera by -1.5 on x. If a step would take |x| beyond
 * xLimit or |z| beyond zLimit, that axis stays put for the frame.
 */
using UnityEngine;

public class CameraControl : Singleton<CameraControl>
{
    private Vector3 dragOrigin;
    private Vector3 lastMousePosition;
    public bool canMoveCam;
    public float dragSpeed = .15f;
    public float xLimit;
    public float zLimit;

    // Update is called once per frame
    void Update()
    {
        if(canMoveCam) {
            if (Input.GetMouseButtonDown(0))
            {
                // The press frame only records the start point, so the first drag delta is
                // measured from where the button went down.
                lastMousePosition = Input.mousePosition;
            } 
            else if (Input.GetMouseButton(0))
            {
                Vector3 deltaMousePosition = Input.mousePosition - lastMousePosition;
                MoveCamera(deltaMousePosition.x, deltaMousePosition.y);
                lastMousePosition = Input.mousePosition;
            }
        }
    }

    void MoveCamera(float xInput, float zInput) {
        var newZDrag = ((Mathf.Cos(transform.eulerAngles.y * Mathf.PI / 180) * zInput) - (Mathf.Sin(transform.eulerAngles.y * Mathf.PI / 180) * xInput)) * dragSpeed;
        var newXDrag = ((Mathf.Sin(transform.eulerAngles.y * Mathf.PI / 180) * zInput) + (Mathf.Cos(transform.eulerAngles.y * Mathf.PI / 180) * xInput)) * dragSpeed;
        if(Mathf.Abs(-newXDrag + transform.position.x) > xLimit) {
            newXDrag = 0;
        }
        if(Mathf.Abs(-newZDrag + transform.position.z) > zLimit) {
            newZDrag = 0;
        }
        transform.position += new Vector3(-newXDrag, 0, -newZDrag);
    }
}
