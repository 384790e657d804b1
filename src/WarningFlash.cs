/*
 * While enabled, toggles the renderer material's emission keyword every 0.8 seconds, after a
 * random first delay of 0.1 to 2.9 seconds. Disabling stops the toggling and leaves the emission
 * off.
 */
using UnityEngine;

public class WarningFlash : MonoBehaviour
{
    bool isFlash;
    private void OnEnable()
    {
        InvokeRepeating("Flash", Random.Range(1, 30) * 0.1f, .8f);
    }

    private void OnDisable()
    {
        CancelInvoke("Flash");
        if (isFlash)
        {
            Flash();
        }
    }

    void Flash()
    {
        if (isFlash)
        {
            gameObject.GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
            isFlash = false;

        }
        else
        {
            gameObject.GetComponent<Renderer>().material.EnableKeyword("_EMISSION");
            isFlash = true;
        }
    }

}
