using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Pattern;

public class PatternTests : GameTest
{
    AircraftPlayer first, second;
    Waypoint_Ring ring1, ring2;

    /// <summary>Level 1A: two aircraft, a departure and an arrival spline, two rings to fly through.</summary>
    void BuildTrafficPattern(int level, System.Action extra = null)
    {
        Levels.Define(level, definition => { definition.PlayInFirstPerson = true; definition.LandedGoal = 2; }, () =>
        {
            first = Aircraft(Main, "Aircraft1", new Vector3(0, 0, 0), 90, 1);
            second = Aircraft(Main, "Aircraft2", new Vector3(0, 0, 10), 90, 2);
            Spline("Departure", "AirportDepartureSpline", new Vector3(0, 0, 0), new Vector3(40, 20, 0));
            Spline("Arrival", "AirportArrivalSpline", new Vector3(70, 20, -80), new Vector3(70, 0, -120));
            ring1 = Ring(Main, "checkpoint01", new Vector3(70, 20, -50), 1, 135, 225, descend: true);
            ring2 = Ring(Main, "checkpoint02", new Vector3(70, 20, -80), 2, 135, 225, land: true);
            extra?.Invoke();
        });
        Assert.True(Levels.Play(Main, level));
    }

    void Takeoff(AircraftPlayer aircraft)
    {
        Program.Click("TakeoffButton");
        Assert.Equal(AircraftStatus.Departing, aircraft.CurrentStatus);
        Assert.True(Engine.StepUntil(() => aircraft.CurrentStatus == AircraftStatus.Flying));
    }

    void FlyPattern(AircraftPlayer aircraft)
    {
        Takeoff(aircraft);
        Assert.True(FlyTo(aircraft, new Vector3(70, 20, -20)));
        Assert.True(FlyTo(aircraft, ring1.transform.position, new Vector3(70, 20, -20)));
        Assert.Equal(AircraftStatus.Descending, aircraft.CurrentStatus);
        Assert.True(FlyTo(aircraft, ring2.transform.position));
        Assert.Equal(AircraftStatus.Landing, aircraft.CurrentStatus);
        Assert.True(Engine.StepUntil(() => aircraft.CurrentStatus == AircraftStatus.Done));
    }

    [Fact]
    public void EachAircraftTakesOffFliesTheRingsInOrderAndLands_ThenTheLevelCompletes()
    {
        BuildTrafficPattern(1);
        FlyPattern(first);
        Assert.Equal(2 * 100 + 1000, Main.LevelManager.CurrentScore);
        Assert.Equal("1", GameObject.Find("LandedText").GetComponent<TMP_Text>().text);
        Assert.Equal("1", GameObject.Find("RemainingText").GetComponent<TMP_Text>().text);
        Assert.Equal(AircraftStatus.WaitingToDepart, second.CurrentStatus);
        Assert.NotNull(GameObject.Find("TakeoffButton"));

        FlyPattern(second);
        Engine.Step();
        Assert.Equal(GameState.LevelCompleted, Main.GameManager.State);
        Assert.Contains("WaypointScore: \"4/2\"", Shown());
        Assert.Equal(3, Main.SaveManager.saveFile.levels[0].stars);
    }

    [Fact]
    public void ALevelEndedWithAnAircraftResetFailsWithNextLocked_PassedOnRetryItIsSavedAndNextPlaysTheNextLevel()
    {
        BuildTrafficPattern(1, () => Trigger("Boundary", "FlightPattern", new Vector3(80, 20, -30), new Vector3(4, 10, 4)));
        Levels.Define(2);
        Takeoff(first);
        FlyTo(first, new Vector3(80, 20, -30));
        Assert.Equal(AircraftStatus.Waiting, first.CurrentStatus);
        Assert.True(Engine.StepUntil(() => GameObject.Find("TakeoffButton") != null, 10));
        FlyPattern(second);
        Engine.Step();
        string shown = Shown();
        Assert.Contains("Badge1 (BadgeDefault)", shown);
        Assert.Contains("NextButton [locked]", shown);
        Assert.False(Main.SaveManager.saveFile.levels[0].completed);

        Program.Click("RetryButton");
        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Playing, 30));
        FlyPattern(first);
        FlyPattern(second);
        Engine.Step();
        shown = Shown();
        int score = Main.LevelManager.CurrentScore;
        Assert.Contains("Badge3 (BadgeScoring)", shown);
        Assert.Contains($"TotalScore: \"{score}\"", shown);
        Assert.Equal((3, score), (Main.SaveManager.saveFile.levels[0].stars, Main.SaveManager.saveFile.levels[0].score));
        Program.Click("NextButton");
        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Playing, 30));
        Assert.Equal("Level 2", GameObject.Find("LevelText").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void LevelOneBQuizBoxesFreezePlayAndScoreByTries()
    {
        Levels.Define(2, definition => { definition.PlayInFirstPerson = true; definition.ShowQuiz = true; }, () =>
        {
            first = Aircraft(Main, "Aircraft1", Vector3.zero, 90, 1);
            Spline("Departure", "AirportDepartureSpline", Vector3.zero, new Vector3(40, 20, 0));
            var quiz = Kit.Node("Quiz");
            for (int box = 0; box < 3; box++)
                Kit.Add<QuizAnswer>(Trigger("QuizBox" + box, "Quiz", new Vector3(60 + 20 * box, 20, 0), new Vector3(2, 10, 10), quiz.transform),
                    ("index", 2 - box));
        });
        Assert.True(Levels.Play(Main, 2));
        Takeoff(first);
        foreach (var (tries, points) in new[] { (2, 250), (1, 500), (3, 0) })
        {
            int before = Main.LevelManager.CurrentScore, answer = 2 - System.Array.IndexOf(new[] { 2, 1, 3 }, tries);
            Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Freeze));
            Assert.Contains("Choice: \"Crosswind\"", Shown());
            for (int wrong = 1; wrong < tries; wrong++) Program.Click("Answer" + ((answer + wrong) % 5 + 1));
            Assert.Equal(GameState.Freeze, Main.GameManager.State);
            Program.Click("Answer" + (answer + 1));
            Assert.Equal(GameState.Playing, Main.GameManager.State);
            Assert.Equal(before + points, Main.LevelManager.CurrentScore);
            Assert.Equal((before + points).ToString(), GameObject.Find("ScoreText").GetComponent<TMP_Text>().text);
        }
        var answered = GameObject.Find("QuizBox0");
        answered.SetActive(false);
        Main.LevelManager.ResetQuizBoxes();
        Assert.True(answered.activeSelf);
    }

    [Fact]
    public void LevelOneCLegTriggersLightTheMinimapAndQueueTheAtcCallsInOrder()
    {
        MinimapShadingManager minimap = null;
        Material lit = new Material { name = "Lit" };
        Levels.Define(3, definition => definition.PlayInFirstPerson = true, () =>
        {
            first = Aircraft(Main, "Aircraft1", Vector3.zero, 90, 1);
            Spline("Departure", "AirportDepartureSpline", Vector3.zero, new Vector3(40, 20, 0));
            Spline("Arrival", "AirportArrivalSpline", new Vector3(110, 20, 0), new Vector3(150, 0, 0));
            var legs = Kit.Node("Minimap");
            MeshRenderer Leg(string name) => Kit.Node(name, legs.transform).AddComponent<MeshRenderer>();
            minimap = Kit.Add<MinimapShadingManager>(legs, ("upwindLeg", Leg("Upwind")), ("crosswindLeg", Leg("Crosswind")),
                ("downwindLeg", Leg("Downwind")), ("baseLeg", Leg("Base")), ("finalLeg", Leg("Final")),
                ("defaultSurface", new Material { name = "Default" }), ("litSurface", lit));
            string[] calls = { "ATCUpwind", "ATCCrosswind", "ATCDownwind", "ATCBase" };
            for (int i = 0; i < calls.Length; i++) Trigger(calls[i], calls[i], new Vector3(50 + 12 * i, 20, 0), new Vector3(2, 10, 10));
            Trigger("LandingCheck", "RunwayLandingCheck9", new Vector3(110, 20, 0), new Vector3(2, 10, 10));
        });
        Assert.True(Levels.Play(Main, 3));
        Takeoff(first);
        var atc = Main.AudioManager.atc;
        var heard = new System.Collections.Generic.List<string>();
        Assert.True(Engine.StepUntil(() =>
        {
            if (atc.isPlaying && (heard.Count == 0 || heard[^1] != atc.clip.name)) heard.Add(atc.clip.name);
            return first.CurrentStatus == AircraftStatus.Landing && !atc.isPlaying;
        }));
        Assert.Same(lit, minimap.finalLeg.material);
        Assert.NotSame(lit, minimap.baseLeg.material);
        Assert.Equal(new[] { "Audio/ATC/ATC-Crosswind", "Audio/ATC/ATC-Downwind", "Audio/ATC/ATC-Base", "Audio/ATC/ATC-Final",
            "Audio/ATC/ATC-ClearedLand" }, heard);
    }

    [Fact]
    public void MistakesResetTheAircraftTakeBackItsRingPointsAndPlayTheErrorVideo()
    {
        AircraftPlayer third = null;
        BuildTrafficPattern(1, () =>
        {
            third = Aircraft(Main, "Aircraft3", new Vector3(0, 0, 20), 90, 3);
            Ring(Main, "checkpoint00", new Vector3(60, 20, -15), 1, 45, 180);
            Trigger("Boundary", "FlightPattern", new Vector3(80, 20, -30), new Vector3(4, 10, 4));
            Trigger("Missed", "MissCheckpoint", new Vector3(60, 20, 20), new Vector3(4, 10, 4));
            Trigger("Inside", "InsidePattern", new Vector3(80, 20, 30), new Vector3(4, 10, 4));
            Trigger("Traffic", "Aircraft", new Vector3(60, 20, 45), new Vector3(4, 10, 4));
        });
        void ErrorVideoPlays(bool takeoffShown)
        {
            Assert.Equal(GameState.Freeze, Main.GameManager.State);
            Assert.True(Engine.StepUntil(() => GameObject.Find("VideoFrame") != null));
            Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Playing, 10));
            Assert.Equal(takeoffShown, GameObject.Find("TakeoffButton") != null);
        }
        void IsReset(AircraftPlayer aircraft)
        {
            Assert.Equal(AircraftStatus.Waiting, aircraft.CurrentStatus);
            Assert.Equal(aircraft.startingPos, aircraft.transform.position);
            Assert.DoesNotContain(aircraft, Main.LevelManager.flyingAircraft);
        }

        Takeoff(first);
        Assert.True(FlyTo(first, new Vector3(60, 20, -15)));
        Assert.Equal(100, Main.LevelManager.CurrentScore);
        FlyTo(first, new Vector3(80, 20, -30));
        IsReset(first);
        Assert.Equal(0, Main.LevelManager.CurrentScore);
        ErrorVideoPlays(takeoffShown: true);

        Takeoff(second);
        FlyTo(second, new Vector3(60, 20, 20));
        ErrorVideoPlays(takeoffShown: false);
        Assert.Equal(AircraftStatus.Flying, second.CurrentStatus);
        FlyTo(second, new Vector3(80, 20, 30));
        IsReset(second);
        ErrorVideoPlays(takeoffShown: true);

        Takeoff(third);
        FlyTo(third, new Vector3(60, 20, 45));
        IsReset(third);
        ErrorVideoPlays(takeoffShown: true);
    }
}
