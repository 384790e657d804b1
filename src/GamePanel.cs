/*
 * Sets up the game panel's backgrounds on enable: when a `LevelManager` exists, the ATC panel is
 * hidden and the matching background is shown only on level 7.
 */
using UnityEngine;

public class GamePanel : MonoBehaviour
{
    [SerializeField] GameObject ATCPanel;
    [SerializeField] GameObject MatchingBG;
    
    public void OnEnable()
    {
        if (LevelManager.Instance != null && LevelManager.Instance._CurrentLevel != 7)
        {
            ATCPanel.SetActive(false);
            MatchingBG.SetActive(false);
        }
        else if (LevelManager.Instance != null && LevelManager.Instance._CurrentLevel == 7)
        {
            MatchingBG.SetActive(true);
            ATCPanel.SetActive(false);
        }
        else if (LevelManager.Instance != null)
        {
            MatchingBG.SetActive(false);
        }
    }
}
