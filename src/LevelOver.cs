/*
 * Fills in the end-of-level panel each time it is enabled. It reads the landed and waypoint goals
 * from LevelManager, shows their counts and the bonus points, and works out the fraction of goals
 * met. On a passed level it colours one to three badges, and it saves the badge and score when the
 * score beats the stored one. It then advances LevelManager's level number, so next plays the
 * following level and retry steps back one first.
 */
using System.Linq;
using Assets._Scripts.Levels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelOver : MonoBehaviour
{
    [SerializeField] private Image _Badge1;
    [SerializeField] private Image _Badge2;
    [SerializeField] private Image _Badge3;

    [SerializeField] private GameObject goCheckpointsBox;
    [SerializeField] private GameObject goLanded;
    [SerializeField] private GameObject goCheckpoint;
    [SerializeField] private GameObject goBonus;

    [SerializeField] private Sprite _BadgeDefault;
    [SerializeField] private Sprite _BadgeScoring;

    [SerializeField] private TextMeshProUGUI _ScoreLanded;
    [SerializeField] private TextMeshProUGUI _ScoreWaypoints;
    [SerializeField] private TextMeshProUGUI _ScoreBonusPoints;
    [SerializeField] private TextMeshProUGUI _ScoreTotalPoints;
    [SerializeField] private IntEventChannel _PlayButtonChannel;
    [SerializeField] private GameObject _GameContinueScreen;
    [SerializeField] private GameObject _GameOverScreen;
    [SerializeField] private Button nextButton;
    
    private void Awake()
    {
       
    }

    private void OnEnable()
    {
        _GameOverScreen.SetActive(false);
        _GameContinueScreen.SetActive(true);
        _Badge1.sprite = _BadgeDefault;
        _Badge2.sprite = _BadgeDefault;
        _Badge3.sprite = _BadgeDefault;

        _ScoreTotalPoints.text = 0.ToString();
        print(string.Format("LevelOver Awake, reading level manager data, score from level manager: {0}", LevelManager.Instance.CurrentScore));

        print("-------LEVEL OVER OnEnable - Passed: " + LevelManager.Instance.LevelPassed);

        // The next button can only be pressed after a passed level.
        nextButton.interactable = LevelManager.Instance.LevelPassed;

        double score = 0.33;
        
        // level 7 - grand finale, only has bonus points, do not show checkpoints box
        if (LevelManager.Instance._CurrentLevel == 7)
        {
            goCheckpointsBox.SetActive(false);
        }
        else
        {
            goCheckpointsBox.SetActive(true);
        }
        
        var goals = LevelManager.Instance.GetGoalsForLevel();
        // First throws if the level has no Landed goal, and the same holds for Waypoints below, so
        // every level must define both goals.
        var goalLanded = goals
            .Where(g => g.Type == Goal.GoalType.Landed)
            .First();
        var goalWaypoints = goals
            .Where(g => g.Type == Goal.GoalType.Waypoints)
            .First();
        _ScoreLanded.text = goalLanded.Current.ToString() + "/" + goalLanded.Total.ToString();
        _ScoreWaypoints.text = goalWaypoints.Current.ToString() + "/" + goalWaypoints.Total.ToString();
        _ScoreBonusPoints.text = LevelManager.Instance.LevelBonusPoints.ToString();



        // Without bonus points the bonus box is hidden, and the landed and checkpoint boxes are
        // shifted right by 50 and 60 units.
        if (LevelManager.Instance._CurrentLevelDef.HasBonusPoints)
        {
            goLanded.transform.localPosition = new Vector3(0, 0, 0);
            goCheckpoint.transform.localPosition = new Vector3(0, 0, 0);
            goBonus.SetActive(true);
        }
        else
        {
            goLanded.transform.localPosition = new Vector3(50, 0, 0);
            goCheckpoint.transform.localPosition = new Vector3(60, 0, 0);
            goBonus.SetActive(false);
        }
        
        // Example: 3 of 4 landed plus 2 of 4 waypoints gives 5/8 = 0.625, which earns one badge;
        // 7/8 = 0.875 earns two; 8/8 earns three. If both totals are 0 the division gives NaN,
        // both comparisons below fail, and only the first badge is coloured.
        score = (double)(goalLanded.Current + goalWaypoints.Current) / (goalWaypoints.Total + goalLanded.Total);
        if (LevelManager.Instance._CurrentLevel == 7)
        {
            // A pass on level 7 therefore always earns all three badges.
            score = 1.0;
        }

        if (LevelManager.Instance.LevelPassed)
        { 
            var badge = 1;
            _Badge1.sprite = _BadgeScoring;
            if(score >= 0.66)
            {
                // color badge 2 for 66%
                badge = 2;
                _Badge2.sprite = _BadgeScoring;
            }
            if(score >= 0.99)
            {
                // color badge 3 for 99%
                badge = 3;
                _Badge3.sprite = _BadgeScoring;
            }
            // save the level and set the save file so when they go to level menu it's updated

            // only update if their score is higher than their old score
            if (LevelManager.Instance.CurrentScore > SaveManager.Instance.saveFile.levels[LevelManager.Instance._CurrentLevel-1].score)
            {
                // SaveLevel receives the 1-based level number, while the comparison above reads
                // levels[_CurrentLevel - 1], so level 3 is checked against entry 2.
                SaveManager.Instance.SaveLevel(LevelManager.Instance._CurrentLevel, badge, LevelManager.Instance.CurrentScore);
            }
        }
        _ScoreTotalPoints.text = LevelManager.Instance.CurrentScore.ToString();
        // This runs on every enable, so the level number moves forward each time the panel is
        // shown, whether or not the level was passed.
        LevelManager.Instance._CurrentLevel++;
    }

    public void RetryLevelBtnClick()
    {
        // reloads the current level
        LevelManager.Instance._CurrentLevel--;
        // The decrement above undoes the one in OnEnable, so PlayClick replays the level just
        // finished.
        PlayClick();
    }
    /// <summary>
    /// Start Level
    /// </summary>
    public void PlayClick()
    {
        // Finishing level 8 makes OnEnable raise the number to 9, which lands here. The end video
        // URL is set and the game-over screen replaces the continue screen.
        if (LevelManager.Instance._CurrentLevel > 8)
        {
            // play game ended video
            LevelManager.Instance._LevelCompletedVideo.url = VideoManager.Instance.VideoRootUrl + "Game_END_1080p30.mp4";
            _GameOverScreen.SetActive(true);
            _GameContinueScreen.SetActive(false);
        }
        else
        {
            _PlayButtonChannel.Invoke(LevelManager.Instance._CurrentLevel);
        }
       
    }

    public void LinkClick(int linkID)
    {
        // Each linkID from 1 to 3 opens a fixed web page; any other value does nothing.
        switch (linkID)
        {
            case 1:
                Application.OpenURL("https://www.faa.gov/education/programs-OLD");
                break;
            case 2:
                Application.OpenURL("https://www.faa.gov/adc");
                break;            
            case 3:
                Application.OpenURL("https://www.nasa.gov/learning-resources/");
                break;
        }
    }
}
