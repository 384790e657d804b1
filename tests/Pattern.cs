/*
 * Creates the scene objects that a flying level uses, each with its tags, colliders and fields set
 * by name through Kit. Aircraft and rings are wired to the main scene's event channels. Tests call
 * these inside a Levels.Define content action, so the objects exist when the level loads. FlyTo
 * then acts as the player, setting the on-screen joystick every frame from the aircraft's heading
 * and position.
 */
using System;
using UnityEngine;
using UnityEngine.Splines;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// The pieces of a flying level's scene, as its scene would hold them: aircraft, splines, rings and
/// triggers; and the player's hand on the steering joystick.
/// </summary>
public static class Pattern
{
    public static AircraftPlayer Aircraft(MainScene main, string name, Vector3 position, float heading, int id)
    {
        var plane = Node(name);
        plane.tag = "Player";
        plane.layer = 8;
        plane.transform.position = position;
        // Quaternion.Euler(0, 90, 0) turns +z toward +x, so a heading of 90 faces +x.
        plane.transform.rotation = Quaternion.Euler(0, heading, 0);
        Add<SphereCollider>(plane, ("isTrigger", true), ("radius", 1f));
        var model = Node("AircraftModel", plane.transform);
        // PlaneCamera, Selected, the control canvas, LandButton and Warning start inactive, so the
        // game decides when each one shows.
        Add<Camera>(Node("PlaneCamera", model.transform, false), ("orthographic", false));
        Node("Selected", plane.transform, false);
        var canvas = Ui("AircraftControlCanvas", plane.transform, false);
        var container = Ui("UIContainer", canvas.transform);
        Ui("CompassBackground", container.transform);
        Text(container.transform, "HeadingText");
        var speed = Slider(canvas.transform, "SpeedSlider", 120, 60);
        speed.minValue = 60;
        var joystick = Node("SteerJoystick", canvas.transform);
        joystick.AddComponent<Joystick>();
        // The RunwayArrow and EnableTaxi channels come from Kit.Asset by name, not from
        // main.Channels.
        var aircraft = Add<AircraftPlayer>(plane, ("AircraftId", id), ("aircraftLandedChannel", main.Channels.AircraftLanded),
            ("aircraftLoaded", main.Channels.AircraftLoaded), ("aircraftSelected", main.Channels.AircraftSelected),
            ("quizWaypointChannel", main.Channels.QuizWaypoint), ("runwayArrowChannel", Asset<IntEventChannel>("RunwayArrow")),
            ("enableTaxiChannel", Asset<BoolEventChannel>("EnableTaxi")), ("taxiReady", main.Channels.TaxiReady),
            ("steerJoystick", joystick), ("speedSliderControl", speed), ("speedText", Text(canvas.transform, "SpeedText")),
            ("btnLandPlane", Ui("LandButton", canvas.transform, false)), ("aircraftWarningObj", Node("Warning", plane.transform, false)),
            ("RadarLabel", main.RadarLabel), ("trailMaterial", new Material { name = "Trail" }));
        // Pause and zoom reach the aircraft only through these listeners on its GameObject.
        Listen(plane, main.Channels.GamePaused, aircraft.AircraftSetPause);
        Listen(plane, main.Channels.ZoomLevel, aircraft.ZoomLevelChanged);
        return aircraft;
    }

    public static SplineContainer Spline(string name, string tag, params Vector3[] knots)
    {
        var go = Node(name);
        go.tag = tag;
        var spline = go.AddComponent<SplineContainer>();
        spline.Spline.Knots.AddRange(knots);
        return spline;
    }

    public static Waypoint_Ring Ring(MainScene main, string name, Vector3 position, int id, double minHeading, double maxHeading,
        bool descend = false, bool land = false, Transform parent = null, float radius = 3, int runway = 0)
    {
        var go = Node(name, parent);
        go.tag = "Checkpoint";
        go.transform.position = position;
        Add<SphereCollider>(go, ("isTrigger", true), ("radius", radius));
        go.AddComponent<MeshRenderer>();
        // A ring is a trigger sphere tagged Checkpoint, starts valid, and reports through the main
        // scene's WaypointHit and WaypointLoaded channels.
        return Add<Waypoint_Ring>(go, ("id", id), ("runway", runway), ("minHeading", minHeading), ("maxHeading", maxHeading), ("chkptDescend", descend),
            ("chkptLand", land), ("valid", true), ("rotationSpeed", 360f), ("Points", main.PointsPopup),
            ("aircraftHitWaypointChannel", main.Channels.WaypointHit), ("WaypointLoadedChannel", main.Channels.WaypointLoaded));
    }

    public static GameObject Trigger(string name, string tag, Vector3 position, Vector3 size, Transform parent = null)
    {
        var go = Node(name, parent);
        go.tag = tag;
        go.transform.position = position;
        // Triggers differ only in name, tag, place and size, so each test picks the game's
        // reaction by the tag it gives.
        Add<BoxCollider>(go, ("isTrigger", true), ("size", size));
        return go;
    }

    /// <summary>
    /// The player steers with the joystick shown on screen toward the point, lined up on the line
    /// from the given start when there is one, until the aircraft is near the point, stops flying
    /// or play stops.
    /// </summary>
    public static bool FlyTo(AircraftPlayer aircraft, Vector3 target, Vector3? from = null, float maxSeconds = 30)
    {
        var joystick = aircraft.transform.Find("AircraftControlCanvas/SteerJoystick").GetComponent<Joystick>();
        Xunit.Assert.True(joystick.gameObject.activeInHierarchy, "The steering stick is not on screen");
        // StepUntil runs frames with maxSeconds as its limit, and its result is returned. Callers
        // assert it only where reaching the point is required.
        return Engine.StepUntil(() =>
        {
            Vector3 aim = target;
            if (from.HasValue)
            {
                Vector3 line = (target - from.Value).normalized;
                // With a start point, the aim is the aircraft's projection onto the line, moved 8
                // units on, which pulls the aircraft back onto the line. For example, from
                // (70,20,-20) to (70,20,-50) the line is (0,0,-1). At (72,20,-25) the projection
                // is 5, so the aim is (70,20,-33).
                aim = from.Value + line * (Vector3.Dot(aircraft.transform.position - from.Value, line) + 8);
            }
            Vector3 to = aim - aircraft.transform.position;
            // Atan2(x, z) puts +z at 0 and +x at 90 degrees.
            float bearing = (float)System.Math.Atan2(to.x, to.z) * Mathf.Rad2Deg;
            // DeltaAngle gives the signed turn in the range -180 to 180. An error of 5 degrees or
            // more gives full stick, and 2.5 degrees gives 0.5.
            joystick.Horizontal = Mathf.Clamp(Mathf.DeltaAngle((float)aircraft.currentHeading, bearing) / 5f, -1, 1);
            // Distance is measured flat, ignoring height. Steering also ends if play leaves
            // Playing or the aircraft is neither Flying nor Descending, as after a reset or on
            // landing.
            Vector3 left = target - aircraft.transform.position;
            left.y = 0;
            return left.magnitude < 2 || GameManager.Instance.State != GameState.Playing
                || aircraft.CurrentStatus != AircraftStatus.Flying && aircraft.CurrentStatus != AircraftStatus.Descending;
        }, maxSeconds);
    }
}
