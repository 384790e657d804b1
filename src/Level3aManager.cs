/*
 * Drives the wind display and runway selection for a runway-choice level. SetWind gets the correct
 * runway from ATCRunwayManager (forced to 9 on level 9) and turns the wind arrows, wind sock cloth
 * and wind lines to match it. Arrival and departure picks both go through RunwayActivate, which
 * reports a correct pick back to ATCRunwayManager once per SetWind. The remaining methods switch
 * the traffic pattern objects, the indicator child of each pattern point, and the ring lights on
 * those points. All of these come from ATCRunwayManager's current departure pattern fields, any of
 * which may be null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level3aManager : Singleton<Level3aManager>
{
    [SerializeField] private IntEventChannel runwayActivated;
    [SerializeField] private IntEventChannel quizChannel;
    public Stack<int> spawnPointIdx = new Stack<int>();

    public GameObject windDirParent;
    public GameObject windSock;
    public Cloth sock;
    public GameObject windArrows;
    public GameObject windLines;

    public SpawnPointList spawnPointList;

    // arrivals
    public int planesLanded;
    public int correctRunway;
    public int activatedRunway;
    public int prevActivatedRunway;
    
    void Start()
    {
        prevActivatedRunway = 0;
        planesLanded = 0;
        // Stays 1 until SetWind replaces it with a rolled runway.
        correctRunway = 1;
        windLines.SetActive(false);
    }

    public void SetWind() {
        windDirParent.SetActive(true);
        // Each release rolls the wind anew, so the last accepted pick starts over.
        prevActivatedRunway = 0;
        correctRunway = ATCRunwayManager.Instance.RollRunway(); // make sure correct runway is set before wind

        if (LevelManager.Instance._CurrentLevel == 9) // always use 9 for level 9
        {
            correctRunway = 9;
        }        

        // Each of the four runway numbers turns the arrows, sock and lines to one of four
        // directions a quarter turn apart. Any other value leaves them as they were, although
        // windDirParent has already been shown above.
        if (correctRunway == 9)
        {
            // apply force for wind sock
            windArrows.transform.localRotation = Quaternion.Euler(90, 180, 0);
            // In every branch the cloth is disabled while the sock is rotated and its acceleration
            // changed, then enabled again.
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0,90,0);
            sock.externalAcceleration = new Vector3(-100f,0,0);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0,270,0);
            windLines.SetActive(true);
        }
        else if (correctRunway == 18)
        {
            windArrows.transform.localRotation = Quaternion.Euler(90, 270, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0,180,0);
            sock.externalAcceleration = new Vector3(0f,0,100f);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0,0,0);
            windLines.SetActive(true);
        }
        else if (correctRunway == 27)
        {
            windArrows.transform.localRotation = Quaternion.Euler(90, 0, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0,270,0);
            sock.externalAcceleration = new Vector3(100f,0,0);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0,90,0);
            windLines.SetActive(true);
        }
        else if (correctRunway == 36)
        {
            windArrows.transform.localRotation = Quaternion.Euler(90, 90, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0,0,0);
            sock.externalAcceleration = new Vector3(0f,0,-100f);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0,180,0);
            windLines.SetActive(true);
        }
    }

    public void ArrivalRunwayActivate(int runwayPicked)
    {
        RunwayActivate(runwayPicked, true);
    }

    public void DepartRunwayActivate(int runwayPicked) {
        RunwayActivate(runwayPicked, false);
    }

    private void RunwayActivate(int runwayPicked, bool isArrival) {
        // activatedRunway always records the latest pick, right or wrong; only prevActivatedRunway
        // decides whether a pick is treated as a repeat.
        activatedRunway = runwayPicked;
        if (activatedRunway!=prevActivatedRunway) {
            // Example with correctRunway 18: picking 27 changes only activatedRunway. Picking 18
            // calls SetRunway(18, true, isArrival). Picking 18 again is then skipped.
            if (activatedRunway == correctRunway) {
                ATCRunwayManager.Instance.SetRunway(correctRunway, true, isArrival);
                if(!isArrival)
                {
                    // On a correct departure pick, the indicators on both the left and the right
                    // pattern points are hidden.
                    SetPatternPointsActive(false);
                }
                // prevActivatedRunway is updated only on a correct pick, so picking the same
                // runway again is ignored until the next SetWind. A wrong pick can be retried.
                prevActivatedRunway = activatedRunway;
            }
        }
    }

    public void SetPatternActive(bool active) {
        // Either traffic object may be null, in which case only the other one is switched.
        if (ATCRunwayManager.Instance.currDepartLeftTraffic != null) {
            ATCRunwayManager.Instance.currDepartLeftTraffic.SetActive(active);
        }
        if (ATCRunwayManager.Instance.currDepartRightTraffic != null) {
            ATCRunwayManager.Instance.currDepartRightTraffic.SetActive(active);
        }
    }

    public void SetPatternPointsActive(bool active) {
        SetLeftPatternPointsActive(active);
        SetRightPatternPointsActive(active);
    }

    public void SetLeftPatternPointsActive(bool active) {
        print("SET LEFT PATTERN PTS ACTIVE: " + active);
        // left points
        if (ATCRunwayManager.Instance.currDepartLeftTrafficPattern != null) {
            // Each point needs at least one child, because GetChild(0) is called without checking
            // the child count.
            foreach(GameObject point in ATCRunwayManager.Instance.currDepartLeftTrafficPattern)
            {
                // get child 0 (the indicator) and turn it on
                point.transform.GetChild(0).gameObject.SetActive(active);
            }
        }
    }

    public void SetRightPatternPointsActive(bool active) {
        // right points
        if (ATCRunwayManager.Instance.currDepartRightTrafficPattern != null) {
            foreach(GameObject point in ATCRunwayManager.Instance.currDepartRightTrafficPattern)
            {
                // get child 0 (the indicator) and turn it on
                point.transform.GetChild(0).gameObject.SetActive(active);
            }
        }
    }

    /* keep property and method for turning on lights around waypoints */
    public void SetPatternPointsLightsActive(bool active) {
        // Sets shouldLight on the TrafficPoint_Ring under each point of both current departure
        // patterns.
        SetLeftPatternPointsLightsActive(active);
        SetRightPatternPointsLightsActive(active);
    }

    public void SetLeftPatternPointsLightsActive(bool active) {
        // left points
        if (ATCRunwayManager.Instance.currDepartLeftTrafficPattern != null) {
            foreach(GameObject point in ATCRunwayManager.Instance.currDepartLeftTrafficPattern)
            {
                // A point without a TrafficPoint_Ring makes GetComponentInChildren return null.
                // The exception from the assignment is swallowed and that point is skipped.
                try {
                    point.GetComponentInChildren<TrafficPoint_Ring>().shouldLight = active;
                }
                catch {
                    // do nothing
                }
            }
        }
    }

    public void SetRightPatternPointsLightsActive(bool active) {
        // right points
        if (ATCRunwayManager.Instance.currDepartRightTrafficPattern != null) {
            foreach(GameObject point in ATCRunwayManager.Instance.currDepartRightTrafficPattern)
            {
                try {
                    // Handled the same way as the left side: any exception for a point is
                    // swallowed and the loop moves on.
                    point.GetComponentInChildren<TrafficPoint_Ring>().shouldLight = active;
                }
                catch {
                    // do nothing
                }
                
            }
        }
    }
}
