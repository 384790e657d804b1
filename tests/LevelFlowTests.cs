using System.IO;
using System.Linq;
using Assets._Scripts.Levels;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class LevelFlowTests : GameTest
{
    [Fact]
    public void PlayStartsLevelOneAsANewGame_ThroughLoadingAndBothIntroVideos()
    {
        Levels.Define(1);
        Program.Click("PlayButton");
        Assert.Equal(GameState.Intro, Main.GameManager.State);
        Assert.NotNull(GameObject.Find("LoadingPanel"));
        Assert.Equal(2, Main.LevelManager.GetGoalsForLevel().Count);
        var video = GameObject.Find("FullscreenVideo").GetComponent<FullscreenVideoPlayer>();
        var players = video.GetComponents<VideoPlayer>();
        Assert.True(Engine.StepUntil(() => players[0].isPlaying));
        Assert.Null(GameObject.Find("LoadingPanel"));
        Engine.Step(10);
        Assert.True(GameObject.Find("ProgressBar").transform.localScale.x > 0.05f);
        Program.Click("PlayPauseButton");
        Assert.False(players[0].isPlaying);
        Program.Click("PlayPauseButton");
        Assert.True(Engine.StepUntil(() => players[1].isPlaying));
        Program.Click("SkipButton");

        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Playing));
        Assert.Equal("Takeoff 1", GameObject.Find("TakeoffButton").GetComponentInChildren<TMP_Text>().text);
        Assert.Equal(120f, Main.MainCamera.orthographicSize);
        Assert.Equal(50f, CameraControl.Instance.xLimit);
        Assert.Contains("StatsPanel", Shown());
        Assert.Equal("Level 1", GameObject.Find("LevelText").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void LevelOverScoresBadgesSavesOnlyABetterScoreAndMovesOn()
    {
        for (int level = 2; level <= 3; level++) Levels.Define(level);
        Assert.True(Levels.Play(Main, 2));
        Complete(landed: 1, waypoints: 1, score: 1500);
        Engine.Step();
        Assert.False(SceneManager.GetSceneByBuildIndex(2).isLoaded);
        string shown = Shown();
        Assert.Contains("LandedScore: \"1/1\"", shown);
        Assert.Contains("WaypointScore: \"1/2\"", shown);
        Assert.Contains("TotalScore: \"1500\"", shown);
        Assert.Contains("Badge2 (BadgeScoring)", shown);
        Assert.Contains("Badge3 (BadgeDefault)", shown);
        var saved = Main.SaveManager.saveFile.levels[1];
        Assert.True(saved.completed);
        Assert.Equal((2, 1500), (saved.stars, saved.score));

        Program.Click("RetryButton");
        Assert.Equal(2, Main.LevelManager._CurrentLevel);
        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Playing, 30));
        Complete(landed: 1, waypoints: 2, score: 1200);
        Assert.Equal(1500, Main.SaveManager.saveFile.levels[1].score);
        Program.Click("NextButton");
        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Playing, 30));
        Assert.Equal("Level 3", GameObject.Find("LevelText").GetComponent<TMP_Text>().text);

        Complete(landed: 1, waypoints: 2, score: 900);
        Main.LevelManager._CurrentLevel = 9;
        Program.Click("NextButton");
        Assert.NotNull(GameObject.Find("GameOverScreen"));
        string opened = Printed(() =>
        {
            for (int link = 1; link <= 3; link++) Program.Click("Link" + link);
        });
        Assert.Equal(3, opened.Split("OpenURL https://").Length - 1);
    }

    void Complete(int landed, int waypoints, int score)
    {
        var goals = Main.LevelManager.GetGoalsForLevel();
        goals.First(g => g.Type == Goal.GoalType.Landed).Current = landed;
        goals.First(g => g.Type == Goal.GoalType.Waypoints).Current = waypoints;
        Main.LevelManager.CurrentScore = score;
        Main.LevelManager.LevelPassed = true;
        Main.GameManager.ChangeState(GameState.LevelCompleted);
    }

    [Fact]
    public void PauseHidesThePlayViewsAndSettingsSetVolumesAndSensitivity()
    {
        Levels.Define(2);
        Assert.True(Levels.Play(Main, 2));
        Engine.Step();
        Assert.Null(GameObject.Find("MatchingBG"));
        Assert.False(Main.AudioManager.plane.mute);
        Program.Click("PauseButton");
        Assert.Equal(GameState.Paused, Main.GameManager.State);
        Assert.Null(GameObject.Find("TakeoffButton"));
        Assert.Null(GameObject.Find("AtcView"));
        Assert.True(Main.AudioManager.plane.mute);

        Program.Click("SettingsButton");
        Assert.NotNull(GameObject.Find("TestingToggle"));
        GameObject.Find("MasterVolume").GetComponent<Slider>().value = 0.5f;
        Assert.Equal(0.25f, Main.AudioManager.plane.volume, 3);
        GameObject.Find("Sensitivity").GetComponent<Slider>().value = 0;
        Program.Click("BackButton");
        Program.Click("ResumeButton");
        Assert.Equal(0.1f, Main.LevelManager.acftSens, 3);
        Assert.NotNull(GameObject.Find("TakeoffButton"));
        Assert.NotNull(GameObject.Find("AtcView"));

        Program.Click("PauseButton");
        Program.Click("HowToPlayButton");
        Assert.Equal(GameState.Freeze, Main.GameManager.State);
        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Paused, 10));
        Assert.NotNull(GameObject.Find("PauseScreen"));
    }

    [Fact]
    public void TestingToggleIsHiddenInReleaseBuilds()
    {
        Levels.Define(2);
        Assert.True(Levels.Play(Main, 2));
        Main.Debugging.buildType = BuildType.Release;
        Program.Click("PauseButton");
        Program.Click("SettingsButton");
        Assert.Null(GameObject.Find("TestingToggle"));
    }

    [Fact]
    public void BackToMenuResetsTheLevelAndUnloadsItsSceneOnce()
    {
        Levels.Define(2);
        Assert.True(Levels.Play(Main, 2));
        Program.Click("PauseButton");
        Program.Click("MenuButton");
        Assert.Equal(GameState.Menu, Main.GameManager.State);
        Assert.Null(GameObject.Find("TakeoffButton"));
        Main.MenuManager.BtnMenuClick();
        Engine.Step();
        Assert.False(SceneManager.GetSceneByBuildIndex(2).isLoaded);
        Assert.Null(GameObject.Find("LevelDefinition"));
        Assert.Contains("MainMenuPanel", Shown());
    }

    [Fact]
    public void ScoreDisplayCountsTowardTheScoreAndShowsItWhenReEnabled()
    {
        Levels.Define(2);
        Assert.True(Levels.Play(Main, 2));
        var text = GameObject.Find("ScoreText").GetComponent<TMP_Text>();
        Main.LevelManager.QuizMatchFound(1);
        Engine.Step(4);
        int shown = int.Parse(text.text);
        Assert.InRange(shown, 10, 490);
        Assert.Equal(0, shown % 10);
        Assert.True(Engine.StepUntil(() => text.text == "500", 10));

        Main.LevelManager.UpdateScore(-500);
        Assert.Equal("250", text.text);
        Assert.True(Engine.StepUntil(() => text.text == "0", 10));

        GameObject.Find("StatsPanel").SetActive(false);
        Main.LevelManager.QuizMatchFound(2);
        GameObject.Find("Canvas").transform.Find("StatsPanel").gameObject.SetActive(true);
        Assert.Equal("250", text.text);
    }
}
