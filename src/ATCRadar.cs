/*
 * Shows a floating radar label for one aircraft. CreateLabel binds the label to a plane and sets
 * its callsign, and Update then keeps the label beside the plane and refreshes heading and
 * altitude every frame. The label destroys itself when it is given no plane or when the game is
 * paused.
 */
using TMPro;
using UnityEngine;

public class ATCRadar : MonoBehaviour
{
    public GameObject SelectedPlane;
    private AircraftPlayer aircraftPlayer;
    private TrafficAircraft aircraftComputer;
    private AircraftATC aircraftATC;

    /// <summary>
    /// Consulted only for traffic aircraft; player and ATC aircraft always get a computed altitude.
    /// </summary>
    public bool calculateAltitude = false;
    public GameObject InfoText;
    public TMP_Text txtCallsign;
    public TMP_Text heading;
    public TMP_Text altitude;

    private void Awake()
    {
        InfoText.SetActive(false);
        aircraftPlayer = null;
        aircraftComputer = null;
        aircraftATC = null;
    }

    private void Start()
    {
        GameManager.OnAfterStateChanged += OnGameManagerStateChanged;
    }

    private void OnDestroy()
    {
        GameManager.OnAfterStateChanged -= OnGameManagerStateChanged;
    }

    /// <summary>
    /// Pausing removes the label, and OnDestroy unsubscribes from the static event.
    /// </summary>
    private void OnGameManagerStateChanged(GameState state)
    {
        if (state == GameState.Paused)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Altitude is the plane's height times 35.714, truncated to whole feet: y = 14 gives 499.996,
    /// shown as "499ft". Headings are truncated the same way.
    /// </summary>
    void Update()
    {
        if (InfoText.activeSelf && SelectedPlane != null)
        {
            // Places the label 65 units along x and -20 along z from the plane, at the plane's
            // height.
            InfoText.transform.position = new Vector3(SelectedPlane.transform.position.x + 65.0f,
                                                      SelectedPlane.transform.position.y,
                                                      SelectedPlane.transform.position.z - 20.0f);

            // Player planes clamp to 1000ft from y = 28, where the formula gives about 1000. ATC
            // planes show 1000ft only between 27 and 29 and a computed value outside that band, so
            // y = 30 shows "1071ft".
            if (aircraftPlayer != null)
            {
                // Update heading
                heading.text = ((int)aircraftPlayer.currentHeading).ToString() + "°";

                // Update Altitude
                if(aircraftPlayer.transform.position.y >= 28.0f)
                {
                    altitude.text = "1000ft";
                }
                else
                {
                    altitude.text = ((int)(aircraftPlayer.transform.position.y * 35.714)).ToString() + "ft";
                }
            }
            else if (aircraftATC != null)
            {
                // Update heading
                heading.text = ((int)aircraftATC.currentHeading).ToString() + "°";

                // Update Altitude
                if (aircraftATC.transform.position.y >= 27.0f && aircraftATC.transform.position.y <= 29.0f)
                {
                    altitude.text = "1000ft";
                }
                else
                {
                    altitude.text = ((int)(aircraftATC.transform.position.y * 35.714)).ToString() + "ft";
                }
            }
            else if (aircraftComputer != null)
            {
                // Update heading
                heading.text = ((int)aircraftComputer.currentHeading).ToString() + "°";
                
                // Update Altitude
                if (calculateAltitude)
                {
                    // Otherwise the fixed altitude written by CreateLabel stays on screen.
                    altitude.text = ((int)(aircraftComputer.transform.position.y * 35.714)).ToString() + "ft";
                }
            }
        }
    }

    /// <summary>
    /// On level 7 a player plane is read as AircraftATC, elsewhere as AircraftPlayer; non-player
    /// planes use TrafficAircraft. With calcAlt false the given alt is written once as fixed text,
    /// so the default -1 shows "-1ft".
    /// </summary>
    public void CreateLabel(GameObject plane, bool isPlayer, string callsign, bool calcAlt, int alt = -1)
    {
        if (plane == null)
        {
            // destroy self
            Destroy(gameObject);
            return;
        }

        SelectedPlane = plane;

        if (isPlayer && LevelManager.Instance._CurrentLevel != 7)
        {
            aircraftPlayer = plane.GetComponent<AircraftPlayer>();
        }
        else if(isPlayer)
        {
            aircraftATC = plane.GetComponent<AircraftATC>();
        }
        else
        {
            aircraftComputer = plane.GetComponent<TrafficAircraft>();
        }

        if (calcAlt)
        {
            calculateAltitude = true;
        }
        else
        {
            calculateAltitude = false;
            altitude.text = alt.ToString() + "ft";
        }

        txtCallsign.text = callsign;

        InfoText.SetActive(true);
    }

}
