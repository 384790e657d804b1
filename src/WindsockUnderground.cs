/*
 * Each frame, copies another windsock cloth's rotation, enabled state and external acceleration
 * onto this windsock, so the two move together.
 */
using UnityEngine;

public class WindsockUnderground : MonoBehaviour
{
    public GameObject myWindsock;
    public Cloth mySock;
    public GameObject parentWindsock;
    public Cloth parentSock;
    void Update()
    {
        myWindsock.transform.eulerAngles = parentSock.transform.eulerAngles;
        mySock.enabled = parentSock.enabled;
        mySock.externalAcceleration = parentSock.externalAcceleration;
    }
}
