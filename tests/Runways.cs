/*
 * Builds the runway levels' scene in code. The constructor makes the objects for each runway and
 * collects them into a list of field names and values. It hands that list to RunwayObjectManager
 * in a single Add call at the end. The Rings and Arrows dictionaries are keyed by runway number,
 * so tests can reach each runway's pieces. Aircraft listen on the same ActivateRunway and
 * FakeRunway channels that the manager is given. WindAndRunwayButtons and TaxiNetwork are optional
 * additions; they store what they build in Wind and Taxi.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Kit;
using static Pattern;

/// <summary>
/// The runway levels' scene pieces: RunwayObjectManager with runways 9, 18, 27 and 36, each with
/// its pattern of rings, spawn point, landing point, rollout spline and landing arrows, laid out
/// around the field by the runway's heading; and the wind managers of levels 2B, 2C and 3B.
/// </summary>
public class Runways
{
    /// <summary>
    /// Tests also rely on this order, for example to map runways to answer buttons.
    /// </summary>
    public static readonly int[] Numbers = { 9, 18, 27, 36 };
    /// <summary>
    /// Assigned only at the end of the constructor, once all of its fields have been gathered.
    /// </summary>
    public RunwayObjectManager Manager;
    public readonly IntEventChannel ActivateRunway = Asset<IntEventChannel>("ActivateRunway");
    public readonly IntEventChannel FakeRunway = Asset<IntEventChannel>("FakeRunway");
    public readonly IntEventChannel LandingArrowToggle = Asset<IntEventChannel>("LandingArrowToggle");
    /// <summary>
    /// Six rings per runway: the left pattern's three, then the right pattern's three.
    /// </summary>
    public readonly Dictionary<int, List<Waypoint_Ring>> Rings = new Dictionary<int, List<Waypoint_Ring>>();
    public readonly Dictionary<int, LandingArrow> Arrows = new Dictionary<int, LandingArrow>();
    public Level2cManager Wind;
    /// <summary>
    /// Holds the runway buttons and the taxi buttons added by the optional builders.
    /// </summary>
    public readonly GameObject LevelCanvas = Ui("LevelCanvas", null, true, 0, 0);

    /// <summary>Where a runway's pattern point lies: the field's points turned by the runway's heading.</summary>
    public static Vector3 At(int runway, float x, float y, float z = -40) => Quaternion.Euler(0, (runway - 9) * 10, 0) * new Vector3(x, y, z);
    /// <summary>Where every rollout ends: the way onto the taxiways.</summary>
    public static readonly Vector3 Exit = new Vector3(100, 0, -100);
    /// <summary>
    /// Adds the same offset as At, wrapped to 0–359. For example, runway 36 with heading 45 gives
    /// 45+270=315, and runway 27 with heading 135 gives 135+180=315.
    /// </summary>
    static double Heading(int runway, double heading) => (heading + (runway - 9) * 10) % 360;

    /// <summary>
    /// Every manager field must be in the fields list before the final Add, because the manager
    /// receives all of them at once.
    /// </summary>
    public Runways(MainScene main)
    {
        var root = Node("Runways");
        // All runways share these three channels; a runway id carried on each event picks the one
        // it concerns.
        var fields = new List<(string, object)> { ("landingArrowToggle", LandingArrowToggle), ("activateRunway", ActivateRunway), ("fakeRunway", FakeRunway) };
        foreach (int n in Numbers)
        {
            string r = "runway" + n;
            var runway = Node("Runway" + n, root.transform);
            // The rollout starts at the landing point, At(n, 20, 5), and every runway's rollout
            // ends at the shared Exit. For runway 18 the rotation is 90°, so At(18, -60, 28) gives
            // (-40, 28, 60).
            Spline("Rollout" + n, "Untagged", At(n, 20, 5), At(n, 60, 0), Exit).transform.SetParent(runway.transform, false);
            var left = Node("LeftTraffic" + n, root.transform, false);
            var right = Node("RightTraffic" + n, root.transform, false);
            Rings[n] = new List<Waypoint_Ring>();
            // Each pattern gets three rings with ids 1 to 3. The second ring flags the descent.
            // The third ring is lower, at 18, has the land flag and a radius of 5.
            foreach (var pattern in new[] { left, right })
            {
                Rings[n].Add(Ring(main, "checkpoint01", At(n, -60, 28), 1, Heading(n, 45), Heading(n, 135), parent: pattern.transform, runway: n));
                Rings[n].Add(Ring(main, "checkpoint02", At(n, -30, 28), 2, Heading(n, 45), Heading(n, 135), descend: true, parent: pattern.transform, runway: n));
                Rings[n].Add(Ring(main, "checkpoint03", At(n, 0, 18), 3, Heading(n, 45), Heading(n, 135), land: true, parent: pattern.transform, radius: 5, runway: n));
            }
            // The spawn sits at At(n, -100, 0) and faces n×10 degrees, so runway 27 spawns facing
            // 270°.
            SpawnPointList Spawns(string name)
            {
                var spawn = Node(name, root.transform);
                spawn.transform.position = At(n, -100, 0);
                spawn.transform.rotation = Quaternion.Euler(0, n * 10, 0);
                return Add<SpawnPointList>(Node(name + "List", root.transform), ("spawnPoints", new List<GameObject> { spawn }));
            }
            var landing = Node("LandingPoint" + n, root.transform);
            landing.transform.position = At(n, 20, 5);
            // Field names are built from the prefix, for example "runway27LandingPoint".
            fields.AddRange(new (string, object)[] { (r, runway), (r + "InsideWarning", Node("InsideWarning" + n, root.transform, false)),
                (r + "LandingPoint", landing), (r + "TrafficBoxes", Node("TrafficBoxes" + n, root.transform)),
                (r + "LeftTrafficPoints", left), (r + "SpawnPoints", Spawns("Spawn" + n)), (r + "ATC", new AudioClip("Runway" + n + "ATC", 1)) });
            // Only runways 9 and 36 pass right-traffic points and right spawns to the manager.
            if (n == 9 || n == 36) fields.AddRange(new (string, object)[] { (r + "RightTrafficPoints", right), (r + "RightSpawnPoints", Spawns("RightSpawn" + n)) });
            var arrows = Node("Arrows" + n, root.transform);
            var arrow = Node("Arrow", arrows.transform);
            Node("Light", arrow.transform).AddComponent<MeshRenderer>();
            // One toggle channel serves all four arrow sets. Each LandingArrow carries its
            // runwayId to tell which runway an event is for.
            Arrows[n] = Add<LandingArrow>(arrows, ("arrTrackArrows", new[] { arrow }), ("runwayId", n));
            Listen(arrows, LandingArrowToggle, Arrows[n].ToggleRunwayArrowsById);
        }
        var label = Add<ScaleBasedOnZoomLevel>(Node("RunwayLabel", root.transform));
        Listen(label.gameObject, main.Channels.ZoomLevel, label.ZoomLevelChanged);
        // A 10-unit trigger box tagged "3bStorm". Level 3B aircraft that fly into it are set to
        // Waiting.
        var storm = Ui("Storm", root.transform);
        storm.transform.localPosition = new Vector3(0, -100, 0);
        storm.tag = "3bStorm";
        Add<BoxCollider>(storm, ("isTrigger", true), ("size", new Vector3(10, 10, 10)));
        fields.AddRange(new (string, object)[] { ("QuadrantSpawns", Node("QuadrantSpawns", root.transform)), ("Storm", storm),
            ("Bird", Node("Bird", root.transform)), ("Mtn", Node("Mtn", root.transform)) });
        // One quadrant spawn per runway, at At(n, -100, 28).
        foreach (int n in Numbers) Ui("QuadrantSpawn" + n, root.transform).transform.localPosition = At(n, -100, 28);
        // The quadrant spawns are found again by name, so each name must be unique under the root.
        foreach (int n in Numbers) fields.Add(("Spawn" + n, root.transform.Find("QuadrantSpawn" + n).gameObject));
        Manager = Add<RunwayObjectManager>(root, fields.ToArray());
    }

    /// <summary>An aircraft of these levels: it follows the activated and the decoy runway.</summary>
    public AircraftPlayer Aircraft(MainScene main, string name, int id)
    {
        // Aircraft start in a column at x -150 with heading 90. The id sets z, so id 1 is at z 20
        // and id 2 at z 40.
        var aircraft = Pattern.Aircraft(main, name, new Vector3(-150, 0, 20 * id), 90, id);
        Listen(aircraft.gameObject, ActivateRunway, aircraft.OnRunwayActivated);
        Listen(aircraft.gameObject, FakeRunway, aircraft.OnRunwayFaked);
        return aircraft;
    }

    static GameObject BackgroundSpawn(GameObject parent, Vector3 at)
    {
        var spawn = Node("BackgroundSpawn", parent.transform);
        spawn.transform.position = at;
        return spawn;
    }

    /// <summary>Level 2C's and 3B's wind: the sock, the wind lines and the runway buttons.</summary>
    public Level2cManager WindAndRunwayButtons(MainScene main)
    {
        // The wind text is parented under the button panel rather than the wind root.
        var wind = Node("Wind");
        var buttons = Ui("RunwayButtons", LevelCanvas.transform);
        // TCAS audio is toggled by the traffic channel below.
        var tcas = Add<AudioSource>(Node("TCAS", wind.transform), ("clip", new AudioClip("TCAS", 1)));
        // The manager gets its own "RunwayPicked" channel asset, and its background spawn list
        // holds two spawns 2 units apart.
        Wind = Add<Level2cManager>(wind, ("windDirParent", Node("WindDirection", wind.transform, false)),
            ("windSock", Node("WindSock", wind.transform)), ("sock", Node("Sock", wind.transform).AddComponent<Cloth>()),
            ("windDirText", Text(buttons.transform, "WindText")), ("windArrows", Node("WindArrows", wind.transform)),
            ("windLines", Node("WindLines", wind.transform)), ("RunwayButtons", buttons),
            ("tcasSource", tcas), ("runwayActivated", Asset<IntEventChannel>("RunwayPicked")), ("spawnPointList", Add<SpawnPointList>(wind,
            ("spawnPoints", new List<GameObject> { BackgroundSpawn(wind, new Vector3(0, 0, 100)), BackgroundSpawn(wind, new Vector3(2, 0, 100)) }))));
        // Tests click these buttons by the names Runway{n}Button.
        Button(buttons.transform, "Runway9Button", Wind.Runway9Activate);
        Button(buttons.transform, "Runway18Button", Wind.Runway18Activate);
        Button(buttons.transform, "Runway27Button", Wind.Runway27Activate);
        Button(buttons.transform, "Runway36Button", Wind.Runway36Activate);
        Listen(wind, main.Channels.Traffic, Wind.ToggleTCAS);
        return Wind;
    }

    /// <summary>
    /// Set when TaxiNetwork is called; it stays unset otherwise.
    /// </summary>
    public TaxiNetwork Taxi;

    /// <summary>
    /// Level 3B's taxiways from the rollout's end: Alpha north, Quebec joining Alpha partway, Papa
    /// across a runway (two crossing points in a row) to the Terminal, with a taxi button each.
    /// </summary>
    public TaxiwayManager TaxiNetwork(MainScene main)
    {
        // The network starts from Exit, where every rollout ends.
        var taxi = Taxi = new TaxiNetwork(Exit);
        // Each segment lists the taxiways it connects to. Alpha omits Terminal, and the
        // Alpha-then-Terminal refusal follows from that.
        taxi.Segment(Taxiway.Alpha, new[] { Taxiway.Papa, Taxiway.Quebec }, taxi.Point("A1", Taxiway.Alpha, 0, 5), taxi.Point("A2", Taxiway.Alpha, 0, 20),
            taxi.Point("A3", Taxiway.Alpha, 0, 35));
        taxi.Segment(Taxiway.Quebec, new[] { Taxiway.Alpha, Taxiway.Papa }, taxi.Point("Q1", Taxiway.Quebec, 10, 10), taxi.Point("Q2", Taxiway.Quebec, 10, 20),
            taxi.Point("Q3", Taxiway.Quebec, 20, 20));
        taxi.Segment(Taxiway.Papa, new[] { Taxiway.Alpha, Taxiway.Quebec, Taxiway.Terminal }, taxi.Point("P1", Taxiway.Papa, 10, 35),
            taxi.Point("P2", Taxiway.Papa, 20, 35), taxi.Point("P3", Taxiway.Papa, 30, 35, cross: true), taxi.Point("P4", Taxiway.Papa, 40, 35, cross: true));
        taxi.Segment(Taxiway.Terminal, new[] { Taxiway.Papa }, taxi.Point("T1", Taxiway.Terminal, 50, 45), taxi.Point("T2", Taxiway.Terminal, 50, 55));
        // Joins link single points. A2–Q2 is where Quebec meets Alpha partway, Q3–P3 lands on
        // Papa's first crossing point, and P4–T1 reaches the terminal.
        taxi.Join("A2", "Q2");
        taxi.Join("A3", "P1");
        taxi.Join("Q3", "P3");
        taxi.Join("P4", "T1");
        var manager = taxi.Build(main);
        // The buttons are named "Taxi" plus the taxiway. Each click passes the taxiway's enum
        // value as an int.
        foreach (var taxiway in new[] { Taxiway.Terminal, Taxiway.Alpha, Taxiway.Papa, Taxiway.Quebec })
            Add<TaxiButton>(Button(LevelCanvas.transform, "Taxi" + taxiway, () => manager.TaxiwayClicked((int)taxiway)).gameObject, ("taxiway", taxiway));
        return manager;
    }
}
