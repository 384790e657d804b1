/*
 * Switches the emission keyword on this object's material to follow shouldLight, which TurnOnLight
 * sets. FixedUpdate only changes the keyword when the requested state differs from lightOn.
 * Disabling clears the request, so after re-enabling the ring goes dark on its first physics step.
 */
using UnityEngine;

public class TrafficPoint_Ring : MonoBehaviour
{
    public bool shouldLight;
    private bool lightOn;

    void Awake()
    {
        gameObject.GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
        lightOn = false;
        shouldLight = false;
    }

    void OnDisable()
    {
        shouldLight = false;
    }

    void FixedUpdate()
    {
        if (shouldLight == true && lightOn == false)
        {
            gameObject.GetComponent<Renderer>().material.EnableKeyword("_EMISSION");
            lightOn = true;
        }
        else if (shouldLight == false && lightOn == true)
        {
            gameObject.GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
            lightOn = false;
        }
    }

    public void TurnOnLight(bool enable)
    {
        shouldLight = enable;
    }

}
