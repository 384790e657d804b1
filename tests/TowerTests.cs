/*
 * Plays the ATC level as level 9, with a Tower built in the level content, and drives the ATC
 * panel by clicking buttons by name. One test walks each arrival through handoff, landing
 * clearance, runway choice, landing and taxi to the terminal, with wrong radio and runway calls
 * refused. The other checks that an aircraft too loud at the noise station is put back at its
 * start with the game frozen.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class TowerTests : GameTest
{
    Tower tower;

    void BuildTowerLevel(int aircraft, Vector3? noiseStation = null)
    {
        Levels.Define(9, definition => definition.LandedGoal = aircraft, () => tower = new Tower(Main, aircraft, noiseStation));
        Assert.True(Levels.Play(Main, 9));
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so Shows is false for a hidden panel as well as
    /// for a missing one.
    /// </summary>
    static string Label(string button) => GameObject.Find(button).GetComponentInChildren<TMP_Text>().text;
    static bool Shows(string name) => GameObject.Find(name) != null;
    static string TaxiText() => GameObject.Find("ATCPanel").transform.Find("TaxiRoute/TaxiText").GetComponent<TMP_Text>().text;

    [Fact]
    public void EachArrivalIsHandedToTowerClearedToLandOnTheWindsRunwayAndTaxisToTheTerminal_WrongCallsAreRefused()
    {
        BuildTowerLevel(2);
        // The panel lists only one callsign at a time, Callsign1 at local x 0, and it belongs to
        // the current arrival.
        foreach (var arrival in tower.Aircraft)
        {
            Program.Click("TakeoffButton");
            Assert.False(Shows("TakeoffButton"));
            Program.Click("OpenATC");
            Assert.Equal(AircraftStatus.Flying, arrival.acPlayer.CurrentStatus);
            Assert.Equal(arrival.callsign, Label("Callsign1"));
            Assert.Equal(0, GameObject.Find("Callsign1").transform.localPosition.x);
            Assert.False(Shows("Callsign2"));
            Program.Click("Callsign1");
            Assert.Same(arrival.acPlayer, Main.LevelManager.selectedAircraft);
            // Taxi while flying opens the ground commands, and a ground-to-ground radio call only
            // shows the Radio panel again.
            Program.Click("Taxi");
            Assert.True(Shows("GroundCommands"));
            Program.Click("GroundRadio");
            Program.Click("ContactGround");
            Assert.True(Shows("Radio"));
            Program.Click("ContactTower");
            Program.Click("Callsign1");
            Assert.True(Shows("TowerCommands") && Shows("Land") && !Shows("Takeoff"));
            // Land before the radio noise call leaves the tower commands open. After Noise, Land
            // offers runways; Runway18 is refused with the choice still shown, and Runway9 sets
            // the target to Approach9.
            Program.Click("Land");
            Assert.True(Shows("TowerCommands"));
            Program.Click("Noise");
            Program.Click("Land");
            Program.Click("Runway18");
            Assert.True(Shows("RunwayChoice"));
            Program.Click("Runway9");
            Assert.Equal(9, arrival.targetRunway);
            Assert.Same(tower.Points["Approach9"], arrival.currTargetPoint);

            Assert.True(Engine.StepUntil(() => arrival.acPlayer.CurrentStatus == AircraftStatus.Descending, 60));
            Assert.True(Engine.StepUntil(() => arrival.acPlayer.CurrentStatus == AircraftStatus.Taxiing, 60));
            Program.Click("Callsign1");
            Program.Click("TowerRadio");
            Program.Click("ContactTower");
            Assert.True(Shows("Radio"));
            Program.Click("ContactGround");
            Program.Click("Callsign1");
            Program.Click("Taxi");
            // The route is clicked one taxiway at a time, and the panel text joins them with " +
            // ".
            foreach (var taxiway in new[] { "A1_Exit", "Alpha", "Terminal" }) Program.Click("Taxi" + taxiway);
            Assert.Equal("A1_Exit + Alpha + Terminal", TaxiText());
            Assert.True(Shows("Callsigns"));

            // Waits for a planes-only freeze, then checks over one second that the aircraft holds
            // its position until tower issues Continue.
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
        }
        // One more step after the last aircraft is done lets the level report completion, with
        // 2000 points for two aircraft.
        Engine.Step();
        Assert.Equal(GameState.LevelCompleted, Main.GameManager.State);
        Assert.Equal(2000, Main.LevelManager.CurrentScore);
    }

    [Fact]
    public void AnAircraftTooLoudAtTheNoiseStationIsSentBackWithTheNoiseVideo()
    {
        // Aircraft 1 starts at (-150, 28, 40), so the station is 50 units from it along x at the
        // same height and z.
        BuildTowerLevel(1, noiseStation: new Vector3(-100, 28, 40));
        var loud = tower.Aircraft[0];
        Program.Click("TakeoffButton");
        Assert.True(Shows("NoiseHolder"));
        Assert.True(Engine.StepUntil(() => loud.acPlayer.CurrentStatus == AircraftStatus.Waiting, 10));
        // Being sent back means returning exactly to startingPos with Waiting status and a full
        // freeze.
        Assert.Equal(loud.startingPos, loud.transform.position);
        Assert.Equal(GameState.Freeze, Main.GameManager.State);
        Assert.True(Shows("NoiseLevelVideo"));
    }
}
