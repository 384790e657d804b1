using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Kit;

public class SceneScriptTests : GameTest
{
    static bool Lit(GameObject go) => go.GetComponent<Renderer>().material.IsKeywordEnabled("_EMISSION");

    T Built<T>(Func<T> build)
    {
        T made = default;
        Engine.Build(() => made = build());
        return made;
    }

    [Fact]
    public void TheOverviewCameraMovesAgainstADragTurnedByItsYawAndStopsAtItsLimits()
    {
        var control = CameraControl.Instance;
        Transform camera = control.transform;
        void Drag(float dx, float dy)
        {
            Input.SetMousePosition(new Vector3(500, 500));
            Input.SetMouseButton(0, true);
            Engine.Step();
            Input.SetMousePosition(new Vector3(500 + dx, 500 + dy));
            Engine.Step();
            Input.SetMouseButton(0, false);
            Engine.Step();
        }
        control.xLimit = 50;
        control.zLimit = 40;
        Drag(100, 0);
        Near(new Vector3(0, 160, 0), camera.position);
        control.canMoveCam = true;
        Drag(100, 0);
        Near(new Vector3(-15, 160, 0), camera.position);
        Drag(-100, 200);
        Near(new Vector3(0, 160, -30), camera.position);
        Drag(0, 100);
        Near(new Vector3(0, 160, -30), camera.position);
        camera.rotation = Quaternion.Euler(90, 90, 0);
        Drag(100, 0);
        Near(new Vector3(0, 160, -15), camera.position);
    }

    [Fact]
    public void SwitchViewTogglesTheCockpitOfTheFirstWaitingAircraftAndTheOverview()
    {
        AircraftPlayer aircraft = null;
        Levels.Define(2, content: () => aircraft = Pattern.Aircraft(Main, "Aircraft1", Vector3.zero, 90, 1));
        Assert.True(Levels.Play(Main, 2));
        var cockpit = aircraft.transform.Find("AircraftModel/PlaneCamera").gameObject;
        cockpit.GetComponent<Camera>().rect = new Rect(0.5f, 0, 0.5f, 1);
        Program.Click("SwitchViewButton");
        Assert.True(cockpit.activeSelf);
        Assert.False(Main.MainCamera.gameObject.activeSelf);
        var canvas = (RectTransform)Main.Canvas.transform;
        Assert.Equal((new Vector2(0.5f, 0), Vector2.one), (canvas.anchorMin, canvas.anchorMax));
        Program.Click("SwitchViewButton");
        Assert.False(cockpit.activeSelf);
        Assert.True(Main.MainCamera.gameObject.activeSelf);
        Main.LevelManager.MoveMainCamera(10, -999, 20, -999);
        Near(new Vector3(10, 160, 20), Main.MainCamera.transform.position);
        Assert.Equal(120, Main.MainCamera.orthographicSize);
    }

    [Fact]
    public void MouseLookTurnsWhileTheRightButtonIsHeldAndSnapsBack()
    {
        var look = Built(() => Add<MouseLook>(Node("Look")));
        Input.SetMouseButton(1, true);
        Engine.Step();
        Input.SetMousePosition(new Vector3(10, 5, 0));
        Engine.Step();
        Assert.Equal(new Vector3(360 - 10, 20, 0).ToString(), look.transform.eulerAngles.ToString());
        Input.SetMouseButton(1, false);
        Engine.Step();
        Assert.True(look.transform.rotation == Quaternion.identity);
    }

    [Fact]
    public void ZoomLevelsScaleAircraftLabelsAndTrails()
    {
        var aircraft = Built(() => Pattern.Aircraft(Main, "Aircraft1", Vector3.zero, 90, 1));
        var atc = Built(() => Add<AircraftATC>(Pattern.Aircraft(Main, "Aircraft2", Vector3.zero, 90, 2).gameObject,
            ("acPlayer", Pattern.Aircraft(Main, "Player2", Vector3.zero, 90, 3)), ("RadarLabel", Main.RadarLabel)));
        var label = Built(() => Add<ScaleBasedOnZoomLevel>(Node("Label")));
        aircraft.ZoomLevelChanged(15);
        atc.ZoomLevelChanged(40);
        label.ZoomLevelChanged(0);
        Assert.Equal(Vector3.one * 2, aircraft.transform.localScale);
        Assert.Equal(Vector3.one, atc.transform.localScale);
        Assert.Equal(Vector3.one * 0.12f, label.transform.localScale);
        aircraft.trail_player.GetComponent<SplineTrailZoomScale>().ZoomLevelChanged(15);
        Assert.Equal(0.18f, aircraft.trailReference.height, 3);
    }

    [Fact]
    public void LightsArrowsAndPointerHoverLightUpAndGoOut()
    {
        var toggle = Asset<IntEventChannel>("LandingArrowToggle");
        var hover = Asset<BoolEventChannel>("LightPoint");
        GameObject Lamp(string name, Transform parent = null) { var go = Node(name, parent); go.AddComponent<MeshRenderer>(); return go; }
        LandingArrow arrows = null;
        GameObject[] arrow = null;
        GameObject flasher = null, ring = null;
        Engine.Build(() =>
        {
            var root = Node("Arrows27");
            arrow = new[] { Node("A", root.transform), Node("B", root.transform), Node("C", root.transform) };
            foreach (var a in arrow) Lamp("Light", a.transform);
            arrows = Add<LandingArrow>(root, ("arrTrackArrows", arrow), ("runwayId", 27));
            Listen(root, toggle, arrows.ToggleRunwayArrowsById);
            flasher = Lamp("Warning");
            flasher.AddComponent<WarningFlash>();
            ring = Lamp("TrafficPoint");
            var light = ring.AddComponent<TrafficPoint_Ring>();
            Listen(ring, hover, light.TurnOnLight);
            Add<TrafficPatternButton>(Image(Main.Canvas.transform, "PatternButton").gameObject, ("lightPoint", hover));
        });
        bool ArrowLit(int i) => Lit(arrow[i].transform.GetChild(0).gameObject);
        toggle.Invoke(9);
        Assert.False(arrow[0].activeSelf);
        toggle.Invoke(27);
        Assert.True(arrow.All(a => a.activeSelf));
        Engine.Wait(0.5f);
        Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(ArrowLit));
        Engine.Wait(1);
        Assert.Equal(new[] { false, false, true }, new[] { 0, 1, 2 }.Select(ArrowLit));
        toggle.Invoke(27);
        Assert.False(arrow[0].activeSelf);

        Engine.Wait(3);
        bool first = Lit(flasher);
        Engine.Wait(0.8f);
        Assert.NotEqual(first, Lit(flasher));
        flasher.SetActive(false);
        Assert.False(Lit(flasher));

        Input.SetMousePosition(new Vector3(960, 540));
        Engine.Step(2);
        Assert.True(Lit(ring));
        Input.SetMousePosition(new Vector3(10, 10));
        Engine.Step(2);
        Assert.False(Lit(ring));
    }

    [Fact]
    public void SceneDressingMovesFollowsAndShowsAsItsScriptsSay()
    {
        var rotor = Built(() => Add<RotateRotor>(Node("Rotor")));
        var sockRoot = Built(() => Node("Windsock"));
        var parentSock = Built(() => Node("ParentSock").AddComponent<Cloth>());
        var copy = Built(() => Add<WindsockUnderground>(Node("Underground"), ("myWindsock", sockRoot), ("mySock", sockRoot.AddComponent<Cloth>()),
            ("parentWindsock", parentSock.gameObject), ("parentSock", parentSock)));
        var windCamera = Built(() => Add<WindDirCamera>(Node("WindCamera"), ("WindSock", parentSock.transform)));
        var facing = Built(() => Node("Label").AddComponent<LookAtCamera>());
        var labels = Built(() => Add<WorldLabels>(Node("Labels"), ("rwyLabels", Node("RunwayLabels")), ("taxiLabels", Node("TaxiLabels"))));
        parentSock.transform.position = new Vector3(5, 2, 5);
        parentSock.transform.eulerAngles = new Vector3(0, 270, 0);
        parentSock.enabled = false;
        parentSock.externalAcceleration = new Vector3(100, 0, 0);
        Engine.Wait(0.5f);
        Assert.Equal(180, rotor.transform.localEulerAngles.z, 1);
        Assert.Equal(270, sockRoot.transform.eulerAngles.y, 1);
        Assert.False(copy.mySock.enabled);
        Assert.Equal(new Vector3(100, 0, 0), copy.mySock.externalAcceleration);
        Near(new Vector3(5, 12, 5), windCamera.transform.position);
        Assert.True(facing.transform.rotation == Main.MainCamera.transform.rotation);
        Assert.Null(GameObject.Find("RunwayLabels"));
        labels.ActivateRunwayLabels();
        Assert.NotNull(GameObject.Find("RunwayLabels"));
        labels.ActivateTaxiwayLabels();
        Assert.Null(GameObject.Find("RunwayLabels"));
        Assert.NotNull(GameObject.Find("TaxiLabels"));
    }

    [Fact]
    public void SpriteAnimationsPlayTheirFramesAndAnimationEventsEndTheirObjects()
    {
        var frames = Enumerable.Range(0, 3).Select(i => new Sprite { name = "Frame" + i }).ToArray();
        for (int i = 0; i < 3; i++) Resources.Register("Avatar/Intro1/" + i, frames[i]);
        var avatar = Built(() => Image(Main.Canvas.transform, "Avatar").gameObject.AddComponent<AvatarAnimator>());
        var popup = Built(() => { var image = Image(Main.Canvas.transform, "Popup"); return Add<UISpriteAnimation>(image.gameObject, ("m_Image", image), ("m_SpriteArray", frames)); });
        var shown = new List<string>();
        Engine.StepUntil(() => { shown.Add(popup.m_Image.sprite?.name); return !popup.gameObject.activeSelf; }, 1);
        Assert.Equal(new[] { "Frame0", "Frame1", "Frame2" }, shown.Where(n => n != null).Distinct());
        Assert.False(popup.gameObject.activeSelf);
        Engine.Wait(0.2f);
        Assert.Same(frames[2], avatar.GetComponent<Image>().sprite);
        Assert.False(avatar.enabled);

        var done = Asset<IntEventChannel>("AnimationDone");
        var heard = new List<int>();
        Listen(Node("Watch"), done, heard.Add);
        var ender = Built(() => Add<AnimationComplete>(Node("Animated"), ("animationCompleteChannel", done)));
        ender.AnimationCompleted();
        Assert.Equal(new[] { 0 }, heard);
        var hide = Built(() => Node("Hide").AddComponent<DeactivateOnAnimComplete>());
        hide.DeactivateWhenAnimationCompleted();
        Assert.False(hide.gameObject.activeSelf);
        var gone = Built(() => Node("Gone").AddComponent<DestroyOnAnimComplete>());
        gone.DestroyWhenAnimationCompleted();
        Assert.True(gone != null);
        Engine.Step();
        Assert.True(gone == null);
    }

    [Fact]
    public void SmallScriptsDoTheirOneJob()
    {
        var minus = Built(() => Node("PointsMinus", null, false).AddComponent<PointsMinusEnabled>());
        minus.gameObject.SetActive(true);
        Assert.Equal(-500, Main.LevelManager.CurrentScore);

        var landed = Asset<GameObjectEventChannel>("Landed");
        var heard = new List<GameObject>();
        Listen(Node("Watch"), landed, heard.Add);
        GameObject player = null, other = null;
        Engine.Build(() =>
        {
            var runway = Add<BoxCollider>(Node("Runway"), ("isTrigger", true), ("size", new Vector3(10, 10, 10)));
            Add<LandingSuccess>(runway.gameObject, ("aircraftLandedChannel", landed));
            player = Node("Plane", null, false);
            player.tag = "Player";
            player.AddComponent<SphereCollider>();
            other = Node("Bird", null, false);
            other.AddComponent<SphereCollider>();
        });
        player.SetActive(true);
        other.SetActive(true);
        Engine.Step();
        Assert.Equal(new[] { player }, heard);

        var order = Built(() => Add<CheckpointOrderManager>(Node("Order"), ("checkpointOrder", new List<GameObject> { Node("C1"), Node("C2") })));
        Engine.Step();
        var visited = new List<string> { order.nextCheckpoint.name };
        order.GetNextCheckpoint();
        visited.Add(order.nextCheckpoint.name);
        order.GetNextCheckpoint();
        Assert.Equal(new[] { "C1", "C2" }, visited);
        Assert.Null(order.nextCheckpoint);

        var text = Built(() => Text(Main.Canvas.transform, "DropdownText"));
        var plain = Built(() => Ui("Plain", Main.Canvas.transform).AddComponent<TMP_Dropdown>());
        var withPlaceholder = Built(() => Ui("WithPlaceholder", Main.Canvas.transform).AddComponent<TMP_Dropdown>());
        var sample = Built(() => Add<DropdownSample>(Node("Sample"), ("text", text), ("dropdownWithoutPlaceholder", plain), ("dropdownWithPlaceholder", withPlaceholder)));
        withPlaceholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
        plain.value = 2;
        withPlaceholder.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", text.text);

        var parent = Built(() => { var p = Node("Parent"); Node("Child1", p.transform); Node("Child2", p.transform); return p; });
        parent.transform.DestroyChidren();
        Engine.Step();
        Assert.Equal(0, parent.transform.childCount);

        var queue = Built(() => Add<AudioSourceController>(Node("Queue"), ("clipQueue", new List<AudioClip> { new AudioClip("Stale", 1) })));
        var call = new AudioClip("Call", 1);
        queue.QueueSound(call);
        Assert.Equal(new[] { call }, queue.clipQueue);

        Built(() => Node("Debug").AddComponent<DEBUGSoundIsPlaying>());
        Main.AudioManager.music.clip = new AudioClip("Theme", 10);
        Main.AudioManager.music.Play();
        Assert.Contains("Music is playing Theme", Printed(() => Program.Run(Main, "key a")));
    }

    [Fact]
    public void ChannelsCallEachListenerOnceAndRuntimeSetsHoldEachItemOnce()
    {
        var channel = Asset<IntEventChannel>("Channel");
        var calls = new List<string>();
        IntEventListener leaving = null;
        Engine.Build(() =>
        {
            var first = Node("First");
            Listen(first, channel, v => { calls.Add("first " + v); channel.DeRegister(leaving); });
            leaving = first.GetComponent<IntEventListener>();
            Listen(Node("Second"), channel, v => calls.Add("second " + v));
        });
        channel.Register(leaving);
        channel.Invoke(1);
        Engine.Step();
        channel.Invoke(2);
        Assert.Equal(new[] { "first 1", "second 1", "second 2" }, calls.OrderBy(c => c.Last()).ThenBy(c => c));

        var stats = Asset<RuntimeSetStats>("Stats");
        var scores = new List<int>();
        var scoreChannel = Asset<IntEventChannel>("Score");
        Listen(Node("ScoreWatch"), scoreChannel, scores.Add);
        Engine.Set(stats, "scoreChannel", scoreChannel);
        stats.SetScore(5);
        Assert.Equal(15, stats.SetScore(10));
        stats.ResetScore();
        Assert.Equal(0, stats.GetScore());
        Assert.Equal(new[] { 5, 15 }, scores);
        stats.Add(new Empty());
        stats.Add(new Empty());
        Assert.Single(stats.Items);
        stats.Remove(new Empty());
        stats.Remove(new Empty());
        Assert.Empty(stats.Items);
    }
}
