using UnityEngine;

public class WindDirCamera : MonoBehaviour
{
    public Transform WindSock;


    // Update is called once per frame
    void Update()
    {
        // Follows the windsock every frame, held 10 units above it.
        gameObject.transform.position = new Vector3(WindSock.position.x, WindSock.position.y+ 10, WindSock.position.z);
    }
}
