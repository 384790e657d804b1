/*
 * Drives the ATC command overlay. A row of up to five callsign buttons mirrors LevelManager's
 * flying aircraft. Clicking one selects that AircraftATC and opens the tower or ground command
 * panel, depending on the current role. Each choice is checked against the aircraft's
 * expectedCommand, expectedRole, the level's correct runway or expectedPattern, and mismatches are
 * generally ignored; accepted ones advance those expectations and raise event channels for
 * runways, taxi buttons, noise abatement and the pattern. Outside callbacks (TaxiwayAdded,
 * PlaneFinishTaxi, PlaneNeedsCrossRunway) update the same state, and EnablePanel keeps one of the
 * seven panels visible at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/**
 * This script manages the (optional) ATC overlay screen
 */
public class ATCPanel : MonoBehaviour
{
    // Config
    #region Config
    [SerializeField]
    private GameObject radarView;

    /// <summary>
    /// Raised with the chosen runway number when an arriving aircraft is given the correct runway;
    /// departureRunway below does the same for departures.
    /// </summary>
    [SerializeField]
    private IntEventChannel landingRunway;

    [SerializeField]
    private IntEventChannel departureRunway;

    [SerializeField]
    private IntEventChannel TaxiwayClicked;

    /// <summary>
    /// Turned on when route entry starts, and off on cancel or once the route reaches the
    /// aircraft's destination.
    /// </summary>
    [SerializeField]
    private BoolEventChannel EnableTaxiButtons;

    [SerializeField]
    private IntEventChannel DisableTaxiButton;

    [SerializeField]
    private IntEventChannel ResetTaxiButtons;

    /// <summary>
    /// Raised with Taxiway.A1_Exit once TaxiwayAdded sees a taxiway that is in the selected
    /// aircraft's taxiDestination.
    /// </summary>
    [SerializeField]
    private IntEventChannel AcceptTaxi;

    /// <summary>
    /// Raised with NOISE_ABATEMENT_LANDING when the noise command is accepted and the station reads
    /// above 30.
    /// </summary>
    [SerializeField]
    private IntEventChannel NoiseAbatement;

    /// <summary>
    /// Set true when the pattern panel opens and false once the correct pattern side is chosen.
    /// </summary>
    [SerializeField]
    private BoolEventChannel EnablePattern;
    #endregion

    // Canvas panels
    #region Canvas
    [SerializeField]
    private GameObject pnlCallsigns;

    [SerializeField]
    private GameObject btnCallsign1;

    [SerializeField]
    private GameObject btnCallsign2;

    [SerializeField]
    private GameObject btnCallsign3;

    [SerializeField]
    private GameObject btnCallsign4;

    [SerializeField]
    private GameObject btnCallsign5;

    [SerializeField]
    private GameObject pnlTowerCommand;

    [SerializeField]
    private GameObject btnTCancel;

    [SerializeField]
    private GameObject btnTLand;

    [SerializeField]
    private GameObject btnTTakeoff;

    [SerializeField]
    private GameObject btnTRadio;

    [SerializeField]
    private GameObject btnTPattern;

    [SerializeField]
    private GameObject btnTContinue;

    [SerializeField]
    private GameObject pnlPattern;

    [SerializeField]
    private GameObject pnlGroundCommand;

    [SerializeField]
    private GameObject pnlRadio;

    [SerializeField]
    private GameObject pnlRunway;

    [SerializeField]
    private GameObject pnlTaxi;

    [SerializeField]
    private TMP_Text txtTaxi;

    [SerializeField]
    private TMP_Text txtError;
    #endregion

    // Other buttons
    #region OtherButtons
    [SerializeField]
    private GameObject btnRadar;
    #endregion

    // Radar View
    public bool usingRadarView = false;

    // Tower View
    [SerializeField]
    private GameObject ATCView;
    /// <summary>
    /// Toggled by btnTower_Click and copied to ATCView's active state.
    /// </summary>
    public bool usingTowerView = false;

    // Control
    private float btnYPos = -390.0f;
    /// <summary>
    /// True while the WaitForFlyingPlanes coroutine is polling for the first aircraft, so
    /// RefreshCallsigns knows there is a wait to stop.
    /// </summary>
    private bool waitFlyingPlanes = false;
    /// <summary>
    /// Set when an aircraft reports it must cross a runway. While it is set, radioing Tower makes
    /// ContinueTaxi the next expected command instead of Takeoff; btnContinue_Click clears it.
    /// </summary>
    private bool needCrossRunway = false;
    /// <summary>
    /// The controller role the player is acting as. It decides which command panel a callsign click
    /// opens and stays the same when a different aircraft is selected. OnEnable resets it to
    /// Ground, overriding this initial value.
    /// </summary>
    private ATCRole currRole = ATCRole.Tower;
    /// <summary>
    /// Aircraft chosen by the last callsign click. Most handlers dereference it without a null
    /// check, so a callsign must be clicked before any command.
    /// </summary>
    private AircraftATC selAcft = null;

    /// <summary>
    /// Resets the overlay to an empty Ground-role state each time it is enabled. It then reads the
    /// callsign row's Y from the first button's current position, which replaces the -390 default,
    /// and fills the callsign row.
    /// </summary>
    private void OnEnable()
    {
        // The radar toggle is offered only on level 10; when LevelManager is absent the button is
        // hidden.
        if (LevelManager.Instance != null && LevelManager.Instance._CurrentLevel == 10)
        {
            btnRadar.SetActive(true);
        }
        else
        {
            btnRadar.SetActive(false);
        }

        // Just in case, hide buttons and tooltips
        usingRadarView = false;
        usingTowerView = false;
        waitFlyingPlanes = false;
        needCrossRunway = false;
        selAcft = null;
        currRole = ATCRole.Ground;
        btnCallsign1.SetActive(false);
        btnCallsign2.SetActive(false);
        btnCallsign3.SetActive(false);
        btnCallsign4.SetActive(false);
        btnCallsign5.SetActive(false);
        btnTPattern.SetActive(false);
        pnlCallsigns.SetActive(false);
        pnlTowerCommand.SetActive(false);
        pnlGroundCommand.SetActive(false);
        pnlRadio.SetActive(false);
        pnlRunway.SetActive(false);
        pnlTaxi.SetActive(false);
        pnlPattern.SetActive(false);
        txtTaxi.text = "";
        txtError.text = "";

        // Set Button's Y position
        btnYPos = btnCallsign1.GetComponent<RectTransform>().localPosition.y;

        // Must run after btnYPos is read, because RefreshCallsigns places every callsign button at
        // that height.
        RefreshCallsigns();
        pnlCallsigns.SetActive(true);
    }

    /// <summary>
    /// Empty. Everything here is driven by button clicks, outside callbacks and the
    /// WaitForFlyingPlanes coroutine.
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// Lays out one callsign button per flying aircraft in list order, so button N shows
    /// flyingAircraft[N-1] and btnCallsign_Click can index the list directly. A count above five
    /// matches no case and leaves the buttons as they were. An empty list starts the polling
    /// coroutine instead.
    /// </summary>
    private void RefreshCallsigns()
    {
        int flyingCount = LevelManager.Instance.flyingAircraft.Count;
        if (flyingCount > 0)
        {
            // An aircraft has appeared, so any pending wait is no longer needed.
            if (waitFlyingPlanes)
            {
                waitFlyingPlanes = false;
                // Stopping by name works because the coroutine was started with the same string.
                StopCoroutine("WaitForFlyingPlanes");
            }

            // Buttons are 77 units apart and centred on x = 0. For example, with four buttons the
            // offsets are ±38.5 and ±115.5, and with five they are 0, ±77 and ±154.
            switch (flyingCount)
            {
                case 1:
                    btnCallsign1.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, btnYPos, 0);

                    // Every label comes from the aircraft's AircraftATC callsign, so each flying
                    // aircraft must carry that component.
                    btnCallsign1.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[0].GetComponent<AircraftATC>().callsign;
                    btnCallsign1.SetActive(true);
                    btnCallsign2.SetActive(false);
                    btnCallsign3.SetActive(false);
                    btnCallsign4.SetActive(false);
                    btnCallsign5.SetActive(false);
                    break;

                case 2:
                    btnCallsign1.GetComponent<RectTransform>().localPosition = new Vector3(-38.5f, btnYPos, 0);
                    btnCallsign2.GetComponent<RectTransform>().localPosition = new Vector3(38.5f, btnYPos, 0);

                    btnCallsign1.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[0].GetComponent<AircraftATC>().callsign;
                    btnCallsign2.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[1].GetComponent<AircraftATC>().callsign;
                    btnCallsign1.SetActive(true);
                    btnCallsign2.SetActive(true);
                    btnCallsign3.SetActive(false);
                    btnCallsign4.SetActive(false);
                    btnCallsign5.SetActive(false);
                    break;

                case 3:
                    btnCallsign1.GetComponent<RectTransform>().localPosition = new Vector3(-77.0f, btnYPos, 0);
                    btnCallsign2.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, btnYPos, 0);
                    btnCallsign3.GetComponent<RectTransform>().localPosition = new Vector3(77.0f, btnYPos, 0);

                    btnCallsign1.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[0].GetComponent<AircraftATC>().callsign;
                    btnCallsign2.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[1].GetComponent<AircraftATC>().callsign;
                    btnCallsign3.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[2].GetComponent<AircraftATC>().callsign;
                    btnCallsign1.SetActive(true);
                    btnCallsign2.SetActive(true);
                    btnCallsign3.SetActive(true);
                    btnCallsign4.SetActive(false);
                    btnCallsign5.SetActive(false);
                    break;

                case 4:
                    btnCallsign1.GetComponent<RectTransform>().localPosition = new Vector3(-115.5f, btnYPos, 0);
                    btnCallsign2.GetComponent<RectTransform>().localPosition = new Vector3(-38.5f, btnYPos, 0);
                    btnCallsign3.GetComponent<RectTransform>().localPosition = new Vector3(38.5f, btnYPos, 0);
                    btnCallsign4.GetComponent<RectTransform>().localPosition = new Vector3(115.5f, btnYPos, 0);

                    btnCallsign1.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[0].GetComponent<AircraftATC>().callsign;
                    btnCallsign2.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[1].GetComponent<AircraftATC>().callsign;
                    btnCallsign3.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[2].GetComponent<AircraftATC>().callsign;
                    btnCallsign4.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[3].GetComponent<AircraftATC>().callsign;
                    btnCallsign1.SetActive(true);
                    btnCallsign2.SetActive(true);
                    btnCallsign3.SetActive(true);
                    btnCallsign4.SetActive(true);
                    btnCallsign5.SetActive(false);
                    break;

                case 5:
                    btnCallsign1.GetComponent<RectTransform>().localPosition = new Vector3(-154.0f, btnYPos, 0);
                    btnCallsign2.GetComponent<RectTransform>().localPosition = new Vector3(-77.0f, btnYPos, 0);
                    btnCallsign3.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, btnYPos, 0);
                    btnCallsign4.GetComponent<RectTransform>().localPosition = new Vector3(77.0f, btnYPos, 0);
                    btnCallsign5.GetComponent<RectTransform>().localPosition = new Vector3(154.0f, btnYPos, 0);

                    btnCallsign1.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[0].GetComponent<AircraftATC>().callsign;
                    btnCallsign2.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[1].GetComponent<AircraftATC>().callsign;
                    btnCallsign3.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[2].GetComponent<AircraftATC>().callsign;
                    btnCallsign4.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[3].GetComponent<AircraftATC>().callsign;
                    btnCallsign5.GetComponentInChildren<TMP_Text>().text = LevelManager.Instance.flyingAircraft[4].GetComponent<AircraftATC>().callsign;
                    btnCallsign1.SetActive(true);
                    btnCallsign2.SetActive(true);
                    btnCallsign3.SetActive(true);
                    btnCallsign4.SetActive(true);
                    btnCallsign5.SetActive(true);
                    break;
            }
        }
        else
        {
            // No aircraft yet: poll once per frame until one exists, then this method runs again.
            StartCoroutine("WaitForFlyingPlanes");
            waitFlyingPlanes = true;
        }
    }

    /// <summary>
    /// Lays out the tower row for the selected aircraft. Land and Takeoff share x = -77, and only
    /// the one that matches isArrival is shown. Radio sits at 0, and Pattern and Continue share x =
    /// 77. Both localPosition and anchoredPosition are set, and selAcft must be non-null.
    /// </summary>
    private void MoveTowerCommandButtons()
    {
        btnTLand.GetComponent<RectTransform>().localPosition = new Vector3(-77.0f, -390.0f, 0);
        btnTLand.GetComponent<RectTransform>().anchoredPosition = new Vector3(-77.0f, -390.0f, 0);
        btnTLand.SetActive(selAcft.isArrival);
        btnTTakeoff.GetComponent<RectTransform>().localPosition = new Vector3(-77.0f, -390.0f, 0);
        btnTTakeoff.GetComponent<RectTransform>().anchoredPosition = new Vector3(-77.0f, -390.0f, 0);
        btnTTakeoff.SetActive(!selAcft.isArrival);
        btnTRadio.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, -390.0f, 0);
        btnTRadio.GetComponent<RectTransform>().anchoredPosition = new Vector3(0.0f, -390.0f, 0);
        btnTPattern.GetComponent<RectTransform>().localPosition = new Vector3(77.0f, -390.0f, 0);
        btnTPattern.GetComponent<RectTransform>().anchoredPosition = new Vector3(77.0f, -390.0f, 0);
        btnTContinue.GetComponent<RectTransform>().localPosition = new Vector3(77.0f, -390.0f, 0);
        btnTContinue.GetComponent<RectTransform>().anchoredPosition = new Vector3(77.0f, -390.0f, 0);

        // On level 8 the shared right-hand slot shows Continue while the aircraft is still taxiing
        // and Pattern once it has any other status. On other levels the visibility of these two
        // buttons is left as it was.
        if (LevelManager.Instance._CurrentLevel == 8)
        {
            bool doneTaxiing = (selAcft != null && selAcft.acPlayer.CurrentStatus != AircraftStatus.Taxiing);

            btnTContinue.SetActive(!doneTaxiing);
            btnTPattern.SetActive(doneTaxiing);
        }
    }

    /// <summary>
    /// Checks once per frame until LevelManager lists at least one flying aircraft, then rebuilds
    /// the callsign row.
    /// </summary>
    IEnumerator WaitForFlyingPlanes()
    {
        while (LevelManager.Instance.flyingAircraft.Count < 1)
        {
            yield return null;
        }
        RefreshCallsigns();
    }

    #region ButtonActions
    /// <summary>
    /// buttonIdx is the zero-based button number. It matches the aircraft's position in
    /// flyingAircraft because RefreshCallsigns fills the buttons in list order.
    /// </summary>
    public void btnCallsign_Click(int buttonIdx)
    {
        AircraftATC newAircraftATC = LevelManager.Instance.flyingAircraft[buttonIdx].GetComponent<AircraftATC>();
        // Deselected and Selected fire only when the choice changes, so clicking the same callsign
        // again just reopens its command panel.
        if (newAircraftATC != selAcft)
        {
            if (selAcft != null)
            {
                selAcft.Deselected();
            }
            selAcft = newAircraftATC;
            selAcft.Selected();
        }
        // Roles other than Tower and Ground open no panel.
        if (currRole == ATCRole.Tower)
        {
            // The tower row depends on the selected aircraft, so it is laid out before it is
            // shown.
            MoveTowerCommandButtons();
            EnablePanel(pnlTowerCommand);
        }
        else if (currRole == ATCRole.Ground)
        {
            EnablePanel(pnlGroundCommand);
        }
    }

    /// <summary>
    /// cmdIdx is cast straight to ATCCommand, so button indices must match that enum's values. A
    /// command other than the expected one is silently ignored, except Noise, which is always
    /// accepted.
    /// </summary>
    public void btnTowerCommand_Click(int cmdIdx)
    {
        ATCCommand cmd = (ATCCommand)cmdIdx;
        if (cmd != selAcft.expectedCommand && cmd != ATCCommand.Noise)
        {
            return;
        }

        if (cmd == ATCCommand.Radio)
        {
            EnablePanel(pnlRadio);
        }
        else if (cmd == ATCCommand.Land)
        {
            EnablePanel(pnlRunway);
        }
        else if (cmd == ATCCommand.Noise)
        {
            // Uses the first object tagged NoiseStation. The aircraft is switched to expect Land
            // only when that station reads above 30; otherwise the click has no effect.
            GameObject sensor = GameObject.FindGameObjectsWithTag("NoiseStation")[0];
            NoiseStation station = sensor.GetComponent<NoiseStation>();

            if (station != null && station.currNoiseLevel > 30.0)
            {
                selAcft.expectedCommand = ATCCommand.Land;
                NoiseAbatement.Invoke((int)NoiseAbatementState.NOISE_ABATEMENT_LANDING);
            }
        }
        else if (cmd == ATCCommand.Takeoff)
        {
            // The aircraft's status is set directly, its expectation is cleared and the callsign
            // row is shown again.
            LevelManager.Instance.MoveMainCamera(0, 160, 0, 150);
            selAcft.acPlayer.CurrentStatus = AircraftStatus.Takeoff;
            selAcft.expectedCommand = ATCCommand.None;
            EnablePanel(pnlCallsigns);
        }
        else if (cmd == ATCCommand.Pattern)
        {
            // The pattern panel stays open until btnPattern_Click receives the side that matches
            // expectedPattern.
            EnablePattern.Invoke(true);
            EnablePanel(pnlPattern);
        }
        else if (cmd == ATCCommand.ContinueTaxi)
        {
            // Reuses the continue handler, which resumes play and clears the runway-crossing flag.
            btnContinue_Click();
            EnablePanel(pnlCallsigns);
        }
    }

    /// <summary>
    /// Ground commands must match expectedCommand exactly; there is no Noise-style exception here.
    /// </summary>
    public void btnGroundCommand_Click(int cmdIdx)
    {
        ATCCommand cmd = (ATCCommand)cmdIdx;
        if (cmd != selAcft.expectedCommand)
        {
            return;
        }

        if (cmd == ATCCommand.Taxi)
        {
            // Arrivals go straight to route entry. Departures pick a runway first, and
            // btnRunway_Click then opens route entry starting from the A entrance.
            if (selAcft.isArrival)
            {
                EnableTaxiButtons.Invoke(true);
                txtTaxi.text = "";
                EnablePanel(pnlTaxi);
            }
            else
            {
                EnablePanel(pnlRunway);
            }
        }
        else if (cmd == ATCCommand.Radio)
        {
            EnablePanel(pnlRadio);
        }
    }

    /// <summary>
    /// contactIdx is cast to ATCRole. The contact must match expectedRole unless the aircraft's
    /// status is Done, in which case any contact is accepted. Every accepted contact returns to the
    /// callsign row, including the roles that change nothing.
    /// </summary>
    public void btnRadio_Click(int contactIdx)
    {
        ATCRole newRole = (ATCRole)contactIdx;
        if (selAcft.expectedRole != newRole && selAcft.acPlayer.CurrentStatus != AircraftStatus.Done)
        {
            return;
        }
        switch (newRole)
        {
            // Handing over to Ground moves the camera and makes Taxi the next expected command.
            case ATCRole.Ground:
                currRole = ATCRole.Ground;
                LevelManager.Instance.MoveMainCamera(0, 160, -3, 55);
                selAcft.expectedCommand = ATCCommand.Taxi;
                break;
            case ATCRole.Tower:
                currRole = ATCRole.Tower;
                // An earlier PlaneNeedsCrossRunway call decides whether Tower's next command is
                // ContinueTaxi or Takeoff.
                if (needCrossRunway)
                {
                    selAcft.expectedCommand = ATCCommand.ContinueTaxi;
                }
                else
                {
                    selAcft.expectedCommand = ATCCommand.Takeoff;
                }
                break;
            case ATCRole.Departure:
                break;
            case ATCRole.Approach:
                break;
            case ATCRole.Center:
                break;
        }
        EnablePanel(pnlCallsigns);
    }

    /// <summary>
    /// Only the runway equal to Level3aManager's correctRunway is accepted; any other is ignored
    /// without feedback.
    /// </summary>
    public void btnRunway_Click(int runway)
    {
        if (runway != Level3aManager.Instance.correctRunway)
        {
            return;
        }

        if (selAcft.isArrival)
        {
            landingRunway.Invoke(runway);
            // Clears Land only if it was the pending command, so other expectations survive a
            // runway pick.
            if (selAcft.expectedCommand == ATCCommand.Land)
            {
                selAcft.expectedCommand = ATCCommand.None;
            }
            EnablePanel(pnlCallsigns);
        }
        else
        {
            departureRunway.Invoke(runway);
            // The departure's pattern side follows from its runway and is checked later in
            // btnPattern_Click.
            SetPattern(runway);
            // The route starts at the A entrance. It is pushed as the first taxiway and its button
            // is disabled while the others are enabled. The route text is cleared after the
            // entrance is pushed.
            TaxiwayClicked.Invoke((int)Taxiway.A_Entrance);
            EnableTaxiButtons.Invoke(true);
            DisableTaxiButton.Invoke((int)Taxiway.A_Entrance);
            txtTaxi.text = "";
            EnablePanel(pnlTaxi);
        }
    }

    /// <summary>
    /// Runways 09 and 18 give a right-hand pattern, and 27 and 36 a left-hand one. Any other value
    /// leaves expectedPattern unchanged.
    /// </summary>
    private void SetPattern(int rwy)
    {
        if (rwy == (int) Runway.Runway09 || rwy == (int) Runway.Runway18)
        {
            selAcft.expectedPattern = ATCPattern.Right;
        }
        else if (rwy == (int) Runway.Runway27 || rwy == (int) Runway.Runway36)
        {
            selAcft.expectedPattern = ATCPattern.Left;
        }
    }

    /// <summary>
    /// The button label names the view that the next click switches to: "World" while the radar is
    /// shown, "Radar" otherwise.
    /// </summary>
    public void btnRadar_Click()
    {
        usingRadarView = !usingRadarView;
        if (usingRadarView)
        {
            btnRadar.GetComponentInChildren<TMP_Text>().text = "World";
        }
        else
        {
            btnRadar.GetComponentInChildren<TMP_Text>().text = "Radar";
        }
        radarView.SetActive(usingRadarView);

    }

    /// <summary>
    /// Clears the route text and raises the reset channel, passing Taxiway.A1_Exit as its value.
    /// </summary>
    public void btnTaxiReset_Click()
    {
        txtTaxi.text = "";
        ResetTaxiButtons.Invoke((int)Taxiway.A1_Exit);
    }
    
    public void btnTower_Click()
    {
        usingTowerView = !usingTowerView;
        ATCView.SetActive(usingTowerView);
    }

    /// <summary>
    /// Leaves the aircraft's expectations unchanged, so the same command can be tried again.
    /// </summary>
    public void btnCancel_Click()
    {
        EnableTaxiButtons.Invoke(false);
        EnablePanel(pnlCallsigns);
    }

    /// <summary>
    /// A click for the wrong side does nothing and the pattern panel stays open; the right side
    /// resumes play.
    /// </summary>
    public void btnPattern_Click(bool isLeft)
    {
        if ((isLeft && selAcft.expectedPattern == ATCPattern.Left) || (!isLeft && selAcft.expectedPattern == ATCPattern.Right))
        {
            EnablePattern.Invoke(false);
            GameManager.Instance.ChangeState(GameState.Playing);
            EnablePanel(pnlCallsigns);
        }
    }

    /// <summary>
    /// Resumes play and clears the runway-crossing flag. Only a selected arrival has its expected
    /// command changed, to None; departures keep theirs.
    /// </summary>
    public void btnContinue_Click()
    {
        GameManager.Instance.ChangeState(GameState.Playing);
        needCrossRunway = false;
        if (selAcft != null && selAcft.isArrival)
        {
            if (selAcft.isArrival)
            {
                selAcft.expectedCommand = ATCCommand.None;
            } else
            {
                selAcft.expectedCommand = ATCCommand.Takeoff;
            }
        }
    }
    #endregion

    /// <summary>
    /// Called with each taxiway the player adds. It appends the taxiway's enum name to the route
    /// text, joined by " + ", so A_Entrance followed by A1_Exit reads "A_Entrance + A1_Exit". When
    /// the added taxiway is one of the selected aircraft's destinations, route entry ends and the
    /// route is accepted.
    /// </summary>
    public void TaxiwayAdded(int idxTaxiway)
    {
        if (txtTaxi.text.Length <= 0)
        {
            txtTaxi.text = ((Taxiway)idxTaxiway).ToString();
        }
        else
        {
            txtTaxi.text += " + " + ((Taxiway)idxTaxiway).ToString();
        }

        if (selAcft.taxiDestination.Contains((Taxiway)idxTaxiway))
        {
            EnableTaxiButtons.Invoke(false);
            AcceptTaxi.Invoke((int)Taxiway.A1_Exit);
            EnablePanel(pnlCallsigns);
        }
    }

    /// <summary>
    /// Shows msg in the error field, which is cleared again when the panel is re-enabled.
    /// </summary>
    public void ErrorText(string msg)
    {
        txtError.text = msg;
    }

    /// <summary>
    /// Called when the selected aircraft stops taxiing. Under Ground it must first radio Tower;
    /// under Tower it may take off at once. Without a selection nothing changes.
    /// </summary>
    public void PlaneFinishTaxi()
    {
        if (selAcft != null)
        {
            if (currRole != ATCRole.Tower)
            {
                selAcft.expectedCommand = ATCCommand.Radio;
                selAcft.expectedRole = ATCRole.Tower;
            }
            else
            {
                selAcft.expectedCommand = ATCCommand.Takeoff;
            }
        }
    }

    /// <summary>
    /// The flag is set even when nothing is selected, so a later Tower contact still yields
    /// ContinueTaxi. A selected aircraft is pointed at Tower or at ContinueTaxi in the same way as
    /// in PlaneFinishTaxi.
    /// </summary>
    public void PlaneNeedsCrossRunway()
    {
        needCrossRunway = true;
        if (selAcft != null)
        {
            if (currRole != ATCRole.Tower)
            {
                selAcft.expectedCommand = ATCCommand.Radio;
                selAcft.expectedRole = ATCRole.Tower;
            }
            else
            {
                selAcft.expectedCommand = ATCCommand.ContinueTaxi;
            }
        }
    }

    /// <summary>
    /// Hides all seven panels before showing the requested one, so a single panel is visible after
    /// each call. The radar button and the text fields are left alone.
    /// </summary>
    private void EnablePanel(GameObject panel)
    {
        pnlTowerCommand.SetActive(false);
        pnlGroundCommand.SetActive(false);
        pnlRadio.SetActive(false);
        pnlRunway.SetActive(false);
        pnlCallsigns.SetActive(false);
        pnlTaxi.SetActive(false);
        pnlPattern.SetActive(false);

        panel.SetActive(true);
    }
}
