/*
 * Chooses the active runway among four ids (9, 18, 27, 36), toggles each runway's scene objects,
 * and records the current runway's spline, landing point, spawn list and ordered traffic waypoints
 * for other code to read through the singleton. InitializeRunway rolls an id and passes it to
 * SetRunway, which hands level 8 over to Level3bRunwaySetup. That path also shows a second, decoy
 * runway through RollFalseCheckpoints and fills fakeTrafficPoints. SetLandingCheckpoints shows one
 * runway's traffic points and rebuilds currTrafficPoints sorted by id, and SetLightOnPoints moves
 * a single lit point along that list. Each setup writes CurrRunway last, and the random rollers
 * read it so that a fresh pick differs from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Splines;
using System.Linq;

public class RunwayObjectManager : Singleton<RunwayObjectManager>
{
    public SplineContainer activeRunwaySpline;
    public IntEventChannel landingArrowToggle;
    public IntEventChannel activateRunway;
    public IntEventChannel fakeRunway;

    /// <summary>
    /// Per-runway scene objects. Runways 9 and 36 also have right-hand traffic-point and spawn
    /// sets, which are used in level 8 after two landings.
    /// </summary>
    [SerializeField] GameObject runway9;
    [SerializeField] GameObject runway9InsideWarning;
    [SerializeField] GameObject runway9LandingPoint;
    [SerializeField] GameObject runway9TrafficBoxes;
    [SerializeField] GameObject runway9LeftTrafficPoints;
    [SerializeField] GameObject runway9RightTrafficPoints;
    [SerializeField] SpawnPointList runway9SpawnPoints;
    [SerializeField] SpawnPointList runway9RightSpawnPoints;
    [SerializeField] AudioClip runway9ATC;

    [SerializeField] GameObject runway27;
    [SerializeField] GameObject runway27InsideWarning;
    [SerializeField] GameObject runway27LandingPoint;
    [SerializeField] GameObject runway27TrafficBoxes;
    [SerializeField] GameObject runway27LeftTrafficPoints;
    [SerializeField] SpawnPointList runway27SpawnPoints;
    [SerializeField] AudioClip runway27ATC;

    [SerializeField] GameObject runway18;
    [SerializeField] GameObject runway18InsideWarning;
    [SerializeField] GameObject runway18LandingPoint;
    [SerializeField] GameObject runway18TrafficBoxes;
    [SerializeField] GameObject runway18LeftTrafficPoints;
    [SerializeField] SpawnPointList runway18SpawnPoints;
    [SerializeField] AudioClip runway18ATC;

    [SerializeField] GameObject runway36;
    [SerializeField] GameObject runway36InsideWarning;
    [SerializeField] GameObject runway36LandingPoint;
    [SerializeField] GameObject runway36TrafficBoxes;
    [SerializeField] GameObject runway36LeftTrafficPoints;
    [SerializeField] GameObject runway36RightTrafficPoints;
    [SerializeField] SpawnPointList runway36SpawnPoints;
    [SerializeField] SpawnPointList runway36RightSpawnPoints;
    [SerializeField] AudioClip runway36ATC;

    /// <summary>
    /// Storm and the Spawn objects are read as RectTransforms; Level3bRunwaySetup copies a Spawn
    /// object's local position onto Storm.
    /// </summary>
    [SerializeField] GameObject QuadrantSpawns;
    [SerializeField] GameObject Storm;
    [SerializeField] GameObject Bird;
    [SerializeField] GameObject Mtn;
    [SerializeField] GameObject Spawn9;
    [SerializeField] GameObject Spawn27;
    [SerializeField] GameObject Spawn18;
    [SerializeField] GameObject Spawn36;
    [SerializeField] GameObject Spawn9Mtn;
    [SerializeField] GameObject Spawn27Mtn;
    [SerializeField] GameObject Spawn18Mtn;
    [SerializeField] GameObject Spawn36Mtn;

    /// <summary>
    /// Stays 0 until the first SetRunway, so the first random roll can pick any of the four
    /// runways.
    /// </summary>
    public int CurrRunway = 0;
    public int minAcceptableHeading;
    public int maxAcceptableHeading;
    public GameObject currRunwayObj;
    public GameObject currLandingPoint;
    public SpawnPointList currSpawnPoints;
    /// <summary>
    /// Sorted by Waypoint_Ring.id, so index 0 holds the lowest id; SetLightOnPoints indexes this
    /// list directly.
    /// </summary>
    public List<Waypoint_Ring> currTrafficPoints = new List<Waypoint_Ring>();
    /// <summary>
    /// Waypoints of the decoy runway filled by RollFalseCheckpoints, in the same id order.
    /// </summary>
    public List<Waypoint_Ring> fakeTrafficPoints = new List<Waypoint_Ring>();
    /// <summary>
    /// When false, SetLandingCheckpoints still shows the points but lights none of them.
    /// </summary>
    public bool currValid = true;

    // Start is called before the first frame update
    void Start()
    {
        // Every runway starts hidden; SetRunway or RollFalseCheckpoints turns one on.
        runway9.SetActive(false);
        runway27.SetActive(false);
        runway18.SetActive(false);
        runway36.SetActive(false);
        currRunwayObj = null;
        currTrafficPoints.Clear();
        fakeTrafficPoints.Clear();
    }

    // Chooses a random runway that's not the current one and sets it as active
    // Sets runway based on the level rules; reorganize after adding new maps
    public void InitializeRunway(bool moveCamera)
    {
        // Always passes active=true, so the chosen runway is shown and its ATC clip plays.
        SetRunway(RollRunway(), true, moveCamera);
    }
    public int RollRunway()
    {
        // Level 8 follows its own sequence based on the landing count instead of a uniform pick.
        if (LevelManager.Instance._CurrentLevel == 8)
        {
            return RollRunway3b();
        }
        System.Random rand = new System.Random();
        int[] runways = new int[4] { 9, 18, 27, 36 };
        int index = rand.Next(0, 4);
        // Re-rolls until the pick differs from the current runway; with one of four excluded, each
        // roll hits on three out of four tries.
        while (RunwayObjectManager.Instance.CurrRunway == runways[index])
        {
            index = rand.Next(0, 4);
        }
        return runways[index];
    }

    public int RollRunway3b()
    {
        System.Random rand = new System.Random();
        int[] runways = new int[3];
        int index = -1;
        // The choice depends on how many landings the level has recorded so far.
        int landedCount = LevelManager.Instance.GetLandedCount();
        switch (landedCount)
        {
            // Counts 0 and 1 both pick uniformly among 36, 18 and 27, excluding the current
            // runway; 9 is not offered here.
            case 0: //starting point
                runways[0] = 36;
                runways[1] = 18;
                runways[2] = 27;
                index = rand.Next(0, 3);
                while (RunwayObjectManager.Instance.CurrRunway == runways[index])
                {
                    index = rand.Next(0, 3);
                }
                return runways[index];
            case 1: //first landing
                runways[0] = 36;
                runways[1] = 18;
                runways[2] = 27;
                index = rand.Next(0, 3);
                while (RunwayObjectManager.Instance.CurrRunway == runways[index])
                {
                    index = rand.Next(0, 3);
                }
                return runways[index];
            // From the second landing on, the result is fixed: 9 for exactly two landings.
            case 2: //second landing
                runways[0] = 9;
                runways[1] = 36;
                index = rand.Next(0, 1);
                //this logic gets run with the just landed runway 36
                //Hard coded spawn pick
                //Must avoid spawning the aircraft on the opposing runway
                return 9;
            // Three or more landings always give 27.
            default:
                return 27;
        }
    }

    public void SetRunway(int runway, bool active, bool moveCamera)
    {
        // The arrow event fires when deactivating or when the runway changes, not when
        // re-activating the same one.
        if (active == false || CurrRunway != runway)
        {
            landingArrowToggle.Invoke(runway);
        }

        // Levels above 6 hide the quadrant spawns here; RollFalseCheckpoints is what shows them
        // again.
        if (LevelManager.Instance._CurrentLevel > 6)
        {
            QuadrantSpawns.SetActive(false);
        }

        // Level 8 delegates everything, including the activateRunway event and the CurrRunway
        // update, and returns before the shared code below.
        if (LevelManager.Instance._CurrentLevel == 8)
        {
            Level3bRunwaySetup(runway, active, moveCamera);
            return;
        }
        else
        {
            // Each case shows or hides the runway, moves the camera if asked, plays ATC only when
            // activating, then points the curr fields at that runway's objects, even when
            // deactivating. Unknown ids skip all of this but still raise activateRunway and set
            // CurrRunway.
            switch (runway)
            {
                case 9:
                    runway9.SetActive(active);
                    if (moveCamera)
                    {
                        LevelManager.Instance.MoveMainCamera(-80, -999, 0, -999);
                    }
                    if (active)
                    {
                        AudioManager.Instance.PlaySound(AudioType.ATC, runway9ATC);
                    }
                    // GetComponentInChildren without includeInactive skips inactive objects, so
                    // after SetActive(false) this can return null.
                    activeRunwaySpline = runway9.GetComponentInChildren<SplineContainer>();
                    currRunwayObj = runway9;
                    currLandingPoint = runway9LandingPoint;
                    currSpawnPoints = runway9SpawnPoints;
                    break;
                case 27:
                    runway27.SetActive(active);
                    if (moveCamera)
                    {
                        LevelManager.Instance.MoveMainCamera(80, -999, 0, -999);
                    }
                    if (active)
                    {
                        AudioManager.Instance.PlaySound(AudioType.ATC, runway27ATC);
                    }
                    activeRunwaySpline = runway27.GetComponentInChildren<SplineContainer>();
                    currRunwayObj = runway27;
                    currLandingPoint = runway27LandingPoint;
                    currSpawnPoints = runway27SpawnPoints;
                    break;
                case 18:
                    runway18.SetActive(active);
                    if (moveCamera)
                    {
                        LevelManager.Instance.MoveMainCamera(0, -999, 70, -999);
                    }
                    if (active)
                    {
                        AudioManager.Instance.PlaySound(AudioType.ATC, runway18ATC);
                    }
                    activeRunwaySpline = runway18.GetComponentInChildren<SplineContainer>();
                    currRunwayObj = runway18;
                    currLandingPoint = runway18LandingPoint;
                    currSpawnPoints = runway18SpawnPoints;
                    break;
                case 36:
                    runway36.SetActive(active);
                    if (moveCamera)
                    {
                        LevelManager.Instance.MoveMainCamera(0, -999, -70, -999);
                    }
                    if (active)
                    {
                        AudioManager.Instance.PlaySound(AudioType.ATC, runway36ATC);
                    }
                    activeRunwaySpline = runway36.GetComponentInChildren<SplineContainer>();
                    currRunwayObj = runway36;
                    currLandingPoint = runway36LandingPoint;
                    currSpawnPoints = runway36SpawnPoints;
                    break;
                default:
                    break;
            }
        }
        // Raised after the curr fields are set but before CurrRunway changes, so listeners that
        // read CurrRunway during the event still see the previous id.
        activateRunway.Invoke(runway);
        CurrRunway = runway;
    }

    public void Level3bRunwaySetup(int runway, bool active, bool moveCamera)
    {
        // Same rule as SetRunway for firing the arrow event.
        if (active == false || CurrRunway != runway)
        {
            landingArrowToggle.Invoke(runway);
        }
        // -1 means no forced decoy, so RollFalseCheckpoints picks one at random.
        int falseRunway = -1;

        QuadrantSpawns.SetActive(false);

        switch (runway)
        {
            case 9:
                runway9.SetActive(active);
                if (moveCamera)
                {
                    LevelManager.Instance.MoveMainCamera(-999, -999, 0, 200);
                    // The storm marker moves to a fixed spawn slot for each runway, but only when
                    // the camera moves; the landed-count branches below move it either way.
                    Storm.GetComponent<RectTransform>().localPosition = Spawn27.GetComponent<RectTransform>().localPosition;
                }
                if (active)
                {
                    AudioManager.Instance.PlaySound(AudioType.ATC, runway9ATC);
                }
                activeRunwaySpline = runway9.GetComponentInChildren<SplineContainer>();
                currRunwayObj = runway9;
                currLandingPoint = runway9LandingPoint;
                currSpawnPoints = runway9SpawnPoints;

                // After two landings, runway 9 switches to its right-hand spawn set, forces 18 as
                // the decoy and moves the storm to Spawn18.
                if (LevelManager.Instance.GetLandedCount() == 2)
                {
                    falseRunway = 18;
                    currSpawnPoints = runway9RightSpawnPoints;
                    Storm.GetComponent<RectTransform>().localPosition = Spawn18.GetComponent<RectTransform>().localPosition;

                }
                break;
            case 27:
                runway27.SetActive(active);
                if (moveCamera)
                {
                    LevelManager.Instance.MoveMainCamera(-999, -999, 0, 200);
                    Storm.GetComponent<RectTransform>().localPosition = Spawn9.GetComponent<RectTransform>().localPosition;
                }
                if (active)
                {
                    AudioManager.Instance.PlaySound(AudioType.ATC, runway27ATC);
                }
                activeRunwaySpline = runway27.GetComponentInChildren<SplineContainer>();
                currRunwayObj = runway27;
                currLandingPoint = runway27LandingPoint;
                currSpawnPoints = runway27SpawnPoints;
                // Decoy drawn from 9 or 18 with equal odds.
                int[] runways = new int[] { 9, 18 };
                System.Random rand = new System.Random();
                falseRunway = runways[rand.Next(0, 2)];
                break;
            case 18:
                runway18.SetActive(active);
                if (moveCamera)
                {
                    LevelManager.Instance.MoveMainCamera(-999, -999, 0, 200);
                    Storm.GetComponent<RectTransform>().localPosition = Spawn9.GetComponent<RectTransform>().localPosition;
                }
                if (active)
                {
                    AudioManager.Instance.PlaySound(AudioType.ATC, runway18ATC);
                }
                activeRunwaySpline = runway18.GetComponentInChildren<SplineContainer>();
                currRunwayObj = runway18;
                currLandingPoint = runway18LandingPoint;
                currSpawnPoints = runway18SpawnPoints;
                // Decoy drawn from 9 or 36 with equal odds.
                int[] runways2 = new int[] { 9, 36 };
                System.Random rand2 = new System.Random();
                falseRunway = runways2[rand2.Next(0, 2)];
                break;
            case 36:
                runway36.SetActive(active);
                if (moveCamera)
                {
                    LevelManager.Instance.MoveMainCamera(-999, -999, 0, 200);
                    Storm.GetComponent<RectTransform>().localPosition = Spawn27.GetComponent<RectTransform>().localPosition;
                }
                if (active)
                {
                    AudioManager.Instance.PlaySound(AudioType.ATC, runway36ATC);
                }
                activeRunwaySpline = runway36.GetComponentInChildren<SplineContainer>();
                currRunwayObj = runway36;
                currLandingPoint = runway36LandingPoint;
                currSpawnPoints = runway36SpawnPoints;
                // Decoy drawn from 27 or 18, then overridden below after two landings.
                int[] runways3 = new int[] { 27, 18 };
                System.Random rand3 = new System.Random();
                falseRunway = runways3[rand3.Next(0, 2)];
                // After two landings, runway 36 forces 9 as the decoy, uses its right-hand spawn
                // set and moves the storm to Spawn36.
                if (LevelManager.Instance.GetLandedCount() == 2)
                {
                    falseRunway = 9;
                    currSpawnPoints = runway36RightSpawnPoints;
                    Storm.GetComponent<RectTransform>().localPosition = Spawn36.GetComponent<RectTransform>().localPosition;

                }
                break;
            default:
                break;
        }
        // CurrRunway is updated before the decoy roll, so a random decoy always excludes the
        // runway just set.
        activateRunway.Invoke(runway);
        CurrRunway = runway;
        RollFalseCheckpoints(falseRunway);
    }

    /// <summary>
    /// Only swaps the spawn list and never picks a right-hand set; other ids leave currSpawnPoints
    /// unchanged.
    /// </summary>
    public void SetSpawns(int rwy)
    {
        switch (rwy)
        {
            case 9:
                currSpawnPoints = runway9SpawnPoints;
                break;
            case 27:
                currSpawnPoints = runway27SpawnPoints;
                break;
            case 18:
                currSpawnPoints = runway18SpawnPoints;
                break;
            case 36:
                currSpawnPoints = runway36SpawnPoints;
                break;
        }
    }

    /// <summary>
    /// Showing a runway hides its traffic boxes and rebuilds currTrafficPoints from the group just
    /// made visible. Hiding only turns off the point groups and warning, and leaves
    /// currTrafficPoints as it was.
    /// </summary>
    public void SetLandingCheckpoints(int runway, bool active, int checkpointToLight = 0)
    {
        switch (runway)
        {
            case 9:
                if (active)
                {
                    runway9TrafficBoxes.SetActive(false);
                    // In level 8 after two landings, runways 9 and 36 show their right-hand points
                    // with the inside warning off; otherwise they show the left-hand points.
                    if (LevelManager.Instance._CurrentLevel == 8 && LevelManager.Instance.GetLandedCount() == 2)
                    {
                        runway9RightTrafficPoints.SetActive(true);
                        runway9LeftTrafficPoints.SetActive(false);
                        GetActiveWaypoints(runway9RightTrafficPoints);
                        runway9InsideWarning.SetActive(false);
                    }
                    else
                    {
                        runway9RightTrafficPoints.SetActive(false);
                        runway9LeftTrafficPoints.SetActive(true);
                        GetActiveWaypoints(runway9LeftTrafficPoints);
                        runway9InsideWarning.SetActive(true);
                    }
                    // Lights checkpointToLight, which defaults to the first point, only when
                    // currValid holds.
                    if (currValid)
                    {
                        SetLightOnPoints(checkpointToLight);
                    }
                }
                else
                {
                    runway9InsideWarning.SetActive(false);
                    runway9LeftTrafficPoints.SetActive(false);
                    runway9RightTrafficPoints.SetActive(false);
                }
                break;
            case 27:
                if (active)
                {
                    runway27TrafficBoxes.SetActive(false);
                    runway27LeftTrafficPoints.SetActive(true);
                    GetActiveWaypoints(runway27LeftTrafficPoints);
                    runway27InsideWarning.SetActive(true);
                    print("Setting rwy 27 light on point " + checkpointToLight + " currValid: " + currValid);
                    if (currValid)
                    {
                        SetLightOnPoints(checkpointToLight);
                    }
                }
                else
                {
                    runway27LeftTrafficPoints.SetActive(false);
                    runway27InsideWarning.SetActive(false);
                }
                break;
            case 18:
                if (active)
                {
                    runway18TrafficBoxes.SetActive(false);
                    runway18LeftTrafficPoints.SetActive(true);
                    GetActiveWaypoints(runway18LeftTrafficPoints);
                    runway18InsideWarning.SetActive(true);
                    if (currValid)
                    {
                        SetLightOnPoints(checkpointToLight);
                    }
                }
                else
                {
                    runway18LeftTrafficPoints.SetActive(false);
                    runway18InsideWarning.SetActive(false);
                }
                break;
            case 36:
                if (active)
                {
                    runway36TrafficBoxes.SetActive(false);
                    if (LevelManager.Instance._CurrentLevel == 8 && LevelManager.Instance.GetLandedCount() == 2)
                    {
                        runway36RightTrafficPoints.SetActive(true);
                        runway36LeftTrafficPoints.SetActive(false);
                        GetActiveWaypoints(runway36RightTrafficPoints);
                        runway36InsideWarning.SetActive(false);
                    }
                    else
                    {
                        runway36RightTrafficPoints.SetActive(false);
                        runway36LeftTrafficPoints.SetActive(true);
                        GetActiveWaypoints(runway36LeftTrafficPoints);
                        runway36InsideWarning.SetActive(true);
                    }
                    if (currValid)
                    {

                        SetLightOnPoints(checkpointToLight);
                    }
                }
                else
                {
                    runway36InsideWarning.SetActive(false);
                    runway36LeftTrafficPoints.SetActive(false);
                    runway36RightTrafficPoints.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Replaces currTrafficPoints with a new list. GetComponentsInChildren skips inactive children
    /// here, so the callers activate the group before calling.
    /// </summary>
    private void GetActiveWaypoints(GameObject Waypoints)
    {
        currTrafficPoints.Clear();
        List<Waypoint_Ring> list = new List<Waypoint_Ring>();
        foreach (Waypoint_Ring point in Waypoints.GetComponentsInChildren<Waypoint_Ring>())
        {
            list.Add(point);
        }
        // Example: rings found in the order with ids 3, 1, 2 become [1, 2, 3], so list position
        // follows id order rather than hierarchy order.
        currTrafficPoints = list.OrderBy(x => x.id).ToList();
    }

    private void GetFakeWaypoints(GameObject Waypoints)
    {
        fakeTrafficPoints.Clear();
        // A null group leaves fakeTrafficPoints empty.
        if (Waypoints == null)
        {
            return;
        }
        List<Waypoint_Ring> list = new List<Waypoint_Ring>();
        foreach (Waypoint_Ring point in Waypoints.GetComponentsInChildren<Waypoint_Ring>())
        {
            list.Add(point);
        }
        fakeTrafficPoints = list.OrderBy(x => x.id).ToList();
    }

    /// <summary>
    /// Lights point pointId and unlights the one before it, so raising the id by one moves a single
    /// light along the route. Example: pointId 2 turns [2] on and [1] off, while pointId equal to
    /// Count only clears the last point.
    /// </summary>
    public void SetLightOnPoints(int pointId)
    {
        if (pointId < currTrafficPoints.Count)
        {
            currTrafficPoints[pointId].shouldLight = true;
        }
        if (pointId > 0)
        {
            currTrafficPoints[pointId - 1].shouldLight = false;
        }
    }

    /// <summary>
    /// Shows a second runway's traffic points as a decoy, fills fakeTrafficPoints from them, lights
    /// the decoy's first point and raises fakeRunway with its id.
    /// </summary>
    public void RollFalseCheckpoints(int forceFalse)
    {
        int faker;
        // A negative value means a random roll among the four runways, excluding CurrRunway.
        if (forceFalse < 0)
        {
            int[] runways = new int[] { 9, 18, 27, 36 };
            System.Random rand = new System.Random();
            faker = runways[rand.Next(0, 4)];
            while (faker == CurrRunway)
            {
                faker = runways[rand.Next(0, 4)];
            }
        }
        else
        {
            faker = forceFalse;
        }

        switch (faker)
        {
            case 9:
                // The decoy runway object is switched on directly; CurrRunway and the curr fields
                // stay untouched.
                runway9.SetActive(true);
                runway9TrafficBoxes.SetActive(false);
                // Same right-hand rule as SetLandingCheckpoints, so the decoy's route matches the
                // one the active runway would use.
                if (LevelManager.Instance._CurrentLevel == 8 && LevelManager.Instance.GetLandedCount() == 2)
                {
                    runway9RightTrafficPoints.SetActive(true);
                    runway9LeftTrafficPoints.SetActive(false);
                    GetFakeWaypoints(runway9RightTrafficPoints);
                    runway9InsideWarning.SetActive(false);
                }
                else
                {
                    runway9RightTrafficPoints.SetActive(false);
                    runway9LeftTrafficPoints.SetActive(true);
                    runway9InsideWarning.SetActive(false);
                    GetFakeWaypoints(runway9LeftTrafficPoints);
                }
                break;
            case 27:
                runway27.SetActive(true);
                runway27TrafficBoxes.SetActive(false);
                runway27LeftTrafficPoints.SetActive(true);
                runway27InsideWarning.SetActive(false);
                GetFakeWaypoints(runway27LeftTrafficPoints);
                break;
            case 18:
                runway18.SetActive(true);
                runway18TrafficBoxes.SetActive(false);
                runway18LeftTrafficPoints.SetActive(true);
                runway18InsideWarning.SetActive(false);
                GetFakeWaypoints(runway18LeftTrafficPoints);
                break;
            case 36:
                runway36.SetActive(true);
                runway36TrafficBoxes.SetActive(false);
                if (LevelManager.Instance._CurrentLevel == 8 && LevelManager.Instance.GetLandedCount() == 2)
                {
                    runway36RightTrafficPoints.SetActive(true);
                    runway36LeftTrafficPoints.SetActive(false);
                    GetFakeWaypoints(runway36RightTrafficPoints);
                    runway36InsideWarning.SetActive(false);
                }
                else
                {
                    runway36RightTrafficPoints.SetActive(false);
                    runway36LeftTrafficPoints.SetActive(true);
                    GetFakeWaypoints(runway36LeftTrafficPoints);
                    // Unlike the other decoy cases, this branch shows the inside warning.
                    runway36InsideWarning.SetActive(true);
                }
                break;
            default:
                break;
        }

        // Shows the quadrant spawns again after SetRunway and Level3bRunwaySetup hid them.
        QuadrantSpawns.SetActive(true);

        // Skips lighting when the list is empty or its first entry is null.
        if (fakeTrafficPoints.Count > 0 && fakeTrafficPoints[0] != null)
        {
            fakeTrafficPoints[0].shouldLight = true;
        }
        // Raised last, after the decoy's points are visible and fakeTrafficPoints is filled.
        fakeRunway.Invoke(faker);
    }
}
