/*
 * Runs the runway-choice stage. `SetWind` rolls a runway through `RunwayObjectManager`, points the
 * wind arrows, sock, cloth force and lines to match it, and shows its heading. The player picks a
 * runway with the four button methods; only the correct pick sets the runway, publishes it, hides
 * the buttons and tells every flying aircraft to follow it. On level 8 the buttons stay hidden and
 * the correct runway is activated at once. The class also loops a TCAS sound on request and keeps
 * a stack of spawn point indices.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class Level2cManager : Singleton<Level2cManager>
{
	public GameObject windDirParent;
	public GameObject windSock;
	public Cloth sock;
	public TMP_Text windDirText;
	public GameObject windArrows;
    public GameObject windLines;
	public GameObject RunwayButtons;
    public SpawnPointList spawnPointList;
    public AudioSource tcasSource;

	[SerializeField]
	private IntEventChannel runwayActivated;

    bool tcasPlaying = false;

	/// <summary>
	/// `Start` pushes indices in ascending order, so pops come out highest first: with 3 spawn
	/// points, 2, then 1, then 0.
	/// </summary>
	public Stack<int> spawnPointIdx = new Stack<int>();
	public int  planesLanded;
	public int correctRunway;
	public int activatedRunway;
	/// <summary>
	/// Updated only when a correct runway is activated.
	/// </summary>
	public int prevActivatedRunway;


	void Start()
	{
		prevActivatedRunway = 0;
		planesLanded = 0;
		correctRunway = 1;
        tcasPlaying = false;
        windLines.SetActive(false);
        // Each background aircraft pops one index, so every spawn point is used once.
        for (int i = 0; i < spawnPointList.spawnPoints.Count; i++)
        {
            spawnPointIdx.Push(i);
        }
	}

    public void SetWind()
    {
        //SET WIND to a runway
        windDirParent.SetActive(true);
        if (LevelManager.Instance._CurrentLevel != 8)
            RunwayButtons.SetActive(true);
        else
            RunwayButtons.SetActive(false);
        // Only 9, 18, 27 and 36 match a branch; any other result leaves the wind display
        // unchanged.
        correctRunway = RunwayObjectManager.Instance.RollRunway();

        if (correctRunway == 9)
        {
            windArrows.transform.localRotation = Quaternion.Euler(90, 180, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0, 90, 0);
            sock.externalAcceleration = new Vector3(-100, 0, 0);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0, 270, 0);
            windLines.SetActive(true);
            windDirText.text = "90°";
            // On level 8 the roll itself activates its runway, which always matches
            // `correctRunway`.
            if (LevelManager.Instance._CurrentLevel == 8)
                Runway9Activate();
        }
        else if (correctRunway == 18)
        {
            windArrows.transform.localRotation = Quaternion.Euler(90, 270, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0, 180, 0);
            sock.externalAcceleration = new Vector3(0, 0, 100);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0, 0, 0);
            windLines.SetActive(true);
            windDirText.text = "180°";
            if (LevelManager.Instance._CurrentLevel == 8)
                Runway18Activate();
        }
        else if (correctRunway == 27)
        {
            windArrows.transform.localRotation = Quaternion.Euler(90, 0, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0, 270, 0);
            sock.externalAcceleration = new Vector3(100, 0, 0);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0, 90, 0);
            windLines.SetActive(true);
            windDirText.text = "270°";
            if (LevelManager.Instance._CurrentLevel == 8)
                Runway27Activate();
        }
        else if (correctRunway == 36)
        {
            windArrows.transform.localRotation = Quaternion.Euler(90, 90, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0, 0, 0);
            sock.externalAcceleration = new Vector3(0, 0, -100);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0, 180, 0);
            windLines.SetActive(true);
            windDirText.text = "360°";
            if (LevelManager.Instance._CurrentLevel == 8)
                Runway36Activate();
        }

    }

    /// <summary>
    /// 1 starts the loop and 0 stops it; the `tcasPlaying` guard keeps a second loop from starting,
    /// and other values are ignored.
    /// </summary>
    public void ToggleTCAS(int enable)
    {
        //Call TCAS
        if (enable == 1 && !tcasPlaying)
        {
            // The first alert plays after 0.1 s, then one plays every 2 s.
            InvokeRepeating("TCAS", 0.1f, 2f);
            tcasPlaying = true;
        }
        else if (enable == 0 && tcasPlaying)
        {
            CancelInvoke("TCAS");
            tcasPlaying = false;
        }
    }
    
    private void TCAS()
    {
        tcasSource.Play();
    }

    public void Runway9Activate()
    {
        RunwayActivate(9);
    }

    public void Runway27Activate()
    {
        RunwayActivate(27);
    }

    public void Runway18Activate()
    {
        RunwayActivate(18);
    }

    public void Runway36Activate()
    {
        RunwayActivate(36);
    }

    private void RunwayActivate(int runwayPicked)
    {
        print("Runway " + runwayPicked + " activated; correct runway: " + correctRunway + "; prev activated runway: " + prevActivatedRunway);
        activatedRunway = runwayPicked;
        // A wrong pick only records `activatedRunway` and logs; the buttons stay up for another
        // try.
        if (activatedRunway == correctRunway){

            RunwayObjectManager.Instance.SetRunway(activatedRunway, true, true);
            runwayActivated.Invoke(activatedRunway);
            RunwayButtons.SetActive(false);

            // Each flying aircraft must carry an `AircraftPlayer`; it is told the new runway
            // first, then its waypoints are activated.
            for (int i=0; i<LevelManager.Instance.flyingAircraft.Count;i++)
            {
                AircraftPlayer aircraft = LevelManager.Instance.flyingAircraft[i].GetComponent<AircraftPlayer>();
                aircraft.OnRunwayActivated(activatedRunway);
                aircraft.ActivateMyWaypoints();
            }
            prevActivatedRunway = activatedRunway;
            return;
        }
    }

}
