using System.Collections.Generic;
using UnityEngine;
using static Kit;

/// <summary>
/// The ATC level's scene pieces: ATCRunwayManager's four runways with arrival and departure legs,
/// Level3aManager's wind, the ATC panel with its panels and buttons, the taxiways, a noise station
/// and aircraft carrying AircraftATC beside their AircraftPlayer.
/// </summary>
public class Tower
{
    public ATCRunwayManager Runways;
    public Level3aManager Wind;
    public ATCPanel Panel;
    public TaxiwayManager Taxiways;
    public NoiseStation Noise;
    public readonly List<AircraftATC> Aircraft = new List<AircraftATC>();
    public readonly IntEventChannel ActivateRunway = Asset<IntEventChannel>("ActivateRunway");
    public readonly IntEventChannel NoiseAbatement = Asset<IntEventChannel>("NoiseAbatement");
    public readonly Dictionary<string, ATCTrafficPoint> Points = new Dictionary<string, ATCTrafficPoint>();
    readonly GameObjectEventChannel finishTaxi = Asset<GameObjectEventChannel>("FinishTaxi");
    readonly GameObjectEventChannel crossRunway = Asset<GameObjectEventChannel>("CrossRunway");
    readonly GameObject canvas = Ui("LevelCanvas", null, true, 0, 0);

    public Tower(MainScene main, int aircraftCount)
    {
        BuildRunways();
        var windRoot = Node("Wind");
        var landingRunway = Asset<IntEventChannel>("LandingRunway");
        var departureRunway = Asset<IntEventChannel>("DepartureRunway");
        Wind = Add<Level3aManager>(windRoot, ("windDirParent", Node("WindDirection", windRoot.transform, false)),
            ("windSock", Node("WindSock", windRoot.transform)), ("sock", Node("Sock", windRoot.transform).AddComponent<Cloth>()),
            ("windArrows", Node("WindArrows", windRoot.transform)), ("windLines", Node("WindLines", windRoot.transform)),
            ("runwayActivated", Asset<IntEventChannel>("RunwayPicked")));
        Listen(windRoot, landingRunway, Wind.ArrivalRunwayActivate);
        Listen(windRoot, departureRunway, Wind.DepartRunwayActivate);
        var taxiwayClicked = Asset<IntEventChannel>("TaxiwayClicked");
        BuildTaxiways(main, taxiwayClicked);
        BuildPanel(main, landingRunway, departureRunway, taxiwayClicked);

        var station = Node("NoiseStation");
        station.tag = "NoiseStation";
        station.transform.position = new Vector3(-150, 0, -60);
        var holder = Ui("NoiseHolder", canvas.transform);
        Noise = Add<NoiseStation>(station, ("holder", holder), ("noiseLevel", Text(holder.transform, "NoiseLevel")),
            ("backgrd", Image(holder.transform, "NoiseBackground")), ("maxNoise", 100.0), ("offset", 1.0));
        Listen(station, main.Channels.AircraftSelected, Noise.SelAcft);

        for (int i = 1; i <= aircraftCount; i++)
        {
            var player = Pattern.Aircraft(main, "ATC" + i, new Vector3(-150, 28, 40 * i), 90, i);
            player.enabled = false;
            var atc = Add<AircraftATC>(player.gameObject, ("acPlayer", player), ("AircraftId", i), ("callsign", "N10" + i),
                ("aircraftLandedChannel", main.Channels.AircraftLanded), ("aircraftSelected", main.Channels.AircraftSelected),
                ("aircraftFinishTaxi", finishTaxi), ("aircraftCrossRunway", crossRunway),
                ("speedText", player.transform.Find("AircraftControlCanvas/SpeedText").GetComponent<TMPro.TextMeshProUGUI>()),
                ("RadarLabel", main.RadarLabel), ("taxiDestination", new List<Taxiway> { Taxiway.Terminal }));
            Listen(player.gameObject, ActivateRunway, atc.OnRunwayActivated);
            Listen(player.gameObject, main.Channels.GamePaused, atc.AircraftSetPause);
            Aircraft.Add(atc);
        }
    }

    ATCTrafficPoint Point(string name, TPType type, Vector3 position, Transform parent)
    {
        var go = Node(name, parent);
        go.tag = "TrafficPoint";
        go.transform.position = position;
        Add<SphereCollider>(go, ("isTrigger", true), ("radius", 3f));
        return Points[name] = Add<ATCTrafficPoint>(go, ("pointType", type));
    }

    void BuildRunways()
    {
        var root = Node("ATCRunways");
        var fields = new List<(string, object)> { ("landingArrowToggle", Asset<IntEventChannel>("LandingArrowToggle")), ("activateRunway", ActivateRunway) };
        foreach (int n in new[] { 9, 18, 27, 36 })
        {
            string r = "runway" + n;
            var runway = Node("Runway" + n, root.transform);
            var arrival = Node("Arrival" + n, runway.transform);
            var depart = Node("Depart" + n, runway.transform);
            var arrivalPoints = new List<ATCTrafficPoint> { Point("Approach" + n, TPType.Waypoint, new Vector3(-80, 28, 0), arrival.transform),
                Point("Descent" + n, TPType.Descend, new Vector3(-40, 28, 0), arrival.transform), Point("Threshold" + n, TPType.Land, new Vector3(-10, 10, 0), arrival.transform) };
            var departPoints = new List<ATCTrafficPoint> { Point("Climb" + n, TPType.Waypoint, new Vector3(100, 28, 0), depart.transform),
                Point("Exit" + n, TPType.EndLevel, new Vector3(140, 28, 40), depart.transform) };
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
            fields.AddRange(new (string, object)[] { (r, runway), (r + "Arrival", arrival),
                (r + "ArrivalSpline", Pattern.Spline("Landing" + n, "Untagged", new Vector3(-10, 10, 0), new Vector3(30, 0, 0), new Vector3(60, 0, 0))),
                (r + "ArrivalPoints", arrivalPoints), (r + "Depart", depart),
                (r + "DepartSpline", Pattern.Spline("Takeoff" + n, "Untagged", Vector3.zero, new Vector3(60, 20, 0))), (r + "DepartPoints", departPoints),
                (r + "DepartLeftTraffic", Node("LeftTraffic" + n, depart.transform)), (r + "DepartRightTraffic", Node("RightTraffic" + n, depart.transform)),
                (r + "DepartLeftTrafficPattern", PatternPoints("Left")), (r + "DepartRightTrafficPattern", PatternPoints("Right")) });
        }
        Runways = Add<ATCRunwayManager>(root, fields.ToArray());
    }

    void BuildTaxiways(MainScene main, IntEventChannel taxiwayClicked)
    {
        var taxi = new TaxiNetwork(Vector3.zero);
        taxi.Segment(Taxiway.A1_Exit, new[] { Taxiway.Alpha }, taxi.Point("X1", Taxiway.A1_Exit, 60, 5), taxi.Point("X2", Taxiway.A1_Exit, 60, 15));
        taxi.Segment(Taxiway.A_Entrance, new[] { Taxiway.Alpha }, taxi.Point("E2", Taxiway.A_Entrance, 0, 2), taxi.Point("E1", Taxiway.A_Entrance, 0, 10));
        taxi.Segment(Taxiway.Alpha, new[] { Taxiway.A1_Exit, Taxiway.A_Entrance, Taxiway.Terminal }, taxi.Point("AL1", Taxiway.Alpha, 70, 15),
            taxi.Point("AL2", Taxiway.Alpha, 80, 15, cross: true), taxi.Point("AL3", Taxiway.Alpha, 90, 15, cross: true), taxi.Point("AL4", Taxiway.Alpha, 100, 15));
        taxi.Segment(Taxiway.Terminal, new[] { Taxiway.Alpha }, taxi.Point("T1", Taxiway.Terminal, 100, 25), taxi.Point("T2", Taxiway.Terminal, 100, 35));
        taxi.Join("X2", "AL1");
        taxi.Join("E1", "AL1");
        taxi.Join("AL4", "T1");
        Taxiways = taxi.Build(main);
        Listen(canvas, taxiwayClicked, Taxiways.TaxiwayClicked);
        Listen(canvas, taxi.Added, index => Panel.TaxiwayAdded(index));
        Listen(canvas, taxi.Error, message => Panel.ErrorText(message));
    }

    void BuildPanel(MainScene main, IntEventChannel landingRunway, IntEventChannel departureRunway, IntEventChannel taxiwayClicked)
    {
        var panel = Ui("ATCPanel", canvas.transform, false, 1920, 1080);
        Panel = panel.AddComponent<ATCPanel>();
        Button(canvas.transform, "OpenATC", () => panel.SetActive(true), "ATC");
        GameObject Sub(string name) => Ui(name, panel.transform);
        var callsigns = Sub("Callsigns");
        var fields = new List<(string, object)> { ("radarView", Ui("RadarView", canvas.transform, false)), ("landingRunway", landingRunway),
            ("departureRunway", departureRunway), ("TaxiwayClicked", taxiwayClicked), ("EnableTaxiButtons", Asset<BoolEventChannel>("EnableTaxiButtons")),
            ("DisableTaxiButton", Asset<IntEventChannel>("DisableTaxiButton")), ("ResetTaxiButtons", Asset<IntEventChannel>("ResetTaxiButtons")),
            ("AcceptTaxi", Asset<IntEventChannel>("AcceptTaxi")), ("NoiseAbatement", NoiseAbatement), ("EnablePattern", Asset<BoolEventChannel>("EnablePattern")),
            ("pnlCallsigns", callsigns), ("btnRadar", Button(panel.transform, "Radar", () => Panel.btnRadar_Click(), "Radar").gameObject),
            ("ATCView", Ui("TowerView", canvas.transform, false)) };
        for (int i = 1; i <= 5; i++)
        {
            int index = i - 1;
            var button = Button(callsigns.transform, "Callsign" + i, () => Panel.btnCallsign_Click(index), "");
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -390);
            fields.Add(("btnCallsign" + i, button.gameObject));
        }
        var tower = Sub("TowerCommands");
        GameObject Command(GameObject on, string name, ATCCommand command, bool ground = false) => Button(on.transform, name,
            () => { if (ground) Panel.btnGroundCommand_Click((int)command); else Panel.btnTowerCommand_Click((int)command); }, name).gameObject;
        fields.AddRange(new (string, object)[] { ("pnlTowerCommand", tower), ("btnTCancel", Button(tower.transform, "Cancel", Panel.btnCancel_Click).gameObject),
            ("btnTLand", Command(tower, "Land", ATCCommand.Land)), ("btnTTakeoff", Command(tower, "Takeoff", ATCCommand.Takeoff)),
            ("btnTRadio", Command(tower, "TowerRadio", ATCCommand.Radio)), ("btnTPattern", Command(tower, "Pattern", ATCCommand.Pattern)),
            ("btnTContinue", Command(tower, "Continue", ATCCommand.ContinueTaxi)) });
        Command(tower, "Noise", ATCCommand.Noise);
        var ground = Sub("GroundCommands");
        Command(ground, "Taxi", ATCCommand.Taxi, ground: true);
        Command(ground, "GroundRadio", ATCCommand.Radio, ground: true);
        Button(ground.transform, "GroundCancel", Panel.btnCancel_Click);
        var radio = Sub("Radio");
        foreach (ATCRole role in System.Enum.GetValues(typeof(ATCRole))) Button(radio.transform, "Contact" + role, () => Panel.btnRadio_Click((int)role));
        var runway = Sub("RunwayChoice");
        foreach (int n in new[] { 9, 18, 27, 36 }) Button(runway.transform, "Runway" + n, () => Panel.btnRunway_Click(n));
        var taxi = Sub("TaxiRoute");
        foreach (var taxiway in new[] { Taxiway.Terminal, Taxiway.Alpha, Taxiway.A_Entrance, Taxiway.A1_Exit })
            Add<TaxiButton>(Button(taxi.transform, "Taxi" + taxiway, () => taxiwayClicked.Invoke((int)taxiway)).gameObject, ("taxiway", taxiway));
        Button(taxi.transform, "TaxiReset", Panel.btnTaxiReset_Click);
        var pattern = Sub("PatternChoice");
        Button(pattern.transform, "LeftPattern", () => Panel.btnPattern_Click(true));
        Button(pattern.transform, "RightPattern", () => Panel.btnPattern_Click(false));
        fields.AddRange(new (string, object)[] { ("pnlPattern", pattern), ("pnlGroundCommand", ground), ("pnlRadio", radio), ("pnlRunway", runway),
            ("pnlTaxi", taxi), ("txtTaxi", Text(taxi.transform, "TaxiText")), ("txtError", Text(panel.transform, "ErrorText")) });
        Set(Panel, fields.ToArray());
        Listen(canvas, finishTaxi, _ => Panel.PlaneFinishTaxi());
        Listen(canvas, crossRunway, _ => Panel.PlaneNeedsCrossRunway());
    }
}
