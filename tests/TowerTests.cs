using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class TowerTests : GameTest
{
    Tower tower;

    void BuildTowerLevel(int aircraft)
    {
        Levels.Define(9, definition => definition.LandedGoal = aircraft, () => tower = new Tower(Main, aircraft));
        Assert.True(Levels.Play(Main, 9));
    }

    void Release()
    {
        int flying = Main.LevelManager.flyingAircraft.Count;
        Main.LevelManager.ClearedForTakeoff_OnClick();
        Assert.Equal(flying + 1, Main.LevelManager.flyingAircraft.Count);
        Engine.Step();
    }

    static string Label(string button) => GameObject.Find(button).GetComponentInChildren<TMP_Text>().text;
    static bool Shows(string name) => GameObject.Find(name) != null;
    static string TaxiText() => GameObject.Find("ATCPanel").transform.Find("TaxiRoute/TaxiText").GetComponent<TMP_Text>().text;

    [Fact]
    public void ThePanelShowsACentredRowOfCallsignsForTheFlyingAircraft()
    {
        BuildTowerLevel(3);
        Program.Click("OpenATC");
        Assert.False(Shows("Callsign1"));
        Release();
        Engine.Step();
        Assert.Equal(AircraftStatus.Flying, tower.Aircraft[0].acPlayer.CurrentStatus);
        Assert.Equal("N101", Label("Callsign1"));
        Assert.Equal(0, GameObject.Find("Callsign1").transform.localPosition.x);
        Release();
        Release();
        GameObject.Find("ATCPanel").SetActive(false);
        Program.Click("OpenATC");
        Assert.Equal(new[] { -77f, 0f, 77f }, new[] { 1, 2, 3 }.Select(i => GameObject.Find("Callsign" + i).transform.localPosition.x));
        Assert.Equal(new[] { "N101", "N102", "N103" }, new[] { 1, 2, 3 }.Select(i => Label("Callsign" + i)));
        Assert.False(Shows("Callsign4"));
    }

    [Fact]
    public void AnArrivalIsClearedByTheTowerLandsOnTheWindsRunwayAndTaxisToTheTerminal_WrongCallsAreRefused()
    {
        BuildTowerLevel(2);
        Release();
        Release();
        Program.Click("OpenATC");
        AircraftATC arrival = tower.Aircraft[0], other = tower.Aircraft[1];
        Program.Click("Callsign2");
        Program.Click("GroundCancel");
        Program.Click("Callsign1");
        Assert.Same(arrival.acPlayer, Main.LevelManager.selectedAircraft);
        Assert.False(other.transform.Find("Selected").gameObject.activeSelf);
        Assert.True(Shows("GroundCommands"));
        Program.Click("GroundRadio");
        Assert.True(Shows("GroundCommands"));

        arrival.expectedCommand = ATCCommand.Radio;
        arrival.expectedRole = ATCRole.Tower;
        Program.Click("GroundRadio");
        Program.Click("ContactGround");
        Assert.True(Shows("Radio"));
        Program.Click("ContactTower");
        Assert.Equal(ATCCommand.Takeoff, arrival.expectedCommand);
        Program.Click("Callsign1");
        Assert.True(Shows("TowerCommands") && Shows("Land") && !Shows("Takeoff"));
        Program.Click("Land");
        Assert.True(Shows("TowerCommands"));
        var abatement = new System.Collections.Generic.List<int>();
        Kit.Listen(Kit.Node("AbatementWatch"), tower.NoiseAbatement, abatement.Add);
        tower.Noise.transform.position = arrival.transform.position + new Vector3(0, 0, 60);
        Engine.Step();
        Program.Click("Noise");
        Assert.Equal(new[] { (int)NoiseAbatementState.NOISE_ABATEMENT_LANDING }, abatement);
        Assert.Equal(ATCCommand.Land, arrival.expectedCommand);
        Program.Click("Land");
        Program.Click("Runway18");
        Assert.True(Shows("RunwayChoice"));
        Program.Click("Runway9");
        Assert.Equal(9, tower.Runways.CurrRunway);
        Assert.Equal(9, arrival.targetRunway);
        Assert.Same(tower.Points["Approach9"], arrival.currTargetPoint);

        Assert.True(Engine.StepUntil(() => arrival.acPlayer.CurrentStatus == AircraftStatus.Descending, 60));
        Assert.True(Engine.StepUntil(() => arrival.acPlayer.CurrentStatus == AircraftStatus.Taxiing, 60));
        Assert.Equal((ATCCommand.Radio, ATCRole.Ground), (arrival.expectedCommand, arrival.expectedRole));
        Program.Click("Callsign1");
        Program.Click("TowerRadio");
        Program.Click("ContactGround");
        Assert.Equal(ATCCommand.Taxi, arrival.expectedCommand);
        Program.Click("Callsign1");
        Program.Click("Taxi");
        foreach (var taxiway in new[] { "A1_Exit", "Alpha", "Terminal" }) Program.Click("Taxi" + taxiway);
        Assert.Equal("A1_Exit + Alpha + Terminal", TaxiText());
        Assert.True(Shows("Callsigns"));

        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.FreezePlanesOnly, 30));
        Vector3 held = arrival.transform.position;
        Engine.Wait(1);
        Assert.Equal(held, arrival.transform.position);
        Program.Click("Callsign1");
        Program.Click("GroundRadio");
        Program.Click("ContactTower");
        Program.Click("Callsign1");
        Program.Click("Continue");
        Assert.Equal(GameState.Playing, Main.GameManager.State);
        Assert.True(Engine.StepUntil(() => arrival.acPlayer.CurrentStatus == AircraftStatus.Done, 30));
        Assert.Equal(1000, Main.LevelManager.CurrentScore);
    }

    [Fact]
    public void ADepartureTaxisFromTheEntranceCrossesOnTheTowersWordAndTakesOffIntoItsPattern()
    {
        BuildTowerLevel(1);
        var departure = tower.Aircraft[0];
        departure.isArrival = false;
        departure.transform.position = new Vector3(0, 0, -3);
        Release();
        Assert.Equal(AircraftStatus.Taxiing, departure.acPlayer.CurrentStatus);
        Program.Click("OpenATC");
        Program.Click("Callsign1");
        Program.Click("Taxi");
        Program.Click("Runway27");
        Assert.True(Shows("RunwayChoice"));
        Program.Click("Runway9");
        Assert.Equal(ATCPattern.Right, departure.expectedPattern);
        Assert.True(Shows("Depart9") && !Shows("Arrival9"));
        Assert.False(Shows("Indicator"));
        Assert.True(Shows("TaxiRoute"));
        Program.Click("TaxiAlpha");
        Program.Click("TaxiTerminal");
        Assert.Equal("Alpha + Terminal", TaxiText());
        Assert.Equal(new[] { "E2", "E1", "AL1", "AL2", "AL3", "AL4", "T1", "T2" }, departure.taxiRoute.Select(p => p.name));

        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.FreezePlanesOnly, 60));
        Program.Click("Callsign1");
        Program.Click("GroundRadio");
        Program.Click("ContactTower");
        Assert.Equal(ATCCommand.ContinueTaxi, departure.expectedCommand);
        Program.Click("Callsign1");
        Program.Click("Continue");
        Assert.True(Engine.StepUntil(() => departure.expectedCommand == ATCCommand.Takeoff, 30));
        Program.Click("Callsign1");
        Program.Click("Takeoff");
        Assert.Equal(AircraftStatus.Takeoff, departure.acPlayer.CurrentStatus);
        Assert.True(Engine.StepUntil(() => departure.acPlayer.CurrentStatus == AircraftStatus.Flying, 30));
        Assert.Same(tower.Points["Climb9"], departure.currTargetPoint);
        Assert.True(Engine.StepUntil(() => departure.acPlayer.CurrentStatus == AircraftStatus.Done, 60));
    }

    [Fact]
    public void AnAircraftTooLoudAtTheNoiseStationIsSentBackWithTheNoiseVideo()
    {
        BuildTowerLevel(1);
        var loud = tower.Aircraft[0];
        Release();
        Program.Click("OpenATC");
        Program.Click("Callsign1");
        Assert.True(Shows("NoiseHolder"));
        tower.Noise.transform.position = loud.transform.position + new Vector3(0, 0, 20);
        Engine.Step();
        Assert.Equal(AircraftStatus.Waiting, loud.acPlayer.CurrentStatus);
        Assert.Equal(loud.startingPos, loud.transform.position);
        Assert.Equal(GameState.Freeze, Main.GameManager.State);
        Assert.True(Shows("NoiseLevelVideo"));
    }
}
