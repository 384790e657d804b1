/*
 * Counts a TextMeshPro score display up or down toward LevelManager's CurrentScore. UpdateScore
 * restarts the counting coroutine, which steps the displayed value by +10 or -250, with a short
 * wait per step, until it equals the target. OnEnable instead snaps the display straight to the
 * current score.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class scoreUpdate : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI scoreText;
    private int CurrentScore;
    private int CurrentDisplayedScore;
    private bool CurrentlyUpdatingScore;
    void Awake()
    {
        UpdateScore(0);
    }

    void OnEnable()
    {
        //update score to the actual score before UI is updated
        if(LevelManager.Instance != null) CurrentScore = LevelManager.Instance.CurrentScore;
        CurrentDisplayedScore = CurrentScore;
        scoreText.text = CurrentDisplayedScore.ToString();
    }

    public void UpdateScore(int newScore)
    {
        // The sentinel value -9999 first resets the displayed value to the current level's score.
        if (newScore == -9999) CurrentDisplayedScore = LevelManager.Instance.GetScoreForCurrentLevel();
        
        CurrentScore = LevelManager.Instance.CurrentScore;

        if (CurrentlyUpdatingScore == true) StopAllCoroutines();
        // No count starts when the text is inactive or when newScore equals the displayed value.
        // The loop then runs toward CurrentScore, not toward newScore.
        if(scoreText.isActiveAndEnabled && (newScore - CurrentDisplayedScore) != 0)
        {
            CurrentlyUpdatingScore = true;
            StartCoroutine(UpdateScoreNextFrame(newScore));
        }
    }

    IEnumerator UpdateScoreNextFrame(int newScore)
    {
        bool subtracting = false;
        // The direction is fixed from newScore when counting starts. For example, from a displayed
        // 1000 toward 1030 takes three +10 steps.
        if(newScore < CurrentDisplayedScore) subtracting = true;
        while(CurrentDisplayedScore != CurrentScore)
        {
            yield return StartCoroutine(UpdateScoreWithDelay(0.001f, subtracting));
        }
        CurrentlyUpdatingScore = false;
        yield return null;
    }

    IEnumerator UpdateScoreWithDelay(float delaySeconds, bool subtracting)
    {   

        if (subtracting)
        {
            // Each step clamps to the target so the count never overshoots. For example, counting
            // down from 600 to 200 shows 350 and then 200.
            CurrentDisplayedScore -= 250;
            if(CurrentDisplayedScore <= CurrentScore) CurrentDisplayedScore = CurrentScore;
        }
        else
        {
            CurrentDisplayedScore += 10;
            if(CurrentDisplayedScore >= CurrentScore) CurrentDisplayedScore = CurrentScore;
        }

        scoreText.text = CurrentDisplayedScore.ToString();

        yield return new WaitForSeconds(delaySeconds);
    }
}
