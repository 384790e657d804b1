using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the host does, with its save folder in a fresh temporary folder,
/// and ends it as the player does.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "flight-tests-" + Guid.NewGuid().ToString("N"));
    protected MainScene Main;

    protected GameTest()
    {
        Application.persistentDataPath = DataPath;
        Start();
    }

    protected void Start()
    {
        Main = MainScene.Load();
        Engine.Step();
    }

    protected void Restart()
    {
        Engine.Quit();
        Start();
    }

    /// <summary>Starts again with these levels in the save file, as the player's earlier runs left it.</summary>
    protected void RestartWithSaved(params LevelData[] levels) => RestartWithSave(save => { foreach (var level in levels) save.levels[level.id - 1] = level; });

    /// <summary>Starts again with the save file as the change leaves it, as earlier runs or builds left it.</summary>
    protected void RestartWithSave(Action<SaveFile> change)
    {
        string saveFile = Path.Combine(DataPath, "SaveData.txt");
        var save = JsonUtility.FromJson<SaveFile>(File.ReadAllText(saveFile));
        change(save);
        File.WriteAllText(saveFile, JsonUtility.ToJson(save));
        Restart();
    }

    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).magnitude < 1e-3f, $"Expected {expected}, was {actual}");

    /// <summary>What the game prints while the action runs.</summary>
    protected static string Printed(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    protected string Shown()
    {
        var output = new StringWriter();
        Program.Show(Main.Canvas.transform, output, 0);
        return output.ToString();
    }

    public void Dispose()
    {
        string exceptions = string.Join("\n", Engine.Exceptions);
        Engine.Quit();
        Directory.Delete(DataPath, true);
        if (exceptions != "") Assert.Fail(exceptions);
    }
}
