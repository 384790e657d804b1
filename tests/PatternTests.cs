/*
 * Flies aircraft through level scenes built from Pattern's pieces and checks scoring, landing,
 * resets, quizzes, ATC calls and the level end. BuildTrafficPattern defines a level with two
 * aircraft, two splines, two rings and three landing arrows. It keeps references in fields, so
 * tests can reach them once the level loads. Takeoff and FlyPattern then take one aircraft from
 * the takeoff button, through the rings, to a finished landing. Aircraft move only by FlyTo's
 * steering.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Pattern;

public class PatternTests : GameTest
{
    AircraftPlayer first, second;
    Waypoint_Ring ring1, ring2;
    GameObject[] arrows;

    /// <summary>
    /// Level 1A: two aircraft, a departure and an arrival spline, two rings to fly through, the
    /// first of them the base checkpoint that starts the runway's three landing arrows.
    /// </summary>
    void BuildTrafficPattern(int level, System.Action extra = null)
    {
        // LandedGoal 2 needs both aircraft to land. The content runs when the level loads, so the
        // fields are set only after Levels.Play below.
        Levels.Define(level, definition => { definition.PlayInFirstPerson = true; definition.LandedGoal = 2; }, () =>
        {
            first = Aircraft(Main, "Aircraft1", new Vector3(0, 0, 0), 90, 1);
            second = Aircraft(Main, "Aircraft2", new Vector3(0, 0, 10), 90, 2);
            Spline("Departure", "AirportDepartureSpline", new Vector3(0, 0, 0), new Vector3(40, 20, 0));
            Spline("Arrival", "AirportArrivalSpline", new Vector3(70, 20, -80), new Vector3(70, 0, -120));
            ring1 = Ring(Main, "checkpoint01", new Vector3(70, 20, -50), 1, 135, 225, descend: true);
            ring2 = Ring(Main, "checkpoint02", new Vector3(70, 20, -80), 2, 135, 225, land: true);
            var arrowChannel = Kit.Asset<IntEventChannel>("RunwayArrow");
            // Only ring1 gets BaseCheckpoint and the arrow channel that LandingArrow listens to,
            // with runwayId 9.
            Kit.Set(ring1, ("BaseCheckpoint", ring1.gameObject), ("runwayArrowChannel", arrowChannel));
            var root = Kit.Node("Arrows");
            arrows = Enumerable.Range(1, 3).Select(i => Kit.Node("Arrow" + i, root.transform)).ToArray();
            foreach (var arrow in arrows) Kit.Node("Light", arrow.transform).AddComponent<MeshRenderer>();
            Kit.Listen(root, arrowChannel, Kit.Add<LandingArrow>(root, ("arrTrackArrows", arrows), ("runwayId", 9)).UpdateRunwayArrows);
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

    void FlyPattern(AircraftPlayer aircraft, System.Action atBase = null)
    {
        Takeoff(aircraft);
        // After (70,20,-20) the next leg runs toward -z. Atan2(0, -30) gives a bearing of 180,
        // inside ring1's range of 135 to 225.
        Assert.True(FlyTo(aircraft, new Vector3(70, 20, -20)));
        Assert.True(FlyTo(aircraft, ring1.transform.position, new Vector3(70, 20, -20)));
        // Ring1, set with descend, leaves the aircraft Descending. Ring2, set with land, leaves it
        // Landing.
        Assert.Equal(AircraftStatus.Descending, aircraft.CurrentStatus);
        atBase?.Invoke();
        Assert.True(FlyTo(aircraft, ring2.transform.position));
        Assert.Equal(AircraftStatus.Landing, aircraft.CurrentStatus);
        Assert.True(Engine.StepUntil(() => aircraft.CurrentStatus == AircraftStatus.Done));
    }

    [Fact]
    public void EachAircraftTakesOffFliesTheRingsInOrderAndLands_ThenTheLevelCompletes()
    {
        BuildTrafficPattern(1);
        FlyPattern(first);
        // Two rings at PtsPerWaypoint 100 each, plus 1000, give 1200 after one landing.
        Assert.Equal(2 * 100 + 1000, Main.LevelManager.CurrentScore);
        Assert.Equal("1", GameObject.Find("LandedText").GetComponent<TMP_Text>().text);
        Assert.Equal("1", GameObject.Find("RemainingText").GetComponent<TMP_Text>().text);
        Assert.Equal(AircraftStatus.WaitingToDepart, second.CurrentStatus);
        Near(new Vector3(0, 0, 10), second.transform.position);
        Assert.NotNull(GameObject.Find("TakeoffButton"));

        FlyPattern(second, atBase: () =>
        {
            // Past the base checkpoint again, the arrows still light one at a time every 0.5 s.
            Engine.Wait(0.25f);
            var lit = new System.Collections.Generic.List<int>();
            for (int i = 0; i < 4; i++)
            {
                Engine.Wait(0.5f);
                // Each sample records the index of the arrow whose light has _EMISSION on, or -1
                // if none has.
                lit.Add(System.Array.FindIndex(arrows, a => a.transform.GetChild(0).GetComponent<Renderer>().material.IsKeywordEnabled("_EMISSION")));
            }
            // Each later sample must be one arrow further on, wrapping after three. If lit is 2,
            // 0, 1, 2, then (2+1)%3, (2+2)%3 and (2+0)%3 give 0, 1, 2.
            Assert.Equal(new[] { 1, 2, 0 }.Select(step => (lit[0] + step) % 3), lit.Skip(1));
        });
        Engine.Step();
        Assert.Equal(GameState.LevelCompleted, Main.GameManager.State);
        // Both flights pass four rings in all, which reads 4/2 against the WaypointGoal of 2.
        // Level 1 is saved at index 0.
        Assert.Contains("WaypointScore: \"4/2\"", Shown());
        Assert.Equal(3, Main.SaveManager.saveFile.levels[0].stars);
    }

    [Fact]
    public void ALevelEndedWithAnAircraftResetFailsWithNextLocked_PassedOnRetryItIsSavedAndNextPlaysTheNextLevel()
    {
        // The boundary at (80,20,-30) is off the pattern. Entering it resets the first aircraft to
        // Waiting.
        BuildTrafficPattern(1, () => Trigger("Boundary", "FlightPattern", new Vector3(80, 20, -30), new Vector3(4, 10, 4)));
        Levels.Define(2);
        Takeoff(first);
        // The result is not asserted, because the reset may end the flight before the point is
        // reached.
        FlyTo(first, new Vector3(80, 20, -30));
        Assert.Equal(AircraftStatus.Waiting, first.CurrentStatus);
        Assert.True(Engine.StepUntil(() => GameObject.Find("TakeoffButton") != null, 10));
        FlyPattern(second);
        Engine.Step();
        string shown = Shown();
        // With one aircraft reset, the level ends with the default badge, Next locked and nothing
        // marked completed.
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
        // Level 2 was defined above, so Next has a scene to load.
        Program.Click("NextButton");
        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Playing, 30));
        Assert.Equal("Level 2", GameObject.Find("LevelText").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void LevelOneBQuizBoxesFreezePlayScoreByTriesAndOpenOnceUntilAReset()
    {
        // Quiz boxes at x = 60, 80 and 100 carry index 2, 1 and 0. Flying +x from the departure
        // spline's end meets index 2 first.
        Levels.Define(2, definition => { definition.PlayInFirstPerson = true; definition.ShowQuiz = true; }, () =>
        {
            first = Aircraft(Main, "Aircraft1", Vector3.zero, 90, 1);
            Spline("Departure", "AirportDepartureSpline", Vector3.zero, new Vector3(40, 20, 0));
            var quiz = Kit.Node("Quiz");
            for (int box = 0; box < 3; box++)
                Kit.Add<QuizAnswer>(Trigger("QuizBox" + box, "Quiz", new Vector3(60 + 20 * box, 20, 0), new Vector3(2, 10, 10), quiz.transform),
                    ("index", 2 - box));
            Trigger("Boundary", "FlightPattern", new Vector3(30, 20, -30), new Vector3(4, 10, 4));
        });
        Assert.True(Levels.Play(Main, 2));
        Takeoff(first);
        foreach (var (tries, points) in new[] { (2, 250), (1, 500), (3, 0) })
        {
            // Answer maps tries to that round's box. Tries of 2 is position 0 in {2, 1, 3}, so the
            // answer is 2, then 1, then 0.
            int before = Main.LevelManager.CurrentScore, answer = 2 - System.Array.IndexOf(new[] { 2, 1, 3 }, tries);
            Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Freeze));
            Assert.Contains("Choice: \"Crosswind\"", Shown());
            // Wrong picks are the answers after the right one, wrapping over five. For answer 0
            // with 3 tries, Answer2 and Answer3 are clicked before Answer1.
            for (int wrong = 1; wrong < tries; wrong++) Program.Click("Answer" + ((answer + wrong) % 5 + 1));
            Assert.Equal(GameState.Freeze, Main.GameManager.State);
            Program.Click("Answer" + (answer + 1));
            Assert.Equal(GameState.Playing, Main.GameManager.State);
            Assert.Equal(before + points, Main.LevelManager.CurrentScore);
            Assert.Equal((before + points).ToString(), GameObject.Find("ScoreText").GetComponent<TMP_Text>().text);
        }
        int score = Main.LevelManager.CurrentScore;
        // Flying back over the first box's place neither freezes play nor scores, and Find no
        // longer returns the box.
        Assert.True(FlyTo(first, new Vector3(60, 20, 0)));
        Assert.Equal((GameState.Playing, score), (Main.GameManager.State, Main.LevelManager.CurrentScore));
        Assert.Null(GameObject.Find("QuizBox0"));
        FlyTo(first, new Vector3(30, 20, -30));
        Assert.Equal(AircraftStatus.Waiting, first.CurrentStatus);
        // The boundary reset brings the box back.
        Assert.NotNull(GameObject.Find("QuizBox0"));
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
            // ATC triggers are placed 12 apart at x = 50 to 86, each tagged with its own name. The
            // landing check is at x = 110, where the arrival spline starts.
            for (int i = 0; i < calls.Length; i++) Trigger(calls[i], calls[i], new Vector3(50 + 12 * i, 20, 0), new Vector3(2, 10, 10));
            Trigger("LandingCheck", "RunwayLandingCheck9", new Vector3(110, 20, 0), new Vector3(2, 10, 10));
        });
        Assert.True(Levels.Play(Main, 3));
        Takeoff(first);
        var atc = Main.AudioManager.atc;
        var heard = new System.Collections.Generic.List<string>();
        Assert.True(Engine.StepUntil(() =>
        {
            // A name is added when the ATC source plays a clip other than the last one recorded,
            // so a clip heard over many frames counts once.
            if (atc.isPlaying && (heard.Count == 0 || heard[^1] != atc.clip.name)) heard.Add(atc.clip.name);
            return first.CurrentStatus == AircraftStatus.Landing && !atc.isPlaying;
        }));
        Assert.Same(lit, minimap.finalLeg.material);
        Assert.NotSame(lit, minimap.baseLeg.material);
        // There are five calls from four leg triggers and the landing check.
        Assert.Equal(new[] { "Audio/ATC/ATC-Crosswind", "Audio/ATC/ATC-Downwind", "Audio/ATC/ATC-Base", "Audio/ATC/ATC-Final",
            "Audio/ATC/ATC-ClearedLand" }, heard);
    }

    [Fact]
    public void MistakesResetTheAircraftTakeBackItsRingPointsAndPlayTheErrorVideo()
    {
        AircraftPlayer third = null;
        BuildTrafficPattern(1, () =>
        {
            // A third aircraft, one extra ring and four triggers give one mistake for each of the
            // tags FlightPattern, MissCheckpoint, InsidePattern and Aircraft.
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
            // takeoffShown tells whether an aircraft is offered for takeoff after the video.
            Assert.Equal(takeoffShown, GameObject.Find("TakeoffButton") != null);
        }
        void IsReset(AircraftPlayer aircraft)
        {
            Assert.Equal(AircraftStatus.Waiting, aircraft.CurrentStatus);
            Assert.Equal(aircraft.startingPos, aircraft.transform.position);
            Assert.DoesNotContain(aircraft, Main.LevelManager.flyingAircraft);
        }

        Takeoff(first);
        // From (40,20,0) the bearing to this ring is Atan2(20, -15), about 127 degrees, inside its
        // range of 45 to 180.
        Assert.True(FlyTo(first, new Vector3(60, 20, -15)));
        Assert.Equal(100, Main.LevelManager.CurrentScore);
        FlyTo(first, new Vector3(80, 20, -30));
        IsReset(first);
        Assert.Equal(0, Main.LevelManager.CurrentScore);
        ErrorVideoPlays(takeoffShown: true);
        // After the reset the view is the second aircraft's plane camera.
        Assert.True(second.transform.Find("AircraftModel/PlaneCamera").gameObject.activeSelf);
        Assert.False(first.transform.Find("AircraftModel/PlaneCamera").gameObject.activeSelf);

        Takeoff(second);
        FlyTo(second, new Vector3(60, 20, 20));
        // A missed checkpoint plays the video without a reset, so no takeoff is offered and the
        // aircraft keeps flying.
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
