/*
 * Runs the pause overlay. On enable it shows the pause panel and copies the current volume and
 * sensitivity settings into the sliders; on disable it writes sensitivity back. Slider changes
 * push all six volumes to AudioManager, and the buttons change game state, open videos, or switch
 * between the pause and settings panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseManager : MonoBehaviour
{
    [SerializeField] private Toggle chkTesting;
    [SerializeField] private GameObject pauseScreen;
    [SerializeField] private GameObject settingsScreen;
    [SerializeField] private Slider sldMasterVol;
    [SerializeField] private Slider sldMusicVol;
    [SerializeField] private Slider sldPlaneVol;
    [SerializeField] private Slider sldEffectsVol;
    [SerializeField] private Slider sldATCVol;
    [SerializeField] private Slider sldVideoVol;
    [SerializeField] private Slider sldSens;

    private void OnEnable()
    {
        pauseScreen.SetActive(true);
        settingsScreen.SetActive(false);

        sldMasterVol.value = AudioManager.Instance.masterVol;
        sldMusicVol.value = AudioManager.Instance.musicVol;
        sldPlaneVol.value = AudioManager.Instance.planeVol;
        sldEffectsVol.value = AudioManager.Instance.effectsVol;
        sldATCVol.value = AudioManager.Instance.atcVol;
        sldVideoVol.value = AudioManager.Instance.videoVol;

        sldSens.value = LevelManager.Instance.acftSens;
        
        // The testing toggle shows in every build type except Release and mirrors the current
        // debugging flag.
        chkTesting.gameObject.SetActive(Debugging.Instance.buildType != BuildType.Release);
        chkTesting.isOn = Debugging.Instance.DebuggingOn;

    }

    private void OnDisable()
    {
        // Sensitivity is kept positive: a value of zero or below is stored as 0.1.
        if(sldSens.value <= 0)
        {
            sldSens.value = 0.1f;
        }
        LevelManager.Instance.acftSens = sldSens.value;

        // Resetting the panels here makes the next opening start on the pause screen.
        pauseScreen.SetActive(true);
        settingsScreen.SetActive(false);
    }

    public void sliderMove()
    {

        // A change to any one slider rewrites all six volumes, then SetSoundLevel applies them.
        AudioManager.Instance.masterVol = sldMasterVol.value;
        AudioManager.Instance.musicVol = sldMusicVol.value;
        AudioManager.Instance.planeVol = sldPlaneVol.value;
        AudioManager.Instance.effectsVol = sldEffectsVol.value;
        AudioManager.Instance.atcVol = sldATCVol.value;
        AudioManager.Instance.videoVol = sldVideoVol.value;
        AudioManager.Instance.SetSoundLevel();
    }

    public void btnResumeClick()
    {
        GameManager.Instance.ChangeState(GameState.Playing);
    }

    public void btnHowToPlayClick()
    {
        // Both video buttons move the game to Freeze before loading a fullscreen video.
        GameManager.Instance.ChangeState(GameState.Freeze);
        VideoManager.Instance.LoadFullscreenVideo(3);
    }

    public void btnIntroClick()
    {
        GameManager.Instance.ChangeState(GameState.Freeze);
        VideoManager.Instance.LoadFullscreenVideo(2);
    }

    public void btnSettingsClick()
    {
        pauseScreen.SetActive(false);
        settingsScreen.SetActive(true);
    }

    public void btnBackClick()
    {
        pauseScreen.SetActive(true);
        settingsScreen.SetActive(false);
    }
}
