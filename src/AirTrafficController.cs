/*
 * Lets the player draw a flight path from an aircraft. Pressing on a Player-tagged aircraft
 * selects and pauses it. Holding the button moves its trail object over the ground layer at a
 * fixed interval. Releasing adds a final point and resumes it. On later levels it also compares
 * every pair of flying aircraft each frame, toggling warning objects and raising traffic events.
 */
using UnityEngine.Events;
using UnityEngine;

public class AirTrafficController : MonoBehaviour
{
    public string groundLayerName = "Water";
    public string playerLayerName = "Default";
    public Vector3 trailOffset = new Vector3(0f, 0f, 0f);
    private float _maxTrailLength = 75f;
    private bool playerSelected;
    SplineTrailRenderer trailReference;
    AircraftPlayer plane;
    private bool drawing;
    private GameState oldState;
    private bool initialPoint = true;
    /// <summary>
    /// Seconds between trail points while dragging; with 0.2, a drag whose first point lands at
    /// 10.0 s adds its next point at 10.2 s or later.
    /// </summary>
    private float addPointAmount = .2f;
    private float addPointTime;
    /// <summary>
    /// Shared by the selection raycast and the ground raycast; AddNewPoint reads the point of
    /// whichever ran last.
    /// </summary>
    RaycastHit hit;
    RaycastHit hitPlayerTest;
    Ray ray;
    GameObject SelectedAircraft;

    public float safeTrafficDistance = 30.0f; // Distance threshold to consider safe

    [SerializeField]
    private IntEventChannel trafficChannel;

    void Update()
    {
        if (LevelManager.Instance._CurrentLevel == 7 || //airport level
            LevelManager.Instance._CurrentLevelDef != null &&
            LevelManager.Instance._CurrentLevelDef.PlayInFirstPerson)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (Camera.main == null)
            {
                return;
            }

            ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            if (Physics.Raycast(ray, out hit, float.MaxValue, LayerNameToIntMask(this.playerLayerName)))
            {
                if (hit.transform.CompareTag("Player"))
                {
                    // Camera panning stays off until the button is released, even when the
                    // aircraft is rejected just below.
                    CameraControl.Instance.canMoveCam = false;
                    plane = hit.transform.gameObject.GetComponent<AircraftPlayer>();
                    if (plane.CurrentStatus != AircraftStatus.Flying &&
                        plane.CurrentStatus != AircraftStatus.Descending)
                    {
                        return;
                    }
                    if (LevelManager.Instance.selAcftChangeable)
                    {
                        if (SelectedAircraft != null)
                        {
                            SelectedAircraft.GetComponent<AircraftPlayer>().Deselected();
                        }
                        
                        SelectedAircraft = hit.transform.gameObject;
                        plane.Selected();
                    }
                    
                    // Halts the aircraft while its path is drawn; the release branch sets it back
                    // to 1.
                    plane.pauseMod = 0;
                    drawing = true;
                    plane.rotY = plane.transform.rotation.eulerAngles.y;
                    // Trail points are placed at the ground hit plus this offset, so the path sits
                    // at the aircraft's current altitude.
                    trailOffset = new Vector3(0, plane.transform.position.y, 0);
                    trailReference = plane.trailReference;
                    playerSelected = true;
                    //start drawing trail


                    //draw the trail even if the player doesn't move
                    MoveOnFloor(trailReference);
                    // With initialPoint still true, the call above only moves the trail object two
                    // units ahead of the aircraft, so clearing afterwards starts the new path from
                    // there.
                    trailReference.Clear();
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (plane != null && playerSelected)
            {
                //end drawing trail

                //add final point off ground
                AddNewPoint(plane.trailReference);

                //move the plane!
                plane.pauseMod = 1;
            }

            CameraControl.Instance.canMoveCam = true;
            playerSelected = false;
            // Makes the next press's first MoveOnFloor call reposition the trail head instead of
            // adding a point.
            initialPoint = true;

            if (drawing)
            {
                drawing = false;
            }
        }

        if (Input.GetMouseButton(0) && playerSelected)
        {
            MoveOnFloor(trailReference);
        }

        if (LevelManager.Instance._CurrentLevel > 9) //this is level 2c and greater; we have traffic control
        {
            bool anyWithinSafeDistance = false;
            for (int a = 0; a < LevelManager.Instance.flyingAircraft.Count; a++)
            {
                bool acftWithinSafeDistance = false;
                AircraftPlayer aircraft1 = LevelManager.Instance.flyingAircraft[a];
                for (int b = 0; b < LevelManager.Instance.flyingAircraft.Count; b++)
                {
                    AircraftPlayer aircraft2 = LevelManager.Instance.flyingAircraft[b];

                    if (aircraft1 == aircraft2) continue; // Skip comparing with itself

                    // Each close pair is seen twice, once from each side: with A and B 20 apart
                    // and a threshold of 30, trafficChannel gets 1 twice that frame. The value 0
                    // is sent only when no pair is close.
                    if (Vector3.Distance(aircraft1.transform.position, aircraft2.transform.position) < this.safeTrafficDistance)
                    {
                        aircraft1.aircraftWarningObj.SetActive(true);
                        aircraft2.aircraftWarningObj.SetActive(true);
                        acftWithinSafeDistance = true;
                        anyWithinSafeDistance = true;
                        trafficChannel.Invoke(1);
                    }

                }
                // Distance is symmetric, so an aircraft turned on as aircraft2 is also found close
                // in its own outer pass and is not switched back off here.
                if (!acftWithinSafeDistance)
                {
                    aircraft1.aircraftWarningObj.SetActive(false);
                }
            }

            if (!anyWithinSafeDistance)
            {
                trafficChannel.Invoke(0);
            }
        }
    }

    private void MoveOnFloor(SplineTrailRenderer trailRef)
    {
        if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0)), out hit, float.MaxValue, LayerNameToIntMask(this.groundLayerName)))
        {
            if (initialPoint)
            {
                // The first ground hit of a drag ignores the cursor; it anchors the trail two
                // units in front of the aircraft and starts the point timer.
                trailRef.transform.position = plane.transform.position + (2f * plane.transform.forward);
                this.addPointTime = Time.time + this.addPointAmount;
                initialPoint = false;
            }
            //gathers the mouse position that it hits the ground
            else if (Time.time >= this.addPointTime)
            {
                AddNewPoint(trailRef);
                this.addPointTime = Time.time + this.addPointAmount;
            }

        }
    }

    private void AddNewPoint(SplineTrailRenderer trailRef)
    {
        // No point is added when the cursor is over a Player-tagged object or over nothing at all.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0)), out hitPlayerTest, float.MaxValue) &&
            hitPlayerTest.transform.tag != "Player")
        {
            // Uses the ground point stored in hit by the last ground raycast, not the hit from the
            // test just above.
            trailRef.transform.position = hit.point + trailOffset;
        }
    }

    private static int LayerNameToIntMask(string layerName)
    {
        var layer = LayerMask.NameToLayer(layerName);
        // NameToLayer gives 0 for the built-in Default layer. That case returns int.MaxValue,
        // which has layers 0 to 30 set, so the default playerLayerName tests against nearly every
        // layer.
        if (layer == 0)
        {
            return int.MaxValue;
        }
        else
        {
            return 1 << layer;
        }
    }

}
