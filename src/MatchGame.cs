using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// This runs the spelling rounds: drag handling, marking each drop, the per-word clock and bonus,
/// and the move to the next word.
/// </summary>
public class MatchGame : MonoBehaviour
{
    /// <summary>
    /// None marks the padding after a word's last letter; each word is padded to ten slots.
    /// </summary>
    public enum Alphabet
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, None
    }

    [Header("Panels")]
    [SerializeField] GameObject goGame;
    [SerializeField] GameObject goHelp;
    [SerializeField] TMP_Text txtHelp;

    [Space]
    [Header("Letters")]
    [SerializeField] TMP_Text Letter1;
    [SerializeField] TMP_Text Letter2;
    [SerializeField] TMP_Text Letter3;
    [SerializeField] TMP_Text Letter4;
    [SerializeField] TMP_Text Letter5;
    [SerializeField] TMP_Text Letter6;
    [SerializeField] TMP_Text Letter7;
    [SerializeField] TMP_Text Letter8;
    [SerializeField] TMP_Text Letter9;
    [SerializeField] TMP_Text Letter10;

    [Space]
    [Header("Answers")]
    public List<Alphabet> currAnswer;
    [SerializeField] List<GameObject> Holders;
    public Alphabet Entered1;
    public Alphabet Entered2;
    public Alphabet Entered3;
    public Alphabet Entered4;
    public Alphabet Entered5;
    public Alphabet Entered6;
    public Alphabet Entered7;
    public Alphabet Entered8;
    public Alphabet Entered9;
    public Alphabet Entered10;
    public Alphabet Answer1;
    public Alphabet Answer2;
    public Alphabet Answer3;
    public Alphabet Answer4;
    public Alphabet Answer5;
    public Alphabet Answer6;
    public Alphabet Answer7;
    public Alphabet Answer8;
    public Alphabet Answer9;
    public Alphabet Answer10;
    public int Answered;

    [Header("Answer Elements")]
    [SerializeField] List<GameObject> goLetters;
    [SerializeField] List<GameObject> goAnswers;
    [SerializeField] List<GameObject> goCircles;

    [Space]
    [SerializeField] GameObject goStats;
    [SerializeField] TMP_Text txtMissed;
    public int missed = 0;
    [SerializeField] TMP_Text txtTimer;
    public float timeSpent = 0;

    private bool runTimer;

    [Space]
    [Header("NextPanel")]
    [SerializeField] GameObject goNextPanel;
    public int bonusPoints = 0;
    public TMP_Text txtBody;

    [Space]
    [Header("Characters")]
    [SerializeField] List<GameObject> Characters;
    [SerializeField] List<GameObject> Letters;
    [SerializeField] List<GameObject> Spots;
    public int spacing = 70;

    [Space]
    [Header("Sounds")]
    [SerializeField] List<AudioClip> Sounds;


    [Space]
    [Header("Moving Variables")]
    [SerializeField] private GraphicRaycaster gr;
    [SerializeField] private GameObject TempHolder;
    private GameObject movingCharacter;
    private Alphabet movingLetter;
    private bool moving;
    private int matchLayer;
    private EventSystem eventSystem;
    private PointerEventData ped;
    private List<RaycastResult> results = new List<RaycastResult>();
    private int idx;
    private Vector3 offset;

    //This is the Main List of all the candidate words.  What I mean by candidate is that each subset is
    //in the form of a list that is Sequential and can be shuffled for pronunciations, letters or symbols
    //but when unshuffled final answer should be in sequential order.  Eg. ABC is in sequential order.
    //but CBA is not.
    public List<List<Alphabet>> lstWords = new List<List<Alphabet>>();
    /// <summary>
    /// A single generator is shared by the word draw and both shuffles.
    /// </summary>
    static System.Random rng = new System.Random();

    /// <summary>
    /// Sets up the first word in spelling order so its icons can be learned before any shuffling.
    /// </summary>
    private void Awake()
    {
        //Initializing vars
        //Making sure the Help Panel is inactive and adding the "?" to the screens "Help Assistant" button
        goGame.SetActive(true);
        goHelp.SetActive(false);
        txtHelp.text = "?";
        //The raycast layer is set on each click or drop, so start with no layer.
        matchLayer = -1;
        //initializing the event system used for the raycasts
        eventSystem = EventSystem.current;
        //initializing the character index to something other than the enum start value.
        idx = -1;
        //used to track rezoning issues on the Moving character
        offset = Vector3.zero;
        //tells the mouse button hover if the player is dragging something and needs to zone it back
        moving = false;
        //used to track user clicking a character, see if it was dragged, and then clicking where the character
        //should be dropped and the character isn't there but back in the correct spot
        movingLetter = Alphabet.None;

        Answered = 0;
        //activate all of the Letters
        foreach(GameObject go in Letters)
        {
            go.SetActive(true);
        }
        //Hide the green (correct) and red (incorrect) circles
        foreach(GameObject go in goCircles)
        {
            go.SetActive(false);
        }
        //Tracking missed letters and tracking time as the second party of time more points
        goStats.SetActive(false);
        //The next button
        goNextPanel.SetActive(false);
        //Set a static list of words that COULD come up
        InitWords();
        //Set the first word
        SetAnswer();
        //The first part will be in order to familiarize the player with the first 2 colors of enter (green/grey) and
        //the first set of icons.
        Shuffle(true);
    }
    void Update()
    {
        //Here we're setting up the mouse infrastructure.
        //Left Mouse Button Initial Click
        if (Input.GetMouseButtonDown(0) && !goNextPanel.activeSelf)
        {
            //OK, we clicked on the screen, so set the index for the Raycast layer (this refers to which layer should take
            //mouse input.
            matchLayer = LayerMask.NameToLayer("MatchingCharacter");
            //Reset the idx (this is our character highlighted index.
            idx = -1;
            //Reset our results from the Raycast
            results.Clear();
            //Set the position of the cursor
            ped = new PointerEventData(eventSystem);
            ped.position = Input.mousePosition;
            //Raycast really takes 2 dimensional clicks and translates into what element of the 3 dimensional character
            //portrays what was clicked on.  If this is successful then the results object will be populated.
            gr.Raycast(ped, results);
            //If we clicked on something that is a Character and it's something we can drag; we should find a character
            //and set the idx to the character we clicked on.  The result is what we clicked on.
            if (results.Count > 0)
            {
                //Leave this as false unless we indeed have a draggable Character
                bool found = false;
                GameObject foundObj = null;
                for (int i = 0; i < results.Count;i++)
                {
                    //The results set xalso tracks what happened even when we don't click.  For example when we hover the mouse over the top or bottom
                    //cards, we'll get back results as well.  We want to disregard Everything not layered under our matching character tag.
                    if (results[i].gameObject.layer == matchLayer)
                    {
                        //Make sure this carries the MatchCharacter component
                        MatchCharacter[] objs = results[i].gameObject.GetComponents<MatchCharacter>();
                        //Make sure we have a match
                        if (objs.Length > 0)
                        {
                            // Icons already dropped into a slot are set not draggable, so they
                            // cannot be picked up again.
                            if (objs[0].Draggable)
                            {
                                //Record the target
                                found = true;

                                foundObj = results[i].gameObject;

                                //Set the movingLetter var 
                                //This is our movingCharacters Alphabet.
                                movingLetter = objs[0].letter;
                                // The enum order A to Z (0 to 25) must match the order of both the
                                // Characters and Sounds lists, because this value indexes both.
                                idx = (int)movingLetter;
                                break;
                            }
                        }
                    }
                }
                //The cursor match was detected so this is where we set up the moving character for facilitation of being moved about until
                //the player figures out where the character should be dropped.
                //This will set moving to true which will be accessed later on in the code.
                if (found)
                {
                    //Play the character initial audio Sound (which also has a number that matches our Idx also)
                    AudioManager.Instance.PlaySound(AudioType.Effect, Sounds[idx]);
                    //We were able to acquire the character that was hit by the raycast.  We can use it as the target of the Instantiated object to be dragged.
                    movingCharacter = Instantiate(Characters[idx], foundObj.transform.position,
                        foundObj.transform.localRotation, TempHolder.transform);

                    //Disable the word/letter under the character only until the player moves it into the answer box where we
                    //will replace it with the accurate alphabetical word.
                    if (Answered < 6)
                    {
                        movingCharacter.GetComponentInChildren<TMP_Text>().gameObject.SetActive(false);
                    }

                    //This is initial positioning so we can move our mouse to a place in the Card so that the Center of the card
                    //moves with the mouse to make it easier to move.
                    offset = movingCharacter.transform.position - Input.mousePosition;
                    moving = true;
                }

            }

        }
        //This is us dropping the character
        else if (Input.GetMouseButtonUp(0) && moving)
        {
            //Now we're tracking where we drop the character
            matchLayer = LayerMask.NameToLayer("MatchingEnter");
            idx = -1;
            results.Clear();
            ped = new PointerEventData(eventSystem);
            ped.position = Input.mousePosition;
            gr.Raycast(ped, results);
            if (results.Count > 0)
            {
                bool found = false;
                bool Correct = false;
                for (int i = 0; i < results.Count; i++)
                {
                    // Only drop targets on the MatchingEnter layer count. A slot is found by its
                    // object name, "Enter1" to "Enter10".
                    if (results[i].gameObject.layer == matchLayer)
                    {
                        found = true;
                        Correct = false;
                        string objName = results[i].gameObject.name;

                        //Ideally, there's an easier way to do this that I've not figured out yet.  I'll explain my method which is pretty simple
                        //but really not very clean.  yet it works.

                        //Each index is the later of the current letter we're trying to match's index equivalent number.

                        //We have holders set up.  Each Holder is colored clear unless colored otherwise.
                        //because there's a different image for both Green (Correct) and Red (Incorrect) we need a corresponding layer for these as well.
                        //Because of this, the Index of these layers MUST match the the var Entered1 (movingLetter) location so to do this we will have
                        //a List representing each word and when full we will track this word from the next check to see if we're positioned to
                        //correctly flip the word to green when completed or not; then we're on to the next word.
                        if (objName == "Enter1")
                        {
                            // idx 0 to 9 is the slot position and indexes Holders and goCircles
                            // below; from here on it no longer means a letter.
                            idx = 0;
                            //set the enter letter who's the owner of this object.
                            Entered1 = movingLetter;
                            //if this is our correct enter letter
                            if (Entered1 == Answer1)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        else if (objName == "Enter2")
                        {
                            idx = 1;
                            Entered2 = movingLetter;
                            if (Entered2 == Answer2)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        else if (objName == "Enter3")
                        {
                            idx = 2;
                            Entered3 = movingLetter;
                            if (Entered3 == Answer3)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        else if (objName == "Enter4")
                        {
                            idx = 3;
                            Entered4 = movingLetter;
                            if (Entered4 == Answer4)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        else if (objName == "Enter5")
                        {
                            idx = 4;
                            Entered5 = movingLetter;
                            if (Entered5 == Answer5)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        else if (objName == "Enter6")
                        {
                            idx = 5;
                            Entered6 = movingLetter;
                            if (Entered6 == Answer6)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        else if (objName == "Enter7")
                        {
                            idx = 6;
                            Entered7 = movingLetter;
                            if (Entered7 == Answer7)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        else if (objName == "Enter8")
                        {
                            idx = 7;
                            Entered8 = movingLetter;
                            if (Entered8 == Answer8)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        else if (objName == "Enter9")
                        {
                            idx = 8;
                            Entered9 = movingLetter;
                            if (Entered9 == Answer9)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        else if (objName == "Enter10")
                        {
                            idx = 9;
                            Entered10 = movingLetter;
                            if (Entered10 == Answer10)
                            {
                                Correct = true;
                            }
                            else
                            {
                                Correct = false;
                            }
                        }
                        //Stop at the first enter spot that was hit
                        if (idx > -1)
                        {
                            break;
                        }
                    }
                }
                if (found)
                {
                    //set the circle button response to Correct (Green) or Incorrect (Red)
                    if (Correct)
                    {
                        goCircles[idx].GetComponent<Image>().color = new Color(0.006571176f, 0.8867924f, 0f);
                    }
                    else
                    {
                        goCircles[idx].GetComponent<Image>().color = Color.red;
                        // Every wrong drop counts, including repeated wrong drops on the same
                        // slot.
                        missed++;
                        txtMissed.text = missed.ToString();
                    }

                    //Enable our Green or Red Circle
                    goCircles[idx].SetActive(true);

                    //for Current Word, remove the Graphic Object
                    GameObject tempObj = Holders[idx];
                    // Clears any icon already in the slot, so a new drop replaces the earlier
                    // answer rather than stacking on it.
                    for (int i = tempObj.transform.childCount - 1; i >= 0; i--)
                    {
                        Destroy(tempObj.transform.GetChild(i).gameObject);
                    }

                    //The final move of the moving character into the holder
                    movingCharacter.transform.parent = tempObj.transform;
                    movingCharacter.transform.position = tempObj.transform.position;
                    // Placed icons cannot be dragged again.
                    movingCharacter.GetComponent<MatchCharacter>().Draggable = false;
                }
                //Destroy the Icon and the user didn't move it to a spot where it can be used.
                else
                {
                    // The drop missed every slot, so the copy is discarded and the slot values
                    // stay as they were.
                    Destroy(movingCharacter);
                }
            }
            else
            {
                // Nothing at all under the cursor: the copy is discarded as on a missed slot.
                Destroy(movingCharacter);
            }
            // The drag state is reset whether or not anything was hit.
            moving = false;
            movingCharacter = null;
            movingLetter = Alphabet.None;
        }
        //Keep the dragged character under the mouse.
        if (moving)
        {
            movingCharacter.transform.position = Input.mousePosition + offset;
        }

        //Set the Game time Stats:
        if (Answered >= 1 && runTimer)
        {
            timeSpent += Time.deltaTime;
            // The time is shown as mm:ss. For example, 75.4 seconds gives minutes 1 and seconds
            // 15, shown as "01:15".
            float minutes = Mathf.FloorToInt(timeSpent / 60);
            float seconds = Mathf.FloorToInt(timeSpent % 60);
            txtTimer.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }

        //Watching for a Winner:
        if(Entered1 == Answer1 && Entered2 == Answer2 && Entered3 == Answer3 && Entered4 == Answer4 &&
           Entered5 == Answer5 && Entered6 == Answer6 && Entered7 == Answer7 && Entered8 == Answer8 && 
           Entered9 == Answer9 && Entered10 == Answer10 && !goNextPanel.activeSelf)
        {
            runTimer = false;
            // Answered counts finished words and is raised before NextPanel, whose messages are
            // keyed to that count.
            Answered++;

            // Each finished word is worth 1000 plus the bonus NextPanel works out and shows for it.
            NextPanel();
            LevelManager.Instance.UpdateScore(1000 + bonusPoints);

        }

    }

    

    //Setting up the Next Button Panel
    private void NextPanel()
    {
        // Before the third finished word bonusPoints is never set here, so it stays 0 for those
        // rounds.
        if (Answered >= 3)
        {
            // Bonus starts at 5000 and loses 40 per second and 200 per miss, floored at 0. For
            // example, 30 seconds with 2 misses gives 5000 - 1200 - 400 = 3400, and 125 seconds
            // with no misses gives 0.
            bonusPoints = Mathf.Max(5000 - Mathf.FloorToInt(timeSpent * 40) - (missed * 200), 0);
        }

        if (Answered == 1)
        {
            txtBody.text = "Next up, the icons will be placed out of order.";
        }
        else if (Answered == 2)
        {
            txtBody.text = "This time, we'll add a clock. The faster you complete the word, the more bonus points you earn!";
        }
        else if (Answered == 3)
        {
            txtBody.text = "Bonus Points: " + bonusPoints.ToString() + "\n\nFor the next challenge, we'll add all the letters of the alphabet.";
        }
        else if (Answered == 4)
        {
            txtBody.text = "Bonus Points: " + bonusPoints.ToString() + "\n\nNext, we'll shuffle the icons again";
        }
        else if (Answered == 6)
        {
            txtBody.text = "Bonus Points: " + bonusPoints.ToString() + "\n\nGreat job learning about the phonetic alphabet!";
        }
        else
        {
            txtBody.text = "Bonus Points: " + bonusPoints.ToString();
        }
        goNextPanel.SetActive(true);
    }


    /// <summary>
    /// Builds the next word first, because the shuffle lays out icons based on the new currAnswer
    /// and Answered.
    /// </summary>
    public void btnNextClick()
    {
        SetAnswer();
        // The fifth and sixth words use the full 26-icon shuffle; every other word uses the
        // ordered or partial layouts.
        if (Answered == 4 || Answered == 5 ) { Shuffle(false); }
        else { Shuffle(true); }
    }

    private void Shuffle(bool unshuffle)
    {
        if (unshuffle)
        {
            // Distinct gives repeated letters one shared icon, as with the two T's in PATTERN.
            // Padding None keeps only one entry, placed last, because all None values follow the
            // letters.
            List<Alphabet> tempList = currAnswer.Distinct().ToList();
            //the purpose of this is to get the current word to see what is in it and to visualize that.
            if (Answered == 0)
            {
                // The first word places its icons in spelling order: the icon for the j-th
                // distinct letter goes to Spots[j].
                for(int i = 0; i < 26; i++)
                {
                    if (Characters[i].activeSelf && tempList.Contains(Characters[i].GetComponent<MatchCharacter>().letter))
                    {
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            if (Characters[i].GetComponent<MatchCharacter>().letter == tempList[j])
                            {
                                //have to index a seperate list because I can't ref 1 of 26 from the things that were selected.
                                Characters[i].transform.localPosition = Spots[j].transform.localPosition;
                            }
                        }
                    }
                }
            }
            else if (Answered <= 2 )
            {
                List<int> skipIndex = new List<int>();
                for (int i = 0; i < tempList.Count; i++)
                {
                    // Collects the spot indices 0 to n-1 for the distinct letters, stopping at the
                    // padding.
                    if(tempList[i] == Alphabet.None)
                    {
                        break;
                    }
                    else
                    {
                        skipIndex.Add(i);
                    }
                }
                int n = skipIndex.Count;

                // This is a Fisher-Yates shuffle: each position swaps with a random position at or
                // before it, so every order is equally likely.
                while (n > 1)
                {
                    n--;
                    int k = rng.Next(n + 1);
                    int value = skipIndex[k];
                    skipIndex[k] = skipIndex[n];
                    skipIndex[n] = value;
                }
                n = skipIndex.Count - 1;
                for(int i = 0; i < 26; i++)
                {
                    // n counts down through the shuffled spots. The n > -1 check stops spots from
                    // running out if more active icons match than there are distinct letters.
                    if (Characters[i].activeSelf && tempList.Contains(Characters[i].GetComponent<MatchCharacter>().letter) && n > -1)
                    {
                        //have to index a seperate list because I can't ref 1 of 26 from the things that were selected.
                        Characters[i].transform.localPosition = Spots[skipIndex[n]].gameObject.transform.localPosition;
                        n--;
                    }
                }

            }
            else
            {
                //put every character back in alphabetical order.
                for(int i = 0; i < 26; i++)
                {
                    Characters[i].transform.localPosition = Spots[i].transform.localPosition;
                }
            }
        }
        else
        {
            //shake up the game
            List<int> intList = new List<int>();
            // All 26 icons are shuffled over all 26 spots, whether each icon is active or not.
            for(int i = 0; i < 26; i++)
            {
                intList.Add(i);
            }

            int n = intList.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                int value = intList[k];
                intList[k] = intList[n];
                intList[n] = value;
            }
            for(int i = 0; i < intList.Count; i++)
            {
                Characters[intList[i]].gameObject.transform.localPosition = Spots[i].transform.localPosition;
            }
        }
        // The clock starts from the third word, matching the message shown after the second word.
        if(Answered >= 2)
        {
            runTimer = true;
        }

        // Hiding the panel here allows drags and the win check again.
        goNextPanel.SetActive(false);
    }

    private void SetAnswer()
    {
        for (int i = 0; i < Holders.Count; i++)
        {
            GameObject tempHolder = Holders[i];
            for (int j = tempHolder.transform.childCount - 1; j >= 0; j--)
            {
                Destroy(tempHolder.transform.GetChild(j).gameObject);
            }
        }
        for(int i = 0; i < goCircles.Count; i++)
        {
            goCircles[i].SetActive(false);
        }
        // All slots start as None so the win check can only pass once the slots are filled to
        // match.
        Entered1 = Alphabet.None;
        Entered2 = Alphabet.None;
        Entered3 = Alphabet.None;
        Entered4 = Alphabet.None;
        Entered5 = Alphabet.None;
        Entered6 = Alphabet.None;
        Entered7 = Alphabet.None;
        Entered8 = Alphabet.None;
        Entered9 = Alphabet.None;
        Entered10 = Alphabet.None;

        // After the sixth word the level completes. The rest of this method still runs and draws a
        // word from the pool.
        if (Answered == 6)
        {
            LevelManager.Instance.LevelPassed = true;
            LevelManager.Instance._LevelCompletedVideo.url = VideoManager.Instance.VideoRootUrl + LevelManager.Instance._CurrentLevelDef.LevelEndVideoURL + ".mp4";
            AudioManager.Instance.PlaySound(AudioType.Effect, LevelManager.Instance._audioClip_LevelComplete);
            GameManager.Instance.ChangeState(GameState.LevelCompleted);
        }

        // From the third word on, the stats panel is shown and the misses and clock start again at
        // zero for each word.
        if (Answered >= 2)
        {
            goStats.SetActive(true);
            txtMissed.text = "0";
            missed = 0;
            txtTimer.text = "0:00";
            timeSpent = 0;
        }


        GetWord();
        Answer1 = currAnswer[0];
        Answer2 = currAnswer[1];
        Answer3 = currAnswer[2];
        Answer4 = currAnswer[3];
        Answer5 = currAnswer[4];
        Answer6 = currAnswer[5];
        Answer7 = currAnswer[6];
        Answer8 = currAnswer[7];
        Answer9 = currAnswer[8];
        Answer10 = currAnswer[9];

        // Every word keeps its letters before its None padding, so the index of the first None, or
        // the end of a ten-letter word, is the word length.
        for(int i = 0; i <= currAnswer.Count; i++)
        {
            if(i == currAnswer.Count || currAnswer[i] == Alphabet.None)
            {
                MoveAnswerBoxes(i);
                break;
            }
        }

        // The first three words show only the icons their letters need. The fourth word shows all
        // 26, and later words keep them all active.
        if (Answered <= 2)
        {
            // Contains also matches None. This has no effect here as long as no icon carries the
            // None letter.
            foreach (GameObject obj in Characters)
            {
                if (currAnswer.Contains(obj.GetComponent<MatchCharacter>().letter))
                {
                    obj.SetActive(true);
                }
                else
                {
                    obj.SetActive(false);
                }
            }
        }
        else if (Answered == 3)
        {
            foreach(GameObject obj in Characters)
            {
                obj.SetActive(true);
            }
        }

        // Padding slots get the text "None", but MoveAnswerBoxes hides those boxes.
        Letter1.text = Answer1.ToString();
        Letter2.text = Answer2.ToString();
        Letter3.text = Answer3.ToString();
        Letter4.text = Answer4.ToString();
        Letter5.text = Answer5.ToString();
        Letter6.text = Answer6.ToString();
        Letter7.text = Answer7.ToString();
        Letter8.text = Answer8.ToString();
        Letter9.text = Answer9.ToString();
        Letter10.text = Answer10.ToString();
    }

    private void MoveAnswerBoxes(int count)
    {
        // This centres count boxes on x = 0. For example, 4 boxes with spacing 70 give nextX =
        // -105 and positions -105, -35, 35 and 105.
        float nextX = -((count - 1) * spacing) / 2f;
        for (int i = 0; i < goLetters.Count; i++)
        {
            if(i < count)
            {
                Vector3 tempVar = goLetters[i].transform.localPosition;
                tempVar.x = nextX + (i * spacing);
                goLetters[i].transform.localPosition = tempVar;
                goLetters[i].gameObject.SetActive(true);

                tempVar = goAnswers[i].transform.localPosition;
                tempVar.x = nextX + (i * spacing);
                goAnswers[i].transform.localPosition = tempVar;

                tempVar = goCircles[i].transform.localPosition;
                // The circle takes its x from the answer box just placed, so the two stay aligned.
                tempVar.x = goAnswers[i].transform.localPosition.x;
                goCircles[i].transform.localPosition = tempVar;

                goAnswers[i].gameObject.SetActive(true);
                goCircles[i].gameObject.SetActive(false);

            }
            else
            {
                goLetters[i].gameObject.SetActive(false);
                goAnswers[i].gameObject.SetActive(false);
                goCircles[i].gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Each word is ten entries: its letters, then None up to ten. Answer1 to Answer10 read indices
    /// 0 to 9, so a shorter list would throw.
    /// </summary>
    void InitWords()
    {
        lstWords.Clear();

        List<Alphabet> temp = new List<Alphabet>();

        temp.Add(Alphabet.K);
        temp.Add(Alphabet.I);
        temp.Add(Alphabet.D);
        temp.Add(Alphabet.S);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.T);
        temp.Add(Alphabet.C);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.T);
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.X);
        temp.Add(Alphabet.I);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.P);
        temp.Add(Alphabet.L);
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.N);
        temp.Add(Alphabet.E);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.P);
        temp.Add(Alphabet.I);
        temp.Add(Alphabet.L);
        temp.Add(Alphabet.O);
        temp.Add(Alphabet.T);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.N);
        temp.Add(Alphabet.O);
        temp.Add(Alphabet.I);
        temp.Add(Alphabet.S);
        temp.Add(Alphabet.E);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.R);
        temp.Add(Alphabet.U);
        temp.Add(Alphabet.N);
        temp.Add(Alphabet.W);
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.Y);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.T);
        temp.Add(Alphabet.O);
        temp.Add(Alphabet.W);
        temp.Add(Alphabet.E);
        temp.Add(Alphabet.R);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.I);
        temp.Add(Alphabet.R);
        temp.Add(Alphabet.P);
        temp.Add(Alphabet.O);
        temp.Add(Alphabet.R);
        temp.Add(Alphabet.T);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.H);
        temp.Add(Alphabet.E);
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.D);
        temp.Add(Alphabet.I);
        temp.Add(Alphabet.N);
        temp.Add(Alphabet.G);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.I);
        temp.Add(Alphabet.R);
        temp.Add(Alphabet.P);
        temp.Add(Alphabet.L);
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.N);
        temp.Add(Alphabet.E);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.P);
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.T);
        temp.Add(Alphabet.T);
        temp.Add(Alphabet.E);
        temp.Add(Alphabet.R);
        temp.Add(Alphabet.N);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.C);
        temp.Add(Alphabet.O);
        temp.Add(Alphabet.N);
        temp.Add(Alphabet.T);
        temp.Add(Alphabet.R);
        temp.Add(Alphabet.O);
        temp.Add(Alphabet.L);
        temp.Add(Alphabet.L);
        temp.Add(Alphabet.E);
        temp.Add(Alphabet.R);
        lstWords.Add(temp);

        temp = new List<Alphabet>();
        temp.Add(Alphabet.R);
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.D);
        temp.Add(Alphabet.A);
        temp.Add(Alphabet.R);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        temp.Add(Alphabet.None);
        lstWords.Add(temp);
    }

    /// <summary>
    /// The Clear only empties the list from the last round, which has already been removed from the
    /// pool; the new word is then taken by reference.
    /// </summary>
    private void GetWord()
    {
        // The draw is uniform over the words still left in the pool, using the shared generator.
        int random = rng.Next(lstWords.Count);
        currAnswer.Clear();
        // The picked word is removed from the pool, so no word repeats within a level; fourteen
        // words cover the six rounds.
        currAnswer = lstWords[random];
        lstWords.RemoveAt(random);
    }

    /// <summary>
    /// Toggles between the game and help panels; the help button shows "X" while help is open and
    /// "?" otherwise.
    /// </summary>
    public void SwitchPanel()
    {
        if(goGame.activeSelf)
        {
            goGame.SetActive(false);
            goHelp.SetActive(true);
            txtHelp.text = "X";
        }
        else
        {
            goHelp.SetActive(false);
            goGame.SetActive(true);
            txtHelp.text = "?";
        }

    }
}
