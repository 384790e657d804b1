/*
 * Moves one aircraft in the ATC training game through a status-driven state machine that runs each
 * physics step. The aircraft rolls along the active runway spline for takeoff and landing, drives
 * along a supplied list of taxi points, and flies toward a list of traffic points. Status changes
 * come from FixedUpdate itself, from trigger hits on checkpoint rings, quiz markers,
 * flight-pattern volumes and traffic points, and from outside calls such as BeginTaxi,
 * OnRunwayActivated and OnNoiseProcedureActivated. Speed is shared through LevelManager: the
 * selected aircraft publishes its slider value and speed offset there, and unselected aircraft
 * read the offset back. The serialized event channels report loading, selection, finished taxi,
 * runway crossings and landings to other systems.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Splines;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Linq;

public class AircraftATC : MonoBehaviour
{
    /// <summary>
    /// Only ever cleared in this class; while true it keeps a flying aircraft from being reset when
    /// it enters a FlightPattern volume.
    /// </summary>
    private bool isFinalApproach;
    /// <summary>
    /// Members number from zero in declaration order, so Good has the underlying value 4 and Bad
    /// has 10.
    /// </summary>
    private enum AlertIcons
    {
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
    /// Checkpoint rings record the ids that have hit them, so each ring counts only once per
    /// aircraft; the id is also passed to LevelManager when the aircraft goes off course.
    /// </summary>
    public int AircraftId;

    [SerializeField] private GameObjectEventChannel aircraftLandedChannel;
    [SerializeField] private GameObjectEventChannel aircraftLoaded;
    [SerializeField] private GameObjectEventChannel aircraftSelected;
    [SerializeField] private GameObjectEventChannel aircraftFinishTaxi;
    [SerializeField] private GameObjectEventChannel aircraftCrossRunway;
    [SerializeField] private IntEventChannel runwayArrowChannel;
    [SerializeField] private IntEventChannel quizWaypointChannel;
    
    public AircraftPlayer acPlayer;
    public bool DetectedIfAircraftIsOnCourse = true;
    public SplineContainer AirportSpline;
    /// <summary>
    /// Normalized position from 0 to 1 along the runway spline during Takeoff or Landing; it is set
    /// back to 0 when either run reaches the end, so the next run starts at the beginning of the
    /// spline.
    /// </summary>
    private float currentSplineDistance;
    public List<SplineContainer> BasicPatternSpline;
    public SplineContainer DescendingSpline;
    /// <summary>
    /// Emptied when the aircraft is reset after going off course.
    /// </summary>
    private List<LevelManager.ATCAudioAlerts> ATCAlertsPlayed = new List<LevelManager.ATCAudioAlerts>();
    public GameObject btnLandPlane;
    public float DepartureSplineSpeed = 25f;
    public float ArrivalSplineSpeed = 10f;
    public float DescendingSplineSpeed = 10f;

    // Aircraft start location for basic training levels
    public Vector3 startingPos;
    public Vector3 startingRot;

    [SerializeField] private GameObject PointsMinus;
    // These are in knots:
    public float minSpeedKts = 60f;
    public float maxSpeedKts = 120f;

    // The respective equivalent in the virtual world:
    public float minSpeedUnits = 7f;
    public float maxSpeedUnits = 17f;

    /// <summary>
    /// Recomputed on every running physics step from minSpeedKts plus the player and external
    /// offsets, times pauseMod; taxiing also uses it as units per second.
    /// </summary>
    public float speed = 7f;
    /// <summary>
    /// Offset added to minSpeedKts when speed is computed; it comes from the slider for the
    /// selected aircraft and from LevelManager for the others.
    /// </summary>
    public float speedPlayerMod = -53f;
    public float autoTurnSpeed = 100f;
    /// <summary>
    /// Multiplier on speed: 0 freezes movement while paused and 1 runs normally; set by
    /// AircraftSetPause.
    /// </summary>
    public int pauseMod = 1;
    public float joystickSens = 1f;
    public float speedModifier;
    public List<ATCTrafficPoint> currTrafficPoints;
    public ATCTrafficPoint currTargetPoint;
    private Quaternion targetPointRotation;
    /// <summary>
    /// A value of -1 means no traffic point is chosen yet, and TargetNextPoint then picks the
    /// nearest or first one; each traffic point hit adds one to advance through currTrafficPoints.
    /// </summary>
    private int idxPatternPoint = -1;
    public float rotationPointSpeed = 1f;

    public int targetRunway = -1; // Value -1 means that nothing is targeted yet, 0-5 are runway numbers

    public float smooth = 5f;

    public Transform startMarker;
    public Vector3 endMarker;
    public Transform target;

    /// <summary>
    /// Id of the ring that must be hit next; it starts at 1 and goes up by one per valid hit, so
    /// rings only count in id order.
    /// </summary>
    public int nextCheckpointId;

    private bool needRotation;
    private Quaternion targetRotation;
    public float rotationSpeed = 2f;

    /// <summary>
    /// Pitch applied to the model while its bank is animated: 0 in level flight and 10 after a
    /// descend checkpoint.
    /// </summary>
    private int modelXRotation;

    /// <summary>
    /// Bank angle used while the heading is changing; the sign follows the turn direction.
    /// </summary>
    [SerializeField] private float turnTiltDegrees = 30f;
    private float targetTiltDegrees;
    private float moveTowardsAngle;
    private double lastHeading;
    public double currentHeading;
    private double headingChange;

    public double currentYRot;
    private double lastYRot;

    private float zoomScaleVal = 1f;


    private GameObject aircraftModel;
    private GameObject aircraftSelectedObj;
    public GameObject aircraftWarningObj;
    private bool blnAircraftSelected;

    private GameObject aircraftControlCanvasObj;
    private Slider speedSliderControl;
    [SerializeField] private TextMeshProUGUI speedText;

    private GameObject waypointObj;
    public GameObject trail_player;
    public GameObject RadarLabel;
    private GameObject radar;
    private Transform spawn;

    // advanced
    public List<TaxiPoint> taxiRoute = new List<TaxiPoint>();
    public string callsign = "Trainer";
    public List<Taxiway> taxiDestination = new List<Taxiway>();
    /// <summary>
    /// True while a taxi route is being followed; set by BeginTaxi and cleared at the last point.
    /// </summary>
    private bool taxiGo;
    /// <summary>
    /// Index into taxiRoute of the point currently being driven to.
    /// </summary>
    private int taxiIdx;
    public AudioClip planeSound;
    
    // Quiz
    public ATCCommand expectedCommand; // Expected command from the trainee, either taxi or runway number
    public ATCRole expectedRole; // Expected role of the aircraft, either ground or tower
    public ATCPattern expectedPattern; // Expected pattern of the aircraft, either upwind (clockwise) or downwind (counter-clockwise) 
    public bool isArrival; // true if arrival, i.e. the aircraft is landing

    void Awake()
    {
        // FixedUpdate treats this status as parked and does nothing until the status is changed
        // elsewhere.
        acPlayer.CurrentStatus = AircraftStatus.WaitingToDepart;

        // These children are looked up by name, so the prefab must contain them; Transform.Find
        // returns null for a missing child and reading gameObject then throws.
        aircraftModel = transform.Find("AircraftModel").gameObject;
        aircraftSelectedObj = transform.Find("Selected").gameObject;
        aircraftControlCanvasObj = transform.Find("AircraftControlCanvas").gameObject;
        speedSliderControl = aircraftControlCanvasObj.GetComponentInChildren<Slider>();
        
        // Yaw in degrees rounded to a whole number. lastHeading starts equal to it, so the first
        // heading change is zero.
        currentHeading = transform.rotation.eulerAngles.y;
        currentHeading = System.Math.Round(currentHeading, 0);
        lastHeading = currentHeading;

        // This reads the y component of the rotation quaternion, not an angle in degrees, rounded
        // to three decimals.
        currentYRot = transform.rotation.y;
        currentYRot = System.Math.Round(currentYRot, 3, MidpointRounding.AwayFromZero);
        lastYRot = currentYRot;
        
        speedModifier = 0f;
        
        modelXRotation = 0;
        
        // Ring ids begin at 1.
        nextCheckpointId = 1;
        
        taxiGo = false;
        waypointObj = GameObject.Find("waypoint");
        
        //Arrival data
        DescendingSpline = GameObject.FindGameObjectWithTag("AirportDescendingSpline")?.GetComponent<SplineContainer>();

        
        
        // Spawn pose, used to put the aircraft back after it goes off course or is too loud.
        startingPos = transform.position;
        startingRot = transform.eulerAngles;

        // On levels up to 9 a radar label is placed 65 units along x and 20 units back along z
        // from the aircraft, then hidden.
        if (LevelManager.Instance._CurrentLevel <= 9)
        {
            radar = Instantiate(RadarLabel, new Vector3(transform.position.x + 65, 0, transform.position.z - 20), new Quaternion(0, 0, 0, 0));
            radar.GetComponent<ATCRadar>().CreateLabel(gameObject, true, callsign, true);
            radar.SetActive(false);
        }

        // Those same levels treat the aircraft as an arrival whose first expected command is taxi.
        if (LevelManager.Instance._CurrentLevel <= 9)
        {
            isArrival = true;
            expectedCommand = ATCCommand.Taxi;
        }

        // Raised last, so listeners receive a fully set-up aircraft with its spawn pose recorded.
        aircraftLoaded?.Invoke(gameObject);
    }

    void FixedUpdate()
    {
        // Deactivating the object stops Unity from calling FixedUpdate for this aircraft on later
        // steps.
        if (acPlayer.CurrentStatus == AircraftStatus.Crashed || acPlayer.CurrentStatus == AircraftStatus.Lost ||
            acPlayer.CurrentStatus == AircraftStatus.Done)
        {
            this.gameObject.SetActive(false);
        }

        //haven't taken off
        if (acPlayer.CurrentStatus == AircraftStatus.Waiting || acPlayer.CurrentStatus == AircraftStatus.WaitingToDepart ||
            GameManager.Instance.PauseStates.Contains(GameManager.Instance.State) ||
            GameManager.Instance.State == GameState.FreezePlanesOnly)
        {
            // Parked aircraft, any pause state and a planes-only freeze all skip movement
            // entirely.
            return;
        }

        currentHeading = transform.rotation.eulerAngles.y;

        // Departing lasts one step: the slider is reset to its minimum, the label to 1x and the
        // engine sound plays; then arrivals go to Flying and departures to Taxiing.
        if (acPlayer.CurrentStatus == AircraftStatus.Departing)
        {
            speedSliderControl.value = speedSliderControl.minValue;
            speedText.text = "1x";
            AudioManager.Instance.PlaySound(AudioType.Plane, planeSound);
            if (isArrival)
			{
                acPlayer.CurrentStatus = AircraftStatus.Flying;
                // A released arrival is handed to Tower first, as a landing hands it to Ground.
                expectedCommand = ATCCommand.Radio;
                expectedRole = ATCRole.Tower;
            }
			else
			{
				acPlayer.CurrentStatus = AircraftStatus.Taxiing;
			}
        }

        if (acPlayer.CurrentStatus == AircraftStatus.Landing)
        {
            // The active runway spline is fetched on every step, so a runway change takes effect
            // during the roll.
            AirportSpline = ATCRunwayManager.Instance.activeRunwaySpline.GetComponent<SplineContainer>();

            // Dividing by the spline length turns units per second into a normalized step. For
            // example, 10 units per second on a 400-unit spline with a 0.02 s step adds 0.0005, so
            // the roll takes 2000 steps, or 40 s.
            currentSplineDistance += ArrivalSplineSpeed * Time.deltaTime / AirportSpline.CalculateLength();
            transform.position =
                (Vector3)AirportSpline.EvaluatePosition(currentSplineDistance); //World position of Airplane
            Vector3 direction = (Vector3)AirportSpline.EvaluateTangent(currentSplineDistance);
            // LookRotation needs a non-zero direction, so the rotation is kept as is when the
            // tangent is zero; on the runway the model's bank and pitch are zeroed.
            if (direction != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(direction);
                aircraftModel.transform.localEulerAngles = new Vector3(0, 0, 0);
            }

            // At the end of the spline the landing roll becomes a taxi, the runway is released
            // through SetRunway with false, and the trainee is next expected to radio Ground.
            if (currentSplineDistance >= 1)
            {
                currentSplineDistance = 0;

                acPlayer.CurrentStatus = AircraftStatus.Taxiing;
                ATCRunwayManager.Instance.SetRunway(ATCRunwayManager.Instance.CurrRunway, false, isArrival);
                
                expectedCommand = ATCCommand.Radio;
                expectedRole = ATCRole.Ground;
            }

            return;
        }

        if (acPlayer.CurrentStatus == AircraftStatus.Takeoff)
        {
            AirportSpline = ATCRunwayManager.Instance.activeRunwaySpline.GetComponent<SplineContainer>();

            // Same normalized step as landing but at DepartureSplineSpeed; with the default 25 on
            // a 400-unit spline, the takeoff lasts 16 s.
            currentSplineDistance += DepartureSplineSpeed * Time.deltaTime / AirportSpline.CalculateLength();
            transform.position =
                (Vector3)AirportSpline.EvaluatePosition(currentSplineDistance); //World position of Airplane
            Vector3 direction = (Vector3)AirportSpline.EvaluateTangent(currentSplineDistance);

            if (direction != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(direction);
                aircraftModel.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
                
			// At the end of the takeoff the aircraft takes the runway manager's traffic points and
			// targets one: the nearest if idxPatternPoint is still -1, otherwise the point at that
			// index.
			if (currentSplineDistance >= 1)
			{
                currentSplineDistance = 0;
				acPlayer.CurrentStatus = AircraftStatus.Flying;
				currTrafficPoints = ATCRunwayManager.Instance.currTrafficPoints;
				TargetNextPoint();
			} 

            return;
        }

        if (acPlayer.CurrentStatus == AircraftStatus.Taxiing)
        {
            if (taxiGo)
            {
                Vector3 targPoint = taxiRoute[taxiIdx].transform.position;
                // MoveTowards never steps past the target, so the aircraft stops exactly on the
                // point instead of overshooting.
                transform.position = Vector3.MoveTowards(transform.position, targPoint, speed * Time.deltaTime);

                // If taxiing complete and arriving, set aircraft done.
                // If taxiing complete and departing, ready for takeoff and move on to the next aircraft
                if (Vector3.Distance(transform.position, targPoint) < 0.1f)
                {
                    // A point within 0.1 units counts as reached, and the next one becomes the
                    // target.
                    taxiIdx++;
                    // After the last point, arrivals leave the flying list, become Done and are
                    // reported as landed, while departures report the finished taxi.
                    if (taxiIdx == taxiRoute.Count)
                    {
                        taxiGo = false;
                        if (isArrival == true)
						{
                            LevelManager.Instance.flyingAircraft.Remove(acPlayer);
                            acPlayer.CurrentStatus = AircraftStatus.Done;
                            aircraftLandedChannel.Invoke(gameObject);
                        }
						else
						{
                            aircraftFinishTaxi.Invoke(gameObject);
                        }
                    }
                    else if (taxiRoute[taxiIdx-1].runwayCross && taxiRoute[taxiIdx].runwayCross)
                    {
                        // Two crossing points in a row mean the leg just entered crosses a runway.
                        // All planes freeze, which makes FixedUpdate return early, and a crossing
                        // event is raised.
                        GameManager.Instance.ChangeState(GameState.FreezePlanesOnly);
                        aircraftCrossRunway.Invoke(gameObject);
                    }
                }
                else if (!targPoint.Equals(Vector3.zero))
                {
                    if (!transform.position.Equals(Vector3.zero))
                    {
                        Quaternion targetRotation = Quaternion.LookRotation(targPoint - transform.position);
                        Quaternion currRotation = transform.rotation;
                        // Only the yaw is kept, so the aircraft stays level on the ground; Slerp
                        // with deltaTime times 7 eases the turn over several steps.
                        Quaternion targetRotationCorr = Quaternion.Euler(0f, targetRotation.eulerAngles.y, 0f);
                        transform.rotation = Quaternion.Slerp(currRotation, targetRotationCorr, Time.deltaTime * 7f);
                    }
                }
            }
        }
        else
        {
            if (currTargetPoint != null)
            {
                // The aircraft turns toward the current traffic point, keeping pitch and yaw but
                // dropping roll, eases at rotationSpeed, then moves along its own forward axis.
                targetPointRotation = Quaternion.LookRotation(currTargetPoint.transform.position - transform.position);
                Quaternion currRotation = transform.rotation;
                Quaternion targetPointRotationCorr =
                    Quaternion.Euler(targetPointRotation.eulerAngles.x, targetPointRotation.eulerAngles.y, 0f);
                transform.rotation =
                    Quaternion.Slerp(currRotation, targetPointRotationCorr, Time.deltaTime * rotationSpeed);

                transform.Translate(speed * Time.deltaTime * Vector3.forward);

                currentHeading = transform.rotation.eulerAngles.y;
                // The bank is animated only above height 2. The heading is rounded to whole
                // degrees, so drifts of less than a degree do not count as turns.
                if (transform.position.y >= 2 && acPlayer.CurrentStatus != AircraftStatus.Landing)
                {
                    currentHeading = System.Math.Round(currentHeading, 0);

                    // The change is signed within -180 to 180: a negative change tilts the model
                    // to +turnTiltDegrees, a positive change to the negative value, and zero
                    // levels it.
                    headingChange = CalculateHeadingChange(lastHeading, currentHeading);

                    lastHeading = currentHeading;

                    targetTiltDegrees = 0f;
                    if (headingChange < 0)
                    {
                        targetTiltDegrees = turnTiltDegrees;
                    }
                    else if (headingChange > 0)
                    {
                        targetTiltDegrees = turnTiltDegrees * -1f;
                    }

                    // The tilt moves at most 40 degrees per second toward its target, so the bank
                    // fades in and out instead of snapping.
                    moveTowardsAngle = Mathf.MoveTowardsAngle(aircraftModel.transform.localEulerAngles.z,
                        targetTiltDegrees, 40f * Time.deltaTime);
                    aircraftModel.transform.localEulerAngles = new Vector3(modelXRotation, 0, moveTowardsAngle);
                }
            }
            else
            {
                // With no target point the aircraft flies straight ahead.
                transform.Translate(speed * Time.deltaTime * Vector3.forward);
            }
        }

        if (blnAircraftSelected == true)
        {
            // The slider is mapped from the knot range to the unit range and then minSpeedKts is
            // subtracted. With the defaults, slider 60 gives 7 - 60 = -53 and speed 60 - 53 = 7;
            // slider 120 gives -43 and speed 17.
            speedPlayerMod = ScaleNumber(speedSliderControl.value, minSpeedKts, maxSpeedKts, minSpeedUnits, maxSpeedUnits) - minSpeedKts;

            // Only the aircraft that LevelManager holds as selected publishes its values.
            if (LevelManager.Instance.selectedAircraft != null)
            {
                if (LevelManager.Instance.selectedAircraft == this)
                {
                    LevelManager.Instance.selAcftSpeedMod = speedPlayerMod;
                    LevelManager.Instance.selAcftSpeedSlider = speedSliderControl.value;
                }
            }
        }
        else
        {
            speedPlayerMod = LevelManager.Instance.selAcftSpeedMod; // Update selected aircraft info
        }

        // Every aircraft uses the same base and shared offset, so aircraft differ in speed only
        // through speedModifier and pauseMod.
        speed = (minSpeedKts + speedPlayerMod + speedModifier) * pauseMod;
        // The label shows the slider value over 60, to one decimal; slider 90 gives 1.5x.
        double multiplier = Math.Round((speedSliderControl.value / 60), 1);
        speedText.text = multiplier.ToString() + "x";
    }

    /// <summary>
    /// Signed angle from the direction to world +z about the down axis, so +x gives 90 and -x gives
    /// -90; Quaternion.Euler folds the negative value into 0 to 360, turning -90 into 270.
    /// </summary>
    private float calculateHeadingBetween(Vector3 from, Vector3 to)
    {
        Vector3 direction = to - from;
        float heading = Vector3.SignedAngle(direction.normalized, new Vector3(0, 0, 1), Vector3.down);
        return Quaternion.Euler(0, heading, 0).eulerAngles.y;
    }

    /// <summary>
    /// Adding 540 keeps the operand positive for headings from 0 to 360 and shifts the result into
    /// -180 to 180 as the shortest signed turn. For example, 350 to 10 gives (10 - 350 + 540) % 360
    /// - 180 = 20.
    /// </summary>
    public double CalculateHeadingChange(double hdgStart, double hdgFinal)
    {
        return (((hdgFinal - hdgStart + 540) % 360) - 180);
    }

    /// <summary>
    /// Straight-line distance from the world origin.
    /// </summary>
    public double CalculateDistanceFromCenter()
    {
        return Vector3.Distance(Vector3.zero, transform.position);
    }

    void OnTriggerEnter(Collider collider)
    {
        // Triggers are ignored in pause states, so a ring crossed while paused does not count.
        if (GameManager.Instance.PauseStates.Contains(GameManager.Instance.State))
        {
            return;
        }

        if (collider.gameObject.CompareTag("Checkpoint"))
        {
            var ring = collider.gameObject.GetComponent<Waypoint_Ring>();

            // A ring with a non-negative minHeading counts only if the heading is inside its catch
            // window.
            if (ring.minHeading >= 0 && Utility.IsWithinCatchAngle(currentHeading, ring.minHeading, ring.maxHeading))
            {
                // It must also be the next ring by id, not yet hit by this aircraft, and valid;
                // after that, the required id moves on by one.
                if (nextCheckpointId == ring.id && !ring.ActivatedByAircraftIds.Contains(AircraftId) && ring.valid)
                {
                    nextCheckpointId++;
                    ring.ValidHit(AircraftId);
                    // A descend ring turns Flying into Descending with the nose pitched 10
                    // degrees, and a land ring turns Descending into Landing; any other status is
                    // left unchanged.
                    if (ring.chkptDescend)
                    {
                        if (acPlayer.CurrentStatus == AircraftStatus.Flying)
                        {
                            acPlayer.CurrentStatus = AircraftStatus.Descending;
                            modelXRotation = 10;
                        }
                    }
                    else if (ring.chkptLand)
                    {
                        if (acPlayer.CurrentStatus == AircraftStatus.Descending)
                        {
                            acPlayer.CurrentStatus = AircraftStatus.Landing;
                            aircraftModel.transform.localEulerAngles = new Vector3(0, 0, 0);
                        }
                    }
                }
            }
            else if (ring.minHeading < 0 && !ring.ActivatedByAircraftIds.Contains(AircraftId))
            {
                // A ring with a negative minHeading has no heading window and no order check, and
                // only records the first hit by this aircraft.
                ring.ValidHit(AircraftId);
            }
        }

        if (collider.gameObject.CompareTag("Quiz"))
        {
            if (LevelManager.Instance._CurrentLevelDef.ShowQuiz)
            {
                quizWaypointChannel.Invoke(collider.gameObject.GetComponent<QuizAnswer>().index);
            }
            // The marker is hidden after any contact, so it fires only once, whether or not the
            // level shows quizzes.
            collider.gameObject.SetActive(false);
        }

        if (collider.gameObject.CompareTag("FlightPattern") && acPlayer.CurrentStatus == AircraftStatus.Flying && !isFinalApproach)
        {
            // Leaving the pattern while flying resets the aircraft to its spawn.
            AircraftOffCourse();
        }

        if (collider.gameObject.CompareTag("TrafficPoint"))
        {
            ATCTrafficPoint tp = collider.gameObject.GetComponent<ATCTrafficPoint>();
            if (tp.pointType == TPType.Land)
            {
                // The aircraft switches to the runway spline roll. The slider is reset to its
                // minimum and that speed is published to LevelManager, so unselected aircraft slow
                // down too.
                acPlayer.CurrentStatus = AircraftStatus.Landing;

                speedSliderControl.value = speedSliderControl.minValue;
                speedText.text = "1x";
                speedPlayerMod = ScaleNumber(speedSliderControl.value, minSpeedKts, maxSpeedKts, minSpeedUnits, maxSpeedUnits) - minSpeedKts;
                LevelManager.Instance.selAcftSpeedMod = speedPlayerMod; // Update selected aircraft info
                LevelManager.Instance.selAcftSpeedSlider = speedSliderControl.value;

                // radar is created in Awake only when the level is 9 or lower.
                if (radar != null) radar.SetActive(false);
            }
            else if (tp.pointType == TPType.EndLevel)
            {
                LevelManager.Instance.flyingAircraft.Remove(acPlayer);
                acPlayer.CurrentStatus = AircraftStatus.Done;
                aircraftLandedChannel.Invoke(gameObject);
            }
            else if (tp.pointType == TPType.Upwind)
            {
                // On level 8 the upwind point ends the flight. On level 9 it advances the pattern,
                // freezes the planes and expects a pattern command from the trainee.
                if (LevelManager.Instance._CurrentLevel == 8)
                {
                    LevelManager.Instance.flyingAircraft.Remove(acPlayer);
                    acPlayer.CurrentStatus = AircraftStatus.Done;
                    aircraftLandedChannel.Invoke(gameObject);
                }
                else if (LevelManager.Instance._CurrentLevel == 9)
                {
                    // Once it is the aircraft that has gone through the traffic point (Approach)
                    idxPatternPoint++;
                    TargetNextPoint();
                    GameManager.Instance.ChangeState(GameState.FreezePlanesOnly);
                    expectedCommand = ATCCommand.Pattern;
                }
            }
            else
            {
                // Any other point advances to the next one in the list, and a descend point also
                // starts the descent; past the last point the target becomes null and the aircraft
                // flies straight.
                if (tp.pointType == TPType.Descend)
                {
                    acPlayer.CurrentStatus = AircraftStatus.Descending;
                }

                idxPatternPoint++;
                TargetNextPoint();
            }
        }
    }

    public void ZoomLevelChanged(float zoomLevel)
    {
        // Maps zoom from 0 to 30 onto a scale from 3 to 1, so the aircraft grows as zoom falls.
        // Zoom 15 gives (15 / 30) * (1 - 3) + 3 = 2, and zoom above 30 clamps to 1.
        zoomScaleVal = ScaleNumber(zoomLevel, 0, 30, 3, 1);
        transform.localScale = new Vector3(zoomScaleVal, zoomScaleVal, zoomScaleVal);
    }

    /// <summary>
    /// Linear map clamped at both ends. For example, 90 in 60 to 120 mapped onto 7 to 17 gives 0.5
    /// * 10 + 7 = 12. When the two input bounds are equal, every number is caught by one of the
    /// first two branches, so the division is never reached.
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
        else
        {
            return ((number - minInput) / (maxInput - minInput)) * (maxOutput - minOutput) + minOutput;
        }
    }

    /// <summary>
    /// Hides the speed controls and the selection marker, and raises the selected event with null
    /// to signal that nothing is selected.
    /// </summary>
    public void Deselected()
    {
        print("ATC DESELECTED");
        blnAircraftSelected = false;
        aircraftControlCanvasObj.SetActive(false);
        aircraftSelected.Invoke(null);
        aircraftSelectedObj.SetActive(false);
    }

    /// <summary>
    /// Loads the shared slider value, so a newly selected aircraft starts at the speed last set for
    /// the selection, then shows the controls and announces itself.
    /// </summary>
    public void Selected()
    {
        blnAircraftSelected = true;
        speedSliderControl.value = LevelManager.Instance.selAcftSpeedSlider;
        aircraftControlCanvasObj.SetActive(true);
        AudioManager.Instance.PlaySound(AudioType.Plane, planeSound);

        FireSelected();

        aircraftSelectedObj.SetActive(true);
    }

    public void FireSelected()
    {
        aircraftSelected.Invoke(gameObject);
    }


    /// <summary>
    /// The points are copied, so later changes to the caller's list do not alter the route.
    /// Arrivals start at index 0; departures start at index 1, so the first listed point is not
    /// driven to.
    /// </summary>
    public void BeginTaxi(List<TaxiPoint> points)
    {
        taxiRoute.Clear();
        foreach (TaxiPoint tp in points)
        {
            taxiRoute.Add(tp);
        }

        taxiGo = true;
        if (isArrival)
		{
            taxiIdx = 0;
        }
		else
		{
            taxiIdx = 1;
        }
    }

    /// <summary>
    /// A value of 1 pauses by hiding the controls and making speed 0. A value of 0 resumes and
    /// shows the controls only for the selected aircraft. Any other value changes nothing.
    /// </summary>
    public void AircraftSetPause(int pause)
    {
        if (pause == 1) // pause
        {
            aircraftControlCanvasObj.SetActive(false);
            pauseMod = 0;
        }
        else if (pause == 0)
        {
            if (blnAircraftSelected == true)
            {
                aircraftControlCanvasObj.SetActive(true);
            }
            pauseMod = 1;
        }
    }

    /// <summary>
    /// Puts the aircraft back at its spawn pose in Waiting, which FixedUpdate treats as parked. It
    /// also removes the aircraft from the flying list, reports its id to LevelManager and plays
    /// error video 0.
    /// </summary>
    private void AircraftOffCourse()
    {
        Deselected();
        isFinalApproach = false;
        ATCAlertsPlayed.Clear();
        speedSliderControl.value = speedSliderControl.minValue;
        speedText.text = "1x";
        acPlayer.CurrentStatus = AircraftStatus.Waiting;

        transform.position = startingPos;
        transform.rotation = Quaternion.Euler(0, startingRot.y, 0);
        aircraftModel.transform.localRotation = Quaternion.Euler(0, 0, 0);
        LevelManager.Instance.MoveMainCamera(0, -999, 0, -999);

        LevelManager.Instance.flyingAircraft.Remove(acPlayer);
        LevelManager.Instance.AircraftOffCourse(AircraftId);

        VideoManager.Instance.PlayErrorVideo(0);
    }

    /// <summary>
    /// Same reset as going off course, except that played alerts are kept, no off-course report is
    /// sent and error video 5 plays.
    /// </summary>
    public void AircraftTooLoud()
    {
        Deselected();
        isFinalApproach = false;
        speedSliderControl.value = speedSliderControl.minValue;
        speedText.text = "1x";
        acPlayer.CurrentStatus = AircraftStatus.Waiting;

        transform.position = startingPos;
        transform.rotation = Quaternion.Euler(0, startingRot.y, 0);
        aircraftModel.transform.localRotation = Quaternion.Euler(0, 0, 0);
        
        LevelManager.Instance.MoveMainCamera(0, -999, 0, -999);
        
        LevelManager.Instance.flyingAircraft.Remove(acPlayer);
        VideoManager.Instance.PlayErrorVideo(5);
    }

    /// <summary>
    /// Ends the aircraft outright with no reset to spawn: it becomes Done, leaves the flying list
    /// and is deactivated.
    /// </summary>
    private void AircraftLost()
    {
        Deselected();
        LevelManager.Instance.flyingAircraft.Remove(acPlayer);
        acPlayer.CurrentStatus = AircraftStatus.Done;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignored unless flying with a different runway. The aircraft then takes the new spline and
    /// traffic points and resets the index, but only arrivals retarget at once, to the nearest
    /// point.
    /// </summary>
    public void OnRunwayActivated(int runwayNumber)
    {
        if (runwayNumber == targetRunway || acPlayer.CurrentStatus != AircraftStatus.Flying)
        {
            return;
        }

        targetRunway = runwayNumber;

        AirportSpline = ATCRunwayManager.Instance.activeRunwaySpline.GetComponent<SplineContainer>();
        idxPatternPoint = -1;
        currTrafficPoints = ATCRunwayManager.Instance.currTrafficPoints;
        if (isArrival)
		{
            TargetNextPoint();
        }
    }

    public void OnNoiseProcedureActivated()
    {
        if (acPlayer.CurrentStatus != AircraftStatus.Flying)
        {
            return;
        }
        // At least one NoiseStation-tagged object must exist, or indexing the empty array throws;
        // its point list replaces the current route, and the aircraft heads for the first point
        // rather than the nearest.
        GameObject[] noiseStations = GameObject.FindGameObjectsWithTag("NoiseStation");
        GameObject noiseStation = noiseStations[0]; // Picks the first one since it's where the specific runway starts
        idxPatternPoint = -1;
        currTrafficPoints = noiseStation.GetComponent<NoiseStation>().lstPoints; // Gets the routes of the noise station
        TargetNextPoint(true);
    }

    /// <summary>
    /// Moves the aircraft to the next traffic point
    /// </summary>
    /// <param name="getFirstPt"> 
    /// Flag to determine whether or not to move to the nearest point, or returns the first point
    /// Since noise station has a direct path to the first point
    /// </param>
    private void TargetNextPoint(bool getFirstPt = false)
    {
        // A start value larger than any expected distance, so the first point checked becomes the
        // nearest.
        float nearestDist = 99999;
        if (idxPatternPoint == -1)
        {
            // With getFirstPt the first point is taken; otherwise the scan keeps the strictly
            // nearest point, so a tie goes to the earlier one. An empty list leaves the index at
            // -1.
            if (getFirstPt && currTrafficPoints.Count > 0)
            {
                idxPatternPoint = 0;
            }
            else
            {
                for (int i = 0; i < currTrafficPoints.Count; i++)
                {
                    ATCTrafficPoint trafficPoint = currTrafficPoints[i];
                    float dist = Vector3.Distance(gameObject.transform.position, trafficPoint.gameObject.transform.position);
                    if (dist < nearestDist)
                    {
                        nearestDist = dist;
                        idxPatternPoint = i;
                    }
                }
            }
        }

        // An index of -1 or one past the end of the list clears the target.
        if (idxPatternPoint < currTrafficPoints.Count && idxPatternPoint > -1)
        {
            currTargetPoint = currTrafficPoints[idxPatternPoint];
        }
        else
        {
            currTargetPoint = null;
        }
    }

    private void OnDestroy()
    {
        // The trail is destroyed together with the aircraft.
        if (trail_player != null)
            Destroy(trail_player);
    }
}
