/*
 * Each frame, checks the game manager's state: on entering Playing it shows the match game and
 * help button and hides the help panel once; in any other state it hides all three.
 */
using UnityEngine;

public class MatchCanvas3a : MonoBehaviour
{
    public GameObject matchGame;

    public GameObject helpPanel;
    public GameObject helpButton;

    public bool Activated = false;
    
    private void Update()
    {
        if(GameManager.Instance != null && GameManager.Instance.State == GameState.Playing && !Activated)
        {
            helpPanel.SetActive(false);
            matchGame.SetActive(true);

            helpButton.SetActive(true);
            // This flag stops the first branch from running every frame while Playing, so later
            // changes to these objects stay in place.
            Activated = true;
        }
        else if (GameManager.Instance != null && GameManager.Instance.State != GameState.Playing)
        {

            helpPanel.SetActive(false);
            matchGame.SetActive(false);
            helpButton.SetActive(false);
            Activated = false;
        }

      
    }

   
}
