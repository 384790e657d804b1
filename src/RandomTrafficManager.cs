/*
 * Spawns traffic aircraft around this object on a timer and hands out shuffled registration
 * strings. BeginLevel starts one coroutine that adds at most one plane every spawnTime seconds
 * while the tracked count is under trafficCount. RemovePlane is the way to free a slot again.
 * Before each spawn, GetSpawnPoint writes the shared spawnPosition and spawnRotation fields, and
 * SpawnC172 reads them straight away to place the new instance under this transform. Awake
 * rebuilds and shuffles Registrations, and GetReg takes entries from its front.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomTrafficManager : MonoBehaviour
{
    /// <summary>
    /// Seconds between spawn checks, so at most one plane is added per interval.
    /// </summary>
    private float spawnTime = 1f;

    /// <summary>
    /// Instances this manager created that still count toward trafficCount; cleared when the
    /// spawner starts.
    /// </summary>
    private List<GameObject> spawnedPlanes = new List<GameObject>();
    /// <summary>
    /// InitList replaces this list in Awake, so entries set in the Inspector do not survive.
    /// </summary>
    public List<string> Registrations;

    //List of spawn points
    public GameObject spawnNorth;
    public GameObject spawnSouth;
    public GameObject spawnWest;
    public GameObject spawnEast;

    //How far off the aircraft can be spawned from it's cardinal centerpoint
    public float xRange;
    public float yRange; //How far off the plane can be from it's directional origin centerpoint heading
    public float zRange;

    //Max number of planes at one time
    public float trafficCount;

    //Ensure coroutine isn't started multiple times
    private bool spawnerRunning;

    //List of gameObject prefabs for instantiation
    public GameObject trafficC172;

    /// <summary>
    /// Written by GetSpawnPoint and read right after by SpawnC172; both values are local to this
    /// transform.
    /// </summary>
    private Vector3 spawnPosition;
    private Quaternion spawnRotation;

    private void Awake()
    {
        InitList();
        spawnerRunning = false;
    }

    public void BeginLevel()
    {
        // The flag stops a second call from starting a parallel loop, and the level check means
        // only level 6 starts the timed spawner.
        if (!spawnerRunning && LevelManager.Instance._CurrentLevel == 6)
        {
            spawnedPlanes.Clear();
            spawnerRunning = true;
            // Started by name, so this string must match the coroutine method exactly.
            StartCoroutine("SpawnPlanes");
        }

    }

    IEnumerator SpawnPlanes()
    {
        while (true)
        {
            // Compares the int count with a float cap; trafficCount 3 allows a spawn while 0, 1 or
            // 2 planes are tracked.
            if (spawnedPlanes.Count < trafficCount)
            {
                SpawnPlane();
            }
            yield return new WaitForSeconds(spawnTime);
        }
    }

    public void SpawnPlane()
    {
        // Accepts level 9 as well, so direct callers can spawn there even though BeginLevel only
        // starts the loop for level 6.
        if (LevelManager.Instance._CurrentLevel == 6 || LevelManager.Instance._CurrentLevel == 9)
        {
            SpawnC172();
        }
    }

    private void SpawnC172()
    {

        // Must run first, because it sets the position and rotation fields this call consumes.
        GetSpawnPoint();
        // Parented under this manager; the spawn position and rotation are local to this transform
        // and are turned into world space for Instantiate.
        GameObject obj = Instantiate(trafficC172, transform.TransformPoint(spawnPosition), transform.rotation * spawnRotation, transform);
        // Stays counted toward the cap until RemovePlane takes it out.
        spawnedPlanes.Add(obj);
    }

    public void RemovePlane(GameObject plane)
    {
        // List.Remove ignores planes that are not in the list; a removed plane frees a slot for
        // the next coroutine tick.
        spawnedPlanes.Remove(plane);
    }

    private void GetSpawnPoint()
    {
        // The integer overload excludes its max, so this yields 1 to 4: north, south, west, and 4
        // falls through to default as east.
        int rand = Random.Range(1, 5);
        var localTarget = Vector3.zero;
        float randomXcor = Random.Range(-xRange, xRange);
        // One yaw offset serves every direction; multiplied after the look rotation, it turns the
        // plane about its own up axis.
        Quaternion randomYrot = Quaternion.Euler(0, Random.Range(-yRange, yRange), 0); //random y-Axis rotation
        float randomZcor = Random.Range(-zRange, zRange);
        switch (rand)
        {
            case 1:
                // North and south vary only x, west and east vary only z, and the source point's y
                // is replaced by 40, so the direction below is never zero. Example: spawnNorth at
                // local (0, 0, 500) with randomXcor 20 gives (20, 40, 500).
                spawnPosition = new Vector3(spawnNorth.transform.localPosition.x + randomXcor, 40, spawnNorth.transform.localPosition.z);

                // Points from the spawn toward this transform's origin, so the plane starts
                // heading inward and slightly downward.
                var localSpawnNorth = (localTarget - spawnPosition).normalized;
                spawnRotation = Quaternion.LookRotation(localSpawnNorth) * randomYrot;
                break;
            case 2:
                spawnPosition = new Vector3(spawnSouth.transform.localPosition.x + randomXcor, 40, spawnSouth.transform.localPosition.z);

                var localSpawnSouth = (localTarget - spawnPosition).normalized;
                spawnRotation = Quaternion.LookRotation(localSpawnSouth) * randomYrot;
                break;
            case 3:
                spawnPosition = new Vector3(spawnWest.transform.localPosition.x, 40, spawnWest.transform.localPosition.z + randomZcor);

                var localSpawnWest = (localTarget - spawnPosition).normalized;
                spawnRotation = Quaternion.LookRotation(localSpawnWest) * randomYrot;
                break;
            default:
                spawnPosition = new Vector3(spawnEast.transform.localPosition.x, 40, spawnEast.transform.localPosition.z + randomZcor);

                var localSpawnEast = (localTarget - spawnPosition).normalized;
                spawnRotation = Quaternion.LookRotation(localSpawnEast) * randomYrot;
                break;
        }
    }

    private void InitList()
    {

        // Fixed pool of registrations; each entry is removed from the list when GetReg hands it
        // out.
        Registrations = new List<string>() { "NB384A", "NH592G", "NZ073Y", "NJ248H", "NO905K", "NT162V", "NA487J", "NB639Z", "NC750D", "NQ819F", "NL204R", "NF375C", "NH682T", "NX918A", "NY547B", "NE263M", "NP740E", "NW186N",
            "NQ502P", "NF394H", "NW678Q", "NB835F", "NA149L", "NC276W", "NJ803Y", "NE915K", "NB042D", "NS387R", "NA579J", "NQ164T", "NZ250X", "NG983B", "NH471G", "NI238V", "NA684C", "NF790H", "NK056P", "NE842L", "NA319Y",
            "NB457F", "NQ601A", "NZ834X", "ND295K", "NC743D", "NR180Z", "NH629R", "NA507H", "NI942T", "NL318M", "NJ760X", "ND235F", "NS489J", "NT812D", "NC674G", "NA503L", "NE947R", "NH158P", "NY362W", "NB804Y",
            "NX219K", "NZ670A", "NC583B", "ND794C", "NG431F", "NJ258H", "NT906L", "NA374Y", "NW815J", "NK092N", "NA642D", "NK518G", "NQ230K", "NW867Q", "NB401V", "NC759B", "NF376H", "NA184L", "NC920D", "NL532R", "NY678A",
            "NF245G", "NB890M", "NQ127P", "NB639F", "NK482Y", "NL758K", "NW915T", "NJ304H", "NA176J", "NC829W", "NA560L", "NF473D", "NE294B", "NC781R", "NH038G", "NY864X", "NA205C", "NB917K", "ND673F", "NL482N"};

        // Fisher–Yates shuffle: n walks down from the end and slot n swaps with a random slot from
        // 0 to n. With three items, n=2 swaps with k in 0..2, then n=1 with k in 0..1.
        System.Random rand = new System.Random();
        int n = Registrations.Count;
        while (n > 1)
        {
            n--;
            int k = rand.Next(n + 1);
            string value = Registrations[k];
            Registrations[k] = Registrations[n];
            Registrations[n] = value;
        }
    }

    public string GetReg()
    {
        // Takes from the front, so the list shrinks by one on each call; on an empty list the
        // index access throws.
        string reg = Registrations[0];
        Registrations.RemoveAt(0);
        return reg;
    }
}
