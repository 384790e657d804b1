/*
 * Drives a level-select screen with three sublevel panels, A, B and C, for a chosen level group,
 * filling titles, descriptions, scores and stars from the save file held by SaveManager.
 * UpdateLevels sets the group's text and picks three save indexes. InitLevels unlocks panels from
 * those entries in order, and DisableSubLevel greys out a panel and every panel after it. The
 * third group shows only A and B. PlayLevel turns a panel choice into a flat level number for the
 * event channel, and until SaveDataUpdated finds a save every panel stays locked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuLevelController : MonoBehaviour
{
    public Button lvlA;
    public TMP_Text lvlATitle;
    public TMP_Text lvlADesc;
    public TMP_Text lvlAScore;
    public Image lvlAStar1;
    public Image lvlAStar2;
    public Image lvlAStar3;
    public Button lvlB;
    public TMP_Text lvlBTitle;
    public TMP_Text lvlBDesc;
    public TMP_Text lvlBScore;
    public Image lvlBStar1;
    public Image lvlBStar2;
    public Image lvlBStar3;
    public GameObject lvlCPanel;
    public Button lvlC;
    public TMP_Text lvlCTitle;
    public TMP_Text lvlCDesc;
    public TMP_Text lvlCScore;
    public Image lvlCStar1;
    public Image lvlCStar2;
    public Image lvlCStar3;
    public Sprite greyStar;
    public Sprite goldStar;

    public IntEventChannel levelSelectedIntChannel;
    /// <summary>
    /// Current group, 1 to 3; PlayLevel also uses it to offset the level number.
    /// </summary>
    private int levelSelected;
    /// <summary>
    /// Null until SaveDataUpdated finds a save; while it is null the shown group is drawn fully
    /// locked.
    /// </summary>
    private SaveFile loadedSave;

    public Button DEBUGLvl3;
    void Awake()
    {
        // No save is loaded at this point, so group 1 is shown locked.
        levelSelected = 1;
        UpdateLevels(levelSelected);
    }

    public void SaveDataUpdated(int parameter)
    {
        loadedSave = SaveManager.Instance.saveFile;
        if(loadedSave != null)
        {
            UpdateLevels(levelSelected);
        }
    }

    public void UpdateLevels(int level)
    {
        levelSelected = level;
        // Each group uses save indexes from 3*(group-1): 0-2, 3-5, and 6-7 with -1 for the missing
        // C.
        switch (level)
        {
            case 1:
                lvlATitle.text = "Level 1A";
                lvlADesc.text = "Traffic Pattern";
                lvlBTitle.text = "Level 1B";
                lvlBDesc.text = "Leg Names";
                lvlCTitle.text = "Level 1C";
                lvlCDesc.text = "ATC Directions";

                // Groups 1 and 2 show the C panel again after group 3 hid it.
                lvlCPanel.SetActive(true);
                lvlC.interactable = true;

                if (loadedSave == null)
                {
                    DisableSubLevel(1);
                    break;
                }
                else
                {
                    InitLevels(0, 1, 2);
                    break;
                }
            case 2:
                lvlATitle.text = "Level 2A";
                lvlADesc.text = "Runway Numbering";
                lvlBTitle.text = "Level 2B";
                lvlBDesc.text = "Deciding Runways";
                lvlCTitle.text = "Level 2C";
                lvlCDesc.text = "Controlling Traffic";

                lvlCPanel.SetActive(true);
                lvlC.interactable = true;

                if (loadedSave == null)
                {
                    DisableSubLevel(1);
                    break;
                }
                else
                {
                    InitLevels(3, 4, 5);
                    break;
                }
            case 3:
                lvlATitle.text = "Level 3A";
                lvlADesc.text = "Phonetic Alphabet";
                lvlBTitle.text = "Level 3B";
                lvlBDesc.text = "Pilot Challenges";

                lvlCPanel.SetActive(false);
                lvlC.interactable = false;

                if (loadedSave == null)
                {
                    DisableSubLevel(1);
                    break;
                }
                else
                {
                    InitLevels(6, 7, -1);
                    break;
                }
            default:
                break;
        }
    }

    private void InitLevels(int levelAIdx, int levelBIdx, int levelCIdx)
    {
        // Too few saved entries for the last sublevel locks everything; a levelCIdx of -1 leaves B
        // as the last.
        if (loadedSave.levels.Length < Mathf.Max(levelBIdx, levelCIdx) + 1)
        {
            print("First disable: " + loadedSave.levels.Length.ToString());
            DisableSubLevel(1);
        }
        else if (loadedSave.levels[levelAIdx] != null && loadedSave.levels[levelAIdx].completed) // level A is checked and started
        {
            lvlAScore.text = loadedSave.levels[levelAIdx].score.ToString();
            // The first star is gold for any completed entry, the second from 2 stars and the
            // third only at exactly 3, so stars 2 gives gold, gold, grey.
            lvlAStar1.sprite = goldStar;
            lvlAStar2.sprite = loadedSave.levels[levelAIdx].stars >= 2 ? goldStar : greyStar;
            lvlAStar3.sprite = loadedSave.levels[levelAIdx].stars == 3 ? goldStar : greyStar;
            lvlA.interactable = true;

            if (loadedSave.levels[levelBIdx] != null && loadedSave.levels[levelBIdx].completed) // level B is not null and is started
            {
                lvlBScore.text = loadedSave.levels[levelBIdx].score.ToString();
                // change star colours
                lvlBStar1.sprite = goldStar;
                lvlBStar2.sprite = loadedSave.levels[levelBIdx].stars >= 2 ? goldStar : greyStar;
                lvlBStar3.sprite = loadedSave.levels[levelBIdx].stars == 3 ? goldStar : greyStar;
                lvlB.interactable = true;

                // -1 marks a group without C, and that C panel stays disabled.
                if(levelCIdx > 0)
                {
                    if (loadedSave.levels[levelCIdx] != null && loadedSave.levels[levelCIdx].completed)
                    {
                        lvlCScore.text = loadedSave.levels[levelCIdx].score.ToString();
                        // change star colours
                        lvlCStar1.sprite = goldStar;
                        lvlCStar2.sprite = loadedSave.levels[levelCIdx].stars >= 2 ? goldStar : greyStar;
                        lvlCStar3.sprite = loadedSave.levels[levelCIdx].stars == 3 ? goldStar : greyStar;
                        lvlC.interactable = true;
                    }
                    else
                    {
                        DisableSubLevel(3);
                    }
                }
                else
                {
                    DisableSubLevel(3);
                }


            }
            else
            {
                DisableSubLevel(2);
            }
        }
        else
        {
            DisableSubLevel(1);
        }
    }

    /// <summary>
    /// Sublevel 1 clears A, B and C, 2 clears B and C, and 3 clears only C. Each cleared panel gets
    /// grey stars, a score of 0 and a button that can't be clicked.
    /// </summary>
    private void DisableSubLevel(int sublevel)
    {
        print("Disabling sublevel " + sublevel.ToString());
        if (sublevel == 1)
        {
            lvlAStar1.sprite = greyStar;
            lvlAStar2.sprite = greyStar;
            lvlAStar3.sprite = greyStar;
            lvlAScore.text = "0";
            lvlA.interactable = false;
        }
        if(sublevel <= 2)
        {
            lvlBStar1.sprite = greyStar;
            lvlBStar2.sprite = greyStar;
            lvlBStar3.sprite = greyStar;
            lvlBScore.text = "0";
            lvlB.interactable = false;
        }
        if(sublevel <= 3)
        {
            lvlCStar1.sprite = greyStar;
            lvlCStar2.sprite = greyStar;
            lvlCStar3.sprite = greyStar;
            lvlCScore.text = "0";
            lvlC.interactable = false;
        }
    }

    public void PlayLevel(int level)
    {
        // Maps the panel to a flat level number: group 2 with argument 1 gives 1 + 3 = 4.
        levelSelectedIntChannel.Invoke(level + (3 * (levelSelected - 1)));
    }

}
