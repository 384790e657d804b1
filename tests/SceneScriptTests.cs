/*
 * Tests check the smaller scene scripts one at a time: camera drag, the view switch, mouse look,
 * flashing and hover lights, scene dressing, sprite animations, and event channels and runtime
 * sets. Built wraps Engine.Build so the test gets back the object its callback made. Input is set
 * through the Input helpers, and time moves forward with Engine.Step, Wait and StepUntil.
 */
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
    /// <summary>
    /// A lamp counts as lit when its material has the emission keyword turned on.
    /// </summary>
    static bool Lit(GameObject go) => go.GetComponent<Renderer>().material.IsKeywordEnabled("_EMISSION");

    /// <summary>
    /// made is assigned inside the callback, so the value returned is whatever build produced
    /// during Engine.Build.
    /// </summary>
    T Built<T>(Func<T> build)
    {
        T made = default;
        Engine.Build(() => made = build());
        return made;
    }

    [Fact]
    public void TheOverviewCameraMovesAgainstADragOnceTheLevelLetsItAndStopsAtItsLimits()
    {
        Levels.Define(6, content: () => new Runways(Main).WindAndRunwayButtons(Main));
        Assert.True(Levels.Play(Main, 6));
        Transform camera = Main.MainCamera.transform;
        // Each drag presses at (500, 500), moves by (dx, dy) and releases, with one step after
        // each change.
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
        // Before takeoff the camera ignores the drag.
        Drag(100, 0);
        Near(new Vector3(0, 160, 0), camera.position);
        Program.Click("TakeoffButton");
        // After takeoff the camera moves against the drag: 100 pixels right gives -15 in x.
        Drag(100, 0);
        Near(new Vector3(-15, 160, 0), camera.position);
        // The same 0.15 ratio holds per axis. -100 in x returns x to 0, and 200 up gives -30 in z.
        Drag(-100, 200);
        Near(new Vector3(0, 160, -30), camera.position);
        // The camera stays at z -30, so -30 is the limit in that direction.
        Drag(0, 100);
        Near(new Vector3(0, 160, -30), camera.position);
    }

    [Fact]
    public void SwitchViewTogglesTheCockpitOfTheFirstWaitingAircraftAndTheOverview()
    {
        AircraftPlayer aircraft = null;
        Levels.Define(2, content: () => aircraft = Pattern.Aircraft(Main, "Aircraft1", Vector3.zero, 90, 1));
        Assert.True(Levels.Play(Main, 2));
        var cockpit = aircraft.transform.Find("AircraftModel/PlaneCamera").gameObject;
        // The cockpit camera covers the right half of the screen. The canvas anchors are expected
        // to match that rect once the view switches.
        cockpit.GetComponent<Camera>().rect = new Rect(0.5f, 0, 0.5f, 1);
        Program.Click("SwitchViewButton");
        Assert.True(cockpit.activeSelf);
        Assert.False(Main.MainCamera.gameObject.activeSelf);
        var canvas = (RectTransform)Main.Canvas.transform;
        Assert.Equal((new Vector2(0.5f, 0), Vector2.one), (canvas.anchorMin, canvas.anchorMax));
        Program.Click("SwitchViewButton");
        Assert.False(cockpit.activeSelf);
        Assert.True(Main.MainCamera.gameObject.activeSelf);
    }

    [Fact]
    public void MouseLookTurnsWhileTheRightButtonIsHeldAndSnapsBack()
    {
        var look = Built(() => Add<MouseLook>(Node("Look")));
        Input.SetMouseButton(1, true);
        Engine.Step();
        Input.SetMousePosition(new Vector3(10, 5, 0));
        Engine.Step();
        // With the right button held, moving the mouse by (10, 5) turns the view by twice that
        // amount. y goes to 20, and x goes to -10, which wraps to 350. The check compares strings
        // to avoid exact float comparison.
        Assert.Equal(new Vector3(360 - 10, 20, 0).ToString(), look.transform.eulerAngles.ToString());
        Input.SetMouseButton(1, false);
        Engine.Step();
        // Releasing the button snaps the rotation back to identity.
        Assert.True(look.transform.rotation == Quaternion.identity);
    }

    [Fact]
    public void WarningsFlashAndPointerHoverLightsAPatternPoint()
    {
        var hover = Asset<BoolEventChannel>("LightPoint");
        // A MeshRenderer is added so that Lit can read the object's material.
        GameObject Lamp(string name, Transform parent = null) { var go = Node(name, parent); go.AddComponent<MeshRenderer>(); return go; }
        GameObject flasher = null, ring = null;
        Engine.Build(() =>
        {
            flasher = Lamp("Warning");
            flasher.AddComponent<WarningFlash>();
            ring = Lamp("TrafficPoint");
            var light = ring.AddComponent<TrafficPoint_Ring>();
            Listen(ring, hover, light.TurnOnLight);
            Add<TrafficPatternButton>(Image(Main.Canvas.transform, "PatternButton").gameObject, ("lightPoint", hover));
        });
        // The flash state is sampled after 3 seconds and again 0.8 seconds later. The two samples
        // must differ, and deactivating the object must leave it unlit.
        Engine.Wait(3);
        bool first = Lit(flasher);
        Engine.Wait(0.8f);
        Assert.NotEqual(first, Lit(flasher));
        flasher.SetActive(false);
        Assert.False(Lit(flasher));

        // With the pointer at (960, 540) the ring lights up, and at (10, 10) it goes dark. Two
        // steps are run after each move.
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
        // The parent sock is given a pose, is disabled and gets an acceleration, so the copy and
        // the camera have values to follow.
        parentSock.transform.position = new Vector3(5, 2, 5);
        parentSock.transform.eulerAngles = new Vector3(0, 270, 0);
        parentSock.enabled = false;
        parentSock.externalAcceleration = new Vector3(100, 0, 0);
        Engine.Wait(0.5f);
        // The rotor reaches 180° about z after half a second.
        Assert.Equal(180, rotor.transform.localEulerAngles.z, 1);
        Assert.Equal(270, sockRoot.transform.eulerAngles.y, 1);
        Assert.False(copy.mySock.enabled);
        Assert.Equal(new Vector3(100, 0, 0), copy.mySock.externalAcceleration);
        // The wind camera sits 10 units above the parent sock.
        Near(new Vector3(5, 12, 5), windCamera.transform.position);
        Assert.True(facing.transform.rotation == Main.MainCamera.transform.rotation);
        // Find does not return inactive objects, so a null result means the runway labels start
        // hidden. Showing the taxiway labels hides them again.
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
        // Three frames are registered under the avatar's resource path, one path per frame index.
        for (int i = 0; i < 3; i++) Resources.Register("Avatar/Intro1/" + i, frames[i]);
        var avatar = Built(() => Image(Main.Canvas.transform, "Avatar").gameObject.AddComponent<AvatarAnimator>());
        var popup = Built(() => { var image = Image(Main.Canvas.transform, "Popup"); return Add<UISpriteAnimation>(image.gameObject, ("m_Image", image), ("m_SpriteArray", frames)); });
        var shown = new List<string>();
        // The popup's sprite is recorded each step until the popup deactivates, for at most one
        // second. Nulls and repeats are dropped before comparing.
        Engine.StepUntil(() => { shown.Add(popup.m_Image.sprite?.name); return !popup.gameObject.activeSelf; }, 1);
        Assert.Equal(new[] { "Frame0", "Frame1", "Frame2" }, shown.Where(n => n != null).Distinct());
        Assert.False(popup.gameObject.activeSelf);
        Engine.Wait(0.2f);
        // The avatar ends on its last frame and disables itself.
        Assert.Same(frames[2], avatar.GetComponent<Image>().sprite);
        Assert.False(avatar.enabled);

        var done = Asset<IntEventChannel>("AnimationDone");
        var heard = new List<int>();
        Listen(Node("Watch"), done, heard.Add);
        var ender = Built(() => Add<AnimationComplete>(Node("Animated"), ("animationCompleteChannel", done)));
        ender.AnimationCompleted();
        // AnimationCompleted raises the value 0 on its channel.
        Assert.Equal(new[] { 0 }, heard);
        var hide = Built(() => Node("Hide").AddComponent<DeactivateOnAnimComplete>());
        hide.DeactivateWhenAnimationCompleted();
        Assert.False(hide.gameObject.activeSelf);
    }

    [Fact]
    public void SmallScriptsDoTheirOneJob()
    {
        // The object is created inactive, so the -500 penalty is applied only when it is
        // activated.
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
        // Both colliders are activated after the runway trigger exists. Only the object tagged
        // Player is reported as landed.
        player.SetActive(true);
        other.SetActive(true);
        Engine.Step();
        Assert.Equal(new[] { player }, heard);

        // After one step, nextCheckpoint is C1. Each GetNextCheckpoint call moves it on, and it is
        // null once past the last checkpoint.
        var order = Built(() => Add<CheckpointOrderManager>(Node("Order"), ("checkpointOrder", new List<GameObject> { Node("C1"), Node("C2") })));
        Engine.Step();
        var visited = new List<string> { order.nextCheckpoint.name };
        order.GetNextCheckpoint();
        visited.Add(order.nextCheckpoint.name);
        order.GetNextCheckpoint();
        Assert.Equal(new[] { "C1", "C2" }, visited);
        Assert.Null(order.nextCheckpoint);

        Built(() => Node("Debug").AddComponent<DEBUGSoundIsPlaying>());
        Main.AudioManager.music.clip = new AudioClip("Theme", 10);
        Main.AudioManager.music.Play();
        // The debug script reports the music clip when the "a" key is pressed.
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
            // The first listener removes itself while the first Invoke is running, and the second
            // listener still hears 1.
            Listen(first, channel, v => { calls.Add("first " + v); channel.DeRegister(leaving); });
            leaving = first.GetComponent<IntEventListener>();
            Listen(Node("Second"), channel, v => calls.Add("second " + v));
        });
        // Registering a listener that is already registered must not make it receive events twice.
        channel.Register(leaving);
        channel.Invoke(1);
        Engine.Step();
        channel.Invoke(2);
        // Results are sorted by the last character, then by the whole string, so the order of
        // calls within one Invoke does not matter.
        Assert.Equal(new[] { "first 1", "second 1", "second 2" }, calls.OrderBy(c => c.Last()).ThenBy(c => c));

        var stats = Asset<RuntimeSetStats>("Stats");
        var scores = new List<int>();
        var scoreChannel = Asset<IntEventChannel>("Score");
        Listen(Node("ScoreWatch"), scoreChannel, scores.Add);
        Engine.Set(stats, "scoreChannel", scoreChannel);
        stats.SetScore(5);
        // SetScore adds to the score and returns the total: 5, then 5+10=15. Each change is
        // broadcast, but ResetScore is not, which is why only [5, 15] is heard.
        Assert.Equal(15, stats.SetScore(10));
        stats.ResetScore();
        Assert.Equal(0, stats.GetScore());
        Assert.Equal(new[] { 5, 15 }, scores);
        // Two separately constructed Empty values count as one item. Removing twice then leaves
        // the set empty.
        stats.Add(new Empty());
        stats.Add(new Empty());
        Assert.Single(stats.Items);
        stats.Remove(new Empty());
        stats.Remove(new Empty());
        Assert.Empty(stats.Items);
    }
}
