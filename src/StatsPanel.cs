/*
 * Each time it is enabled, this rearranges a stats panel for LevelManager's current level. Level 7
 * shows only the score and level entries at shifted positions. Every other level restores the
 * default positions and shows the landed and remaining entries. Nothing changes when no
 * LevelManager instance exists.
 */
using UnityEngine;


public class StatsPanel : MonoBehaviour
{
    [SerializeField] private GameObject goScore;
    [SerializeField] private GameObject goLanded;
    [SerializeField] private GameObject goRemaining;
    [SerializeField] private GameObject goLevel;

    void OnEnable()
    {
        if (LevelManager.Instance != null)
        {
            switch(LevelManager.Instance._CurrentLevel)
            {
                // Level 7 hides the landed and remaining entries, so the score and level entries
                // are moved to fill the row.
                case 7:
                        goScore.GetComponent<RectTransform>().anchoredPosition = new Vector3(235f, 0, 0);
                        goLevel.GetComponent<RectTransform>().anchoredPosition = new Vector3(124f, 0, 0);
                        goLanded.SetActive(false);
                        goRemaining.SetActive(false);
                        break;
                default:
                    goScore.GetComponent<RectTransform>().anchoredPosition = new Vector3(105.3f, 0, 0);
                    goLevel.GetComponent<RectTransform>().anchoredPosition = new Vector3(250f, 0, 0);
                    goLanded.SetActive(true);
		            goRemaining.SetActive(true);
                    break;
            }
        }
    }

}
