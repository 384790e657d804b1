/*
 * Builds the whole main scene in code. Channels creates one event channel asset per field, and
 * MainScene.Load hands Build to SceneManager.LoadMainScene. Build sets up layer names, prefabs,
 * managers, the camera, audio, the canvas and every panel, then the LevelManager, MenuManager and
 * VideoManager that need those panels. The order matters: each manager is added after the objects
 * it refers to, and buttons that call manager methods get their listeners once that manager
 * exists. Objects are linked through named fields, button listeners and Listen joins to channels,
 * and Find looks up children by name.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using static Kit;

/// <summary>
/// The project's event channel assets, shared by the main scene and the level scenes.
/// </summary>
public class Channels
{
    /// <summary>
    /// The field initializers run for each new Channels, so every instance owns its own assets. A
    /// sender and a listener reach each other only through the same instance.
    /// </summary>
    public readonly IntEventChannel GamePaused = Asset<IntEventChannel>("GamePaused");
    public readonly IntEventChannel SaveUpdated = Asset<IntEventChannel>("SaveUpdated");
    public readonly IntEventChannel LevelSelected = Asset<IntEventChannel>("LevelSelected");
    public readonly IntEventChannel ScoreUpdated = Asset<IntEventChannel>("ScoreUpdated");
    public readonly BoolEventChannel LoadedLevel = Asset<BoolEventChannel>("LoadedLevel");
    public readonly IntEventChannel UpdatedCam = Asset<IntEventChannel>("UpdatedCam");
    public readonly IntEventChannel FullVideoLoaded = Asset<IntEventChannel>("FullVideoLoaded");
    public readonly IntEventChannel FullVideoEnd = Asset<IntEventChannel>("FullVideoEnd");
    public readonly IntEventChannel ErrorVideoEnd = Asset<IntEventChannel>("ErrorVideoEnd");
    public readonly GameObjectEventChannel AircraftLoaded = Asset<GameObjectEventChannel>("AircraftLoaded");
    public readonly GameObjectEventChannel AircraftLanded = Asset<GameObjectEventChannel>("AircraftLanded");
    public readonly GameObjectEventChannel AircraftSelected = Asset<GameObjectEventChannel>("AircraftSelected");
    public readonly GameObjectEventChannel WaypointHit = Asset<GameObjectEventChannel>("WaypointHit");
    public readonly GameObjectEventChannel WaypointLoaded = Asset<GameObjectEventChannel>("WaypointLoaded");
    public readonly IntEventChannel QuizWaypoint = Asset<IntEventChannel>("QuizWaypoint");
    public readonly IntEventChannel QuizAnswered = Asset<IntEventChannel>("QuizAnswered");
    public readonly BoolEventChannel TaxiReady = Asset<BoolEventChannel>("TaxiReady");
    public readonly IntEventChannel Traffic = Asset<IntEventChannel>("Traffic");
    public readonly IntEventChannel LandingRunway = Asset<IntEventChannel>("LandingRunway");
    public readonly IntEventChannel DepartureRunway = Asset<IntEventChannel>("DepartureRunway");
    public readonly IntEventChannel TaxiwayClicked = Asset<IntEventChannel>("TaxiwayClicked");
    public readonly IntEventChannel TaxiwayAdded = Asset<IntEventChannel>("TaxiwayAdded");
    public readonly StringEventChannel TaxiError = Asset<StringEventChannel>("TaxiError");
    public readonly GameObjectEventChannel FinishTaxi = Asset<GameObjectEventChannel>("FinishTaxi");
    public readonly GameObjectEventChannel CrossRunway = Asset<GameObjectEventChannel>("CrossRunway");
    public readonly FloatEventChannel ZoomLevel = Asset<FloatEventChannel>("ZoomLevel");
}

/// <summary>
/// The main scene as the engine's player loads it at start: the managers, the camera, the menus and
/// panels, the video players and the event listeners that join them.
/// </summary>
public class MainScene
{
    /// <summary>
    /// It is created in the field initializer, before Build runs, so every Build step can use the
    /// channels.
    /// </summary>
    public readonly Channels Channels = new Channels();
    /// <summary>
    /// These public fields stay null until Build runs, and they are filled in during it.
    /// </summary>
    public GameManager GameManager;
    public LevelManager LevelManager;
    public MenuManager MenuManager;
    public SaveManager SaveManager;
    public AudioManager AudioManager;
    public VideoManager VideoManager;
    public Debugging Debugging;
    public Camera MainCamera;
    public GameObject Canvas;
    public GameObject RadarLabel;
    public GameObject TrailPlayer;
    public GameObject PointsPopup;

    /// <summary>Builds and loads the main scene; its Start messages run on the first frame.</summary>
    public static MainScene Load()
    {
        var scene = new MainScene();
        // Build is passed as a delegate, so the returned scene's fields are set only once
        // LoadMainScene runs it.
        SceneManager.LoadMainScene(scene.Build);
        return scene;
    }

    void Build()
    {
        // Names layer indices 8, 9 and 10 before any object is built.
        LayerMask.Names[8] = "Player";
        LayerMask.Names[9] = "MatchingCharacter";
        LayerMask.Names[10] = "MatchingEnter";
        // Prefabs are built first because PointsPopup goes into LevelManager and QuizMenu further
        // down.
        BuildPrefabs();

        Debugging = Add<Debugging>(Node("Debugging"), ("buildType", BuildType.Build));
        // Intro, Freeze and Paused make up the GameState list given to the GameManager as
        // PauseStates.
        GameManager = Add<GameManager>(Node("GameManager"),
            ("PauseStates", new List<GameState> { GameState.Intro, GameState.Freeze, GameState.Paused }),
            ("gamePausedChannel", Channels.GamePaused));
        // The bool carried by LoadedLevel is dropped, and LevelLoaded takes no argument.
        Listen(GameManager.gameObject, Channels.LoadedLevel, _ => GameManager.LevelLoaded());
        SaveManager = Add<SaveManager>(Node("SaveManager"), ("saveUpdatedChannel", Channels.SaveUpdated));

        var cameraObject = Node("Main Camera");
        cameraObject.tag = "MainCamera";
        // At y = 160 with a 90 degree turn about X, the camera looks straight down onto the ground
        // plane.
        cameraObject.transform.position = new Vector3(0, 160, 0);
        cameraObject.transform.rotation = Quaternion.Euler(90, 0, 0);
        // An orthographicSize of 150 gives a view 300 units tall when the camera renders
        // orthographically.
        MainCamera = Add<Camera>(cameraObject, ("orthographicSize", 150f));
        cameraObject.AddComponent<CameraControl>();

        Add<EventSystem>(Node("EventSystem"));
        Add<Konami>(Node("Konami"));
        Add<AirTrafficController>(Node("AirTrafficController"), ("trafficChannel", Channels.Traffic));

        var audio = Node("AudioManager");
        // Each source sits on its own child object under AudioManager, with the given volume.
        AudioSource Source(string name, float volume) => Add<AudioSource>(Node(name, audio.transform), ("volume", volume));
        // The volumes 0.5, 0.5, 0.8, 1 and 1 match the starting values of the pause panel's music,
        // plane, effects, ATC and video sliders.
        AudioManager = Add<AudioManager>(audio, ("music", Source("Music", 0.5f)), ("plane", Source("Plane", 0.5f)),
            ("effects", Source("Effects", 0.8f)), ("atc", Source("ATC", 1f)), ("video", Source("Video", 1f)));

        // With anchors from 0 to 1 and a zero size, the rect takes exactly its parent's area.
        Canvas = Ui("Canvas", null, true, 0, 0);
        var rect = (RectTransform)Canvas.transform;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        Canvas.AddComponent<GraphicRaycaster>();
        // The component is given the canvas's own RectTransform as its "me" field.
        Add<CanvasSetActiveCam>(Canvas, ("me", rect));
        Listen(Canvas, Channels.UpdatedCam, _ => Canvas.GetComponent<CanvasSetActiveCam>().ActiveCamUpdated());

        // Panels are built before the managers that store them. Creation order also fixes their
        // child order under the canvas, which is the order Show prints them in.
        var mainMenu = BuildMainMenu();
        var stats = BuildStatsPanel();
        var levelCompleted = BuildLevelCompletedPanel();
        // The loading panel starts hidden, and it also goes to VideoManager as its loadScreen.
        var loading = Ui("LoadingPanel", Canvas.transform, false, 1920, 1080);
        Text(loading.transform, "LoadingText", "Loading...");
        var pause = BuildPausePanel();
        var (fullVideo, errorVideo) = BuildVideoPlayers();

        // Both buttons start inactive with no click listener; LevelManager's handlers are joined
        // once it exists.
        var takeoff = Button(Canvas.transform, "TakeoffButton", null, "Cleared for takeoff", false);
        var taxiGo = Button(Canvas.transform, "TaxiGoButton", null, "Taxi", false);
        var atcView = Ui("AtcView", Canvas.transform, false);
        var minimapView = Ui("MinimapView", Canvas.transform, false);
        // The ATC panel is built first because the OpenATC button's action captures it.
        var atcPanel = BuildATCPanel();
        Button(stats.transform, "OpenATC", () => atcPanel.SetActive(true), "ATC");
        // The zoom slider runs from the default minimum of 0 to 30 and starts at 30. Each change
        // goes straight into ZoomLevel, which the trail prefab listens to.
        Slider(stats.transform, "ZoomSlider", 30, 30, Channels.ZoomLevel.Invoke);
        var pointsCanvas = Ui("PointsCanvas", Canvas.transform);
        Add<GamePanel>(stats, ("ATCPanel", atcPanel), ("MatchingBG", Ui("MatchingBG", stats.transform, false)));

        var levelManagerObject = Node("LevelManager");
        // The stat texts are looked up by the names given in BuildStatsPanel. A renamed text makes
        // Find return null and throw here.
        LevelManager = Add<LevelManager>(levelManagerObject,
            ("_CurrentLevel", 1),
            ("_StatText_Score", Find<TextMeshProUGUI>(stats, "ScoreText")),
            ("_StatText_Landed", Find<TextMeshProUGUI>(stats, "LandedText")),
            ("_StatText_Remaining", Find<TextMeshProUGUI>(stats, "RemainingText")),
            ("_StatText_Level", Find<TextMeshProUGUI>(stats, "LevelText")),
            ("scoreUpdatedChannel", Channels.ScoreUpdated),
            ("loadedLevelChannel", Channels.LoadedLevel),
            ("updatedCamChannel", Channels.UpdatedCam),
            ("_MainCamera", cameraObject),
            ("activeCamera", MainCamera),
            ("PointsLanded", PointsPopup),
            ("_ClearedForTakeoffBtn", takeoff.gameObject),
            ("_TaxiGoBtn", taxiGo.gameObject),
            ("_AtcView", atcView),
            ("_MinimapView", minimapView),
            ("_ATCPanel", atcPanel),
            ("_StatsPanel", stats),
            ("_LevelCompletedVideo", Find<VideoPlayer>(levelCompleted, "LevelCompletedVideo")),
            ("PointsCanvas", pointsCanvas));
        // Both buttons were built with null actions and get LevelManager's handlers only now.
        takeoff.onClick.AddListener(LevelManager.ClearedForTakeoff_OnClick);
        taxiGo.onClick.AddListener(LevelManager.TaxiGoBtnClicked);
        // The view button is built here rather than with the stats panel because it needs
        // LevelManager.SwitchView.
        Button(stats.transform, "SwitchViewButton", LevelManager.SwitchView, "View");
        Listen(levelManagerObject, Channels.GamePaused, LevelManager.GamePause);
        Listen(levelManagerObject, Channels.AircraftLoaded, LevelManager.AircraftLoadedIntoScene);
        Listen(levelManagerObject, Channels.AircraftLanded, LevelManager.AircraftLandedSuccess);
        Listen(levelManagerObject, Channels.AircraftSelected, LevelManager.AircraftSelected);
        // The waypoint object passed by the channel is dropped.
        Listen(levelManagerObject, Channels.WaypointHit, _ => LevelManager.AircraftHitWaypoint());
        Listen(levelManagerObject, Channels.WaypointLoaded, LevelManager.WaypointLoadedIntoScene);
        Listen(levelManagerObject, Channels.ErrorVideoEnd, LevelManager.ErrorVideoOver);
        // The bool from TaxiReady goes to TaxiGoBtn.
        Listen(levelManagerObject, Channels.TaxiReady, LevelManager.TaxiGoBtn);

        var menuManagerObject = Node("MenuManager");
        MenuManager = Add<MenuManager>(menuManagerObject, ("_MainMenuPanel", mainMenu), ("_StatsPanel", stats),
            ("_LevelCompletedPanel", levelCompleted), ("_LoadingPanel", loading), ("_PausePanel", pause));
        // The chosen level number from LevelSelected goes to LevelClick. The level-complete panel
        // sends on this same channel.
        Listen(menuManagerObject, Channels.LevelSelected, level => MenuManager.LevelClick(level));
        // PlayButton was built in BuildMainMenu with no action; its handler is joined here.
        Find<Button>(mainMenu, "PlayButton").onClick.AddListener(MenuManager.PlayBtnClick);
        Button(stats.transform, "PauseButton", MenuManager.BtnPauseClick, "Pause");
        // Both panels have a child named MenuButton. Each Find searches only under its own root,
        // so each gets its own button.
        Find<Button>(levelCompleted, "MenuButton").onClick.AddListener(MenuManager.BtnMenuClick);
        Find<Button>(pause, "MenuButton").onClick.AddListener(MenuManager.BtnMenuClick);

        var videoManagerObject = Node("VideoManager");
        // The loading panel is also the screen shown while a fullscreen video loads.
        VideoManager = Add<VideoManager>(videoManagerObject, ("fullVidPlayer", fullVideo), ("errorVidPlayer", errorVideo), ("loadScreen", loading));
        // ErrorVideoEnd has two listeners, LevelManager.ErrorVideoOver and
        // VideoManager.EndErrorVideo.
        Listen(videoManagerObject, Channels.FullVideoLoaded, VideoManager.PlayFullscreenVideo);
        Listen(videoManagerObject, Channels.FullVideoEnd, VideoManager.EndFullscreenVideo);
        Listen(videoManagerObject, Channels.ErrorVideoEnd, VideoManager.EndErrorVideo);

        // The quiz menu is built last, so it is the canvas's last child.
        BuildQuizMenu();
    }

    void BuildPrefabs()
    {
        // The popup is a text object with no parent, holding "+".
        PointsPopup = Engine.Prefab(() => Text(null, "PointsPopup", "+").gameObject);
        RadarLabel = Engine.Prefab(() =>
        {
            var label = Node("RadarLabel");
            var info = Node("InfoText", label.transform);
            // The label's text children are named Callsign, Heading and Altitude, and each is
            // given to the ATCRadar field of matching role.
            Add<ATCRadar>(label, ("InfoText", info), ("txtCallsign", Text(info.transform, "Callsign")),
                ("heading", Text(info.transform, "Heading")), ("altitude", Text(info.transform, "Altitude")));
            return label;
        });
        TrailPlayer = Engine.Prefab(() =>
        {
            var trail = Node("TrailPlayer");
            trail.AddComponent<MeshRenderer>();
            trail.AddComponent<SplineTrailRenderer>();
            // The zoom listener is added as part of the trail template. It joins ZoomLevel to the
            // template's own SplineTrailZoomScale.
            Listen(trail, Channels.ZoomLevel, trail.AddComponent<SplineTrailZoomScale>().ZoomLevelChanged);
            return trail;
        });
        // The trail template is registered under the name "TrailPlayer".
        Resources.Register("TrailPlayer", TrailPlayer);
    }

    GameObject BuildMainMenu()
    {
        // The menu panel is 1920 by 1080 and starts active.
        var menu = Ui("MainMenuPanel", Canvas.transform, true, 1920, 1080);
        // The two star sprites are made in code and carry only a name.
        var grey = new Sprite { name = "GreyStar" };
        var gold = new Sprite { name = "GoldStar" };
        var controller = menu.AddComponent<MenuLevelController>();
        for (int group = 1; group <= 3; group++)
        {
            // A copy is needed because a lambda captures the for variable itself. Without it,
            // every tab would call UpdateLevels(4), the value left when the loop ends.
            int g = group;
            Button(menu.transform, "Level" + group + "Tab", () => controller.UpdateLevels(g), "Level " + group);
        }
        // Letters A, B and C pair with sublevels 1, 2 and 3, so LevelB's button calls
        // PlayLevel(2).
        foreach (var (letter, sublevel) in new[] { ("A", 1), ("B", 2), ("C", 3) })
        {
            var holder = Ui("Level" + letter + "Panel", menu.transform);
            var button = Button(holder.transform, "Level" + letter, () => controller.PlayLevel(sublevel));
            // The field names are built from the letter: for "B" they are lvlB, lvlBTitle,
            // lvlBDesc and lvlBScore.
            Set(controller, ("lvl" + letter, button), ("lvl" + letter + "Title", Text(holder.transform, "Title")),
                ("lvl" + letter + "Desc", Text(holder.transform, "Description")), ("lvl" + letter + "Score", Text(holder.transform, "Score")));
            // Star fields lvlAStar1 to lvlCStar3 each get an image that starts with the grey
            // sprite.
            for (int star = 1; star <= 3; star++) Set(controller, ("lvl" + letter + "Star" + star, Image(holder.transform, "Star" + star, grey)));
            // Only the C holder is stored on the controller, as lvlCPanel.
            if (letter == "C") Set(controller, ("lvlCPanel", holder));
        }
        Set(controller, ("greyStar", grey), ("goldStar", gold), ("levelSelectedIntChannel", Channels.LevelSelected));
        Listen(menu, Channels.SaveUpdated, controller.SaveDataUpdated);
        // PlayButton's click action is joined later in Build, once MenuManager exists.
        Button(menu.transform, "PlayButton", null, "Play");
        return menu;
    }

    GameObject BuildStatsPanel()
    {
        // The stats bar is 1920 by 80 and starts hidden.
        var stats = Ui("StatsPanel", Canvas.transform, false, 1920, 80);
        // Each stat is a box with one text child. LevelManager later finds those texts by
        // textName.
        GameObject Stat(string name, string textName)
        {
            var box = Ui(name, stats.transform);
            Text(box.transform, textName);
            return box;
        }
        var score = Stat("Score", "ScoreText");
        Add<StatsPanel>(stats, ("goScore", score), ("goLanded", Stat("Landed", "LandedText")),
            ("goRemaining", Stat("Remaining", "RemainingText")), ("goLevel", Stat("Level", "LevelText")));
        // scoreUpdate gets the same ScoreText object that LevelManager gets as _StatText_Score, so
        // two components write to one text.
        var display = Add<scoreUpdate>(score, ("scoreText", Find<TextMeshProUGUI>(score, "ScoreText")));
        Listen(score, Channels.ScoreUpdated, display.UpdateScore);
        return stats;
    }

    GameObject BuildLevelCompletedPanel()
    {
        // The panel starts hidden. Its continue screen starts shown, and its game-over screen
        // starts hidden.
        var panel = Ui("LevelCompletedPanel", Canvas.transform, false, 1920, 1080);
        var badgeDefault = new Sprite { name = "BadgeDefault" };
        var continueScreen = Ui("GameContinueScreen", panel.transform);
        var gameOver = Ui("GameOverScreen", panel.transform, false);
        var checkpointsBox = Ui("CheckpointsBox", continueScreen.transform);
        var landed = Ui("Landed", checkpointsBox.transform);
        var checkpoint = Ui("Checkpoints", checkpointsBox.transform);
        var bonus = Ui("Bonus", continueScreen.transform);
        // All three badges start with the default badge sprite. _PlayButtonChannel is the menu's
        // LevelSelected channel.
        var levelOver = Add<LevelOver>(panel,
            ("_Badge1", Image(continueScreen.transform, "Badge1", badgeDefault)),
            ("_Badge2", Image(continueScreen.transform, "Badge2", badgeDefault)),
            ("_Badge3", Image(continueScreen.transform, "Badge3", badgeDefault)),
            ("goCheckpointsBox", checkpointsBox), ("goLanded", landed), ("goCheckpoint", checkpoint), ("goBonus", bonus),
            ("_BadgeDefault", badgeDefault), ("_BadgeScoring", new Sprite { name = "BadgeScoring" }),
            ("_ScoreLanded", Text(landed.transform, "LandedScore")),
            ("_ScoreWaypoints", Text(checkpoint.transform, "WaypointScore")),
            ("_ScoreBonusPoints", Text(bonus.transform, "BonusScore")),
            ("_ScoreTotalPoints", Text(continueScreen.transform, "TotalScore")),
            ("_PlayButtonChannel", Channels.LevelSelected),
            ("_GameContinueScreen", continueScreen), ("_GameOverScreen", gameOver));
        // The Next button is built after LevelOver exists, since its action is
        // levelOver.PlayClick.
        Set(levelOver, ("nextButton", Button(continueScreen.transform, "NextButton", levelOver.PlayClick, "Next")));
        Button(continueScreen.transform, "RetryButton", levelOver.RetryLevelBtnClick, "Retry");
        // The Menu button gets MenuManager.BtnMenuClick in Build.
        Button(panel.transform, "MenuButton", null, "Menu");
        for (int link = 1; link <= 3; link++)
        {
            // Copied for the same capture reason as the level tabs, so Link2 calls LinkClick(2).
            int id = link;
            Button(gameOver.transform, "Link" + link, () => levelOver.LinkClick(id), "Link " + link);
        }
        // The video sits on a plain node, not a UI object, and Build finds it by the name
        // LevelCompletedVideo.
        Add<VideoPlayer>(Node("LevelCompletedVideo", panel.transform));
        return panel;
    }

    GameObject BuildPausePanel()
    {
        var panel = Ui("PausePanel", Canvas.transform, false, 1920, 1080);
        // PauseManager is added before the buttons because their actions are its methods.
        var manager = panel.AddComponent<PauseManager>();
        var pauseScreen = Ui("PauseScreen", panel.transform);
        var settings = Ui("SettingsScreen", panel.transform, false);
        Button(pauseScreen.transform, "ResumeButton", manager.btnResumeClick, "Resume");
        Button(pauseScreen.transform, "HowToPlayButton", manager.btnHowToPlayClick, "How to play");
        Button(pauseScreen.transform, "IntroButton", manager.btnIntroClick, "Intro");
        Button(pauseScreen.transform, "SettingsButton", manager.btnSettingsClick, "Settings");
        // This MenuButton also gets MenuManager.BtnMenuClick in Build.
        Button(pauseScreen.transform, "MenuButton", null, "Menu");
        Button(settings.transform, "BackButton", manager.btnBackClick, "Back");
        // Each volume slider runs from 0 to 1. Every move calls sliderMove, and the new value is
        // dropped.
        Slider Volume(string name, float value) => Slider(settings.transform, name, 1, value, _ => manager.sliderMove());
        var testing = Ui("TestingToggle", settings.transform).AddComponent<Toggle>();
        // The sensitivity slider runs to 2, starts at 0.65 and has no change action.
        Set(manager, ("chkTesting", testing), ("pauseScreen", pauseScreen), ("settingsScreen", settings),
            ("sldMasterVol", Volume("MasterVolume", 1)), ("sldMusicVol", Volume("MusicVolume", 0.5f)),
            ("sldPlaneVol", Volume("PlaneVolume", 0.5f)), ("sldEffectsVol", Volume("EffectsVolume", 0.8f)),
            ("sldATCVol", Volume("ATCVolume", 1)), ("sldVideoVol", Volume("VideoVolume", 1)),
            ("sldSens", Slider(settings.transform, "Sensitivity", 2, 0.65f)));
        return panel;
    }

    (GameObject full, GameObject error) BuildVideoPlayers()
    {
        // Both video screens are full-size canvas children that start hidden.
        var full = Ui("FullscreenVideo", Canvas.transform, false, 1920, 1080);
        VideoPlayer Video(GameObject on, string url = null)
        {
            var player = on.AddComponent<VideoPlayer>();
            // A null url leaves the player without a source.
            player.url = url;
            return player;
        }
        var player = full.AddComponent<FullscreenVideoPlayer>();
        // The progress bar background is 800 by 20, 480 units below the centre. The bar and its
        // dot are children of it.
        var background = Ui("ProgressBarBG", full.transform, true, 800, 20, 0, -480);
        background.AddComponent<Image>();
        var playPause = Button(full.transform, "PlayPauseButton", player.PlayPauseClick);
        Button(full.transform, "SkipButton", player.SkipVideo, "Skip");
        // Only the game intro gets a url: the streaming assets path with "/Game_Intro.mp4". The
        // other three players have none.
        Set(player, ("vidGameIntro", Video(full, Application.streamingAssetsPath + "/Game_Intro.mp4")),
            ("vidLevelIntroFull", Video(full)), ("vidLevelIntro", Video(full)), ("vidLevelHowToPlay", Video(full)),
            ("vidLoadedChannel", Channels.FullVideoLoaded), ("vidEndChannel", Channels.FullVideoEnd),
            ("btnPlayPauseIcon", playPause.GetComponent<Image>()),
            ("PauseIcon", new Sprite { name = "PauseIcon" }), ("PlayIcon", new Sprite { name = "PlayIcon" }),
            ("darkenScreen", Ui("DarkenScreen", full.transform, false)), ("progressBarBG", background),
            ("progressBar", Ui("ProgressBar", background.transform, true, 800, 20)),
            ("progressDot", Ui("ProgressDot", background.transform, true, 20, 20)),
            ("vidOutput", Ui("VideoOutput", full.transform)));

        var error = Ui("ErrorVideo", Canvas.transform, false, 1920, 1080);
        var errorPlayer = error.AddComponent<ErrorVideoPlayer>();
        // The eight names drive the object names, fields and files. For "Storm" that is the child
        // StormVideo, the field vidStorm and the file Storm.mp4.
        foreach (var type in new[] { "OffCourse", "MissCheckpoint", "InsidePattern", "UnderTraffic", "NoiseLevel", "Wildlife", "Storm", "Terrain" })
        {
            var holder = Node(type + "Video", error.transform);
            Set(errorPlayer, ("vid" + type, holder.AddComponent<VideoPlayer>()));
            Add<ErrorVideoObject>(holder, ("videoFile", type + ".mp4"));
        }
        Set(errorPlayer, ("vidEndChannel", Channels.ErrorVideoEnd),
            ("vidOutput", Ui("VideoOutput", error.transform)), ("vidFrame", Ui("VideoFrame", error.transform)));
        return (full, error);
    }

    /// <summary>The ATC overlay: callsigns, tower and ground commands, radio contacts, runways, taxi route and pattern.</summary>
    GameObject BuildATCPanel()
    {
        // The overlay is full size and starts hidden.
        var panel = Ui("ATCPanel", Canvas.transform, false, 1920, 1080);
        var atc = panel.AddComponent<ATCPanel>();
        GameObject Sub(string name) => Ui(name, panel.transform);
        var callsigns = Sub("Callsigns");
        // The five taxi and pattern channels here are new assets, not members of Channels.
        // RadarView and TowerView go on the canvas, not inside this panel.
        var fields = new List<(string, object)> { ("radarView", Ui("RadarView", Canvas.transform, false)), ("landingRunway", Channels.LandingRunway),
            ("departureRunway", Channels.DepartureRunway), ("TaxiwayClicked", Channels.TaxiwayClicked), ("EnableTaxiButtons", Asset<BoolEventChannel>("EnableTaxiButtons")),
            ("DisableTaxiButton", Asset<IntEventChannel>("DisableTaxiButton")), ("ResetTaxiButtons", Asset<IntEventChannel>("ResetTaxiButtons")),
            ("AcceptTaxi", Asset<IntEventChannel>("AcceptTaxi")), ("NoiseAbatement", Asset<IntEventChannel>("NoiseAbatement")), ("EnablePattern", Asset<BoolEventChannel>("EnablePattern")),
            ("pnlCallsigns", callsigns), ("btnRadar", Button(panel.transform, "Radar", atc.btnRadar_Click, "Radar").gameObject),
            ("ATCView", Ui("TowerView", Canvas.transform, false)) };
        for (int i = 1; i <= 5; i++)
        {
            // The buttons are numbered 1 to 5 but pass indices 0 to 4, so Callsign1 calls
            // btnCallsign_Click(0).
            int index = i - 1;
            var button = Button(callsigns.transform, "Callsign" + i, () => atc.btnCallsign_Click(index), "");
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -390);
            fields.Add(("btnCallsign" + i, button.gameObject));
        }
        var tower = Sub("TowerCommands");
        // The ground flag picks btnGroundCommand_Click or btnTowerCommand_Click, and both get the
        // command as an int. The button's label is its name.
        GameObject Command(GameObject on, string name, ATCCommand command, bool ground = false) => Button(on.transform, name,
            () => { if (ground) atc.btnGroundCommand_Click((int)command); else atc.btnTowerCommand_Click((int)command); }, name).gameObject;
        fields.AddRange(new (string, object)[] { ("pnlTowerCommand", tower), ("btnTCancel", Button(tower.transform, "Cancel", atc.btnCancel_Click).gameObject),
            ("btnTLand", Command(tower, "Land", ATCCommand.Land)), ("btnTTakeoff", Command(tower, "Takeoff", ATCCommand.Takeoff)),
            ("btnTRadio", Command(tower, "TowerRadio", ATCCommand.Radio)), ("btnTPattern", Command(tower, "Pattern", ATCCommand.Pattern)),
            ("btnTContinue", Command(tower, "Continue", ATCCommand.ContinueTaxi)) });
        // Noise, Taxi and GroundRadio are wired to the panel but not stored in any field.
        Command(tower, "Noise", ATCCommand.Noise);
        var ground = Sub("GroundCommands");
        Command(ground, "Taxi", ATCCommand.Taxi, ground: true);
        Command(ground, "GroundRadio", ATCCommand.Radio, ground: true);
        Button(ground.transform, "GroundCancel", atc.btnCancel_Click);
        var radio = Sub("Radio");
        // One Contact button per ATCRole value, each passing that role as an int.
        foreach (ATCRole role in System.Enum.GetValues(typeof(ATCRole))) Button(radio.transform, "Contact" + role, () => atc.btnRadio_Click((int)role));
        var runway = Sub("RunwayChoice");
        // Four runway buttons pass their numbers 9, 18, 27 and 36.
        foreach (int n in new[] { 9, 18, 27, 36 }) Button(runway.transform, "Runway" + n, () => atc.btnRunway_Click(n));
        var taxi = Sub("TaxiRoute");
        foreach (var taxiway in new[] { Taxiway.Terminal, Taxiway.Alpha, Taxiway.A_Entrance, Taxiway.A1_Exit })
            Add<TaxiButton>(Button(taxi.transform, "Taxi" + taxiway, () => Channels.TaxiwayClicked.Invoke((int)taxiway)).gameObject, ("taxiway", taxiway));
        Button(taxi.transform, "TaxiReset", atc.btnTaxiReset_Click);
        var pattern = Sub("PatternChoice");
        Button(pattern.transform, "LeftPattern", () => atc.btnPattern_Click(true));
        Button(pattern.transform, "RightPattern", () => atc.btnPattern_Click(false));
        fields.AddRange(new (string, object)[] { ("pnlPattern", pattern), ("pnlGroundCommand", ground), ("pnlRadio", radio), ("pnlRunway", runway),
            ("pnlTaxi", taxi), ("txtTaxi", Text(taxi.transform, "TaxiText")), ("txtError", Text(panel.transform, "ErrorText")) });
        // All gathered fields are applied at once, in list order.
        Set(atc, fields.ToArray());
        // Its listeners wake, and so register, when the panel is first opened.
        Listen(panel, Channels.FinishTaxi, _ => atc.PlaneFinishTaxi());
        Listen(panel, Channels.CrossRunway, _ => atc.PlaneNeedsCrossRunway());
        // TaxiwayAdded's int and TaxiError's string go to the panel unchanged.
        Listen(panel, Channels.TaxiwayAdded, atc.TaxiwayAdded);
        Listen(panel, Channels.TaxiError, atc.ErrorText);
        return panel;
    }

    void BuildQuizMenu()
    {
        // The quiz holder is active, and its QuizPanel starts hidden.
        var quiz = Ui("QuizMenu", Canvas.transform);
        var menu = Ui("QuizPanel", quiz.transform, false);
        var quizMenu = quiz.AddComponent<QuizMenu>();
        // Correct and incorrect answers both use the one PointsPopup prefab.
        Set(quizMenu, ("objMenu", menu), ("answeredQuiz", Channels.QuizAnswered),
            ("PointsCorrect", PointsPopup), ("PointsIncorrect", PointsPopup),
            ("imgQuizHolder", Image(menu.transform, "QuizHolder")),
            ("spr5Choice", new Sprite { name = "FiveChoices" }), ("spr4Choice", new Sprite { name = "FourChoices" }),
            ("spr3Choice", new Sprite { name = "ThreeChoices" }), ("txtHeader", Text(menu.transform, "Header")),
            ("correctSound", Resources.Load<AudioClip>("Audio/Effects/Correct")));
        // The buttons are Answer1 to Answer5 and pass 0 to 4. Each button's Choice text becomes
        // txtChoice1 to txtChoice5.
        for (int choice = 1; choice <= 5; choice++)
        {
            int answer = choice - 1;
            var button = Button(menu.transform, "Answer" + choice, () => quizMenu.AnswerClick(answer));
            Set(quizMenu, ("txtChoice" + choice, Text(button.transform, "Choice")));
        }
        // QuizWaypoint's int goes to HitQuizBox.
        Listen(quiz, Channels.QuizWaypoint, quizMenu.HitQuizBox);
    }

    /// <summary>
    /// Searches the root and all its descendants, including inactive ones, and takes the first with
    /// that name. No match throws a NullReferenceException, and a match without a T component
    /// returns null.
    /// </summary>
    public static T Find<T>(GameObject root, string name) where T : Component =>
        System.Array.Find(root.GetComponentsInChildren<Transform>(true), t => t.name == name).GetComponent<T>();
}
