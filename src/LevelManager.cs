/*
 * Runs a single level: it loads the level scene additively, reads that scene's LevelDefinition,
 * tracks the aircraft and waypoints registered with it, keeps the score, and switches UI panels
 * and cameras. SetupLevel starts the load, and a coroutine later fills _CurrentLevelDef, appends
 * its Landed and Waypoints goals and raises loadedLevelChannel; BeginLevel then sets up camera and
 * UI. A takeoff click sends the first active waiting aircraft off and activates the next one in
 * the list. Each landing updates the goals, then either ends the level or shows the takeoff button
 * again. Every score change here is followed by a scoreUpdatedChannel call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets._Scripts.Levels;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class LevelManager : Singleton<LevelManager>
{
    //Level Definition
    public LevelDefinition _CurrentLevelDef;
    //Id of the current level (I.e. scene #)
    public int _CurrentLevel;
    /// <summary>
    /// Only ever increased or decreased in this class, never reset, so it carries over from one
    /// level to the next.
    /// </summary>
    public int CurrentScore;
    /// <summary>
    /// This class only writes it in PlayLevel, which sets it to 0.
    /// </summary>
    public int ScoreAtLevelStart;
    /// <summary>
    /// Raised only by QuizMatchFound and not reset in this class.
    /// </summary>
    public int LevelBonusPoints;
    /// <summary>
    /// Set when a landing ends the level: true only if every registered aircraft is Done, and
    /// forced to true on level 7.
    /// </summary>
    public bool LevelPassed;
    //Aircraft list
    public List<GameObject> _Aircrafts = new List<GameObject>();

    [SerializeField] private TextMeshProUGUI _StatText_Score;
    [SerializeField] private TextMeshProUGUI _StatText_Landed;
    [SerializeField] private TextMeshProUGUI _StatText_Remaining;
    [SerializeField] private TextMeshProUGUI _StatText_Incoming;
    [SerializeField] private TextMeshProUGUI _StatText_Level;

    [SerializeField] private GameObject _Aircraft_C172;
    [SerializeField] private GameObject _Aircraft_C172_Demo;
    [SerializeField] private GameObject _Aircraft_B747;
    [SerializeField] private GameObject _Aircraft_A320;
        
    //Story intro animation
    [SerializeField] private GameObject _Intro_Animation_Level_1;
    GameObject LevelAirport;
    [SerializeField] private GameObject _Airport_Level_1;

    [SerializeField] private IntEventChannel scoreUpdatedChannel;

    [SerializeField] private IntEventChannel skipAnimationChannel;
    [SerializeField] private BoolEventChannel loadedLevelChannel;

    //Main Camera for level
    [SerializeField] private GameObject _MainCamera;
    public Camera activeCamera;
    [SerializeField] private IntEventChannel updatedCamChannel;



    //Points when landed
    [SerializeField] private GameObject PointsLanded;
    /// <summary>
    /// Waypoints hit since the last takeoff click or landing. AircraftLandedSuccess adds it to the
    /// Waypoints goal and then zeroes it.
    /// </summary>
    private int TempWaypointsHit;

    [SerializeField] private GameObject _ClearedForTakeoffBtn;
    /// <summary>
    /// Takeoff button visibility saved on pause, so unpausing shows the button again only if it was
    /// visible before.
    /// </summary>
    private bool _CFTWasOn = false;
    [SerializeField] private GameObject _TaxiGoBtn;
    [SerializeField] private GameObject _AtcView;
    [SerializeField] private GameObject _MinimapView;
    [SerializeField] private GameObject _ATCPanel;
    /// <summary>
    /// Aircraft sent off by AttemptPlaneDepart. This class empties it only in ResetLevel, and the
    /// taxi button acts on element 0.
    /// </summary>
    public List<AircraftPlayer> flyingAircraft = new List<AircraftPlayer>();

    [SerializeField] private GameObject _StatsPanel;
    //Waypoint List
    List<Waypoint_Ring> _Waypoints = new List<Waypoint_Ring>();
    public VideoPlayer _LevelCompletedVideo;

    public GameObject PointsCanvas;

    /// <summary>
    /// Toggled only by SwitchView. UpdateView reads it to choose between a plane camera and the
    /// main camera.
    /// </summary>
    private bool firstPersonView;

    /// <summary>
    /// Loads the seven ATC clips by Resources path. _audioClip_LevelComplete is loaded per level in
    /// GetLevelDefinitionsInScene instead.
    /// </summary>
    public void Start()
    {
        _audioClip_Offcourse = Resources.Load<AudioClip>("Audio/ATC/ATC-OffCourse");
        _audioClip_Departure = Resources.Load<AudioClip>("Audio/ATC/ATC-Departure");
        _audioClip_Crosswind = Resources.Load<AudioClip>("Audio/ATC/ATC-Crosswind");
        _audioClip_Downwind = Resources.Load<AudioClip>("Audio/ATC/ATC-Downwind");
        _audioClip_Base = Resources.Load<AudioClip>("Audio/ATC/ATC-Base");
        _audioClip_Final = Resources.Load<AudioClip>("Audio/ATC/ATC-Final");
        _audioClip_ClearedToLand = Resources.Load<AudioClip>("Audio/ATC/ATC-ClearedLand");
        print($"                            START CURRENTLEVEL: {_CurrentLevel}");
    }

    public LevelDefinition GetCurrentLevelDefinition()
    {
        return _CurrentLevelDef;
    }

    /// <summary>
    /// Get the level definition from the loaded scene.
    /// </summary>
    /// <returns>IEnumerator object</returns>
    private IEnumerator GetLevelDefinitionsInScene()
    {
        // Started by SetupLevel. An additive LoadScene finishes on a later frame, so the wait is
        // needed before reading root objects. GetSceneAt(1) is the second scene in the loaded
        // list, and the code treats it as the level scene.
        print($"========LOADING SCENE FOR CURRENT LEVEL: {_CurrentLevel}");
        //Wait until the scene is fully loaded
        yield return new WaitUntil(() => SceneManager.GetSceneAt(1).isLoaded);
        print($"========SCENE IS LOADED: {SceneManager.GetSceneAt(1).name}   CURRENT LEVEL: {_CurrentLevel}");

        //If the scene has a LevelDefinition, then set it, exit out of loop as there should only be one LevelDefinition per scene.
        foreach (var rootGameObject in SceneManager.GetSceneAt(1).GetRootGameObjects())
        {
            // Only root objects are checked, and the first one carrying a LevelDefinition wins. If
            // none has one, _CurrentLevelDef keeps its earlier value.
            LevelDefinition levelDef = rootGameObject.GetComponent<LevelDefinition>();
            if (levelDef != null)
            {
                _CurrentLevelDef = levelDef;
                break;
            }
        }

        //Setup goals
        _CurrentLevelDef.Goals.Add(new Goal { Type = Goal.GoalType.Landed, Total = _CurrentLevelDef.LandedGoal });
        // Together with the Landed goal above, this gives AircraftLandedSuccess the two entries it
        // looks up by type with First.
        _CurrentLevelDef.Goals.Add(new Goal { Type = Goal.GoalType.Waypoints, Total = _CurrentLevelDef.WaypointGoal });
        // LevelCompleteAudio is used as a Resources path. The clip plays when a landing completes
        // the level.
        _audioClip_LevelComplete = Resources.Load<AudioClip>(_CurrentLevelDef.LevelCompleteAudio);

        _StatText_Level.text = _CurrentLevelDef.Id;
        // Counts every aircraft registered so far, whatever its status.
        _StatText_Remaining.text = _Aircrafts.Count.ToString();
        _StatText_Score.text = CurrentScore.ToString();

        // Raised only after the definition, goals and stat texts are ready.
        loadedLevelChannel.Invoke(true);

    }

    /// <summary>
    /// Loads the current level into the scene.
    /// </summary>
    public void SetupLevel()
    {
        print($"--------------- Load Scene, _CurrentLevel: {_CurrentLevel} ----------------");
        // The build index is the level number. Additive mode keeps the scene holding this manager
        // loaded.
        SceneManager.LoadScene(_CurrentLevel, LoadSceneMode.Additive);
        print($"--------------- Getting Level Definitions In Scene ----------------");
        // The coroutine finishes on later frames, so _CurrentLevelDef still holds the old value
        // when SetupLevel returns.
        StartCoroutine(GetLevelDefinitionsInScene());
    }

    /// <summary>
    /// Called through BeginLevel, after GetLevelDefinitionsInScene has set _CurrentLevelDef.
    /// </summary>
    private void PlayLevel()
    {

        ScoreAtLevelStart = 0;

        // Moves x and z to 0 and keeps y and the orthographic size. For example, a camera at (12,
        // 50, -3) moves to (0, 50, 0). Its size is then replaced on the next line.
        MoveMainCamera(0, -999, 0, -999);

        // Without a definition, only the score reset and camera move above take effect.
        if (_CurrentLevelDef != null)
        {
            _MainCamera.GetComponent<Camera>().orthographicSize = _CurrentLevelDef.MainCameraFOV;

            CameraControl.Instance.xLimit = _CurrentLevelDef.MainCameraXLimit;
            CameraControl.Instance.zLimit = _CurrentLevelDef.MainCameraZLimit;
            _ClearedForTakeoffBtn.GetComponentInChildren<TMP_Text>().text = _CurrentLevelDef.TakeoffBtnLabel;

            // Switches only from the overhead view, so a view that is already first-person is not
            // toggled back.
            if (_CurrentLevelDef.PlayInFirstPerson && !firstPersonView)
            {
                SwitchView();
            }

            _StatsPanel.SetActive(true);

            // On level 7 the takeoff button stays hidden. The ATC view is shown only on levels
            // below 7.
            if (_CurrentLevel != 7)
            {
                _ClearedForTakeoffBtn.SetActive(true);
            }

            _ATCPanel.SetActive(false);

            if (_CurrentLevel < 7)
            {
                _AtcView.SetActive(true);
            }

            // The minimap is shown only in levels played in first person.
            if (_CurrentLevelDef.PlayInFirstPerson)
            {
                _MinimapView.SetActive(true);
            }
        }
    }

    /// <summary>
    /// One guess earns 500 points and two earn 250. Any other count, including 0 or negatives,
    /// earns 0, and the score channel is still invoked.
    /// </summary>
    public void QuizMatchFound(int guesses)
    {
        int pts;
        switch (guesses)
        {
            case 1:
                pts = 500;
                break;
            case 2:
                pts = 250;
                break;
            default:
                pts = 0;
                break;
        }


        LevelBonusPoints += pts;
        CurrentScore += pts;
        scoreUpdatedChannel.Invoke(CurrentScore);
    }

    /// <summary>
    /// Returned by GetTargetWaypointForAircraft to say which ATC turn call fits the next waypoint.
    /// None means no call.
    /// </summary>
    public enum ATCAudioAlerts
    {
        Offcourse,
        Departure,
        Crosswind,
        Downwind,
        Base,
        Final,
        ClearedToLand,
        None
    }

    /// <summary>
    /// Called each time an aircraft is loaded into the scene.
    /// </summary>
    /// <param name="acft">Reference to the Aircraft GameObject that was loaded</param>
    public void AircraftLoadedIntoScene(GameObject acft)
    {
        // Duplicates are not checked. List order matters, because AttemptPlaneDepart activates the
        // entry after the one that departs.
        _Aircrafts.Add(acft);
    }

    /// <summary>
    /// Called each time a waypoint is loaded into the scene.
    /// </summary>
    /// <param name="waypoint">Reference to the Waypoint GameObject that was loaded</param>
    public void WaypointLoadedIntoScene(GameObject waypoint)
    {
        // Stores the Waypoint_Ring component. AircraftOffCourse scans it, and
        // GetTargetWaypointForAircraft sorts it by name.
        _Waypoints.Add(waypoint.GetComponent<Waypoint_Ring>());
    }

    /// <summary>
    /// Called when an aircraft has succesfully landed.
    /// </summary>
    /// <param name="plane">The aircraft that landed.</param>
    public void AircraftLandedSuccess(GameObject plane)
    {
        // A landing is worth a flat 1000 points, on top of any waypoint points already added.
        Instantiate(PointsLanded, PointsCanvas.transform);
        CurrentScore += 1000;
        scoreUpdatedChannel.Invoke(CurrentScore);
        // In first person, UpdateView moves to the next waiting aircraft's camera without turning
        // others off, so the landed plane's camera is switched off on its own afterwards.
        UpdateView();

        SetPlaneCamera(false, plane);
        _StatText_Landed.text = GetLandedCount().ToString();
        _StatText_Remaining.text = GetRemainingAircraftCount().ToString();

        //Update Goals
        _CurrentLevelDef.Goals.Where(g => g.Type == Goal.GoalType.Landed).First().Current++;
        // Credits the waypoints counted during this flight to the level goal, then clears the
        // counter for the next flight.
        _CurrentLevelDef.Goals.Where(g => g.Type == Goal.GoalType.Waypoints).First().Current += TempWaypointsHit;
        TempWaypointsHit = 0;

        //Check level completion
        Goal goal = _CurrentLevelDef.Goals.Where(g => g.Type == Goal.GoalType.Landed).First();

        // The level ends when the Landed goal reaches its Total, or when no aircraft is waiting,
        // departing, landing or flying. For example, with LandedGoal 3 and four aircraft, the
        // third landing ends it.
        if (goal.Current == goal.Total || AreAllPossibleAircraftLanded())
        {
            // Must be computed before ResetLevel, which empties _Aircrafts. On an empty list this
            // check would return true.
            LevelPassed = DidAllAircraftLandSuccessfully();

            if (_CurrentLevel == 7)
            {
                LevelPassed = true;
            }

            ResetLevel();
            // ResetLevel leaves _CurrentLevelDef in place, so its video name is still available
            // here. The URL is VideoRootUrl + LevelEndVideoURL + ".mp4".
            _LevelCompletedVideo.url = VideoManager.Instance.VideoRootUrl + _CurrentLevelDef.LevelEndVideoURL + ".mp4";
            AudioManager.Instance.PlaySound(AudioType.Effect, _audioClip_LevelComplete);
            GameManager.Instance.ChangeState(GameState.LevelCompleted);
        }
        else
        {
            // Level continues: the takeoff button comes back for the next aircraft.
            _ClearedForTakeoffBtn.SetActive(true);
            _ATCPanel.SetActive(false);

            // The count is taken after this landing. Two left plays the "2 to go" clip, one left
            // plays the final-plane clip, and other counts play nothing.
            if (GetRemainingAircraftCount() == 2)
            {
                AudioManager.Instance.PlaySound(AudioType.ATC, _audioClip_2ToGo);
            }
            else if (GetRemainingAircraftCount() == 1)
            {
                AudioManager.Instance.PlaySound(AudioType.ATC, _audioClip_FinalPlane);
            }
        }
    }
    //Reset all ojbects
    public void ResetLevel()
    {
        // Called when a landing completes the level and from MenuManager.BtnMenuClick. It hides
        // level controls and empties the aircraft lists.
        _ClearedForTakeoffBtn.SetActive(false);
        CameraControl.Instance.canMoveCam = false;
        _AtcView.SetActive(false);
        _MinimapView.SetActive(false);

        flyingAircraft.Clear();

        MoveMainCamera(0, -999, 0, -999);
        ResetQuizBoxes();
        Debug.Log("RESETLEVEL");
        // Leaves first person so the next PlayLevel starts from the overhead view and its
        // PlayInFirstPerson check switches again.
        if (_CurrentLevelDef.PlayInFirstPerson && firstPersonView)
        {
            SwitchView();
        }
        // Cleared only after SwitchView, because UpdateView walks _Aircrafts to turn off any
        // active plane camera.
        _Waypoints.Clear();
        _Aircrafts.Clear();
    }

    /// <summary>
    /// Acts only on level 2. It searches for an object named "Quiz" and, including inactive
    /// children, reactivates every object that carries a BoxCollider.
    /// </summary>
    public void ResetQuizBoxes()
    {
        if (_CurrentLevel == 2)
        {
            GameObject quizfield = GameObject.Find("Quiz");
            if (quizfield == null) return;
            BoxCollider[] boxes = quizfield.GetComponentsInChildren<BoxCollider>(true);
            foreach(var b in boxes)
            {
                b.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// All logic necessary for completing a level.
    /// </summary>
    public void LevelCompleted()
    {
        // Unloads the level scene by its build index without waiting. The lists are cleared again
        // here, apart from ResetLevel.
        _Waypoints.Clear();
        _Aircrafts.Clear();

        print($"Unloading scene, _CurrentLevel: {_CurrentLevel}");
        SceneManager.UnloadSceneAsync(_CurrentLevel);
    }

    /// <summary>
    /// Additional scores for each waypoint hit by an aircraft
    /// </summary>
    public void AircraftHitWaypoint()
    {
        // TempWaypointsHit counts the hit toward the Waypoints goal when the aircraft lands.
        CurrentScore += _CurrentLevelDef.PtsPerWaypoint;
        scoreUpdatedChannel.Invoke(CurrentScore);
        TempWaypointsHit++;
    }

    /// <summary>
    /// Gets the list of goals for the current level.
    /// </summary>
    /// <returns>List of goals (Goals type).</returns>
    public List<Goal> GetGoalsForLevel()
    {
        // Returns the definition's live list, so changes by the caller affect goal checks.
        return _CurrentLevelDef.Goals;
    }

    /// <summary>
    /// The number of aircraft that have landed in the current level.
    /// </summary>
    /// <returns>Integer representing aircrafts that have landed.</returns>
    public int GetLandedCount()
    {
        // Expects every registered object to carry an AircraftPlayer.
        int landed = 0;

        for (int i = 0; i < _Aircrafts.Count; i++)
        {
            AircraftPlayer acft = _Aircrafts[i].GetComponent<AircraftPlayer>();
            if (acft.CurrentStatus == AircraftStatus.Done)
            {
                landed++;
            }
        }

        return landed;
    }

    /// <summary>
    /// The amount of aircraft that haven't landed successfully
    /// </summary>
    /// <returns>The amount of remaining aircraft</returns>
    private int GetRemainingAircraftCount()
    {
        // Counts aircraft in WaitingToDepart, Departing, Landing or Flying. Done and any other
        // status are left out.
        int remaining = 0;
        for (int i = 0; i < _Aircrafts.Count; i++)
        {
            AircraftPlayer acft = _Aircrafts[i].GetComponent<AircraftPlayer>();
            if (acft.CurrentStatus == AircraftStatus.WaitingToDepart ||
                acft.CurrentStatus == AircraftStatus.Departing ||
                acft.CurrentStatus == AircraftStatus.Landing ||
                acft.CurrentStatus == AircraftStatus.Flying)
            {
                remaining++;
            }
        }

        return remaining;
    }

    /// <summary>
    /// Method to compare the remaining aircrafts to determine if no aircraft is still waiting or in the air
    /// </summary>
    /// <returns>Whether no aircraft is still waiting or in the air</returns>
    private bool AreAllPossibleAircraftLanded()
    {
        // True exactly when GetRemainingAircraftCount would be 0, including when no aircraft is
        // registered.
        bool completed = true;
        for (int j = 0; j < _Aircrafts.Count; j++)
        {
            AircraftPlayer acft = _Aircrafts[j].GetComponent<AircraftPlayer>();
            if (acft.CurrentStatus == AircraftStatus.Departing ||
                acft.CurrentStatus == AircraftStatus.WaitingToDepart ||
                acft.CurrentStatus == AircraftStatus.Landing ||
                acft.CurrentStatus == AircraftStatus.Flying)
            {
                completed = false;
            }
        }

        return completed;

    }

    /// <summary>
    /// Determines if a plane is currently in the air, and departing / landing.
    /// </summary>
    /// <returns>True or False, whether there is a plane departing / landing.</returns>
    private bool IsAircraftLandingOrDeparting()
    {
        // Flying aircraft do not count, so one can be cleared for takeoff while another is flying.
        bool isLandingOrDeparting = false;

        for (int j = 0; j < _Aircrafts.Count; j++)
        {
            AircraftPlayer acft = _Aircrafts[j].GetComponent<AircraftPlayer>();
            if (acft.CurrentStatus == AircraftStatus.Departing || acft.CurrentStatus == AircraftStatus.Landing)
            {
                isLandingOrDeparting = true;
                break;
            }
        }

        return isLandingOrDeparting;
    }

    /// <summary>
    /// Gets the number of aircraft waiting for take off. If there are no aircraft, then it returns 0
    /// </summary>
    /// <returns>Integer representing the number of planes waiting for takeoff.</returns>
    private int GetNumberAircraftWaitingForDeparture()
    {
        // Includes inactive aircraft. AttemptPlaneDepart checks activeInHierarchy separately.
        int planesWaiting = 0;
        for (int j = 0; j < _Aircrafts.Count; j++)
        {
            AircraftPlayer acft = _Aircrafts[j].GetComponent<AircraftPlayer>();
            if (acft.CurrentStatus == AircraftStatus.WaitingToDepart)
            {
                planesWaiting++;
            }
        }

        return planesWaiting;
    }

    /// <summary>
    /// Stops at the first aircraft that is not Done. An empty list gives true.
    /// </summary>
    private bool DidAllAircraftLandSuccessfully()
    {
        bool didLand = true;
        for (int i = 0; i < _Aircrafts.Count; i++)
        {
            if (_Aircrafts[i].GetComponent<AircraftPlayer>().CurrentStatus != AircraftStatus.Done)
            {
                didLand = false;
                break;
            }
        }

        return didLand;
    }

    //Sets up the UI Elements
    public void BeginLevel()
    {
        PlayLevel();
    }

    /// <summary>
    /// Last pause value applied: 1 paused, 0 running.
    /// </summary>
    int wasPaused = 0;

    public void GamePause(int pause)
    {
        // A repeated value is ignored, so calling GamePause(1) twice saves the takeoff button
        // state only once. Values other than 0 and 1 are stored but change nothing.
        if (wasPaused != pause)
        {
            wasPaused = pause;
        }
        else
        {
            return;
        }

        if (pause == 1)
        {
            _AtcView.SetActive(false);
            _MinimapView.SetActive(false);
            // Saved before hiding, because after hiding activeSelf would always read false.
            _CFTWasOn = _ClearedForTakeoffBtn.activeSelf;
            _ClearedForTakeoffBtn.SetActive(false);
            _ATCPanel.SetActive(false);
        }
        else if(pause == 0)
        {
            // Panels come back only if the game state is Playing. In any other state they stay
            // hidden.
            if(GameManager.Instance.State == GameState.Playing)
            {
                if (_CurrentLevel < 7)
                {
                    _AtcView.SetActive(true);
                }
                else
                {
                    _AtcView.SetActive(false);
                }

                if (_CFTWasOn)
                {
                    _ClearedForTakeoffBtn.SetActive(true);
                }
                if(_CurrentLevelDef!=null && _CurrentLevelDef.PlayInFirstPerson)
                {
                    _MinimapView.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// On Clicking the cleared for takeoff button, checks if we can send aircrafts to departure.
    /// </summary>
    public void ClearedForTakeoff_OnClick()
    {
        // Refused while any aircraft is Departing or Landing. The button stays visible in that
        // case.
        if (IsAircraftLandingOrDeparting())
        {
            print("Not Cleared for takeoff!");

            return;
        }
        MoveMainCamera(0, -999, 0, -999);

        // Level-specific setup before the departure. Level 4 initializes the runway, levels 5, 6,
        // 8 and 9 set wind through their level managers, and each of these lets the camera move.
        // Other levels leave the camera flag unchanged.
        if (_CurrentLevel == 4)
        {
            CameraControl.Instance.canMoveCam = true;
            RunwayObjectManager.Instance.InitializeRunway(true);
        }
        else if (_CurrentLevel == 5)
        {
            CameraControl.Instance.canMoveCam = true;
            _ClearedForTakeoffBtn.SetActive(false);
            Level2bManager.Instance.SetWind();

        }
        else if (_CurrentLevel == 6)
        {
            Level2cManager.Instance.SetWind();
            CameraControl.Instance.canMoveCam = true;
        }
        else if(_CurrentLevel==8)
        {
            Level2cManager.Instance.SetWind();
            CameraControl.Instance.canMoveCam = true;
        }
        else if(_CurrentLevel ==9)
        {
            Level3aManager.Instance.SetWind();
            CameraControl.Instance.canMoveCam = true;
        }
        // The result is ignored, so the button is hidden even when no aircraft left.
        AttemptPlaneDepart();

        // Starts the new flight's waypoint count at zero.
        TempWaypointsHit = 0;
        _ClearedForTakeoffBtn.SetActive(false);

    }
    
    //If we are cleared to takeoff, takeoff and set the next plane active if it exists
    /// <returns>If takeoff was successful</returns>
    public bool AttemptPlaneDepart()
    {
        // Takes the first aircraft in list order that is both active and waiting. For example,
        // with [A active waiting, B inactive waiting], A departs and B is activated, so aircraft
        // appear one at a time. Returns false if no active aircraft is waiting.
        if (GetNumberAircraftWaitingForDeparture() > 0)
        {
            for (int i = 0; i < _Aircrafts.Count; i++)
            {
                AircraftPlayer planePlayer = _Aircrafts[i].GetComponent<AircraftPlayer>();
                if (_Aircrafts[i].activeInHierarchy && planePlayer.CurrentStatus == AircraftStatus.WaitingToDepart)
                {
                    planePlayer.CurrentStatus = AircraftStatus.Departing;

                    // The last aircraft in the list has no successor to activate.
                    if (i < _Aircrafts.Count - 1)
                    {
                        _Aircrafts[i + 1].SetActive(true);
                    }
                    flyingAircraft.Add(planePlayer);
                    // Levels below 4 and level 5 keep selection changeable and use FireSelected.
                    // The other levels lock selection and use Selected.
                    if (_CurrentLevel < 4 || _CurrentLevel == 5)
                    {
                        selAcftChangeable = true;
                        planePlayer.FireSelected();
                    }
                    else
                    {
                        selAcftChangeable = false;
                        planePlayer.Selected();
                    }
                    return true;
                }
            }
        }

        return false;
    }

    //Check if plane is active, set that plane as main camera
    public void UpdateView()
    {
        // In first person, the first active waiting aircraft's PlaneCamera replaces the main
        // camera and is reported with 1 on updatedCamChannel. Otherwise, or if no such aircraft
        // exists, every active plane camera is turned off, its aircraft deselected, and the main
        // camera restored.
        bool acftFound = false;

        if (firstPersonView)
        {
            for (int i = 0; i < _Aircrafts.Count; i++)
            {
                AircraftPlayer acftPlayer = _Aircrafts[i].GetComponent<AircraftPlayer>();
                if (_Aircrafts[i].activeInHierarchy && acftPlayer.CurrentStatus == AircraftStatus.WaitingToDepart)
                {
                    GameObject cameraobj = acftPlayer.transform.Find("AircraftModel").Find("PlaneCamera").gameObject;
                    cameraobj.SetActive(true);
                    SetMainCameraActive(0);
                    activeCamera = cameraobj.GetComponent<Camera>();
                    updatedCamChannel.Invoke(1);
                    acftPlayer.Selected();
                    acftFound = true;
                    break;
                }
            }
        }

        if (!firstPersonView || !acftFound)
        {
            for (int i = 0; i < _Aircrafts.Count; i++)
            {
                AircraftPlayer acftPlayer = _Aircrafts[i].GetComponent<AircraftPlayer>();
                GameObject cameraobj = acftPlayer.transform.Find("AircraftModel").Find("PlaneCamera").gameObject;
                if (cameraobj.activeSelf)
                {
                    cameraobj.transform.Rotate(0, 0, 0);
                    cameraobj.SetActive(false);
                    acftPlayer.Deselected();
                }
            }
            SetMainCameraActive(1);
        }



    }

    public void SwitchView()
    {
        // Toggles and immediately applies the new view through UpdateView.
        firstPersonView = !firstPersonView;
        UpdateView();
    }

    //Sets the specified plane's camera object visibility
    public void SetPlaneCamera(bool enabled, GameObject plane)
    {
        // The plane needs a child path AircraftModel/PlaneCamera, as in UpdateView.
        plane.transform.Find("AircraftModel").Find("PlaneCamera").gameObject.SetActive(enabled);
    }

    //Sets taxi buttons visibility
    public void TaxiGoBtn(bool go)
    {
        // Shows the button when at least one aircraft has departed since the last reset. It never
        // hides it; the click handler does that.
        if (flyingAircraft.Count > 0)
        {
            _TaxiGoBtn.SetActive(true);
        }
    }

    //On taxi button click: set taxigo flag on aircraft
    public void TaxiGoBtnClicked()
    {
        if (flyingAircraft.Count > 0)
        {
            _TaxiGoBtn.SetActive(false);
            // Index 0 is the earliest aircraft to depart since ResetLevel last cleared the list.
            flyingAircraft[0].taxiGo = true;
        }
    }

    //On adding score, notify the score channel
    public void UpdateScore(int val)
    {
        // val may be negative.
        CurrentScore += val;
        scoreUpdatedChannel.Invoke(CurrentScore);
    }

    public void EnableMainCamera()
    {
        _MainCamera.SetActive(true);
    }

    public void SetMainCameraActive(int active)
    {
        // 0 deactivates the main camera and any other value activates it. UpdateView passes 0 for
        // a plane view and 1 for the overhead view.
        _MainCamera.SetActive(System.Convert.ToBoolean(active));
    }

    /// <summary>
    /// Determine if there is a next level available
    /// </summary>
    /// <returns>True or False</returns>
    public bool IsNextLevelAvailable()
    {
        bool isNextAvailable = false;
        // With build index equal to level number, a level is available while the current level,
        // already the one to load, is below the build scene count; level 1 with 10 scenes gives 9.
        if ((SceneManager.sceneCountInBuildSettings - _CurrentLevel) >= 1)
        {
            isNextAvailable = true;
        }

        return isNextAvailable;
    }

    /// <summary>
    /// Returns the score for the current level
    /// </summary>
    /// <returns>Integer value</returns>
    public int GetScoreForCurrentLevel()
    {
        // The definition's Score field, not CurrentScore.
        return _CurrentLevelDef.Score;
    }

    public float selAcftSpeedMod = -53;
    public float selAcftSpeedSlider = 60;
    /// <summary>
    /// Set by AttemptPlaneDepart: true on levels below 4 and on level 5, false otherwise.
    /// </summary>
    public bool selAcftChangeable = true;
    public float acftSens = 0.65f;



    public AircraftPlayer selectedAircraft;

    /// <summary>
    /// null clears the selection.
    /// </summary>
    public void AircraftSelected(GameObject selected)
    {
        if(selected == null)
        {
            selectedAircraft = null;
            return;
        }
        selectedAircraft = selected.GetComponent<AircraftPlayer>();
    }

    public void AircraftOffCourse(int aircraftId)
    {
        // Each waypoint whose RemoveAircraftIdFromList returns true takes PtsPerWaypoint back. For
        // example, three such waypoints at 50 points each remove 150.
        foreach (Waypoint_Ring waypoint in _Waypoints)
        {
            if (waypoint.RemoveAircraftIdFromList(aircraftId))
            {
                CurrentScore -= _CurrentLevelDef.PtsPerWaypoint;
                scoreUpdatedChannel.Invoke(CurrentScore);
            }
        }

        ResetQuizBoxes();
        _ClearedForTakeoffBtn.SetActive(false);
        CameraControl.Instance.canMoveCam = false;
        // As after a landing, the view moves on to the next waiting aircraft.
        UpdateView();
        // First throws InvalidOperationException if no registered aircraft has this id.
        SetPlaneCamera(false, _Aircrafts.First(a => a.GetComponent<AircraftPlayer>().AircraftId == aircraftId));
    }

    public void ErrorVideoOver(int intType)
    {
        // The int is cast to VideoType. Only the listed error types bring the takeoff button back;
        // any other type, such as Misscheckpoint, leaves it as it is.
        switch ((VideoManager.VideoType)intType)
        {
            case VideoManager.VideoType.Redzone:
            case VideoManager.VideoType.JetOnRunway:
            case VideoManager.VideoType.AircraftOnRunway:
            case VideoManager.VideoType.OnRedZone:
            case VideoManager.VideoType.BirdOnRunway:
            case VideoManager.VideoType.Offshoulder:
            case VideoManager.VideoType.BoardingCheckpoint:
            case VideoManager.VideoType.Insidepattern:
                _ClearedForTakeoffBtn.SetActive(true);
                break;
        }
    }

    public void MissCheckpoint()
    {
        // The enum is passed as an int, as PlayErrorVideo expects.
        VideoManager.Instance.PlayErrorVideo((int)VideoManager.VideoType.Misscheckpoint);
    }
    public void InsidePattern()
    {
        VideoManager.Instance.PlayErrorVideo((int)VideoManager.VideoType.Insidepattern);
    }

    public (Vector3, ATCAudioAlerts) GetTargetWaypointForAircraft(int aircraftId)
    {
        // Waypoints are ordered by GameObject name on every call, and the first one this aircraft
        // has not completed is the target. For example, with checkpoint02 done and checkpoint03
        // not, it returns checkpoint03's position with Downwind.
        var waypoints = _Waypoints.OrderBy(n => n.name);

        foreach (var waypoint in waypoints)
        {
            if (!waypoint.HasAircraftCompletedWaypoint(aircraftId))
            {
                ATCAudioAlerts _ATCaudio;
                switch (waypoint.name)
                {
                    case "checkpoint02":
                        _ATCaudio = ATCAudioAlerts.Crosswind;
                        break;
                    case "checkpoint03":
                        _ATCaudio = ATCAudioAlerts.Downwind;
                        break;
                    case "checkpoint04":
                        _ATCaudio = ATCAudioAlerts.Base;
                        break;
                    case "checkpoint05":
                        _ATCaudio = ATCAudioAlerts.Final;
                        break;
                    default:
                        _ATCaudio = ATCAudioAlerts.None;
                        break;
                }

                return (waypoint.transform.position, _ATCaudio);
            }
        }

        // Every waypoint completed, or none registered.
        return (Vector3.zero, ATCAudioAlerts.None);
    }

    public bool ShouldPlayATCTurnAlerts()
    {
        return _CurrentLevelDef.ShouldPlayATCTurnAlerts;
    }

    /// <summary>
    /// -999 means keep the current value. For example, MoveMainCamera(5, -999, -10, 20) gives x 5,
    /// an unchanged y, z -10 and size 20.
    /// </summary>
    public void MoveMainCamera(int x, int y, int z, int ortho)
    {
        float newx = x == -999 ? _MainCamera.transform.position.x : x;
        float newy = y == -999 ? _MainCamera.transform.position.y : y;
        float newz = z == -999 ? _MainCamera.transform.position.z : z;
        float ort = ortho == -999 ? _MainCamera.GetComponent<Camera>().orthographicSize : ortho;

        _MainCamera.transform.position = new Vector3(newx, newy, newz);
        _MainCamera.GetComponent<Camera>().orthographicSize = ort;
    }
    
    /// <summary>
    /// Start loads the next seven. _audioClip_LevelComplete is loaded per level. _audioClip_2ToGo
    /// and _audioClip_FinalPlane are never set in this class, so as public fields they keep
    /// whatever the Inspector assigns.
    /// </summary>
    public AudioClip _audioClip_Offcourse;
    public AudioClip _audioClip_Departure;
    public AudioClip _audioClip_Crosswind;
    public AudioClip _audioClip_Downwind;
    public AudioClip _audioClip_Base;
    public AudioClip _audioClip_Final;
    public AudioClip _audioClip_ClearedToLand;
    public AudioClip _audioClip_2ToGo;
    public AudioClip _audioClip_FinalPlane;
    public AudioClip _audioClip_LevelComplete;
}
