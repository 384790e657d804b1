/*
 * Starts the game fresh and checks that the menu shows and a nine-level save is written to the
 * data path. It then restarts with one stored level and checks that its score loads and shows.
 */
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

        RestartWithSaved(new LevelData { id = 1, stars = 2, score = 1500, completed = true });

        // The saved level with id 1 is expected in slot 0 of the loaded save.
        Assert.Equal(1500, Main.SaveManager.saveFile.levels[0].score);
        Assert.Contains("Score: \"1500\"", Shown());
    }
}
