/*
 * Stores progress for nine levels as JSON in a file under the persistent data path. On start it
 * loads that file if it exists. Otherwise it builds a fresh record and writes it, except in debug
 * builds, where it clears the debugging state instead. Each save writes the file, sets the SAVE
 * preference to empty and raises the save-updated channel with 1.
 */
using System;
using System.IO;
using UnityEngine;

public class SaveManager : Singleton<SaveManager>
{
    private bool bInit = false;
    public SaveFile saveFile;
    [SerializeField] private IntEventChannel saveUpdatedChannel;

    private string filePath;

    public bool debug = false;

    private void Start()
    {
        filePath = Application.persistentDataPath + "/SaveData.txt";
        debug = Debugging.Instance.buildType != BuildType.Build;
        print("DEBUG: " + debug);
        // bInit records whether a save file already exists, which decides between loading it and
        // starting fresh.
        bInit = File.Exists(filePath);
        if (bInit)
        {
            LoadData();
            if (debug)
            {
                Debugging.Instance.ClearAll();
            }
        }
        else
        {
            // In debug builds InitData returns early, leaving saveFile unset, and no file is
            // written.
            InitData();
            if (debug)
            {
                Debugging.Instance.ClearAll();
            }
            else
            {
                SaveData();
            }
            
        }

    }

    private void InitData()
    {
        if (debug)
        {
            Debugging.Instance.ClearAll();
            return;
        }
        saveFile = new SaveFile();
        saveFile.levels = new LevelData[9];
        // Ids run from 1 to 9 while the array index is the id minus one, so level 3 is stored at
        // levels[2].
        for (int i = 1; i <= 9; i++)
        {
            saveFile.levels[i-1] = new LevelData
            {
                id = i,
                stars = 0,
                score = 0,
                completed = false
            };
        }
    }
    
    public void SaveData(string premade = null)
    {
        string text = "";
        if (premade != null)
        {
            text = premade;
        }
        else
        {
            // Convert to Json
            text = JsonUtility.ToJson(saveFile);
        }

        File.WriteAllText(filePath, text);

        PlayerPrefs.SetString("SAVE", string.Empty);
        PlayerPrefs.Save();
        saveUpdatedChannel.Invoke(1);
    }

    public void LoadData()
    {
        string json = File.ReadAllText(filePath);

        SaveFile file = JsonUtility.FromJson<SaveFile>(json);

        // When parsing yields null, a fresh record is built and written back over the file.
        if (file != null)
        {
            saveFile = file;
            saveUpdatedChannel.Invoke(1);
        }
        else
        {
            InitData();
            SaveData();
        }

    }

    public void SaveLevel(int level, int stars, int score)
    {
        // level is 1-based, so it must be from 1 to 9. Stars and score are overwritten without
        // comparing them to earlier values.
        saveFile.levels[level - 1].stars = stars;
        saveFile.levels[level - 1].score = score;
        saveFile.levels[level - 1].completed = true;
        SaveData();
    }
}

[Serializable]
public class SaveFile
{
    public LevelData[] levels;
}
[Serializable]
public class LevelData
{
    public int id;
    public int stars;
    public int score;
    public bool completed;
}
