/*
 * Runs a multiple-choice quiz popup. HitQuizBox fills the choices for the current level, freezes
 * the game, shows the menu and stores the correct index; AnswerClick compares the player's index
 * with it. A correct answer closes the menu, plays a sound, spawns a points popup, reports the
 * guess count to LevelManager, resumes play and raises answeredQuiz, and on level 5 it also
 * applies the chosen runway. A wrong answer spawns a penalty popup and leaves the menu open for
 * another try.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuizMenu : MonoBehaviour
{
    [SerializeField] private GameObject objMenu;
    [SerializeField] private IntEventChannel answeredQuiz;
    [SerializeField] private GameObject PointsCorrect;
    [SerializeField] private GameObject PointsIncorrect;

    [SerializeField] private Image imgQuizHolder;
    [SerializeField] private Sprite spr5Choice;
    [SerializeField] private Sprite spr4Choice;
    [SerializeField] private Sprite spr3Choice;

    [SerializeField] private TMP_Text txtHeader;
    [SerializeField] private TMP_Text txtChoice1;
    [SerializeField] private TMP_Text txtChoice2;
    [SerializeField] private TMP_Text txtChoice3;
    [SerializeField] private TMP_Text txtChoice4;
    [SerializeField] private TMP_Text txtChoice5;

    [SerializeField] private AudioClip correctSound;

    private int iAnswerIndex;
    private int iUserIndex;
    /// <summary>
    /// Starts at 1 and goes up with each wrong answer, so it counts every attempt including the
    /// correct one: two misses then a hit reports 3.
    /// </summary>
    private int guesses;

    void Awake()
    {
        guesses = 1;
    }

    public void HitQuizBox(int iHitIndex)
    {
        // Labels are filled before the menu is shown; levels other than 2 and 5 keep whatever
        // labels were last set.
        InitQuiz();
        GameManager.Instance.ChangeState(GameState.Freeze);
        objMenu.SetActive(true);
        iAnswerIndex = iHitIndex;
    }

    public void AnswerClick(int iAnswer)
    {
        iUserIndex = iAnswer;
        Answered();
    }

    private void Answered()
    {
        if (iUserIndex == iAnswerIndex)
        {
            //match found
            objMenu.SetActive(false);
            AudioManager.Instance.PlaySound(AudioType.Effect, correctSound);
            Instantiate(PointsCorrect, LevelManager.Instance.PointsCanvas.transform);
            LevelManager.Instance.QuizMatchFound(guesses);
            GameManager.Instance.ChangeState(GameState.Playing);

            if (LevelManager.Instance._CurrentLevel == 5) SetRunway();

            answeredQuiz.Invoke(1);
            // Reset here so the next quiz counts from 1 again.
            guesses = 1;
        }
        else
        {
            //match not found
            Instantiate(PointsIncorrect, LevelManager.Instance.PointsCanvas.transform);
            guesses++;
        }
    }

    private void SetRunway()
    {
        // Choice indexes 0 to 3 match the labels 09, 18, 27 and 36 set in InitQuiz.
        switch (iUserIndex)
        {
            case 0:
                RunwayObjectManager.Instance.SetRunway(9, true, true);
                break;
            case 1:
                RunwayObjectManager.Instance.SetRunway(18, true, true);
                break;
            case 2:
                RunwayObjectManager.Instance.SetRunway(27, true, true);
                break;
            case 3:
                RunwayObjectManager.Instance.SetRunway(36, true, true);
                break;
            default:
                break;
        }
    }

    private void InitQuiz()
    {
        if (LevelManager.Instance._CurrentLevel == 2)
        {
            // leg entries
            txtHeader.text = "Leg Type:";
            txtChoice1.text = "Final";
            txtChoice2.text = "Downwind";
            txtChoice3.text = "Crosswind";
            txtChoice4.text = "Upwind";
            txtChoice5.text = "Base";
            txtChoice4.gameObject.SetActive(true);
            txtChoice5.gameObject.SetActive(true);

            imgQuizHolder.sprite = spr5Choice;
        }
        else if (LevelManager.Instance._CurrentLevel == 5)
        {
            // runway
            txtHeader.text = "Runway:";
            txtChoice1.text = "09";
            txtChoice2.text = "18";
            txtChoice3.text = "27";
            txtChoice4.text = "36";
            txtChoice5.text = "";
            txtChoice4.gameObject.SetActive(true);
            // The runway quiz has four choices, so the fifth label is hidden and the four-choice
            // background is used.
            txtChoice5.gameObject.SetActive(false);

            imgQuizHolder.sprite = spr4Choice;
        }
    }
}
