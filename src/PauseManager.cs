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

        sldMasterVol.value = StaticInstance<AudioManager>.Instance.masterVol;
        sldMusicVol.value = StaticInstance<AudioManager>.Instance.musicVol;
        sldPlaneVol.value = StaticInstance<AudioManager>.Instance.planeVol;
        sldEffectsVol.value = StaticInstance<AudioManager>.Instance.effectsVol;
        sldATCVol.value = StaticInstance<AudioManager>.Instance.atcVol;
        sldVideoVol.value = StaticInstance<AudioManager>.Instance.videoVol;

        sldSens.value = StaticInstance<LevelManager>.Instance.acftSens;
        
        // The testing toggle is hidden in release builds.
        chkTesting.gameObject.SetActive((StaticInstance<Debugging>.Instance.buildType != BuildType.Release));
        chkTesting.isOn = StaticInstance<Debugging>.Instance.DebuggingOn;

    }

    private void OnDisable()
    {
        // A sensitivity of zero or less is stored as 0.1.
        if(sldSens.value <= 0)
        {
            sldSens.value = 0.1f;
        }
        StaticInstance<LevelManager>.Instance.acftSens = sldSens.value;

        pauseScreen.SetActive(true);
        settingsScreen.SetActive(false);
    }

    /// <summary>
    /// Writes every slider back at once, then reapplies all volumes.
    /// </summary>
    public void sliderMove()
    {

        StaticInstance<AudioManager>.Instance.masterVol = sldMasterVol.value;
        StaticInstance<AudioManager>.Instance.musicVol = sldMusicVol.value;
        StaticInstance<AudioManager>.Instance.planeVol = sldPlaneVol.value;
        StaticInstance<AudioManager>.Instance.effectsVol = sldEffectsVol.value;
        StaticInstance<AudioManager>.Instance.atcVol = sldATCVol.value;
        StaticInstance<AudioManager>.Instance.videoVol = sldVideoVol.value;
        StaticInstance<AudioManager>.Instance.SetSoundLevel();
    }

    public void btnResumeClick()
    {
        StaticInstance<GameManager>.Instance.ChangeState(GameState.Playing);
    }

    public void btnHowToPlayClick()
    {
        StaticInstance<GameManager>.Instance.ChangeState(GameState.Freeze);
        StaticInstance<VideoManager>.Instance.LoadFullscreenVideo(3);
    }

    public void btnIntroClick()
    {
        StaticInstance<GameManager>.Instance.ChangeState(GameState.Freeze);
        StaticInstance<VideoManager>.Instance.LoadFullscreenVideo(2);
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
