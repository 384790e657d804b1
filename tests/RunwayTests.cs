/*
 * Tests drive the runway levels of the game through button clicks and engine steps, then check the
 * runway manager, the aircraft status, the score and scene objects. BuildRunwayLevel defines a
 * level whose content callback builds a Runways scene and its aircraft, and then plays that level.
 * The fields runways, first and second are filled only inside that callback, so each test reads
 * them after Levels.Play has run. In most tests the takeoff click picks the runway, so the
 * assertions are worked out from whichever runway was chosen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunwayTests : GameTest
{
    /// <summary>
    /// Set by the content callback in BuildRunwayLevel, and left unset until the level plays.
    /// </summary>
    Runways runways;
    AircraftPlayer first, second;

    /// <summary>
    /// Each level is set to two landings and three waypoints as goals. The extra callback runs
    /// after the aircraft exist, so it can use runways. Passing aircraft: 1 leaves second
    /// unassigned.
    /// </summary>
    void BuildRunwayLevel(int level, bool firstPerson = false, System.Action extra = null, int aircraft = 2)
    {
        Levels.Define(level, definition => { definition.PlayInFirstPerson = firstPerson; definition.LandedGoal = 2; definition.WaypointGoal = 3; }, () =>
        {
            runways = new Runways(Main);
            first = runways.Aircraft(Main, "Aircraft1", 1);
            if (aircraft > 1) second = runways.Aircraft(Main, "Aircraft2", 2);
            extra?.Invoke();
        });
        // Play has to succeed, or the content callback never ran and the fields are unusable.
        Assert.True(Levels.Play(Main, level));
    }

    [Fact]
    public void LevelTwoATakeoffRollsANewRunwayAndTheAircraftFliesItsLitCheckpointsToALanding()
    {
        BuildRunwayLevel(4);
        Program.Click("TakeoffButton");
        // The runway is not fixed by the test, so every check below is worked out from the one the
        // click chose.
        int runway = runways.Manager.CurrRunway;
        Assert.Contains(runway, Runways.Numbers);
        Assert.True(GameObject.Find("Runway" + runway) != null);
        Assert.True(runways.Arrows[runway].active);
        Assert.Equal("Runway" + runway + "ATC", Main.AudioManager.atc.clip.name);
        // The camera's x depends on the runway: runway 9 gives -80, runway 27 gives 80, and
        // runways 18 and 36 give 0.
        Assert.Equal(runway == 9 ? -80 : runway == 27 ? 80 : 0, Main.MainCamera.transform.position.x);

        Engine.Step();
        Assert.Equal(AircraftStatus.Flying, first.CurrentStatus);
        // Height 28 is the same height as the first two pattern rings that Runways places.
        Assert.Equal(28, first.transform.position.y);
        Assert.Same(first, Main.LevelManager.selectedAircraft);
        // Setting the zoom slider to 15 should scale the aircraft to 2, the trail to 0.18 and the
        // runway label to 0.085.
        GameObject.Find("ZoomSlider").GetComponent<Slider>().value = 15;
        Assert.Equal(Vector3.one * 2, first.transform.localScale);
        Assert.Equal(0.18f, first.trailReference.height, 3);
        Assert.Equal(0.085f, GameObject.Find("RunwayLabel").transform.localScale.x, 3);
        // Each runway's ring list holds the left pattern's three rings first, so Take(3) picks the
        // left-traffic checkpoints.
        var rings = runways.Rings[runway].Take(3).ToList();
        var litInTurn = new System.Collections.Generic.List<int>();
        Assert.True(Engine.StepUntil(() =>
        {
            int lit = rings.FindIndex(r => r.shouldLight);
            // A lit index is recorded only when it differs from the last one recorded. A run such
            // as 0,0,1,1,2 is therefore stored as [0,1,2], which shows the rings lit one after
            // another.
            if (lit >= 0 && (litInTurn.Count == 0 || litInTurn[^1] != lit)) litInTurn.Add(lit);
            return first.CurrentStatus == AircraftStatus.Done;
        }));
        Assert.Equal(new[] { 0, 1, 2 }, litInTurn);
        // Three checkpoints at 100 points each, plus 1000 for the landing.
        Assert.Equal(3 * 100 + 1000, Main.LevelManager.CurrentScore);
        Assert.False(runways.Arrows[runway].active);

        Program.Click("TakeoffButton");
        Assert.NotEqual(runway, runways.Manager.CurrRunway);
    }

    [Fact]
    public void LevelTwoBWindOpensTheRunwayQuizAndTheRightAnswerSetsThatRunway()
    {
        // Level 2B's wind manager is built here, with each serialized field set by name.
        Level2bManager wind = null;
        BuildRunwayLevel(5, extra: () =>
        {
            var root = Kit.Node("Wind");
            wind = Kit.Add<Level2bManager>(root, ("windDirParent", Kit.Node("WindDirection", root.transform, false)),
                ("windDirArrow", Kit.Node("WindArrow", root.transform)), ("windSock", Kit.Node("WindSock", root.transform)),
                ("sock", Kit.Node("Sock", root.transform).AddComponent<Cloth>()), ("windLines", Kit.Node("WindLines", root.transform)),
                ("windDirText", Kit.Text(runways.LevelCanvas.transform, "WindText")), ("quizChannel", Main.Channels.QuizWaypoint));
        });
        Program.Click("TakeoffButton");
        // The game is frozen while the runway quiz is open.
        Assert.Equal(GameState.Freeze, Main.GameManager.State);
        Assert.Contains("Choice: \"27\"", Shown());
        // The wind text is the runway number times ten, so runway 27 shows "270°".
        Assert.Equal(wind.correctRunway * 10 + "°", GameObject.Find("WindText").GetComponent<TMPro.TMP_Text>().text);
        // The answer buttons follow the order of Runways.Numbers and are numbered from 1. For
        // example, runway 18 is at index 1 and maps to "Answer2".
        int answer = System.Array.IndexOf(Runways.Numbers, wind.correctRunway);
        Program.Click("Answer" + (answer + 1));
        Assert.Equal(GameState.Playing, Main.GameManager.State);
        Assert.Equal(wind.correctRunway, runways.Manager.CurrRunway);
        Assert.NotNull(GameObject.Find("Runway" + wind.correctRunway));
        // A right quiz answer scores 500.
        Assert.Equal(500, Main.LevelManager.CurrentScore);
    }

    [Fact]
    public void LevelTwoCTakesOnlyTheWindsRunway()
    {
        BuildRunwayLevel(6, extra: () => runways.WindAndRunwayButtons(Main));
        Program.Click("TakeoffButton");
        Assert.NotNull(GameObject.Find("RunwayButtons"));
        // The wrong runway is the first entry of Numbers that is not the wind's runway.
        int correct = runways.Wind.correctRunway, wrong = Runways.Numbers.First(n => n != correct);
        Program.Click("Runway" + wrong + "Button");
        Engine.Step();
        // After a wrong pick the aircraft stays Departing and the current runway stays 0.
        Assert.Equal(AircraftStatus.Departing, first.CurrentStatus);
        Assert.Equal(0, runways.Manager.CurrRunway);
        // The right pick hides the button panel, sets the aircraft's target and lights that
        // runway's first ring.
        Program.Click("Runway" + correct + "Button");
        Assert.Null(GameObject.Find("RunwayButtons"));
        Assert.Equal(correct, first.targetRunway);
        Assert.True(runways.Rings[correct][0].shouldLight);
        Engine.Step();
        Assert.Equal(AircraftStatus.Flying, first.CurrentStatus);
    }

    [Fact]
    public void LevelThreeBActivatesTheWindsRunwayWithADecoyWhoseRingsResetTheAircraft()
    {
        BuildRunwayLevel(8, firstPerson: true, extra: () => runways.WindAndRunwayButtons(Main));
        Program.Click("TakeoffButton");
        int target = runways.Manager.CurrRunway, decoy = first.fakeRunway;
        // Level 3B never picks runway 9 as the target.
        Assert.Contains(target, new[] { 36, 18, 27 });
        Assert.Equal(target, first.targetRunway);
        Assert.NotEqual(target, decoy);
        Assert.True(runways.Rings[target][0].shouldLight);
        Assert.True(runways.Rings[decoy][0].shouldLight);
        Engine.Step();
        // Flying through the decoy's first ring sets the aircraft to Waiting. Play then resumes
        // within 10 seconds.
        Assert.True(Pattern.FlyTo(first, runways.Rings[decoy][0].transform.position, maxSeconds: 60));
        Assert.Equal(AircraftStatus.Waiting, first.CurrentStatus);
        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Playing, 10));

        Program.Click("TakeoffButton");
        Engine.Step();
        // The second aircraft flies into the storm trigger and is also set to Waiting.
        Assert.True(Pattern.FlyTo(second, GameObject.Find("Storm").transform.position, maxSeconds: 90));
        Assert.Equal(AircraftStatus.Waiting, second.CurrentStatus);
    }

    [Fact]
    public void AfterALevelThreeBLandingTheAircraftTaxisAConnectedRouteFromNearby_AJoinPartwayRoutedByAStar_ThenNextEndsTheGame()
    {
        // This test uses a single aircraft plus the taxiway network.
        BuildRunwayLevel(8, firstPerson: true, extra: () => { runways.WindAndRunwayButtons(Main); runways.TaxiNetwork(Main); }, aircraft: 1);
        var errors = new System.Collections.Generic.List<string>();
        // Every taxi error message is collected. An empty string means the last click was
        // accepted.
        Kit.Listen(Kit.Node("ErrorWatch"), Main.Channels.TaxiError, errors.Add);
        Program.Click("TakeoffButton");
        Assert.True(Engine.StepUntil(() => first.CurrentStatus == AircraftStatus.Taxiing, 90));
        Assert.True(Vector3.Distance(first.transform.position, Runways.Exit) < 0.5f);
        // 300 comes from three rings at 100 each. The landing bonus is not yet counted, because
        // the aircraft is still taxiing.
        Assert.Equal(300, Main.LevelManager.CurrentScore);

        // Terminal is not reachable from the rollout's end, so the first click is refused.
        Program.Click("TaxiTerminal");
        Assert.Equal("NOT NEAR TAXIWAY", errors[^1]);
        Program.Click("TaxiAlpha");
        Program.Click("TaxiTerminal");
        // Alpha's segment lists Papa and Quebec but not Terminal, so choosing Terminal right after
        // Alpha is refused.
        Assert.Equal("Taxiways Alpha and Terminal do not connect", errors[^1]);
        Program.Click("TaxiQuebec");
        Assert.Equal("", errors[^1]);
        // The route joins Quebec partway at A2–Q2, crosses onto Papa at Q3–P3, and reaches the
        // terminal at P4–T1.
        Assert.Equal(new[] { "A1", "A2", "Q2", "Q3", "P3", "P4", "T1" }, first.taxiRoute.Select(p => p.name));
        Program.Click("TaxiGoButton");
        // The aircraft stops at P3, the first crossing point, where the go button comes back.
        Assert.True(Engine.StepUntil(() => GameObject.Find("TaxiGoButton") != null, 30));
        Assert.True(Vector3.Distance(first.transform.position, runways.Taxi.Points["P3"].transform.position) < 0.1f);
        Engine.Wait(1);
        // The aircraft holds at P3 until Go is clicked again.
        Assert.True(Vector3.Distance(first.transform.position, runways.Taxi.Points["P3"].transform.position) < 0.1f);
        Program.Click("TaxiGoButton");
        Assert.True(Engine.StepUntil(() => first.CurrentStatus == AircraftStatus.Done, 30));
        // The 1000 landing bonus is added once the taxi ends.
        Assert.Equal(300 + 1000, Main.LevelManager.CurrentScore);
        Engine.Step();
        Program.Click("NextButton");
        Assert.NotNull(GameObject.Find("GameOverScreen"));
        // Printed captures console output. Each of the three links should print one OpenURL line,
        // which is counted by splitting on the prefix and subtracting one.
        string opened = Printed(() =>
        {
            for (int link = 1; link <= 3; link++) Program.Click("Link" + link);
        });
        Assert.Equal(3, opened.Split("OpenURL https://").Length - 1);
    }
}
