/*
 * Shows a noise reading for one selected aircraft, derived each frame from its distance to this
 * station. It tints the readout from green to red and tells the aircraft when it is too loud.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NoiseStation : MonoBehaviour
{
    public List<ATCTrafficPoint> lstPoints = new List<ATCTrafficPoint>();
    public List<NoiseProcedurePoint> lstWaypoints = new List<NoiseProcedurePoint>();
    public GameObject holder;
    public GameObject selAcft;
    public double offset;
    public double maxNoise;
    public double currNoiseLevel;
    Color red = Color.red;
    Color green = new Color(0, 0.8679245f, 0);
    public TMP_Text noiseLevel;
    public Image backgrd;

    void Awake()
    {       
        selAcft = null;
        holder.SetActive(false);
        DeactivateWaypoints();
    }

    void Update()
    {
        if(selAcft != null)
        {
            double noise = Vector3.Distance(selAcft.transform.position, this.transform.position);
            // Noise falls in a straight line with distance and never reads below 40; maxNoise 100,
            // offset 0.5 and distance 60 give 100 - 30 = 70.
            noise = Math.Round(maxNoise - (noise * offset), 0);
            noise = (noise < 40)? 40 : noise;
            float colFloat;

            // The colour maps 30 to 90 onto green to red; with the floor at 40 the lowest fraction
            // is 1/6, and 70 gives 2/3.
            if(noise <= 30)
            {
                colFloat = 0;
            }
            else if(noise >= 90)
            {
                colFloat = 1;
            }
            else
            {
                colFloat = (float)((noise - 30) / 60);
            }
            backgrd.color = Color.Lerp(green, red, colFloat);

            currNoiseLevel = noise;
            noiseLevel.text = noise.ToString();
            // Above 60 the aircraft is told once and deselected, which stops updates until SelAcft
            // is called again; the holder stays visible.
            if(noise > 60)
            {
                selAcft.GetComponent<AircraftATC>().AircraftTooLoud();
                selAcft = null;
            }
        }
    }

    public void SelAcft(GameObject acft)
    {
        // The readout holder is shown only while an aircraft is selected.
        holder.SetActive((acft != null));
        selAcft = acft;
    }

    public void ActivateWaypoints()
    {
        SetWaypointsActive(true);
    }

    public void DeactivateWaypoints()
    {
        SetWaypointsActive(false);
    }

    private void SetWaypointsActive(bool active)
    {
        foreach (NoiseProcedurePoint point in lstWaypoints)
        {
            point.gameObject.SetActive(active);
        }
    }
}
