/*
 * Drives one player-controlled aircraft through a status machine in a Unity flight-training scene.
 * Awake gathers child UI, the scene splines, an optional trail and a radar label. FixedUpdate then
 * moves the aircraft each physics step according to CurrentStatus and the current level. Levels
 * below 4 follow fixed departure and arrival splines. Later levels spawn departures at random
 * runway points, fly landings to a landing point and then along the active runway spline, and
 * above level 7 taxi along a TaxiPoint route. OnTriggerEnter advances checkpoint rings, changes
 * status or sends the aircraft back to its start, while selection, pause and runway events arrive
 * through the public methods and speed is shared through LevelManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Splines;
using Random = System.Random;
using UnityEngine.UI;
using TMPro;

public class AircraftPlayer : MonoBehaviour
{
    public bool DetectedIfAircraftIsOnCourse = true;
    /// <summary>
    /// ATC alerts recorded for this aircraft; the list is emptied when the aircraft is sent back to
    /// its start as off course.
    /// </summary>
    private List<LevelManager.ATCAudioAlerts> ATCAlertsPlayed = new List<LevelManager.ATCAudioAlerts>();

    /// <summary>
    /// Set when the aircraft enters the runway-9 landing trigger. While it is set, joystick
    /// steering is ignored and the flight-pattern trigger and ResetPlane do nothing. Resets to the
    /// start clear it.
    /// </summary>
    private bool isFinalApproach;

    /// <summary>
    /// Identifies this aircraft to checkpoint rings, which record the ids that have hit them, and
    /// to LevelManager.AircraftOffCourse.
    /// </summary>
    public int AircraftId;

    /// <summary>
    /// Event channels that tell other components about landings, loading, selection and taxi state;
    /// selection is broadcast with null to clear it.
    /// </summary>
    [SerializeField]
    private GameObjectEventChannel aircraftLandedChannel;
    [SerializeField]
    private GameObjectEventChannel aircraftLoaded;
    [SerializeField]
    private GameObjectEventChannel aircraftSelected;
    [SerializeField]
    private IntEventChannel runwayArrowChannel;
    [SerializeField]
    private IntEventChannel quizWaypointChannel;
    [SerializeField]
    private BoolEventChannel enableTaxiChannel;

    /// <summary>
    /// Read by FixedUpdate. Waiting and WaitingToDepart stay still; Departing, Flying, Descending,
    /// Landing and Taxiing each move differently; Crashed, Lost and Done deactivate the object.
    /// </summary>
    public AircraftStatus CurrentStatus;

    public SplineContainer DepartureSpline;
    private SplinePath<Spline> DepartureSplinePath;
    private float DepartureSplineLength;
    public float DepartureSplineSpeed = 25f;
    public SplineContainer ArrivalSpline;
    /// <summary>
    /// Normalized position from 0 to 1 along whichever spline is being followed. The departure,
    /// arrival and runway-rollout paths all share it and reset it to 0 when they finish.
    /// </summary>
    float currentSplineDistance = 0f;
    public List<SplineContainer> BasicPatternSpline;
    /// <summary>
    /// World units per second along the arrival or runway spline; FixedUpdate divides it by the
    /// spline length to get the normalized step.
    /// </summary>
    public float ArrivalSplineSpeed = 10f;
    public SplineContainer DescendingSpline;
    public float DescendingSplineSpeed = 10f;

    public GameObject btnLandPlane;

    /// <summary>
    /// Pose captured in Awake; every reset puts the aircraft back at this position with only the
    /// yaw of startingRot.
    /// </summary>
    public Vector3 startingPos;
    public Vector3 startingRot;

    [SerializeField]
    private GameObject PointsMinus;
    [SerializeField]
    private GameObject steerJoystick;
    [SerializeField]
    private GameObject viewJoystick;

    /// <summary>
    /// Slider values between minSpeedKts and maxSpeedKts map linearly to world speeds between
    /// minSpeedUnits and maxSpeedUnits; the speed calculation at the end of FixedUpdate uses them.
    /// </summary>
    public float minSpeedKts = 60f;
    public float maxSpeedKts = 120f;
    public float minSpeedUnits = 7f;
    public float maxSpeedUnits = 17f;
    public float speed = 7f;
    /// <summary>
    /// Offset added to minSpeedKts to get world speed; the default -53 gives 60 - 53 = 7, the
    /// minimum unit speed.
    /// </summary>
    public float speedPlayerMod = -53f;
    /// <summary>
    /// Extra speed, set to 5 by a DownwindSpeedUp trigger and back to 0 by DownwindSpeedDown.
    /// </summary>
    public float speedModifier = 0f;
    public float autoTurnSpeed = 100f;

    public Material trailMaterial;
    /// <summary>
    /// Multiplies the final speed. It is 0 while paused, which freezes forward motion, and 1
    /// otherwise.
    /// </summary>
    public int pauseMod = 1;
    public float joystickSens = 1f;
    /// <summary>
    /// Progress along the player-drawn trail: trailDistance is how far the aircraft has travelled
    /// along a trail of trailLength, and trailForward is the tangent at that point.
    /// </summary>
    private Vector3 trailForward = Vector3.zero;
    public SplineTrailRenderer trailReference;
    private float trailDistance;
    private float trailLength;

    /// <summary>
    /// True from touchdown until rollout ends; above level 3 it switches FixedUpdate to the runway
    /// spline, and below level 4 it lets the departure spline set rotation until the departure
    /// check trigger.
    /// </summary>
    private bool onRunway;
    /// <summary>
    /// Runway the aircraft is cleared for, set by OnRunwayActivated; in level 8 a ring belonging to
    /// another runway sends the aircraft back.
    /// </summary>
    public int targetRunway = -1;
    public bool leftPattern = false;
    /// <summary>
    /// Set only in level 8 by OnRunwayFaked; its checkpoints are switched off on deselect, on reset
    /// and when taxiing starts.
    /// </summary>
    public int fakeRunway = -1;

    [SerializeField]
    private BoolEventChannel taxiReady;
    /// <summary>
    /// taxiRoute holds the points to visit in order and taxiIdx the one being approached. Movement
    /// happens only while taxiGo is true; this class clears taxiGo at runway crossings and at the
    /// end of the route.
    /// </summary>
    public bool taxiGo = false;
    private int taxiIdx = 0;
    public List<TaxiPoint> taxiRoute = new List<TaxiPoint>();
    public Transform startMarker;
    public Vector3 endMarker;
    public float smooth = 5f;
    public Transform target;
    /// <summary>
    /// Id of the next ring that counts. It starts at 1 and rises by one per valid hit, so it is
    /// always one more than the number of rings passed.
    /// </summary>
    public int nextCheckpointId = 1;

    /// <summary>
    /// While needRotation is set, FixedUpdate eases the body toward targetRotation until it is
    /// within 0.1 degrees.
    /// </summary>
    private bool needRotation = false;
    public float rotationSpeed = 2f;
    private Quaternion targetRotation;

    [SerializeField]
    private float turnTiltDegrees = 30f;
    /// <summary>
    /// Model pitch: 10 from a descend ring until the aircraft reaches height 11, otherwise 0.
    /// </summary>
    private int modelXRotation = 0;
    private float targetTiltDegrees;
    public float rotY = 0.001f;
    private float moveTowardsAngle;

    /// <summary>
    /// lastHeading and currentHeading are yaw in degrees one step apart; headingChange is their
    /// signed difference and drives the bank.
    /// </summary>
    double lastHeading;
    public double currentHeading;
    double headingChange;

    GameObject aircraftModel;
    GameObject alertTextObj;
    TextMeshPro textMesh;
    private GameObject headingCompassObj;
    private GameObject headingTextObj;
    private TextMeshProUGUI headingTextMesh;
    private GameObject aircraftSelectedObj;
    public GameObject aircraftWarningObj;
    private bool blnAircraftSelected = false;
    private GameObject aircraftControlCanvasObj;
    [SerializeField]
    private Slider speedSliderControl;
    private TextMeshProUGUI currentSpeedControlText;
    [SerializeField]
    private TextMeshProUGUI speedText;

    private GameObject waypointObj;

    private float zoomScaleVal = 1f;

    public GameObject trail_player;
    public GameObject RadarLabel;

    private GameObject radar;
    private Transform spawn;

    public AudioClip landRwy9;
    public AudioClip landRwy18;
    public AudioClip landRwy27;
    public AudioClip landRwy36;
    public AudioClip planeSound;

    float time = 0.0f;

    void Awake()
    {
        // In level 7 the aircraft is left uninitialized; FixedUpdate and OnTriggerEnter also
        // return at once in that level.
        if (LevelManager.Instance._CurrentLevel == 7)
            return;

        // Aircraft whose name contains _Demo get no trail and keep whatever trailReference was
        // assigned in the inspector.
        if (!transform.name.Contains("_Demo"))
        {
            // The trail is a separate scene object, not a child of the aircraft, so OnDestroy has
            // to remove it.
            trail_player = Instantiate(Resources.Load("TrailPlayer")) as GameObject;
            trailReference = trail_player.GetComponent<SplineTrailRenderer>();
            MeshRenderer rend = trail_player.GetComponent<MeshRenderer>();
            List<Material> mats = new List<Material>();
            mats.Add(trailMaterial);
            rend.SetMaterials(mats);
        }

        // These child paths must exist; if Find returns null, the .gameObject access throws before
        // any null check runs.
        aircraftModel = transform.Find("AircraftModel").gameObject;

        headingCompassObj = transform.Find("AircraftControlCanvas/UIContainer/CompassBackground").gameObject;
        headingTextObj = transform.Find("AircraftControlCanvas/UIContainer/HeadingText").gameObject;
        if (headingTextObj != null)
        {
            headingTextMesh = headingTextObj.GetComponent<TextMeshProUGUI>();
        }

        aircraftSelectedObj = transform.Find("Selected").gameObject;
        aircraftControlCanvasObj = transform.Find("AircraftControlCanvas").gameObject;

        // Seeding lastHeading with the current yaw makes the first tilt step see no turn.
        currentHeading = transform.rotation.eulerAngles.y;
        lastHeading = currentHeading;

        speedModifier = 0f;
        modelXRotation = 0;
        nextCheckpointId = 1;

        waypointObj = GameObject.Find("waypoint");

        // Refreshes the heading readout five times a second rather than every frame.
        InvokeRepeating("UpdateAircraftStats", 0.2f, 0.2f);

        // Each spline is looked up by tag; a missing tag leaves the field null.
        DepartureSpline = GameObject.FindGameObjectWithTag("AirportDepartureSpline")?.GetComponent<SplineContainer>();
        ArrivalSpline = GameObject.FindGameObjectWithTag("AirportArrivalSpline")?.GetComponent<SplineContainer>();
        DescendingSpline = GameObject.FindGameObjectWithTag("AirportDescendingSpline")?.GetComponent<SplineContainer>();

        startingPos = transform.position;
        startingRot = transform.eulerAngles;

        // From level 4 the aircraft gets a radar label placed 65 units along x and 20 units back
        // in z from it, linked back to this aircraft.
        if (LevelManager.Instance._CurrentLevel >= 4 && LevelManager.Instance._CurrentLevel != 7)
        {
            radar = Instantiate(RadarLabel, new Vector3(transform.position.x + 65, 0, transform.position.z - 20), new Quaternion(0f, 0f, 0f, 0f));
            radar.GetComponent<ATCRadar>().CreateLabel(gameObject, true,"Trainer",true,-1);
        }

        aircraftLoaded?.Invoke(this.gameObject);
    }

    /// <summary>
    /// Runs on the 0.2 s repeat set up in Awake. Writes the yaw as a whole number padded to three
    /// digits with a degree sign, so 45.3 shows as 045°, and turns the compass image about z by the
    /// same angle.
    /// </summary>
    private void UpdateAircraftStats()
    {
        if (headingTextMesh != null)
        {
            headingTextMesh.text = gameObject.transform.rotation.eulerAngles.y.ToString("000.°");
        }

        if (headingCompassObj != null)
        {
            headingCompassObj.transform.localEulerAngles = new Vector3(0f, 0f, gameObject.transform.rotation.eulerAngles.y);
        }
    }

    /// <summary>
    /// Shows the alert text facing the camera and schedules it to hide after 2 seconds. It displays
    /// the sprite whose index is the icon's enum value, so Good is sprite 4 and Bad is sprite 10.
    /// </summary>
    private void UpdateAlertText(AlertIcons alertIcon)
    {
        alertTextObj.SetActive(true);
        alertTextObj.transform.rotation = Camera.main.transform.rotation;

        Invoke("HideAlertText", 2.0f);

        textMesh.text = $"<sprite index={(int)alertIcon}>";
    }

    private void HideAlertText()
    {
        alertTextObj.SetActive(false);
    }

    /// <summary>
    /// Values are sprite indices in the alert text; only Good (4) and Bad (10) have descriptive
    /// names.
    /// </summary>
    private enum AlertIcons {
        zero,
        one,
        two,
        three,
        Good,
        five,
        six,
        seven,
        eight,
        nine,
        Bad
    }

    /// <summary>
    /// Runs the status machine once per physics step. Statuses that finish their own motion return
    /// early. Flying, Descending and a departure spawned this step fall through to the shared
    /// forward move, trail steering and speed update at the end.
    /// </summary>
    void FixedUpdate()
    {
        // Finished aircraft are deactivated, but the rest of this call still runs.
        if (CurrentStatus == AircraftStatus.Crashed || CurrentStatus == AircraftStatus.Lost || CurrentStatus == AircraftStatus.Done)
        {
            this.gameObject.SetActive(false);
        }

        // Waiting and parked aircraft, paused states and level 7 skip all movement, including the
        // trail steering and speed update below.
        if (CurrentStatus == AircraftStatus.Waiting || CurrentStatus == AircraftStatus.WaitingToDepart || GameManager.Instance.PauseStates.Contains(GameManager.Instance.State) || LevelManager.Instance._CurrentLevel == 7)
        {
            //In the waiting spot
            return;
        }

        // Joystick steering adds the stick's horizontal value times the level sensitivity to yaw
        // each step. It is skipped on final approach, where the landing rotation takes over.
        if (CurrentStatus == AircraftStatus.Flying)
        {
            if (!isFinalApproach)
            {

                float tilt = steerJoystick.GetComponent<Joystick>().Horizontal * LevelManager.Instance.acftSens;

                gameObject.transform.Rotate(0, tilt, 0);
            }
        }
        
        
        // Lerp by a fixed fraction each step slows down near the target; the snap at 0.1 degrees
        // ends the easing.
        if (needRotation)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);

            // Check if the rotation has reached the target
            if (Quaternion.Angle(transform.rotation, targetRotation) < 0.1f)
            {
                needRotation = false;
                // Ensure the final rotation matches the target exactly
                transform.rotation = targetRotation;
            }
        }

        // currentHeading is read after the steering and easing of this step, so banking and ring
        // catch angles see the new yaw.
        currentHeading = transform.rotation.eulerAngles.y;
        
        //aircraft tilt

        if (transform.position.y >= 1)
        {
            // && binds tighter than ||, so levels below 4 bank even while landing, and levels 4
            // and up, except 7, bank only when not landing; banking needs height 1 or more.
            if (LevelManager.Instance._CurrentLevel < 4 || LevelManager.Instance._CurrentLevel != 7 && CurrentStatus != AircraftStatus.Landing)
            {
                // Signed turn since the last step, from -180 up to but not including 180. Turning
                // from 350 to 10 gives (10 - 350 + 540) % 360 - 180 = 20, and turning from 10 to
                // 350 gives -20, so passing through north does not read as a large turn.
                headingChange = CalculateHeadingChange(lastHeading, currentHeading);
                lastHeading = currentHeading;

                targetTiltDegrees = 0;

                // A negative change banks by +turnTiltDegrees and a positive one by the negative
                // value; with no change the wings level out.
                if (headingChange < 0)
                {
                    targetTiltDegrees = turnTiltDegrees;
                }
                else if (headingChange > 0)
                {
                    targetTiltDegrees = turnTiltDegrees * -1;
                }

                // The bank eases at up to 40 degrees per second instead of snapping.
                moveTowardsAngle = Mathf.MoveTowardsAngle(aircraftModel.transform.localEulerAngles.z, targetTiltDegrees, 40f * Time.deltaTime);

                aircraftModel.transform.localEulerAngles = new Vector3(modelXRotation, 0, moveTowardsAngle);
            }
        }

        if (CurrentStatus == AircraftStatus.Waiting)
        {
            //In the waiting spot
            return;
        }

        // Below level 4, departures and landings follow fixed splines and return without reaching
        // free flight.
        if(LevelManager.Instance._CurrentLevel < 4)
        {
            if (CurrentStatus == AircraftStatus.Departing)
            {
                //This is the take-off spline
                if (!steerJoystick.activeSelf)
                {
                    // The stick is zeroed before it is shown, so a stale value cannot turn the
                    // aircraft on its first flying step.
                    steerJoystick.GetComponent<Joystick>().Horizontal = 0.0f;
                    steerJoystick.SetActive(true);
                }

                // Normalized step: at speed 25 on a 500-unit spline with a 0.02 s step, t grows by
                // 25 * 0.02 / 500 = 0.001, so the run takes 20 s.
                currentSplineDistance += DepartureSplineSpeed * Time.deltaTime / DepartureSpline.CalculateLength();

                transform.position = DepartureSpline.EvaluatePosition(currentSplineDistance);

                Vector3 planeForward = DepartureSpline.EvaluateTangent(currentSplineDistance);

                // Rotate to face the forward direction of the plane
                if (planeForward != Vector3.zero && onRunway)
                    transform.rotation = Quaternion.LookRotation(planeForward);

                // At the end of the departure spline, pitch and roll are cleared. The slider is
                // set to 60, which reads 1x, and free flight begins.
                if (currentSplineDistance >= 1)
                {
                    transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);
                    currentSplineDistance = 0;
                    speedSliderControl.value = 60f;
                    CurrentStatus = AircraftStatus.Flying;
                }
                return;
            }

            // The arrival spline runs the same way. At its end the aircraft leaves the flying
            // list, becomes Done and raises the landed event.
            if (CurrentStatus == AircraftStatus.Landing)
            {
                //This is the landing spline
                currentSplineDistance += ArrivalSplineSpeed * Time.deltaTime / ArrivalSpline.CalculateLength();

                transform.position = ArrivalSpline.EvaluatePosition(currentSplineDistance);

                Vector3 planeForward = ArrivalSpline.EvaluateTangent(currentSplineDistance);

                if (currentSplineDistance >= 1)
                {
                    currentSplineDistance = 0;
                    LevelManager.Instance.flyingAircraft.Remove(this);
                    CurrentStatus = AircraftStatus.Done;
                    aircraftLandedChannel.Invoke(this.gameObject);
                }
                return;
            }
        }


        if (LevelManager.Instance._CurrentLevel > 3)
        {
            if (CurrentStatus == AircraftStatus.Departing)
            {
                // A departure does nothing until spawn points exist and, in levels with a
                // Level2cManager, until the activated runway is the correct one.
                if (RunwayObjectManager.Instance.currSpawnPoints == null)
                {
                    return; 
                }

                if (Level2cManager.Instance != null && Level2cManager.Instance.correctRunway != Level2cManager.Instance.activatedRunway)
                {
                    return; 
                }

                // A new generator is made for each departure, and one spawn point is picked at
                // random from the current set.
                Random rnd = new Random();

                spawn = RunwayObjectManager.Instance.currSpawnPoints.spawnPoints[rnd.Next(0, RunwayObjectManager.Instance.currSpawnPoints.spawnPoints.Count)].transform;

                speedSliderControl.value = speedSliderControl.minValue;
                speedText.text = "1x";

                // The aircraft appears at height 28 over the spawn point with the spawn point's
                // rotation. As Flying, it continues to the forward move in this same step.
                transform.position = new Vector3(spawn.position.x, 28, spawn.position.z);
                transform.eulerAngles = spawn.eulerAngles;
                CurrentStatus = AircraftStatus.Flying;
            }

            // Before touchdown, a landing aircraft flies straight toward the landing point at the
            // current speed, always facing it.
            if (CurrentStatus == AircraftStatus.Landing && !onRunway)
            {
                Transform target = RunwayObjectManager.Instance.currLandingPoint.transform;

                transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
                transform.LookAt(target);

                // Touchdown happens within 0.01 units of the landing point. Rollout starts next
                // step, the slider drops to its minimum and the recalculated speed offset is
                // shared through LevelManager.
                if (Vector3.Distance(transform.position, target.position) <= 0.01f)
                {
                    onRunway = true;
                    speedSliderControl.value = speedSliderControl.minValue;
                    speedText.text = "1x";


                    // If the slider minimum is 60 or below, ScaleNumber returns 7 and the offset
                    // is 7 - 60 = -53. A slider value of 90 gives (90 - 60) / 60 * 10 + 7 = 12 and
                    // an offset of -48.
                    speedPlayerMod = ScaleNumber(speedSliderControl.value, minSpeedKts, maxSpeedKts, minSpeedUnits, maxSpeedUnits) - minSpeedKts;
                    LevelManager.Instance.selAcftSpeedMod = speedPlayerMod;
                    LevelManager.Instance.selAcftSpeedSlider = speedSliderControl.value;

                    // The radar label exists from level 4, which is the only range that reaches
                    // this branch.
                    radar.SetActive(false);
                    aircraftSelected.Invoke(null);
                }

                return;
            }

            // Descent lowers the aircraft at speed / 3.3 units per second along its own down axis
            // until height 11, then levels the model pitch. In both cases it goes on to the
            // forward move.
            if (transform.position.y > 11f && CurrentStatus == AircraftStatus.Descending)
            {
                transform.Translate((-Vector3.up * (speed / 3.3f) * Time.deltaTime));
            }
            else if (CurrentStatus == AircraftStatus.Descending)
            {
                modelXRotation = 0;
            }

            if (onRunway)
            {
                // The runway spline is read again every step from the currently active runway.
                ArrivalSpline = RunwayObjectManager.Instance.activeRunwaySpline.GetComponent<SplineContainer>();
                currentSplineDistance += ArrivalSplineSpeed * Time.deltaTime / ArrivalSpline.CalculateLength();

                transform.position = ArrivalSpline.EvaluatePosition(currentSplineDistance);

                Vector3 planeForward = ArrivalSpline.EvaluateTangent(currentSplineDistance);

                // Rotate to face the forward direction of the plane
                if (planeForward != Vector3.zero)
                {
                    // Rollout faces along the runway and clears the model's bank and pitch.
                    transform.rotation = Quaternion.LookRotation(planeForward);
                    aircraftModel.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }

                if (currentSplineDistance >= 1)
                {
                    // Above level 7, rollout ends in taxiing. The camera moves, taxi controls are
                    // enabled, both runways' landing checkpoints are switched off and an ATC clip
                    // plays for runway 9, 18, 27 or 36; any other runway number plays nothing.
                    if (LevelManager.Instance._CurrentLevel > 7)
                    {
                        currentSplineDistance = 0;
                        CurrentStatus = AircraftStatus.Taxiing;
                        onRunway = false;

                        LevelManager.Instance.MoveMainCamera(0, 160, -3, 55);

                        enableTaxiChannel.Invoke(true);
                        RunwayObjectManager.Instance.SetLandingCheckpoints(fakeRunway, false, 0);
                        RunwayObjectManager.Instance.SetLandingCheckpoints(targetRunway, false, 0);

                        switch (RunwayObjectManager.Instance.CurrRunway)
                        {
                            case 9:
                                AudioManager.Instance.PlaySound(AudioType.ATC, landRwy9);
                                break;
                            case 27:
                                AudioManager.Instance.PlaySound(AudioType.ATC, landRwy27);
                                break;
                            case 18:
                                AudioManager.Instance.PlaySound(AudioType.ATC, landRwy18);
                                break;
                            case 36:
                                AudioManager.Instance.PlaySound(AudioType.ATC, landRwy36);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // In levels 4 to 7, landing ends here: the aircraft becomes Done, leaves
                        // the flying list, its runway is cleared and the landed event is raised.
                        currentSplineDistance = 0;
                        CurrentStatus = AircraftStatus.Done;
                        LevelManager.Instance.flyingAircraft.Remove(this);
                        RunwayObjectManager.Instance.SetRunway(RunwayObjectManager.Instance.CurrRunway, false, false);
                        aircraftLandedChannel.Invoke(this.gameObject);
                    }
                }
                return;
            }

            if (CurrentStatus == AircraftStatus.Taxiing)
            {
                if (taxiGo)
                {
                    // Moves toward the current point at the current speed; while taxiGo is set,
                    // taxiRoute must be non-empty and taxiIdx must be in range.
                    Vector3 target = taxiRoute[taxiIdx].transform.position;
                    transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

                    if (Vector3.Distance(transform.position, target) < 0.1f)
                    {
                        // Reaching a point within 0.1 units advances the index. After the last
                        // point the aircraft is Done and deselected.
                        taxiIdx++;
                        if (taxiIdx == taxiRoute.Count)
                        {
                            taxiGo = false;
                            LevelManager.Instance.flyingAircraft.Remove(this);
                            CurrentStatus = AircraftStatus.Done;
                            aircraftLandedChannel.Invoke(this.gameObject);
                            this.Deselected();
                        }
                        else
                        {
                            // Two runway-cross points in a row mark a crossing. The earlier
                            // point's clip plays if it has one, movement stops and taxiReady is
                            // raised, so the aircraft waits until taxiGo is set again.
                            if (taxiRoute[taxiIdx - 1].runwayCross && taxiRoute[taxiIdx].runwayCross)
                            {
                                if (taxiRoute[taxiIdx - 1].crossClip != null)
                                {
                                    AudioManager.Instance.PlaySound(AudioType.ATC, taxiRoute[taxiIdx - 1].crossClip);
                                }

                                taxiGo = false;
                                taxiReady.Invoke(true);
                            }
                        }
                    }
                    else
                    {
                        // Between points the aircraft turns in yaw only toward the target, closing
                        // 7 * deltaTime of the gap each step. An exact zero target or own position
                        // skips the turn.
                        if (!target.Equals(Vector3.zero))
                        {
                            if (!transform.position.Equals(Vector3.zero))
                            {
                                Quaternion targetRotation = Quaternion.LookRotation(target - transform.position);

                                Quaternion current = transform.rotation;
                                Quaternion newRotation = Quaternion.Euler(0, targetRotation.eulerAngles.y, 0f);

                                transform.rotation = Quaternion.Slerp(current, newRotation, Time.deltaTime * 7f);
                            }
                        }
                    }
                }
                // Taxiing always returns, so it never reaches the free-flight move.
                return;
            }
        }

        // Free-flight forward move in local space, shared by Flying, Descending and a departure
        // spawned this step.
        transform.Translate((speed * Time.deltaTime) * Vector3.forward);

        if (!LevelManager.Instance._CurrentLevelDef.PlayInFirstPerson)
        {
            bool trailForwardEnabled = true;

            trailLength = trailReference.spline.Length();
            // The aircraft moves along the trail by the distance it flew this step, clamped to the
            // trail's length, and the rendered trail is trimmed to what remains.
            trailDistance = Mathf.Clamp(trailDistance + (speed * Time.deltaTime), 0f, trailLength);

            trailReference.maxLength = Mathf.Max(trailLength - trailDistance, 0f);

            trailForward = trailReference.spline.FindTangentFromDistance(trailDistance);

            // With 1 unit or less left, for example 0.8 of a 50-unit trail, the trail is cleared
            // and trail steering stops, so the aircraft keeps its current heading.
            if (trailLength - trailDistance <= 1f)
            {
                trailForwardEnabled = false;
                trailReference.Clear();
                trailDistance = 0;
                trailLength = 0f;
                trailForward = Vector3.zero;
            }


            // Otherwise the aircraft points along the trail tangent, which overrides any joystick
            // yaw from earlier in the step.
            if (trailForward != Vector3.zero &&  trailForwardEnabled)
            {
                transform.forward = trailForward;
            }
        }

        SetDebuggingSettings();

        // The selected aircraft takes its speed offset from its own slider and publishes it if
        // LevelManager also lists it as selected. Every unselected aircraft uses the last
        // published offset.
        if (blnAircraftSelected)
        {
            speedPlayerMod = ScaleNumber(speedSliderControl.value, minSpeedKts, maxSpeedKts, minSpeedUnits, maxSpeedUnits) - minSpeedKts;

            if(LevelManager.Instance.selectedAircraft != null && LevelManager.Instance.selectedAircraft == this)
            {
                LevelManager.Instance.selAcftSpeedMod = speedPlayerMod;
                LevelManager.Instance.selAcftSpeedSlider = speedSliderControl.value;
            }

        }
        else
        {
            speedPlayerMod = LevelManager.Instance.selAcftSpeedMod;
        }

        // A slider of 90 with the downwind bonus of 5 gives (60 - 48 + 5) * 1 = 17 units per
        // second; while paused, pauseMod 0 makes the speed 0.
        speed = (minSpeedKts + speedPlayerMod + speedModifier) * pauseMod;

        // The readout divides the slider value by 60 and rounds to one decimal, so 60 shows 1x and
        // 90 shows 1.5x.
        var sliderVal = Math.Round((speedSliderControl.value / 60f), 1);

        speedText.text = sliderVal.ToString() + "x";
    }

    /// <summary>
    /// Takes the signed angle of the from-to direction against world +Z about the down axis and
    /// wraps it into 0 to 360 through a yaw-only rotation.
    /// </summary>
    float calculateHeadingBetween(Vector3 from, Vector3 to)
    {
        Vector3 direction = to - from;
        float angle = Vector3.SignedAngle(direction.normalized, new Vector3(0f, 0f, 1f), Vector3.down);

        Quaternion rotation = Quaternion.Euler(0, angle, 0);
        return rotation.eulerAngles.y;
    }

    /// <summary>
    /// Signed shortest turn between two headings in degrees, from -180 up to 180. For headings in 0
    /// to 360, the left side of % is always between 180 and 900, so it is never negative.
    /// </summary>
    public double CalculateHeadingChange(double hdgStart, double hdgFinal)
    {
        return (hdgFinal - hdgStart + 540) % 360 - 180;
    }

    /// <summary>
    /// Straight-line distance from the world origin to the aircraft.
    /// </summary>
    public double CalculateDistanceFromCenter()
    {
        return Vector3.Distance(Vector3.zero, gameObject.transform.position);
    }

    /// <summary>
    /// Copies the given points into the route, so later changes to the caller's list do not affect
    /// it. Restarts at the first point and raises taxiReady; the aircraft stays still until taxiGo
    /// is set.
    /// </summary>
    public void BeginTaxi(List<TaxiPoint> points)
    {
        taxiRoute.Clear();

        foreach (TaxiPoint p in points)
        {
            taxiRoute.Add(p);
        }

        taxiReady.Invoke(true);
        taxiGo = false;
        taxiIdx = 0;
    }

    void OnTriggerEnter(Collider collider)
    {

        // Triggers are ignored while the game is in a pause state and throughout level 7.
        if (GameManager.Instance.PauseStates.Contains(GameManager.Instance.State) || LevelManager.Instance._CurrentLevel == 7)
        {
            return;
        }

        if (collider.gameObject.CompareTag("Checkpoint"))
        {
            Waypoint_Ring ring = collider.gameObject.GetComponent<Waypoint_Ring>();

            // A ring counts only if it has a heading window (minHeading 0 or more), the current
            // heading lies inside it, it is the next id in order, this aircraft has not hit it yet
            // and it is marked valid.
            if (ring.minHeading >= 0 && Utility.IsWithinCatchAngle(currentHeading, ring.minHeading, ring.maxHeading) && nextCheckpointId == ring.id && !ring.ActivatedByAircraftIds.Contains(AircraftId) && ring.valid)
            {
                // In level 8, a ring for any runway other than the cleared one sends the aircraft
                // back as off course.
                if (LevelManager.Instance._CurrentLevel == 8 && ring.runway != targetRunway)
                {
                    ResetPlane(ErrorVideoPlayer.VideoType.OffCourse); //Scenario 8
                    return;
                }
                else
                {
                    nextCheckpointId++;
                    ring.ValidHit(AircraftId);
                    if (blnAircraftSelected && RunwayObjectManager.Instance != null)
                    {
                        // nextCheckpointId - 1 is the id of the ring just hit.
                        RunwayObjectManager.Instance.SetLightOnPoints(nextCheckpointId - 1);
                    }

                    // A descend ring starts the descent only from Flying and pitches the model 10
                    // degrees. A land ring turns Descending into Landing and clears the trail so
                    // it stops steering.
                    if (ring.chkptDescend)
                    {
                        if (CurrentStatus == AircraftStatus.Flying)
                        {
                            CurrentStatus = AircraftStatus.Descending;
                            modelXRotation = 10;
                        }
                    }
                    else if (ring.chkptLand)
                    {
                        if (CurrentStatus == AircraftStatus.Descending)
                        {
                            trailReference.Clear();
                            CurrentStatus = AircraftStatus.Landing;
                            aircraftModel.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                        }
                    }
                }
            }
            else if (ring.minHeading < 0 && !ring.ActivatedByAircraftIds.Contains(AircraftId))
            {
                // Rings with a negative minHeading are marked once per aircraft without any
                // heading or order check and do not advance nextCheckpointId.
                ring.ValidHit(AircraftId);
            }
        }

        
        if (collider.gameObject.CompareTag("RunwayLandingCheck9"))
        {
            // Runway 9 final approach locks steering, drops speed to the slider minimum and eases
            // the body to 15 degrees nose down on heading 090 while landing.
            isFinalApproach = true;
            if (LevelManager.Instance._CurrentLevelDef.PlayInFirstPerson)
            {
                steerJoystick.GetComponent<Joystick>().Horizontal = 0.0f;
                steerJoystick.SetActive(false);
            }

            btnLandPlane.SetActive(false);

            speedSliderControl.value = speedSliderControl.minValue;
            speedText.text = "1x";

            targetRotation = Quaternion.Euler(15, 90, transform.rotation.eulerAngles.z);
            needRotation = true;

            AudioManager.Instance.PlaySound(AudioType.ATC, LevelManager.Instance._audioClip_ClearedToLand);
            CurrentStatus = AircraftStatus.Landing;
        }
        
        if (collider.gameObject.CompareTag("RunwayEnd9"))
        {
            // At the runway end, pitch eases back to level and onRunway is set; from level 4,
            // except 7, an aircraft that is not taxiing switches to Landing.
            trailReference.Clear();

            targetRotation = Quaternion.Euler(0f,
                                              transform.rotation.eulerAngles.y,
                                              transform.rotation.eulerAngles.z);

            if (LevelManager.Instance._CurrentLevel <= 3)
            {
                MinimapShadingManager.Instance.ResetAll();
            }

            if (LevelManager.Instance._CurrentLevel > 3 && LevelManager.Instance._CurrentLevel != 7 && CurrentStatus != AircraftStatus.Taxiing)
                CurrentStatus = AircraftStatus.Landing;
            aircraftSelected.Invoke(null);
            needRotation = true;
            onRunway = true;
        }

        if (collider.gameObject.CompareTag("RunwayDepartureCheck9"))
        {
            // Leaving runway 9 clears onRunway so the departure spline stops setting rotation, and
            // the aircraft pitches 15 degrees nose up.
            onRunway = false;
            targetRotation = Quaternion.Euler(-15f,
                                              transform.rotation.eulerAngles.y,
                                              transform.rotation.eulerAngles.z);
            needRotation = true;

            if (LevelManager.Instance._CurrentLevel == 2 || LevelManager.Instance._CurrentLevel == 3)
            {
                MinimapShadingManager.Instance.LightUpwindLeg();
            }
        }

        if (collider.gameObject.CompareTag("DownwindSpeedUp"))
        {
            // The downwind speed bonus lasts from the speed-up trigger until the speed-down
            // trigger.
            speedModifier = 5f;
        }

        if (collider.gameObject.CompareTag("DownwindSpeedDown"))
        {
            speedModifier = 0f;
        }

        if (collider.gameObject.CompareTag("MissCheckpoint"))
        {
            LevelManager.Instance.MissCheckpoint();
        }

        if(collider.gameObject.CompareTag("InsidePattern"))
        {
            // Each hazard trigger goes through ResetPlane, which acts only while the aircraft is
            // Flying and not on final approach.
            ResetPlane(ErrorVideoPlayer.VideoType.InsidePattern); //Scenario 3
        }

        if (collider.gameObject.CompareTag("3bTerrain"))
        {
            ResetPlane(ErrorVideoPlayer.VideoType.Terrain); //Scenario 3
        }

        if (collider.gameObject.CompareTag("3bStorm"))
        {
            ResetPlane(ErrorVideoPlayer.VideoType.Storm); //Scenario 3
        }

        if (collider.gameObject.CompareTag("3bWildlife"))
        {
            ResetPlane(ErrorVideoPlayer.VideoType.Wildlife); //Scenario 3
        }

        if (collider.gameObject.CompareTag("ATCUpwind"))
        {
            // Each pattern-leg trigger lights the next leg on the minimap; only level 3 adds the
            // ATC call.
            MinimapShadingManager.Instance.LightCrosswindLeg();

            if (LevelManager.Instance._CurrentLevel == 3)
            {
                AudioManager.Instance.PlaySound(AudioType.ATC, LevelManager.Instance._audioClip_Crosswind);
            }
        }

        if (collider.gameObject.CompareTag("ATCCrosswind"))
        {
            MinimapShadingManager.Instance.LightDownwindLeg();

            if (LevelManager.Instance._CurrentLevel == 3)
            {
                AudioManager.Instance.PlaySound(AudioType.ATC, LevelManager.Instance._audioClip_Downwind);
            }
        }

        if (collider.gameObject.CompareTag("ATCDownwind"))
        {
            MinimapShadingManager.Instance.LightBaseLeg();

            if (LevelManager.Instance._CurrentLevel == 3)
            {
                AudioManager.Instance.PlaySound(AudioType.ATC, LevelManager.Instance._audioClip_Base);
            }
        }

        if (collider.gameObject.CompareTag("ATCBase"))
        {
            MinimapShadingManager.Instance.LightFinalLeg();

            if (LevelManager.Instance._CurrentLevel == 3)
            {
                AudioManager.Instance.PlaySound(AudioType.ATC, LevelManager.Instance._audioClip_Final);
            }
        }

        // Touching a Player-tagged collider while Flying, Descending or Landing removes this
        // aircraft for good; level 7 has already returned above, so this applies from level 8.
        if (collider.gameObject.CompareTag("Player") && LevelManager.Instance._CurrentLevel > 6)
        {
            if (this.CurrentStatus == AircraftStatus.Flying || this.CurrentStatus == AircraftStatus.Descending || this.CurrentStatus == AircraftStatus.Landing)
            {
                AircraftLost();
            }
        }

        if (collider.gameObject.CompareTag("Quiz") && LevelManager.Instance._CurrentLevelDef.ShowQuiz)
        {
            // In first person the stick is zeroed and turned off and on again before the answer
            // index is sent.
            if (LevelManager.Instance._CurrentLevelDef.PlayInFirstPerson)
            {
                steerJoystick.GetComponent<Joystick>().Horizontal = 0.0f;
                steerJoystick.SetActive(false);
                steerJoystick.SetActive(true);
            }

            QuizAnswer qa = collider.gameObject.GetComponent<QuizAnswer>();
            quizWaypointChannel.Invoke(qa.index);
            // An answered box is put away until ResetQuizBoxes shows it again.
            collider.gameObject.SetActive(false);
        }

        if (collider.gameObject.CompareTag("FlightPattern"))
        {
            // Crossing the flight-pattern boundary in free flight, outside level 7, sends the
            // aircraft back to its start as off course.
            if (CurrentStatus == AircraftStatus.Flying && !isFinalApproach)
            {
                if (LevelManager.Instance._CurrentLevel != 7)
                {
                    if (LevelManager.Instance._CurrentLevelDef.PlayInFirstPerson)
                    {
                        steerJoystick.GetComponent<Joystick>().Horizontal = 0.0f;
                        steerJoystick.SetActive(false);
                    }
                        
                    btnLandPlane.SetActive(false);
                    AircraftOffCourse();
                }

            }
        }

        if (collider.gameObject.CompareTag("Aircraft"))
        {
            // Hitting another aircraft while Flying resets this one to its start and plays error
            // video 4. Unlike ResetPlane, it does not check final approach or republish the speed.
            if (CurrentStatus == AircraftStatus.Flying)
            {
                btnLandPlane.SetActive(false);
                Deselected();

                isFinalApproach = false;
                speedSliderControl.value = speedSliderControl.minValue;
                speedText.text = "1x";
                CurrentStatus = AircraftStatus.Waiting;
                transform.position = startingPos;
                transform.rotation = Quaternion.Euler(0, startingRot.y, 0);
                aircraftModel.transform.localRotation = Quaternion.Euler(0, 0, 0);
                trailReference.Clear();

                LevelManager.Instance.MoveMainCamera(0, -999, 0, -999);

                if (RunwayObjectManager.Instance != null)
                {
                    RunwayObjectManager.Instance.SetRunway(RunwayObjectManager.Instance.CurrRunway, false, false);
                }
                if (LevelManager.Instance._CurrentLevel == 6 || LevelManager.Instance._CurrentLevel == 8)
                {
                    Level2cManager.Instance.RunwayButtons.SetActive(false);
                }
               
                LevelManager.Instance.flyingAircraft.Remove(this);
                LevelManager.Instance.AircraftOffCourse(AircraftId);

                VideoManager.Instance.PlayErrorVideo(4); //Scenario 5
            }
        }
    }

    void ResetPlane(ErrorVideoPlayer.VideoType videoType)
    {
        // Only a Flying aircraft that is not on final approach is reset; otherwise the call does
        // nothing. A reset puts the aircraft at its start as Waiting and publishes the minimum
        // speed. It also clears the runway, removes the aircraft from the flying list, reports it
        // off course and plays the video for videoType.
        if (CurrentStatus == AircraftStatus.Flying && !isFinalApproach)
        {
            if (LevelManager.Instance._CurrentLevelDef.PlayInFirstPerson)
            {
                steerJoystick.GetComponent<Joystick>().Horizontal = 0.0f;
                steerJoystick.SetActive(false);
            }

            btnLandPlane.SetActive(false);
            Deselected();

            isFinalApproach = false;

            speedSliderControl.value = speedSliderControl.minValue;
            speedText.text = "1x";

            speedPlayerMod = ScaleNumber(speedSliderControl.value, minSpeedKts, maxSpeedKts, minSpeedUnits, maxSpeedUnits) - minSpeedKts;
            LevelManager.Instance.selAcftSpeedMod = speedPlayerMod;
            LevelManager.Instance.selAcftSpeedSlider = speedSliderControl.value;

            CurrentStatus = AircraftStatus.Waiting;
            transform.position = startingPos;
            transform.rotation = Quaternion.Euler(0, startingRot.y, 0);
            aircraftModel.transform.localRotation = Quaternion.Euler(0, 0, 0);

            trailReference.Clear();

            LevelManager.Instance.MoveMainCamera(0, -999, 0, 150);

            if (RunwayObjectManager.Instance != null)
            {
                RunwayObjectManager.Instance.SetRunway(RunwayObjectManager.Instance.CurrRunway, false, false);
            }
            // In level 8 the fake runway's checkpoints are also switched off.
            if (LevelManager.Instance._CurrentLevel == 8)
            {
                RunwayObjectManager.Instance.SetLandingCheckpoints(fakeRunway, false, 0);
            }
            LevelManager.Instance.flyingAircraft.Remove(this);
            LevelManager.Instance.AircraftOffCourse(AircraftId);

            VideoManager.Instance.PlayErrorVideo((int)videoType);
        }
    }
   

    /// <summary>
    /// Scales the aircraft inversely with zoom: 0 gives 3, 15 gives 2, and 30 or more gives 1.
    /// </summary>
    public void ZoomLevelChanged(float zoomLevel)
    {
        zoomScaleVal = ScaleNumber(zoomLevel, 0, 30, 3, 1);
        transform.localScale = new Vector3(zoomScaleVal, zoomScaleVal, zoomScaleVal);
    }

    /// <summary>
    /// Linear search of every TaxiPoint in the scene. Returns null if there are none; on equal
    /// distance it keeps the first one found.
    /// </summary>
    public TaxiPoint GetClosestTaxiPoint()
    {
        TaxiPoint closestPoint = null;

        var points = FindObjectsOfType<TaxiPoint>();
        float closestDistance = float.MaxValue;

        foreach (var p in points)
        {
            var distance = Vector3.Distance(transform.position, p.transform.position);
            if (distance < closestDistance)
            {
                closestPoint = p;
                closestDistance = distance;
            }
        }

        return closestPoint;
    }


    /// <summary>
    /// Linear map clamped at both ends: inputs at or below minInput give minOutput and inputs above
    /// maxInput give maxOutput. When the two bounds are equal, every input hits one of these cases,
    /// so the division never sees zero.
    /// </summary>
    public float ScaleNumber(float number, float minInput, float maxInput, float minOutput, float maxOutput)
    {
        if (number <= minInput)
        {
            return minOutput;
        }
        else if (number > maxInput)
        {
            return maxOutput;
        }

        // Calculate the scaled value
        return (number - minInput) / (maxInput - minInput) * (maxOutput - minOutput) + minOutput;
    }

    /// <summary>
    /// Hides this aircraft's heading and control UI and broadcasts an empty selection. In levels 6
    /// and 8 it switches off the target runway's checkpoints, and in level 8 the fake runway's as
    /// well.
    /// </summary>
    public void Deselected()
    {
        blnAircraftSelected = false;
        headingCompassObj.SetActive(false);
        headingTextObj.SetActive(false);
        aircraftControlCanvasObj.SetActive(false);

        aircraftSelected.Invoke(null);
        if(!LevelManager.Instance._CurrentLevelDef.PlayInFirstPerson)
		{
            aircraftSelectedObj.SetActive(false);
        }

        if (LevelManager.Instance._CurrentLevel == 6 || LevelManager.Instance._CurrentLevel == 8)
        {
            RunwayObjectManager.Instance.SetLandingCheckpoints(targetRunway, false, 0);
            if (LevelManager.Instance._CurrentLevel == 8)
            {
                RunwayObjectManager.Instance.SetLandingCheckpoints(fakeRunway, false, 0);
            }
        }
    }

    /// <summary>
    /// Shows the control UI and loads the shared slider value, so a newly selected aircraft starts
    /// at the last selected speed. Then it plays planeSound and broadcasts itself as selected.
    /// </summary>
    public void Selected()
    {
        blnAircraftSelected = true;
        headingCompassObj.SetActive(true);
        headingTextObj.SetActive(true);
        speedSliderControl.value = LevelManager.Instance.selAcftSpeedSlider;
        aircraftControlCanvasObj.SetActive(true);

        AudioManager.Instance.PlaySound(AudioType.Plane, planeSound);
        FireSelected();
        if(!LevelManager.Instance._CurrentLevelDef.PlayInFirstPerson)
		{
            steerJoystick.SetActive(false);
            aircraftSelectedObj.SetActive(true);
        }

        // From level 4, except 7, the target runway's remaining rings are lit.
        if (LevelManager.Instance._CurrentLevel >= 4 && LevelManager.Instance._CurrentLevel != 7 && RunwayObjectManager.Instance != null)
        {
            ActivateMyWaypoints();
        }
    }

    public void FireSelected()
    {
        aircraftSelected.Invoke(this.gameObject);
    }

    /// <summary>
    /// Below level 4 the aircraft is only moved to a fixed point heading 090 and keeps its status.
    /// From level 4, except 7, it is placed on the landing point already touched down, so the next
    /// step starts rollout on the runway spline.
    /// </summary>
    public void ForceLandPlane()
    {
        if(LevelManager.Instance._CurrentLevel < 4)
        {
            gameObject.transform.position = new Vector3(-155f, 27, -40f);
            gameObject.transform.eulerAngles = new Vector3(0f, 90f, 0f);
        }
        else if(LevelManager.Instance._CurrentLevel != 7)
        {
            gameObject.transform.position = RunwayObjectManager.Instance.currLandingPoint.transform.position;
            CurrentStatus = AircraftStatus.Landing;
            trailReference.Clear();
            onRunway = true;

            if (LevelManager.Instance._CurrentLevel < 7)
            {
                aircraftSelected.Invoke(null);
            }
        }
    }
    
    /// <summary>
    /// 1 pauses and 0 resumes; any other value changes nothing. On resume the control canvas
    /// returns only for the selected aircraft, and the stick is zeroed.
    /// </summary>
    public void AircraftSetPause(int pause)
    {
        if (pause == 1)
        {
           aircraftControlCanvasObj.SetActive(false);
            pauseMod = 0;
        }
        else if (pause == 0)
        {
            if (blnAircraftSelected)
            {
                aircraftControlCanvasObj.SetActive(true);
            }
            pauseMod = 1;
            steerJoystick.GetComponent<Joystick>().Horizontal = 0.0f;
        }
    }

    /// <summary>
    /// Resets like ResetPlane but without its status check and without republishing the speed. It
    /// also clears the ATC alerts, reselects the aircraft at once in first person, and plays error
    /// video 0.
    /// </summary>
    void AircraftOffCourse()
    {
        Deselected();
        isFinalApproach = false;
        ATCAlertsPlayed.Clear();
        speedSliderControl.value = speedSliderControl.minValue;
        speedText.text = "1x";
        CurrentStatus = AircraftStatus.Waiting;
        transform.position = startingPos;
        transform.rotation = Quaternion.Euler(0, startingRot.y, 0);
        aircraftModel.transform.localRotation = Quaternion.Euler(0, 0, 0);
        trailReference.Clear();

        LevelManager.Instance.MoveMainCamera(0, -999, 0, -999);

        if (RunwayObjectManager.Instance != null)
        {
            RunwayObjectManager.Instance.SetRunway(RunwayObjectManager.Instance.CurrRunway, false, false);
        }

        LevelManager.Instance.flyingAircraft.Remove(this);

		if (LevelManager.Instance._CurrentLevelDef.PlayInFirstPerson)
		{
            Selected();
        }

        LevelManager.Instance.AircraftOffCourse(AircraftId);

        VideoManager.Instance.PlayErrorVideo(0); //Scenario 1
    }

    /// <summary>
    /// Removes the aircraft permanently: deselected, taken off the flying list, marked Done and
    /// deactivated.
    /// </summary>
    void AircraftLost()
    {
        Deselected();
        LevelManager.Instance.flyingAircraft.Remove(this);
        CurrentStatus = AircraftStatus.Done;
        trailReference.Clear();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignores a repeat of the current runway, levels below 4 and level 7. Otherwise it switches to
    /// the new runway, clears any fake runway, restarts ring counting at 1 and takes the new
    /// arrival spline.
    /// </summary>
    public void OnRunwayActivated(int runwayNumber)
    {
        if (runwayNumber == this.targetRunway || LevelManager.Instance._CurrentLevel < 4 || LevelManager.Instance._CurrentLevel == 7)
        {
            return;
        }

        leftPattern = true;
        targetRunway = runwayNumber;
        fakeRunway = -1;

        nextCheckpointId = 1;
        ArrivalSpline = RunwayObjectManager.Instance.activeRunwaySpline.GetComponent<SplineContainer>();
    }

    /// <summary>
    /// Only level 8 records a fake runway.
    /// </summary>
    public void OnRunwayFaked(int runwayNumber)
    {
        if (LevelManager.Instance._CurrentLevel != 8)
        {
            return;
        }

        fakeRunway = runwayNumber;
    }

    /// <summary>
    /// Passes the number of rings already passed: after two rings nextCheckpointId is 3, so 2 is
    /// passed.
    /// </summary>
    public void ActivateMyWaypoints()
    {
        RunwayObjectManager.Instance.SetLandingCheckpoints(targetRunway, true, nextCheckpointId-1);
    }

    /// <summary>
    /// Called on every free-flight step from FixedUpdate; it only hides the land button.
    /// </summary>
    public void SetDebuggingSettings()
    {
        btnLandPlane.SetActive(false);
    }

    /// <summary>
    /// The trail object was created in Awake outside this hierarchy, so it is destroyed together
    /// with the aircraft.
    /// </summary>
    private void OnDestroy()
    {
        if (trail_player != null) Destroy(trail_player);
    }
}
