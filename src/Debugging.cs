using System.IO;
using UnityEngine;

/// <summary>
/// Build and testing settings of the main scene.
/// </summary>
public class Debugging : StaticInstance<Debugging>
{
    public BuildType buildType;
    public bool DebuggingOn;

    /// <summary>
    /// Clears all saved progress: the save file and the player preferences.
    /// </summary>
    public void ClearAll()
    {
        File.Delete(Application.persistentDataPath + "/SaveData.txt");
        PlayerPrefs.DeleteAll();
    }
}
