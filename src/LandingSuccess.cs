/*
 * A trigger collider that publishes any entering object tagged "Player" on the aircraft-landed
 * channel, passing that object along; other colliders are ignored.
 */
using UnityEngine;

public class LandingSuccess : MonoBehaviour
{
    [SerializeField]
    private GameObjectEventChannel aircraftLandedChannel;

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            print("Aircraft landed: " + collider.gameObject.name + " publishing to GameObject Channel...");
            aircraftLandedChannel.Invoke(collider.gameObject);
        }
            
    }
}
