/*
 * Shows at most one label set at a time: both sets are hidden at Start, and each Activate method
 * shows its own set while hiding the other.
 */
using UnityEngine;

public class WorldLabels : MonoBehaviour
{
    [SerializeField] private GameObject rwyLabels;
    [SerializeField] private GameObject taxiLabels;
    // Start is called before the first frame update
    void Start()
    {
        rwyLabels.SetActive(false);
        taxiLabels.SetActive(false);
    }

    public void ActivateRunwayLabels()
    {
        rwyLabels.SetActive(true);
        taxiLabels.SetActive(false);
    }
    public void ActivateTaxiwayLabels()
    {
        rwyLabels.SetActive(false);
        taxiLabels.SetActive(true);
    }
}
