using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartShowsTheMenuAndWritesANineLevelSave_ASecondStartLoadsIt()
    {
        Assert.Equal(GameState.Menu, Main.GameManager.State);
        Assert.Contains("MainMenuPanel", Shown());
        Assert.Contains("Title: \"Level 1A\"", Shown());
        string saveFile = Path.Combine(DataPath, "SaveData.txt");
        Assert.Equal(9, JsonUtility.FromJson<SaveFile>(File.ReadAllText(saveFile)).levels.Length);

        var save = JsonUtility.FromJson<SaveFile>(File.ReadAllText(saveFile));
        save.levels[0] = new LevelData { id = 1, stars = 2, score = 1500, completed = true };
        File.WriteAllText(saveFile, JsonUtility.ToJson(save));
        Restart();

        Assert.Equal(1500, Main.SaveManager.saveFile.levels[0].score);
        Assert.Contains("Score: \"1500\"", Shown());
    }
}
