/*
 * Keeps one of four runways (9, 18, 27, 36) shown in the scene and exposes its arrival or
 * departure data through the public curr fields. InitializeRunway asks RollRunway for a runway
 * that differs from CurrRunway and passes it to SetRunway as an active arrival. SetRunway toggles
 * that runway's objects and points the curr fields at its serialized data. It then broadcasts the
 * runway number on activateRunway before storing it in CurrRunway. Start hides all four runway
 * roots, so nothing shows until SetRunway is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ATCRunwayManager : Singleton<ATCRunwayManager>
{
    [Header("Event Channels")]
    public IntEventChannel landingArrowToggle;
    public IntEventChannel activateRunway;

    [Space]
    [Header("Curr Variables")]
    public int CurrRunway;
    /// <summary>
    /// Reassigned by every SetRunway call for a known runway, whether that call showed or hid it.
    /// </summary>
    public GameObject currRunwayObj;
    /// <summary>
    /// Holds the runway's serialized list itself, since List is a reference type, so edits made
    /// through this field change that runway's stored points.
    /// </summary>
    public List<ATCTrafficPoint> currTrafficPoints;
    public UnityEngine.Splines.SplineContainer activeRunwaySpline;
    /// <summary>
    /// These four departure fields are reassigned only on departure calls; an arrival call leaves
    /// them on whichever runway last departed.
    /// </summary>
    public GameObject currDepartLeftTraffic;
    public GameObject currDepartRightTraffic;
    public List<GameObject> currDepartLeftTrafficPattern;
    public List<GameObject> currDepartRightTrafficPattern;

    [Space]
    [Header("Runway 9")]
    [SerializeField] private GameObject runway9;
    [SerializeField] private GameObject runway9Arrival;
    [SerializeField] private UnityEngine.Splines.SplineContainer runway9ArrivalSpline;
    [SerializeField] private List<ATCTrafficPoint> runway9ArrivalPoints;
    [SerializeField] private GameObject runway9Depart;
    [SerializeField] private UnityEngine.Splines.SplineContainer runway9DepartSpline;
    [SerializeField] private List<ATCTrafficPoint> runway9DepartPoints;
    [SerializeField] private GameObject runway9DepartLeftTraffic;
    [SerializeField] private GameObject runway9DepartRightTraffic;
    [SerializeField] private List<GameObject> runway9DepartLeftTrafficPattern;
    [SerializeField] private List<GameObject> runway9DepartRightTrafficPattern;

    [Space]
    [Header("Runway 27")]
    [SerializeField] private GameObject runway27;
    [SerializeField] private GameObject runway27Arrival;
    [SerializeField] private UnityEngine.Splines.SplineContainer runway27ArrivalSpline;
    [SerializeField] private List<ATCTrafficPoint> runway27ArrivalPoints;
    [SerializeField] private GameObject runway27Depart;
    [SerializeField] private UnityEngine.Splines.SplineContainer runway27DepartSpline;
    [SerializeField] private List<ATCTrafficPoint> runway27DepartPoints;
    [SerializeField] private GameObject runway27DepartLeftTraffic;
    [SerializeField] private GameObject runway27DepartRightTraffic;
    [SerializeField] private List<GameObject> runway27DepartLeftTrafficPattern;
    [SerializeField] private List<GameObject> runway27DepartRightTrafficPattern;

    [Space]
    [Header("Runway 18")]
    [SerializeField] private GameObject runway18;
    [SerializeField] private GameObject runway18Arrival;
    [SerializeField] private UnityEngine.Splines.SplineContainer runway18ArrivalSpline;
    [SerializeField] private List<ATCTrafficPoint> runway18ArrivalPoints;
    [SerializeField] private GameObject runway18Depart;
    [SerializeField] private UnityEngine.Splines.SplineContainer runway18DepartSpline;
    [SerializeField] private List<ATCTrafficPoint> runway18DepartPoints;
    [SerializeField] private GameObject runway18DepartLeftTraffic;
    [SerializeField] private GameObject runway18DepartRightTraffic;
    [SerializeField] private List<GameObject> runway18DepartLeftTrafficPattern;
    [SerializeField] private List<GameObject> runway18DepartRightTrafficPattern;

    [Space]
    [Header("Runway 36")]
    [SerializeField] private GameObject runway36;
    [SerializeField] private GameObject runway36Arrival;
    [SerializeField] private UnityEngine.Splines.SplineContainer runway36ArrivalSpline;
    [SerializeField] private List<ATCTrafficPoint> runway36ArrivalPoints;
    [SerializeField] private GameObject runway36Depart;
    [SerializeField] private UnityEngine.Splines.SplineContainer runway36DepartSpline;
    [SerializeField] private List<ATCTrafficPoint> runway36DepartPoints;
    [SerializeField] private GameObject runway36DepartLeftTraffic;
    [SerializeField] private GameObject runway36DepartRightTraffic;
    [SerializeField] private List<GameObject> runway36DepartLeftTrafficPattern;
    [SerializeField] private List<GameObject> runway36DepartRightTrafficPattern;

    private void Start()
    {
        // Hide every runway root so none is visible before SetRunway picks one.
        runway9.SetActive(false);
        runway27.SetActive(false);
        runway18.SetActive(false);
        runway36.SetActive(false);

        currRunwayObj = null;
    }

    public void InitializeRunway() {
        // A new runway always starts active and in arrival mode.
        SetRunway(RollRunway(), true, true);
    }

    /// <summary>
    /// Picks uniformly from the four runway numbers and rerolls until the pick differs from
    /// CurrRunway. Example: with CurrRunway 27, rolling index 2 loops again, and a roll of 9, 18 or
    /// 36 ends the loop. If CurrRunway holds none of the four, the first roll is returned.
    /// </summary>
    public int RollRunway()
    {
        System.Random rnd = new System.Random();
        int[] runwayArray = new int[4] {9, 18, 27, 36};
        int index = rnd.Next(0, 4);
        while(CurrRunway == runwayArray[index]) {
            index = rnd.Next(0, 4);
        }
        return runwayArray[index];
    }

    /// <summary>
    /// Shows or hides one runway and one of its children, and points the curr fields at that runway
    /// even when active is false. Hiding an old runway after showing a new one therefore leaves the
    /// fields on the old runway, so hide first and show second. Other runways are not touched, so
    /// the previous one stays visible unless the caller hides it.
    /// </summary>
    public void SetRunway(int runway, bool active, bool isArrival)
    {
        switch (runway)
        {
            case 9:
                runway9.SetActive(active);
                currRunwayObj = runway9;
                // The child for the other mode is always switched off, so at most one of a
                // runway's arrival and departure objects is on after this call.
                if (isArrival)
                {
                    runway9Depart.SetActive(false);
                    runway9Arrival.SetActive(active);
                    currTrafficPoints = runway9ArrivalPoints;
                    activeRunwaySpline = runway9ArrivalSpline;
                }
                else
                {
                    runway9Arrival.SetActive(false);
                    runway9Depart.SetActive(active);
                    currTrafficPoints = runway9DepartPoints;
                    activeRunwaySpline = runway9DepartSpline;
                    currDepartLeftTraffic = runway9DepartLeftTraffic;
                    currDepartRightTraffic = runway9DepartRightTraffic;
                    currDepartLeftTrafficPattern = runway9DepartLeftTrafficPattern;
                    currDepartRightTrafficPattern = runway9DepartRightTrafficPattern;
                }
                break;

            case 27:
                runway27.SetActive(active);
                currRunwayObj = runway27;
                if (isArrival)
                {
                    runway27Depart.SetActive(false);
                    runway27Arrival.SetActive(active);
                    currTrafficPoints = runway27ArrivalPoints;
                    activeRunwaySpline = runway27ArrivalSpline;
                }
                else
                {
                    runway27Arrival.SetActive(false);
                    runway27Depart.SetActive(active);
                    currTrafficPoints = runway27DepartPoints;
                    activeRunwaySpline = runway27DepartSpline;
                    currDepartLeftTraffic = runway27DepartLeftTraffic;
                    currDepartRightTraffic = runway27DepartRightTraffic;
                    currDepartLeftTrafficPattern = runway27DepartLeftTrafficPattern;
                    currDepartRightTrafficPattern = runway27DepartRightTrafficPattern;
                }
                break;

            case 18:
                runway18.SetActive(active);
                currRunwayObj = runway18;
                if (isArrival)
                {
                    runway18Depart.SetActive(false);
                    runway18Arrival.SetActive(active);
                    currTrafficPoints = runway18ArrivalPoints;
                    activeRunwaySpline = runway18ArrivalSpline;
                }
                else
                {
                    runway18Arrival.SetActive(false);
                    runway18Depart.SetActive(active);
                    currTrafficPoints = runway18DepartPoints;
                    activeRunwaySpline = runway18DepartSpline;
                    currDepartLeftTraffic = runway18DepartLeftTraffic;
                    currDepartRightTraffic = runway18DepartRightTraffic;
                    currDepartLeftTrafficPattern = runway18DepartLeftTrafficPattern;
                    currDepartRightTrafficPattern = runway18DepartRightTrafficPattern;
                }
                break;

            case 36:
                runway36.SetActive(active);
                currRunwayObj = runway36;
                if (isArrival)
                {
                    runway36Depart.SetActive(false);
                    runway36Arrival.SetActive(active);
                    currTrafficPoints = runway36ArrivalPoints;
                    activeRunwaySpline = runway36ArrivalSpline;
                }
                else
                {
                    runway36Arrival.SetActive(false);
                    runway36Depart.SetActive(active);
                    currTrafficPoints = runway36DepartPoints;
                    activeRunwaySpline = runway36DepartSpline;
                    currDepartLeftTraffic = runway36DepartLeftTraffic;
                    currDepartRightTraffic = runway36DepartRightTraffic;
                    currDepartLeftTrafficPattern = runway36DepartLeftTrafficPattern;
                    currDepartRightTrafficPattern = runway36DepartRightTrafficPattern;
                }
                break;
        }

        // Listeners run before CurrRunway changes, so a handler that reads CurrRunway sees the
        // previous runway. A number with no matching case still fires the event and is stored, but
        // no objects or curr fields change.
        activateRunway.Invoke(runway);
        CurrRunway = runway;
    }
}
