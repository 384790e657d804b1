using UnityEngine;

public class VideoManager : Singleton<VideoManager>
{
    /// <summary>
    /// The error videos by the number PlayErrorVideo and the end channel pass. Misscheckpoint and
    /// Insidepattern share ErrorVideoPlayer.VideoType's numbers for MissCheckpoint and InsidePattern.
    /// </summary>
    public enum VideoType
    {
        Redzone,
        Misscheckpoint,
        Insidepattern,
        JetOnRunway,
        AircraftOnRunway,
        OnRedZone,
        BirdOnRunway,
        Offshoulder,
        BoardingCheckpoint
    }

    [SerializeField] GameObject fullVidPlayer; //Prefab of the player to show on fullscreen Vids
    [SerializeField] GameObject errorVidPlayer; //Prefab of the player to show on error Vids
    [SerializeField] GameObject loadScreen; //Screen shown while a fullscreen video is loading
    public string VideoRootUrl = "https://videos.example/Videos/";
    FullscreenVideoPlayer.VideoType currFullVideoType = FullscreenVideoPlayer.VideoType.none;
    public void Start(){
        // Videos are read from the streaming assets folder, replacing the inspector value.
        VideoRootUrl = Application.streamingAssetsPath + "/";
    }

    // INTRO/OUTRO VIDEOS ---------------------------------------------------------
    public void LoadFullscreenVideo(int intType)
    {
        // The load screen stays up until PlayFullscreenVideo reports the video loaded.
        loadScreen.SetActive(true);
        fullVidPlayer.SetActive(true);
        currFullVideoType = (FullscreenVideoPlayer.VideoType)intType;
        var player = fullVidPlayer.GetComponentInParent<FullscreenVideoPlayer>();
        player.StartCoroutine(player.PlayVideo((FullscreenVideoPlayer.VideoType)intType));
        
    }

    public void PlayFullscreenVideo(int loaded)
    {
        if(loaded == 1) loadScreen.SetActive(false); // do not play the video until it has fully loaded
    }

    public void EndFullscreenVideo(int intType)
    {
        loadScreen.SetActive(false);
        // Type 0 is the game intro closing, played through or failed, so the full level intro
        // (type 1) follows and the state is left unchanged.
        if(intType == 0)
        {
            LoadFullscreenVideo(1);
            return;
        }
        fullVidPlayer.SetActive(false);
        currFullVideoType = FullscreenVideoPlayer.VideoType.none;
        // Returns to Paused if the game was paused before the video, otherwise resumes play.
        if ( GameManager.Instance.PrevState == GameState.Paused) {
			GameManager.Instance.ChangeState(GameState.Paused);
			return;
		}
        GameManager.Instance.ChangeState(GameState.Playing);
    }

    public void PlayErrorVideo(int intType)
    {
        // Gameplay is frozen while the error video plays.
        GameManager.Instance.ChangeState(GameState.Freeze);
        errorVidPlayer.SetActive(true);
        StartCoroutine(errorVidPlayer.GetComponent<ErrorVideoPlayer>().PlayVideo((ErrorVideoPlayer.VideoType)intType));
    }

    public void EndErrorVideo(int intType)
    {
        errorVidPlayer.SetActive(false);
        GameManager.Instance.ChangeState(GameState.Playing);
    }
}
