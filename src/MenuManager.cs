/*
 * Shows the menu panels that match the current game state and turns button clicks into level and
 * state changes. Start subscribes to GameManager.OnAfterStateChanged and OnDestroy unsubscribes.
 * Level buttons store the level in LevelManager and move to Load, falling back to level 1 and Menu
 * when no level is given or none is available.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : Singleton<MenuManager>
{
    [SerializeField] private GameObject _MainMenuPanel;
    [SerializeField] private GameObject _StatsPanel;
    [SerializeField] private GameObject _LevelCompletedPanel;
    [SerializeField] private GameObject _LoadingPanel;
    [SerializeField] private GameObject _PausePanel;

    private void Start()
    {
        GameManager.OnAfterStateChanged += OnGameManagerStateChanged;
        _MainMenuPanel.SetActive(true);
    }

    private void OnDestroy()
    {
        GameManager.OnAfterStateChanged -= OnGameManagerStateChanged;
    }

    private void OnGameManagerStateChanged(GameState state)
    {
        _MainMenuPanel.SetActive(state == GameState.Menu);
        _LevelCompletedPanel.SetActive(state == GameState.LevelCompleted);
        // Stats stay visible in FreezePlanesOnly as well. The loading panel is not handled here.
        _StatsPanel.SetActive(state == GameState.Playing || state == GameState.FreezePlanesOnly);
        _PausePanel.SetActive(state == GameState.Paused);
        
    }

    public void PlayBtnClick()
    {
        // NewGame is set only when play starts from level 1.
        if (LevelManager.Instance._CurrentLevel == 1)
        {
            GameManager.Instance.NewGame = true;
        }

        LevelClick(LevelManager.Instance._CurrentLevel);
    }

    public void LevelClick(int level = -1)
    {
        // -1 means no level was given. The availability check uses the level already stored in
        // LevelManager, not the argument.
        if (level == -1 || !LevelManager.Instance.IsNextLevelAvailable())
        {
            LevelManager.Instance._CurrentLevel = 1;
            GameManager.Instance.ChangeState(GameState.Menu);
            return;
        }

        LevelManager.Instance._CurrentLevel = level;
        GameManager.Instance.ChangeState(GameState.Load);
    }

    //This is called after the new levels are loaded.
    public void StartGame()
    {
        // Shows the loading panel; this class never hides it.
        _LoadingPanel.SetActive(true);
    }

    public void BtnMenuClick()
    {
        GameManager.Instance.ChangeState(GameState.Menu);
        LevelManager.Instance.ResetLevel();

        // Only levels up to 8 are unloaded here, and only if their scene is still loaded.
        if (LevelManager.Instance._CurrentLevel <= 8)
        {
            if (SceneManager.GetSceneByBuildIndex(LevelManager.Instance._CurrentLevel).isLoaded)
            {
                SceneManager.UnloadSceneAsync(LevelManager.Instance._CurrentLevel);
            }
            
        }
        
    }

    public void BtnPauseClick()
    {
        GameManager.Instance.ChangeState(GameState.Paused);
    }
    
}
