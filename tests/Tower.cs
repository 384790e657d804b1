/*
 * Builds the ATC level's scene. Four runways hand their arrival legs, departure legs, splines and
 * traffic-pattern points to one ATCRunwayManager. A wind object follows the landing and departure
 * runway channels, and a small taxi network ends at the terminal. A noise station and a chosen
 * number of ATC aircraft complete it. Each aircraft is a Pattern aircraft whose AircraftPlayer is
 * disabled, with an AircraftATC beside it wired to the main scene's channels and to the
 * ActivateRunway channel it shares with the runway manager. Traffic points are kept by name so
 * tests can compare an aircraft's target with them.
 */
using System.Collections.Generic;
using UnityEngine;
using static Kit;

/// <summary>
/// The ATC level's scene pieces: ATCRunwayManager's four runways with arrival and departure legs,
/// Level3aManager's wind, the taxiways, a noise station and aircraft carrying AircraftATC beside
/// their AircraftPlayer. The ATC panel they talk to is the main scene's.
/// </summary>
public class Tower
{
    /// <summary>
    /// Filled in creation order, so index 0 is the aircraft with id 1 and callsign N101.
    /// </summary>
    public readonly List<AircraftATC> Aircraft = new List<AircraftATC>();
    /// <summary>
    /// One channel serves both sides: the runway manager gets it as a field and every aircraft
    /// listens on it, so one runway pick reaches all aircraft.
    /// </summary>
    public readonly IntEventChannel ActivateRunway = Asset<IntEventChannel>("ActivateRunway");
    /// <summary>
    /// Keyed by node name, such as Approach9; names carry the runway number, so the four runways
    /// never collide.
    /// </summary>
    public readonly Dictionary<string, ATCTrafficPoint> Points = new Dictionary<string, ATCTrafficPoint>();
    readonly GameObject canvas = Ui("LevelCanvas", null, true, 0, 0);

    /// <summary>
    /// A null noiseStation places the station at (-150, 0, -60); an aircraftCount of zero or less
    /// builds no aircraft.
    /// </summary>
    public Tower(MainScene main, int aircraftCount, Vector3? noiseStation = null)
    {
        BuildRunways();
        var windRoot = Node("Wind");
        var wind = Add<Level3aManager>(windRoot, ("windDirParent", Node("WindDirection", windRoot.transform, false)),
            ("windSock", Node("WindSock", windRoot.transform)), ("sock", Node("Sock", windRoot.transform).AddComponent<Cloth>()),
            ("windArrows", Node("WindArrows", windRoot.transform)), ("windLines", Node("WindLines", windRoot.transform)),
            ("runwayActivated", Asset<IntEventChannel>("RunwayPicked")));
        // Landing and departure runway picks from the main scene both reach the same wind object.
        Listen(windRoot, main.Channels.LandingRunway, wind.ArrivalRunwayActivate);
        Listen(windRoot, main.Channels.DepartureRunway, wind.DepartRunwayActivate);
        BuildTaxiways(main);

        var station = Node("NoiseStation");
        station.tag = "NoiseStation";
        station.transform.position = noiseStation ?? new Vector3(-150, 0, -60);
        var holder = Ui("NoiseHolder", canvas.transform);
        var noise = Add<NoiseStation>(station, ("holder", holder), ("noiseLevel", Text(holder.transform, "NoiseLevel")),
            ("backgrd", Image(holder.transform, "NoiseBackground")), ("maxNoise", 100.0), ("offset", 1.0));
        Listen(station, main.Channels.AircraftSelected, noise.SelAcft);

        // Aircraft i starts at (-150, 28, 40·i), so two aircraft sit at z 40 and z 80, 40 apart.
        for (int i = 1; i <= aircraftCount; i++)
        {
            var player = Pattern.Aircraft(main, "ATC" + i, new Vector3(-150, 28, 40 * i), 90, i);
            // The AircraftPlayer is disabled here; the AircraftATC keeps a reference to it as
            // acPlayer.
            player.enabled = false;
            // Callsigns are N10 followed by the id, e.g. N101 and N102. speedText is looked up
            // under AircraftControlCanvas, so Pattern.Aircraft must have built that child, or Find
            // returns null and GetComponent throws.
            var atc = Add<AircraftATC>(player.gameObject, ("acPlayer", player), ("AircraftId", i), ("callsign", "N10" + i),
                ("aircraftLandedChannel", main.Channels.AircraftLanded), ("aircraftSelected", main.Channels.AircraftSelected),
                ("aircraftFinishTaxi", main.Channels.FinishTaxi), ("aircraftCrossRunway", main.Channels.CrossRunway),
                ("speedText", player.transform.Find("AircraftControlCanvas/SpeedText").GetComponent<TMPro.TextMeshProUGUI>()),
                ("RadarLabel", main.RadarLabel), ("taxiDestination", new List<Taxiway> { Taxiway.Terminal }));
            Listen(player.gameObject, ActivateRunway, atc.OnRunwayActivated);
            Listen(player.gameObject, main.Channels.GamePaused, atc.AircraftSetPause);
            Listen(player.gameObject, main.Channels.ZoomLevel, atc.ZoomLevelChanged);
            Aircraft.Add(atc);
        }
    }

    /// <summary>
    /// Creates a tagged point with a trigger sphere of radius 3 at a world position and records it
    /// in Points under its name.
    /// </summary>
    ATCTrafficPoint Point(string name, TPType type, Vector3 position, Transform parent)
    {
        var go = Node(name, parent);
        go.tag = "TrafficPoint";
        go.transform.position = position;
        Add<SphereCollider>(go, ("isTrigger", true), ("radius", 3f));
        return Points[name] = Add<ATCTrafficPoint>(go, ("pointType", type));
    }

    /// <summary>
    /// Collects every runway manager field as name/value pairs first, then adds the
    /// ATCRunwayManager once with all of them.
    /// </summary>
    void BuildRunways()
    {
        var root = Node("ATCRunways");
        var fields = new List<(string, object)> { ("landingArrowToggle", Asset<IntEventChannel>("LandingArrowToggle")), ("activateRunway", ActivateRunway) };
        // Field names are "runway" plus the number plus a suffix, e.g. runway9Arrival or
        // runway27DepartPoints.
        foreach (int n in new[] { 9, 18, 27, 36 })
        {
            string r = "runway" + n;
            var runway = Node("Runway" + n, root.transform);
            var arrival = Node("Arrival" + n, runway.transform);
            var depart = Node("Depart" + n, runway.transform);
            // Positions are set in world space and are the same for every runway: approach at x
            // -80, descent at x -40, threshold at x -10 and height 10. Only the names differ.
            var arrivalPoints = new List<ATCTrafficPoint> { Point("Approach" + n, TPType.Waypoint, new Vector3(-80, 28, 0), arrival.transform),
                Point("Descent" + n, TPType.Descend, new Vector3(-40, 28, 0), arrival.transform), Point("Threshold" + n, TPType.Land, new Vector3(-10, 10, 0), arrival.transform) };
            var departPoints = new List<ATCTrafficPoint> { Point("Climb" + n, TPType.Waypoint, new Vector3(100, 28, 0), depart.transform),
                Point("Exit" + n, TPType.EndLevel, new Vector3(140, 28, 40), depart.transform) };
            // A local function capturing n and depart. For one side it builds two points, each
            // with an Indicator child, e.g. LeftPoint9_1 and LeftPoint9_2, under the depart node.
            List<GameObject> PatternPoints(string side)
            {
                var points = new List<GameObject>();
                for (int i = 1; i <= 2; i++)
                {
                    var point = Node(side + "Point" + n + "_" + i, depart.transform);
                    Node("Indicator", point.transform);
                    points.Add(point);
                }
                return points;
            }
            // The landing spline starts at the threshold's position (-10, 10, 0), and the takeoff
            // spline starts at the origin.
            fields.AddRange(new (string, object)[] { (r, runway), (r + "Arrival", arrival),
                (r + "ArrivalSpline", Pattern.Spline("Landing" + n, "Untagged", new Vector3(-10, 10, 0), new Vector3(30, 0, 0), new Vector3(60, 0, 0))),
                (r + "ArrivalPoints", arrivalPoints), (r + "Depart", depart),
                (r + "DepartSpline", Pattern.Spline("Takeoff" + n, "Untagged", Vector3.zero, new Vector3(60, 20, 0))), (r + "DepartPoints", departPoints),
                (r + "DepartLeftTraffic", Node("LeftTraffic" + n, depart.transform)), (r + "DepartRightTraffic", Node("RightTraffic" + n, depart.transform)),
                (r + "DepartLeftTrafficPattern", PatternPoints("Left")), (r + "DepartRightTrafficPattern", PatternPoints("Right")) });
        }
        Add<ATCRunwayManager>(root, fields.ToArray());
    }

    /// <summary>
    /// A1_Exit (X1 to X2) and A_Entrance (E2 to E1) each join Alpha at AL1. Alpha runs AL1 to AL4,
    /// with AL2 and AL3 marked as runway crossings, and Terminal (T1 to T2) joins at AL4.
    /// </summary>
    void BuildTaxiways(MainScene main)
    {
        var taxi = new TaxiNetwork(Vector3.zero);
        taxi.Segment(Taxiway.A1_Exit, new[] { Taxiway.Alpha }, taxi.Point("X1", Taxiway.A1_Exit, 60, 5), taxi.Point("X2", Taxiway.A1_Exit, 60, 15));
        taxi.Segment(Taxiway.A_Entrance, new[] { Taxiway.Alpha }, taxi.Point("E2", Taxiway.A_Entrance, 0, 2), taxi.Point("E1", Taxiway.A_Entrance, 0, 10));
        taxi.Segment(Taxiway.Alpha, new[] { Taxiway.A1_Exit, Taxiway.A_Entrance, Taxiway.Terminal }, taxi.Point("AL1", Taxiway.Alpha, 70, 15),
            taxi.Point("AL2", Taxiway.Alpha, 80, 15, cross: true), taxi.Point("AL3", Taxiway.Alpha, 90, 15, cross: true), taxi.Point("AL4", Taxiway.Alpha, 100, 15));
        taxi.Segment(Taxiway.Terminal, new[] { Taxiway.Alpha }, taxi.Point("T1", Taxiway.Terminal, 100, 25), taxi.Point("T2", Taxiway.Terminal, 100, 35));
        // Segment links only the points inside one taxiway; these Join calls link the taxiways at
        // their ends.
        taxi.Join("X2", "AL1");
        taxi.Join("E1", "AL1");
        taxi.Join("AL4", "T1");
        var manager = taxi.Build(main);
        // Taxiway clicks are wired here, since TaxiNetwork.Build wires only aircraft selection and
        // the begin-taxi channel.
        Listen(manager.gameObject, main.Channels.TaxiwayClicked, manager.TaxiwayClicked);
    }
}
