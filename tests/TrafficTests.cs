/*
 * Covers air traffic around the player. Random level traffic spawns at the edges and is replaced
 * when it leaves, and background helicopters wait for takeoff. It also covers the radar label that
 * follows an aircraft, path drawing by holding the mouse on an aircraft, and the proximity warning
 * with its TCAS sound on level 10. Each case defines a level's content as a lambda, plays it, then
 * steps the engine and checks positions, texts and channel signals.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Kit;

public class TrafficTests : GameTest
{
    [Fact]
    public void LevelTwoCTrafficSpawnsAtTheEdgesWithItsOwnRegistrationAndColour_TurnsAwayFromWhatIsNearAndIsReplacedAtTheLimit()
    {
        RandomTrafficManager manager = null;
        Levels.Define(6, content: () =>
        {
            var root = Node("Traffic");
            // Every spawned traffic aircraft comes from this prefab: a box collider of size 2, a
            // MeshRenderer, a material named C172 and traffic layer mask 1.
            var c172 = Engine.Prefab(() =>
            {
                var plane = Node("C172");
                Add<BoxCollider>(plane, ("size", new Vector3(2, 2, 2)));
                var traffic = Add<TrafficAircraft>(plane, ("mat", new Material { name = "C172" }), ("renderer", plane.AddComponent<MeshRenderer>()),
                    ("RadarLabel", Main.RadarLabel), ("trafficLayer", (LayerMask)1));
                Listen(plane, Main.Channels.GamePaused, traffic.AircraftSetPause);
                return plane;
            });
            GameObject Edge(string name, float x, float z) { var edge = Node(name, root.transform); edge.transform.localPosition = new Vector3(x, 0, z); return edge; }
            // Spawn edges lie 200 units north and south and 300 east and west of the root, with a
            // spread of 50 in x and z and none in height.
            manager = Add<RandomTrafficManager>(root, ("spawnNorth", Edge("North", 0, 200)), ("spawnSouth", Edge("South", 0, -200)),
                ("spawnWest", Edge("West", -300, 0)), ("spawnEast", Edge("East", 300, 0)), ("xRange", 50f), ("yRange", 0f), ("zRange", 50f),
                ("trafficCount", 3f), ("trafficC172", c172));
            Listen(root, Main.Channels.LoadedLevel, _ => manager.BeginLevel());
            // A building in the middle of the field on the traffic's layer, and the area's limits beyond the edges.
            Add<BoxCollider>(Node("ControlTower"), ("size", new Vector3(60, 100, 60)));
            // The limit triggers sit at z ±260 and x ±360, 60 units beyond the spawn edges, at
            // height 40, on layer 2 (Unity's Ignore Raycast layer).
            foreach (var (x, z, width, depth) in new[] { (0f, 260f, 800f, 20f), (0f, -260f, 800f, 20f), (-360f, 0f, 20f, 600f), (360f, 0f, 20f, 600f) })
                Pattern.Trigger("Limit", "AITrafficLimit", new Vector3(x, 40, z), new Vector3(width, 20, depth)).layer = 2;
        });
        Assert.True(Levels.Play(Main, 6));
        // The registration pool is expected to start with 100 entries; each spawn takes one, so
        // three planes leave 97.
        int pool = 100;
        Engine.Wait(3.5f);
        var planes = manager.GetComponentsInChildren<TrafficAircraft>();
        Assert.Equal(3, planes.Length);
        Assert.Equal(3, planes.Select(p => p.callsign).Distinct().Count());
        Assert.Equal(pool - 3, manager.Registrations.Count);
        // With no height spread, all three planes are expected at y 40.
        Assert.All(planes, p => Assert.Equal(40, p.transform.position.y));
        Assert.Equal(3, planes.Select(p => p.renderer.material.GetColor("_BaseColor").ToString()).Distinct().Count());
        // Radar labels are matched to traffic by SelectedPlane, then the two callsign lists are
        // compared after sorting.
        var labels = Object.FindObjectsOfType<ATCRadar>().Where(r => r.SelectedPlane.GetComponent<TrafficAircraft>() != null);
        Assert.Equal(planes.Select(p => p.callsign).OrderBy(c => c), labels.Select(l => l.txtCallsign.text).OrderBy(c => c));

        float heading = planes[0].transform.eulerAngles.y;
        // The control tower box at the centre should turn the first plane more than 30° off its
        // heading within 15 seconds.
        Assert.True(Engine.StepUntil(() => Mathf.Abs(Mathf.DeltaAngle(planes[0].transform.eulerAngles.y, heading)) > 30, 15));

        // A count below 97 means another registration was drawn, i.e. a replacement spawned; one
        // step later there are three planes again.
        Assert.True(Engine.StepUntil(() => manager.Registrations.Count < pool - 3, 30));
        Engine.Step();
        Assert.Equal(3, manager.GetComponentsInChildren<TrafficAircraft>().Length);
    }

    [Fact]
    public void BackgroundAircraftAppearOverDistinctSpawnPointsOnceOneIsSelectedAndStayInTheArea()
    {
        var background = new List<MonoBehaviour>();
        Runways runways = null;
        Levels.Define(6, content: () =>
        {
            runways = new Runways(Main);
            runways.WindAndRunwayButtons(Main);
            runways.Aircraft(Main, "Aircraft1", 1);
            var first = Node("Helicopter1");
            Add<SphereCollider>(first, ("radius", 1f));
            background.Add(Add<AircraftRandomFlightController>(first, ("RadarLabel", Main.RadarLabel), ("callsign", "H1"), ("helicopterLayer", (LayerMask)1)));
            var second = Node("Helicopter2");
            Add<SphereCollider>(second, ("radius", 1f));
            background.Add(Add<AirTrafficSpawner>(second, ("RadarLabel", Main.RadarLabel), ("callsign", "H2"), ("helicopterLayer", (LayerMask)1)));
        });
        Assert.True(Levels.Play(Main, 6));
        Engine.Wait(1);
        // Before takeoff neither helicopter has left the origin.
        Assert.All(background, b => Assert.Equal(Vector3.zero, b.transform.position));
        Program.Click("TakeoffButton");
        // Each position, moved back along forward by 22 times one frame's time, must equal its
        // spawn point; the two points are distinct and 2 apart in x.
        Assert.Equal(new[] { new Vector3(2, 28, 100), new Vector3(0, 28, 100) }, background.Select(b => b.transform.position - b.transform.forward * 22 * Engine.FrameTime));
        Engine.Wait(1);
        float Heading(MonoBehaviour b) => b.transform.eulerAngles.y;
        Assert.InRange(Heading(background[1]), 180, 355);
        // StepUntil returning false means that for 60 seconds no helicopter went past |x| 400 or
        // |z| 300.
        Assert.True(Engine.StepUntil(() => background.Any(b => Mathf.Abs(b.transform.position.x) > 400 || Mathf.Abs(b.transform.position.z) > 300), 60) == false);
    }

    /// <summary>
    /// Plays level 4 with one runway aircraft over a ground box on the Water layer, clicks takeoff
    /// and returns the aircraft once it is flying.
    /// </summary>
    AircraftPlayer FlyingOnARunwayLevel()
    {
        AircraftPlayer aircraft = null;
        Levels.Define(4, content: () =>
        {
            var runways = new Runways(Main);
            aircraft = runways.Aircraft(Main, "Aircraft1", 1);
            var ground = Node("Ground");
            ground.layer = LayerMask.NameToLayer("Water");
            // The ground ends short of the top of the screen.
            ground.transform.position = new Vector3(0, 0, -880);
            // Centred at z -880 with depth 2000, the box spans z -1880 to 120.
            Add<BoxCollider>(ground, ("size", new Vector3(2000, 1, 2000)));
        });
        Assert.True(Levels.Play(Main, 4));
        Program.Click("TakeoffButton");
        Engine.Step();
        Assert.Equal(AircraftStatus.Flying, aircraft.CurrentStatus);
        return aircraft;
    }

    [Fact]
    public void ARadarLabelFollowsItsAircraftWithCallsignHeadingAndAltitude_AndGoesOnPause()
    {
        var aircraft = FlyingOnARunwayLevel();
        var label = Object.FindObjectsOfType<ATCRadar>().Single(r => r.SelectedPlane == aircraft.gameObject);
        Engine.Step();
        Vector3 plane = aircraft.transform.position;
        // The label's text sits 65 units along x and 20 units back in z from the aircraft, at the
        // same height.
        Assert.Equal(new Vector3(plane.x + 65, plane.y, plane.z - 20), label.InfoText.transform.position);
        Assert.Equal("Trainer", label.txtCallsign.text);
        Assert.Equal((int)aircraft.currentHeading + "°", label.heading.text);
        Assert.Equal("1000ft", label.altitude.text);
        Assert.True(Engine.StepUntil(() => aircraft.transform.position.y < 20, 30));
        // Altitude is y times 35.714, truncated, e.g. y 19 shows 678ft.
        Assert.Equal((int)(aircraft.transform.position.y * 35.714) + "ft", label.altitude.text);
        Program.Click("PauseButton");
        // Unity's overloaded == makes a destroyed component equal null, so pausing removes the
        // label.
        Assert.True(label == null);
    }

    [Fact]
    public void PressingAFlyingAircraftHoldsItWhileItsPathIsDrawnThenItFliesAlongIt()
    {
        var aircraft = FlyingOnARunwayLevel();
        var camera = Main.MainCamera;
        // The press lands on the aircraft's screen point, then over one second the cursor moves
        // 12, 24, 36 and 48 units to its right. The aircraft must hold still while the drawn
        // spline grows past 30 units.
        Input.SetMousePosition(camera.WorldToScreenPoint(aircraft.transform.position));
        Input.SetMouseButton(0, true);
        Engine.Step(2);
        Vector3 start = aircraft.transform.position, right = aircraft.transform.right;
        float heading = aircraft.transform.eulerAngles.y;
        for (int step = 1; step <= 4; step++)
        {
            Input.SetMousePosition(camera.WorldToScreenPoint(start + right * (12 * step)));
            Engine.Wait(0.25f);
        }
        Assert.Equal(start, aircraft.transform.position);
        Assert.True(aircraft.trailReference.spline.Length() > 30);
        // Let go where the cursor is over nothing at all.
        Input.SetMousePosition(camera.WorldToScreenPoint(new Vector3(0, 0, 140)));
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Wait(2);
        // After release it should head within 30° of a right turn from its old heading and end
        // more than 8 units to the right of where it was held.
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(aircraft.transform.eulerAngles.y, heading + 90)), 0, 30);
        Assert.True(Vector3.Dot(aircraft.transform.position - start, right) > 8);
    }

    [Fact]
    public void AboveLevelNineAircraftNearerThanTheSafeDistanceLightTheirWarningsAndSoundTheTcasUntilApart()
    {
        AircraftPlayer first = null, second = null;
        AudioSource tcas = null;
        Levels.Define(10, content: () =>
        {
            tcas = new Runways(Main).WindAndRunwayButtons(Main).tcasSource;
            // Both aircraft are at the same height, 20 units apart in z, with their players
            // disabled so they stay put.
            first = Pattern.Aircraft(Main, "Aircraft1", new Vector3(0, 28, 0), 90, 1);
            second = Pattern.Aircraft(Main, "Aircraft2", new Vector3(0, 28, 20), 90, 2);
            first.enabled = second.enabled = false;
        });
        Assert.True(Levels.Play(Main, 10));
        var signals = new List<int>();
        Listen(Node("TrafficWatch"), Main.Channels.Traffic, signals.Add);
        // They are added to flyingAircraft by hand because takeoff is never clicked.
        Main.LevelManager.flyingAircraft.AddRange(new[] { first, second });
        Engine.Step();
        Assert.True(first.aircraftWarningObj.activeSelf && second.aircraftWarningObj.activeSelf);
        // The Traffic channel sends 1 once per aircraft when they come too close.
        Assert.Equal(new[] { 1, 1 }, signals);
        // The sound plays by 0.2 s, is silent by 1.7 s and plays again by 2.2 s, so it repeats
        // while the warning lasts.
        Engine.Wait(0.2f);
        Assert.True(tcas.isPlaying);
        Engine.Wait(1.5f);
        Assert.False(tcas.isPlaying);
        Engine.Wait(0.5f);
        Assert.True(tcas.isPlaying);
        // Moving the second aircraft to z 100 puts them 100 apart; both warnings go out, the last
        // signal is 0, and the sound does not return within 3 s.
        second.transform.position = new Vector3(0, 28, 100);
        Engine.Step();
        Assert.False(first.aircraftWarningObj.activeSelf || second.aircraftWarningObj.activeSelf);
        Assert.Equal(0, signals[^1]);
        Engine.Wait(3);
        Assert.False(tcas.isPlaying);
    }
}
