/*
 * Drives the game from the menu through a level's start, pause, settings and return to the menu,
 * clicking buttons by name and checking the game state, the objects found and the canvas as shown.
 * Each test calls Levels.Define before the level loads, so the level scene has content, and
 * Levels.Play selects a level and runs frames until play begins. The video checks rely on the
 * VideoPlayer defined here, which prepares a url on the next frame and moves one video frame per
 * engine frame.
 */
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
        // Index 0 is the intro shown first. Index 1 is the level's own intro, prepared while the
        // first plays, and the asserts below depend on that order.
        var players = video.GetComponents<VideoPlayer>();
        Assert.True(Engine.StepUntil(() => players[0].isPlaying));
        Assert.Null(GameObject.Find("LoadingPanel"));
        // Ten frames into a video of 100 frames, the bar's x scale is near 0.1, so 0.05 leaves
        // room for the frame that starting used.
        Engine.Step(10);
        Assert.True(GameObject.Find("ProgressBar").transform.localScale.x > 0.05f);
        Program.Click("PlayPauseButton");
        Assert.False(players[0].isPlaying);
        Program.Click("PlayPauseButton");
        Assert.True(players[0].isPlaying);
        // Pressed at the bar's left end and dragged half the screen: the video goes on from half way.
        var bar = GameObject.Find("ProgressBarBG").transform.position;
        // The drag moves half the screen width, and frameCount is 100 by default, so half way is
        // frame 50. The range 49 to 52 allows for the frames that Drag runs.
        Match.Drag(bar + new Vector3(-400, 0), bar + new Vector3(-400 + Screen.width / 2, 0));
        Assert.InRange(players[0].frame, 49, 52);
        Assert.True(players[0].isPlaying);
        // The level's intro is skipped once it is ready but before it shows: it never plays.
        Assert.True(Engine.StepUntil(() => players[1].isPrepared));
        Assert.NotNull(GameObject.Find("LoadingPanel"));
        // The second player is prepared while the loading panel still shows, so this Skip falls
        // between the intro being ready and it being shown.
        Program.Click("SkipButton");
        // 1.5 s gives the skipped video time to start, if it were going to.
        Engine.Wait(1.5f);
        Assert.False(players[1].isPlaying);

        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Playing));
        // The values read next come from the LevelDefinition that Levels.Define sets up for level
        // 1: TakeoffBtnLabel, MainCameraFOV used as the orthographic size, MainCameraXLimit, and
        // Id.
        Assert.Equal("Takeoff 1", GameObject.Find("TakeoffButton").GetComponentInChildren<TMP_Text>().text);
        Assert.Equal(120f, Main.MainCamera.orthographicSize);
        Assert.Equal(50f, CameraControl.Instance.xLimit);
        Assert.Contains("StatsPanel", Shown());
        Assert.Equal("Level 1", GameObject.Find("LevelText").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void PauseHidesThePlayViewsAndSettingsSetVolumesAndSensitivity()
    {
        Levels.Define(2);
        Assert.True(Levels.Play(Main, 2));
        Engine.Step();
        // MatchingBG belongs to the match level, so level 2 must not show it.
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
        // Master at 0.5 is expected to give a plane volume of 0.25, and music at 0.2 a music
        // volume of 0.1. The third argument compares to three decimals.
        Assert.Equal(0.25f, Main.AudioManager.plane.volume, 3);
        GameObject.Find("MusicVolume").GetComponent<Slider>().value = 0.2f;
        Assert.Equal(0.1f, Main.AudioManager.music.volume, 3);
        // Sensitivity is only checked after Back and Resume. The slider at 0 reads back as 0.1.
        GameObject.Find("Sensitivity").GetComponent<Slider>().value = 0;
        Program.Click("BackButton");
        Program.Click("ResumeButton");
        Assert.Equal(0.1f, Main.LevelManager.acftSens, 3);
        Assert.NotNull(GameObject.Find("TakeoffButton"));
        Assert.NotNull(GameObject.Find("AtcView"));

        Program.Click("PauseButton");
        Program.Click("HowToPlayButton");
        Assert.Equal(GameState.Freeze, Main.GameManager.State);
        // How to Play freezes the game, then returns to Paused with the pause screen within 10
        // seconds.
        Assert.True(Engine.StepUntil(() => Main.GameManager.State == GameState.Paused, 10));
        Assert.NotNull(GameObject.Find("PauseScreen"));
    }

    [Fact]
    public void TestingToggleIsHiddenInReleaseBuilds()
    {
        Levels.Define(2);
        Assert.True(Levels.Play(Main, 2));
        // This is set after the level plays, so the settings panel reads the build type when it
        // opens.
        Main.Debugging.buildType = BuildType.Release;
        Program.Click("PauseButton");
        Program.Click("SettingsButton");
        Assert.Null(GameObject.Find("TestingToggle"));
    }

    [Fact]
    public void BackToMenuResetsTheLevelAndUnloadsItsScene()
    {
        Levels.Define(2);
        Assert.True(Levels.Play(Main, 2));
        Program.Click("PauseButton");
        Program.Click("MenuButton");
        Assert.Equal(GameState.Menu, Main.GameManager.State);
        Assert.Null(GameObject.Find("TakeoffButton"));
        // The takeoff button is gone at once. The level scene and its LevelDefinition are gone
        // only after this frame.
        Engine.Step();
        Assert.False(SceneManager.GetSceneByBuildIndex(2).isLoaded);
        Assert.Null(GameObject.Find("LevelDefinition"));
        Assert.Contains("MainMenuPanel", Shown());
    }
}
