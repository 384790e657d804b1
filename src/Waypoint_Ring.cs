/*
 * A checkpoint ring that records which aircraft ids have passed it and reacts to each valid pass
 * with a sound, a points popup, a short spin and an event on aircraftHitWaypointChannel. When the
 * ring is the base checkpoint, it also sends a runway arrow event. It announces itself on
 * WaypointLoadedChannel in Awake, lights its emission to follow shouldLight, and copies
 * RunwayObjectManager's validity flag on every physics step. The list of ids is cleared on enable
 * and by ResetActivatedAircraftList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Waypoint_Ring : MonoBehaviour
{
    [SerializeField] private GameObjectEventChannel aircraftHitWaypointChannel;
    [SerializeField] private GameObjectEventChannel WaypointLoadedChannel;
    [SerializeField] private IntEventChannel runwayArrowChannel;
    public double minHeading = -1;
	public double maxHeading = -1;
    public float RotateSeconds = 0.1f;
    public float ScaleSeconds = 2.0f;
    public float ColorChangeSeconds = 0.5f;
    /// <summary>
    /// Ids can repeat because ValidHit adds them without checking, and RemoveAircraftIdFromList
    /// removes only one occurrence.
    /// </summary>
    public List<int> ActivatedByAircraftIds = new List<int>();
    [SerializeField] private GameObject DirectionArrow;
    [SerializeField] GameObject Points;
	private GameObject pointsCanvas;
	public float rotationSpeed;
	public bool chkptDescend;
	public bool chkptLand;
	public bool shouldLight;
	private bool lightOn;
	public bool valid;
    public int id;
    public int runway;
    public AudioClip passSound;
    [SerializeField] private GameObject BaseCheckpoint;
    bool CurrentlyAnimating;
    Quaternion startRotation;
    private SphereCollider cmpCollider;   //collider for the runway

    void Awake()
    {
        // LevelManager must already exist when this ring awakes, because its points canvas is read
        // here.
        pointsCanvas = LevelManager.Instance.PointsCanvas;
        // The null-conditional call skips the announcement when no channel is assigned.
        WaypointLoadedChannel?.Invoke(gameObject);
    }

    void OnEnable()
    {
        ActivatedByAircraftIds.Clear();
    }

    void OnDisable()
    {
        shouldLight = false;
    }

    void FixedUpdate()
    {
        if (shouldLight == true && lightOn == false)
        {
            gameObject.GetComponent<Renderer>().material.EnableKeyword("_EMISSION");
            lightOn = true;
        }
        else if (shouldLight == false && lightOn == true)
        {
            gameObject.GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
            lightOn = false;
        }

        // valid mirrors the runway manager on every step and keeps its last value when no manager
        // exists.
        if(RunwayObjectManager.Instance != null)
        {
            valid = RunwayObjectManager.Instance.currValid;
        }
    }

    public void ValidHit(int aircraftId)
    {
       ActivatedByAircraftIds.Add(aircraftId);

       AudioManager.Instance.PlaySound(AudioType.Effect, passSound);

       // The points popup is parented to the points canvas, so the UI places it.
       Instantiate(Points, pointsCanvas.transform);

        Checkpoint_Passed();
        aircraftHitWaypointChannel.Invoke(gameObject);
        // Only the ring assigned as BaseCheckpoint sends 1 on the runway arrow channel.
        if (gameObject == BaseCheckpoint) {
            runwayArrowChannel.Invoke(1);
        }
    }

    void Checkpoint_Passed()
    {   
        Vector3 newRotationValue = new Vector3(360f, 0, 0);
        // Stops the previous spin and puts the ring back, so two spins never rotate it together.
        if(CurrentlyAnimating == true) Reset(); //reset rotation if we hit waypoint again without animation ending
        CurrentlyAnimating = true;
        StartCoroutine(CheckPointPassedAnimation(Quaternion.Euler(newRotationValue), RotateSeconds));
    }

    /// <summary>
    /// The ring spins about y at rotationSpeed degrees per second for the given duration, then
    /// snaps back to its starting rotation. For example, a rotationSpeed of 3600 over 0.1 seconds
    /// gives about one full turn.
    /// </summary>
    IEnumerator CheckPointPassedAnimation(Quaternion endRotationValue, float duration)
    {
        float time = 0;
        startRotation = transform.rotation;
        while (time < duration)
        {
            transform.Rotate(0, rotationSpeed * Time.deltaTime, 0);
            time += Time.deltaTime;
            yield return null;
        }

        transform.rotation = startRotation;
    }

    /// <summary>
    /// Restores the rotation saved when the interrupted spin began, so a repeated hit starts from
    /// the resting pose.
    /// </summary>
    void Reset()
    {
        StopAllCoroutines();
        transform.rotation = startRotation;
    }

    public void ResetActivatedAircraftList()
    {
        ActivatedByAircraftIds.Clear();
    }

    //used to check it remove the aircraft id and determine if we should remove the waypoint from the aircraft checklist of waypoints
    public bool RemoveAircraftIdFromList(int aircraftId)
    {
        // Returns true only when the id was present, which tells the caller that the aircraft had
        // passed this ring.
        if (ActivatedByAircraftIds.Contains(aircraftId))
        {
            ActivatedByAircraftIds.Remove(aircraftId);
            return true;
        }
        else
        return false;
    }

    /// <summary>
    /// Reports whether the id is recorded without changing the list.
    /// </summary>
    public bool HasAircraftCompletedWaypoint(int aircraftId)
    {
        return ActivatedByAircraftIds.Contains(aircraftId);
    }
} // End of class
