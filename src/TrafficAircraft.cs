/*
 * Flies one random traffic aircraft. Each frame it moves forward at a speed built from a base knot
 * value and several modifiers, holds its altitude, and eases toward a target rotation. Once per
 * check interval it steers away from the first other traffic collider nearby. On levels 6 and 9 it
 * also gets a callsign from RandomTrafficManager, a radar label and a randomly tinted material
 * copy. Entering a trigger tagged AITrafficLimit makes the manager drop this aircraft and spawn a
 * replacement, and then it destroys itself.
 */
using UnityEngine;

public class TrafficAircraft : MonoBehaviour
{
    public int id;
    public string callsign;

    public Material mat;
    public MeshRenderer renderer;

    public float speed = 5f;                    
    public float minSpeedKts = 22f;         //in knots                    
    public float speedMod;
    private float pauseMod = 1f;

    //change in range of traffic turn angles
    public float turnAngle = 15f;               
    public float turnAngleMin = 17f;        //degrees                      
    public float turnAngleMax = 69f;        //degrees            
    
    public float turnIntervalMin = 3f;         
    public float turnIntervalMax = 10f;

    public float currentHeading;

    public float collisionAvoidanceDistance = 3f; 
    public float turnSmoothTime = 1f;             
    private float checkInterval = 1f;  

    public GameObject RadarLabel;
    private GameObject radar;
    private bool spawned = false;

    public LayerMask trafficLayer;
    private Quaternion targetRotation;
    private float nextCheckTime;
    private RandomTrafficManager manager;

    void Awake()
    {
        manager = FindObjectOfType<RandomTrafficManager>();
        // This per-aircraft speed offset lies between -3 and 3, so that traffic does not move in
        // lockstep.
        speedMod = Random.Range(-3f, 3f);
    }

    void Start()
    {
        if(LevelManager.Instance._CurrentLevel == 6 || LevelManager.Instance._CurrentLevel == 9)
        {
            callsign = manager.GetReg();
            // The label is spawned offset from the aircraft by 65 along x and -20 along z, at
            // height 0.
            radar = Instantiate(RadarLabel, new Vector3(transform.position.x + 65, 0 ,transform.position.z - 20), new Quaternion(0, 0, 0, 0));
            radar.GetComponent<ATCRadar>().CreateLabel(this.gameObject, false, callsign, false, 4000);

            // The copied material gives this aircraft its own colour, and OnTriggerEnter destroys
            // it together with the aircraft.
            renderer.material = new Material(mat);
            renderer.material.SetColor("_BaseColor", Random.ColorHSV(0f, 1f, 1f, 1f, 0.5f, 1f));
        }

        // The starting target equals the spawn rotation, so no turn happens until a collision
        // check sets a new one.
        targetRotation = transform.rotation;
        nextCheckTime = Time.time + checkInterval;
    }

    void Update()
    {
        // While the game is in a pause state, movement, turning and collision checks all stop.
        if(GameManager.Instance.PauseStates.Contains(GameManager.Instance.State))
            return;

        int trafficPauseMod = 1;
        if(LevelManager.Instance.selectedAircraft != null)
        {
            trafficPauseMod = LevelManager.Instance.selectedAircraft.pauseMod;
        }
        // Speed adds 53 to the knot base, the level-wide selected-aircraft modifier and this
        // aircraft's own offset, then multiplies by both pause factors. For example, 22 + 0 + 53 +
        // 1 = 76, and the result becomes 0 if either factor is 0.
        speed = (minSpeedKts + LevelManager.Instance.selAcftSpeedMod + 53 + speedMod) * pauseMod * trafficPauseMod;
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
        // Altitude is pinned to y = 40 after every move.
        transform.position = new Vector3(transform.position.x, 40, transform.position.z);
        if (transform.rotation != targetRotation)
        {
            //slow timing required to see state change to red on AITrafficRadar            
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * turnSmoothTime);
            
            // Lerp only approaches the target, so once the remaining angle is within half a degree
            // the rotation snaps to finish the turn.
            if (Quaternion.Angle(transform.rotation, targetRotation) < 0.5f)
            {
                transform.rotation = targetRotation;
            }
        }
        // Collision checks run once every checkInterval seconds rather than every frame.
        if (Time.time >= nextCheckTime)
        {
            CheckForCollisions();
            nextCheckTime = Time.time + checkInterval;
        }
        
        currentHeading = transform.rotation.eulerAngles.y;
    }

    /// <summary>
    /// A value of 1 stops movement. A value of 0 resumes movement and cancels any pending turn by
    /// making the current rotation the target. Other values are ignored.
    /// </summary>
    public void AircraftSetPause(int pause)
    {
        if(pause == 1) pauseMod = 0f;
        else if(pause == 0)
        {
            pauseMod = 1f;
            targetRotation = transform.rotation;
        }
    }

    private void CheckForCollisions()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, collisionAvoidanceDistance, trafficLayer);
        foreach (var col in colliders)
        {
            // OverlapSphere also returns this aircraft's own collider when it is on trafficLayer,
            // so that collider is skipped.
            if (col.transform != this.transform)
            {
                Vector3 directionToAvoid = (transform.position - col.transform.position).normalized;
                // The new heading points straight away from the other aircraft, and only the first
                // neighbour found is considered.
                targetRotation = Quaternion.LookRotation(directionToAvoid);
                return;
            }
        }
    }


    void OnTriggerEnter(Collider other)
    {
        // Removal, replacement and cleanup all need both the tag match and a found manager.
        if(other.CompareTag("AITrafficLimit") && manager != null)
        {
            manager.RemovePlane(this.gameObject);
            manager.SpawnPlane();
            Destroy(radar);
            Destroy(renderer.material);
            Destroy(this.gameObject);
        }
    }
}
