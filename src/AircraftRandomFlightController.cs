using UnityEngine;
using TMPro;

/// <summary>
/// Background aircraft that fly forward continuously, turn at random intervals, steer away from
/// nearby aircraft and turn back when they near the edge of the play area.
/// </summary>
public class AircraftRandomFlightController : MonoBehaviour
{
    public int id;
    public string callsign;

    //variables for speed
    public float speed = 5f; // Speed of the aircraft's random flight
    public float minSpeedKts = 22f;
    private float pauseMod = 1f;

    public float turnAngle = 15f; // Maximum angle of the aircraft's turn
    public float currentHeading;
    public float turnAngleMin = 17f;
    public float turnAngleMax = 69f;
    public float turnIntervalMin = 3f; // Minimum time for selecting a new direction
    public float turnIntervalMax = 10f; // Maximum time for selecting a new direction
    public float collisionAvoidanceDistance = 3f; // Distance for collision avoidance
    public float turnSmoothTime = 1f;

    public GameObject RadarLabel;
    private GameObject radar;
    private bool spawned = false;

    public LayerMask helicopterLayer; // The layer for helicopters

    private float nextTurnTime;
    private Quaternion targetRotation;
    private float nextCheckTime;
    private float checkInterval = 1f; // Check for collisions every 1 second

    private void Awake()
    {
        if( LevelManager.Instance._CurrentLevel == 6 ||
            LevelManager.Instance._CurrentLevel == 8 )
        {
            // The label is offset 65 units in x and -20 in z from the aircraft; it is created only
            // on levels 6 and 8.
            radar = Instantiate(RadarLabel, new Vector3(this.transform.position.x + 65f, 0, this.transform.position.z - 20f), new Quaternion(0, 0, 0, 0));
            radar.GetComponent<ATCRadar>().CreateLabel(this.gameObject, false, callsign, true); // Create the label and line
        }
    }

    private void Start()
    {
        targetRotation = transform.rotation;
    }

    void Update()
    {
        // Nothing moves, spawns or turns until the player has an aircraft selected, or while the
        // game is in a pause state.
        if (LevelManager.Instance.selectedAircraft == null || GameManager.Instance.PauseStates.Contains(GameManager.Instance.State))
        {
            return;
        }

        //spawns in a random location
        if (!spawned)
        {
            // Each aircraft pops its own index off the shared stack, so no two aircraft take the
            // same spawn point; this runs once per aircraft and needs enough indices left on the
            // stack.
            Transform spwn = Level2cManager.Instance.spawnPointList.spawnPoints[Level2cManager.Instance.spawnPointIdx.Pop()].transform;
            // Altitude is fixed at 28 whatever the spawn point's height, while heading comes from
            // the spawn point.
            transform.position = new Vector3(spwn.position.x, 28f, spwn.position.z);
            transform.eulerAngles = spwn.eulerAngles;
            spawned = true;
            // Initial random rotation
            targetRotation = transform.rotation;
            ScheduleNextTurn();
        }

        // Ensure the aircraft always moves forward
        // plane movment
        speed = ((minSpeedKts + LevelManager.Instance.selAcftSpeedMod) + 53) * pauseMod;
        // Speed is recomputed every frame, so selAcftSpeedMod changes apply at once. Example: 22 +
        // 0 + 53 = 75 units per second, and 0 while paused.
        transform.Translate(Vector3.forward * speed * Time.deltaTime);

        // Smoothly rotate towards the target rotation
        if (transform.rotation != targetRotation)
        {
            // Lerp by a frame fraction eases towards the target, slowing as it gets closer. The
            // snap below ends it once within half a degree, which keeps the inequality check from
            // staying true forever.
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * turnSmoothTime);
            if (Quaternion.Angle(transform.rotation, targetRotation) < 0.5f)
            {
                transform.rotation = targetRotation;
            }
        }

        // Check for collisions with the boundary
        if (Time.time >= nextCheckTime)
        {
            // Avoidance and boundary checks run once a second rather than every frame.
            CheckForCollisions();
            nextCheckTime = Time.time + checkInterval;
        }
        currentHeading = transform.rotation.eulerAngles.y;
        HandleTurning();
    }

    /// <summary>
    /// 1 freezes movement. 0 resumes, dropping any pending turn and rescheduling, so the aircraft
    /// does not jerk towards a turn chosen before the pause. Other values do nothing.
    /// </summary>
    public void AircraftSetPause(int pause)
    {
        if (pause == 1)
        {
            pauseMod = 0;
        }
        else if (pause == 0)
        {
            pauseMod = 1;
            targetRotation = transform.rotation;
            ScheduleNextTurn();
        }
    }

    /// <summary>
    /// Sets targetRotation to head away from the first other aircraft found on helicopterLayer,
    /// then turns it back inward if the predicted position is past the boundary of ±300 in x or
    /// ±200 in z.
    /// </summary>
    void CheckForCollisions()
    {
        // Perform raycasts to check for nearby helicopters
        Collider[] colliders = Physics.OverlapSphere(transform.position, this.collisionAvoidanceDistance, helicopterLayer);
        foreach (Collider collider in colliders)
        {
            // The sphere can include this aircraft's own collider, so it is skipped.
            if (collider.transform != transform)
            {
                // Calculate the direction away from the other aircraft
                Vector3 awayDirection = (transform.position - collider.transform.position).normalized;
                targetRotation = Quaternion.LookRotation(awayDirection); // Set the target direction away from the other aircraft
                break;
            }
        }

        // Predict the next position
        Vector3 nextPosition = transform.position + targetRotation * Vector3.forward * collisionAvoidanceDistance * Time.deltaTime;

        // Check if the next position is outside the boundary
        float xBoundary = 300f;
        float zBoundary = 200f;

        // Only the first boundary crossed is handled; the x edges take priority over z.
        if (nextPosition.x <= xBoundary * -1)
        {
            // Turn to face back into the boundary
            if (targetRotation.eulerAngles.y >= 270 || targetRotation.eulerAngles.y < 90)
                targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y + 99f, transform.eulerAngles.z);
            else
                targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y - 94f, transform.eulerAngles.z);
        }
        else if (nextPosition.x >= xBoundary)
        {
            if (targetRotation.eulerAngles.y >= 90 && targetRotation.eulerAngles.y < 270)
                targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y + 99f, transform.eulerAngles.z);
            else
                targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y - 94f, transform.eulerAngles.z);
        }
        else if (nextPosition.z <= zBoundary * -1)
        {
            if (targetRotation.eulerAngles.y >= 180 && targetRotation.eulerAngles.y < 360)
                targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y + 99f, transform.eulerAngles.z);
            else
                targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y - 94f, transform.eulerAngles.z);
        }
        else if (nextPosition.z >= zBoundary)
        {
            if (targetRotation.eulerAngles.y <= 360 && targetRotation.eulerAngles.y > 180)
                targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y - 99f, transform.eulerAngles.z);
            else
                targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y + 94f, transform.eulerAngles.z);
        }
    }

    /// <summary>
    /// When a turn is due, this picks a new heading. With a Player collider nearby and roughly
    /// ahead, it turns sharply by turnAngleMin to turnAngleMax one way or the other; otherwise it
    /// drifts by up to ±turnAngle.
    /// </summary>
    void HandleTurning()
    {
        // Check if it's time to change direction
        if (Time.time >= nextTurnTime)
        {
            // Randomly decide to turn left or right
            Collider[] colliders = Physics.OverlapSphere(transform.position, this.collisionAvoidanceDistance, LayerMask.GetMask("Player"));
            if (colliders.Length != 0)
            {
                Vector3 awayDirection = (colliders[0].transform.position - transform.position).normalized;
                float angle = Vector3.Angle(transform.forward, awayDirection);
                if (angle < 90f)
                {
                    //turn away
                    float rightOrLeft = Random.Range(0f, 1f) < 0.5f ? 1f : -1f;
                    turnAngle = Random.Range(turnAngleMin, turnAngleMax);
                    // Calculate the new rotation
                    float newRotation = transform.eulerAngles.y + rightOrLeft * turnAngle;

                    // Create rotation offsets
                    targetRotation = Quaternion.Euler(transform.eulerAngles.x, newRotation, transform.eulerAngles.z);
                }
            }
            else
            {
                // Randomly decide to turn left or right
                float rightOrLeft = Random.Range(-1f, 1f);
                // Calculate the new rotation
                float newRotation = transform.eulerAngles.y + rightOrLeft * turnAngle;

                // Create rotation offsets
                targetRotation = Quaternion.Euler(transform.eulerAngles.x, newRotation, transform.eulerAngles.z);
            }
            // Schedule the next turn
            ScheduleNextTurn();
        }
    }

    /// <summary>
    /// The next turn comes 3 to 10 seconds from now by default.
    /// </summary>
    void ScheduleNextTurn()
    {
        nextTurnTime = Time.time + Random.Range(turnIntervalMin, turnIntervalMax);
    }
}
