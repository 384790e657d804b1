using System;
using Assets._Scripts.Levels;
using UnityEngine;
using static Kit;

/// <summary>
/// Level scenes for the tests: the few objects a level's code needs, as its scene would hold them.
/// </summary>
public static class Levels
{
    /// <summary>The content of a level's build index: its LevelDefinition and whatever else is given.</summary>
    public static void Define(int level, Action<LevelDefinition> settings = null, Action content = null)
    {
        UnityEngine.SceneManagement.SceneManager.SetContent(level, () =>
        {
            var definition = Add<LevelDefinition>(Node("LevelDefinition"), ("Id", "Level " + level), ("LandedGoal", 1),
                ("WaypointGoal", 2), ("PtsPerWaypoint", 100), ("TakeoffBtnLabel", "Takeoff " + level), ("MainCameraFOV", 120f),
                ("MainCameraXLimit", 50f), ("MainCameraZLimit", 40f), ("LevelEndVideoURL", "End" + level),
                ("LevelCompleteAudio", "Audio/LevelComplete"), ("LevelIntroFullVideoURL", "Intro" + level));
            settings?.Invoke(definition);
            content?.Invoke();
        });
    }

    /// <summary>Selects the level as the menu does and plays frames until the level has begun.</summary>
    public static bool Play(MainScene main, int level)
    {
        main.Channels.LevelSelected.Invoke(level);
        return Engine.StepUntil(() => main.GameManager.State == GameState.Playing, 30);
    }
}
