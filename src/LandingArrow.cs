/*
 * Shows a row of track arrows for one runway and animates them as a chase, lighting one arrow at a
 * time. `UpdateRunwayArrows` shows or hides all arrows from a 0 or nonzero parameter.
 * `ToggleRunwayArrowsById` flips them only when the id equals `runwayId`, tracking the state in
 * `active`. While the arrows are shown, `HighlightArrows` runs every half second, brightening the
 * arrow at `idxArrow` and dimming the one before it.
 */
using UnityEngine;

public class LandingArrow : MonoBehaviour
{
    public GameObject[] arrTrackArrows;

    private int idxArrow;

    public int runwayId;

    public bool active = false;

    private void Awake()
    {
        if (arrTrackArrows != null)
        {
            foreach (GameObject arrow in arrTrackArrows)
            {
                arrow.SetActive(false);
                // Each arrow's first child carries the renderer; turning emission off makes every
                // arrow start dim.
                arrow.transform.GetChild(0).GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
            }
        }
        active = false;
    }

    public void UpdateRunwayArrows(int parameter)
    {
        // 0 hides the arrows and any other value shows them; this path leaves `active` unchanged.
        if (parameter == 0)
        {
            foreach (GameObject arrow in arrTrackArrows)
            {
                arrow.SetActive(false);
            }
            CancelInvoke("HighlightArrows");
        }
        else{
            foreach (GameObject arrow in arrTrackArrows)
            {
                arrow.SetActive(true);
            }
            // A running chase is stopped first, so repeated calls never stack a second one.
            CancelInvoke("HighlightArrows");
            InvokeRepeating("HighlightArrows", 0.5f, 0.5f);
        }
    }

    public void ToggleRunwayArrowsById(int parameter)
    {
        if (parameter == runwayId)
        {
            // `active` records whether this runway's arrows are shown, so each matching id flips
            // them.
            if (active)
            {
                foreach (GameObject arrow in arrTrackArrows)
                {
                    arrow.SetActive(false);
                }
                CancelInvoke("HighlightArrows");
                active = false;
            }
            else
            {
                foreach (GameObject arrow in arrTrackArrows)
                {
                    arrow.SetActive(true);
                }
                InvokeRepeating("HighlightArrows", 0.5f, 0.5f);
                active = true;
            }
        }
    }

    private void HighlightArrows()
    {
        //light up next arrow
        arrTrackArrows[idxArrow].transform.GetChild(0).GetComponent<Renderer>().material.SetColor("_BaseColor", new Color(0.506f, 0.7f, 1));
        arrTrackArrows[idxArrow].transform.GetChild(0).GetComponent<Renderer>().material.EnableKeyword("_EMISSION");

        //deactivate previous arrow
        if (idxArrow > 0)
        {
            arrTrackArrows[idxArrow - 1].transform.GetChild(0).GetComponent<Renderer>().material.SetColor("_BaseColor", new Color(0, 0.4f, 1));
            arrTrackArrows[idxArrow - 1].transform.GetChild(0).GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
        }
        else
        {
            arrTrackArrows[arrTrackArrows.Length - 1].transform.GetChild(0).GetComponent<Renderer>().material.SetColor("_BaseColor", new Color(0, 0.4f, 1));
            arrTrackArrows[arrTrackArrows.Length - 1].transform.GetChild(0).GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
        }

        // `idxArrow` is not reset when the arrows are hidden, so a new chase resumes where the
        // last one stopped.
        idxArrow++;
        if (idxArrow == arrTrackArrows.Length)
            idxArrow = 0;
    }
}
