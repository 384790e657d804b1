/*
 * Plays one of four prepared `VideoPlayer` clips fullscreen, with a play/pause button and a
 * draggable progress bar for seeking. A caller runs `PlayVideo` as a coroutine: it picks the
 * player, prepares it, and one second after preparation `FinishLoading` shows the output, starts
 * playback and publishes 1 on the loaded channel. Reaching the end, skipping or a load error all
 * end in `VideoUIClose`, which hides the output and publishes the video type on the end channel.
 * `Update` moves the bar and dot from the current frame unless the pointer is scrubbing; pointer
 * down pauses and jumps, drag moves the dot, and pointer up seeks and resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Video;
using UnityEngine.EventSystems;

public class FullscreenVideoPlayer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{

    /// <summary>
    /// The integer values matter: `VideoUIClose` sends the current type as an int on the end
    /// channel.
    /// </summary>
    public enum VideoType 
    {
        GameIntro = 0, LevelIntroFull = 1, LevelIntro = 2, LevelHowToPlay = 3, none = 4
    }

    [SerializeField]
    private VideoPlayer vidGameIntro;

    [SerializeField]
    private VideoPlayer vidLevelIntroFull;

    [SerializeField]
    private VideoPlayer vidLevelIntro;

    [SerializeField]
    private VideoPlayer vidLevelHowToPlay;

    [SerializeField]
    private IntEventChannel vidLoadedChannel;

    [SerializeField]
    private IntEventChannel vidEndChannel;

    [SerializeField]
    private Image btnPlayPauseIcon;

    [SerializeField]
    private Sprite PauseIcon;

    [SerializeField]
    private Sprite PlayIcon;

    [SerializeField]
    private GameObject darkenScreen;

    //UI Components
    [SerializeField]
    private GameObject progressBarBG;

    [SerializeField]
    private GameObject progressBar;

    /// <summary>
    /// Scaled on x from 0 (empty) to 1 (full) to show progress.
    /// </summary>
    private RectTransform barTransform;

    [SerializeField]
    private GameObject progressDot;

    private RectTransform dotTransform;

    /// <summary>
    /// Screen x where the scrubbing press began; `OnDrag` measures movement from it.
    /// </summary>
    private float mouseStartPos;

    /// <summary>
    /// Dot x at the start of scrubbing, so drags move the dot relative to where the press put it.
    /// </summary>
    private float dotStartPos;

    /// <summary>
    /// Dot x runs from 0 to this width; it is read once in `Awake`.
    /// </summary>
    private float barWidth;

    private bool vidRunning = false;

    private bool vidPlay = false;

    private bool scrubbing = false;

    [SerializeField]
    private GameObject vidOutput;

    /// <summary>
    /// Stays null until `PlayVideo` runs, yet the pointer handlers and `SkipVideo` use it.
    /// </summary>
    private VideoPlayer currVid;
    private VideoType currType = VideoType.none;

    private void Awake()
    {
        barTransform = progressBar.GetComponent<RectTransform>();
        dotTransform = progressDot.GetComponent<RectTransform>();
        barWidth = progressBarBG.GetComponent<RectTransform>().rect.width;

        vidOutput.SetActive(false);
        darkenScreen.SetActive(false);
    }

    private void OnEnable()
    {
        // Each level video's URL is the root URL plus the current level's name plus ".mp4", so
        // root "R/" and name "a" give "R/a.mp4"; the game intro's URL is not set here.
        vidLevelIntroFull.url = VideoManager.Instance.VideoRootUrl + LevelManager.Instance._CurrentLevelDef.LevelIntroFullVideoURL + ".mp4";
        vidLevelIntro.url = VideoManager.Instance.VideoRootUrl + LevelManager.Instance._CurrentLevelDef.LevelIntroVideoURL + ".mp4";
        vidLevelHowToPlay.url = VideoManager.Instance.VideoRootUrl + LevelManager.Instance._CurrentLevelDef.LevelHowToPlayVideoURL + ".mp4";
        // Each enable starts with an empty bar and the dot at the left end.
        barTransform.localScale = new Vector3(0, 1, 1);
        dotTransform.anchoredPosition = new Vector3(0, 0, 0);
        btnPlayPauseIcon.sprite = PauseIcon;
        darkenScreen.SetActive(false);
    }

    void Update()
    {
        if (vidRunning)
        {
            // Example: frame 150 of 600 gives 0.25, so the bar is a quarter full and the dot sits
            // at a quarter of `barWidth`.
            float frac = currVid.frame / (float)currVid.frameCount;
            // While scrubbing, the pointer handlers own the bar and dot.
            if (!scrubbing)
            {
                barTransform.localScale = new Vector3(frac, 1, 1);
                dotTransform.anchoredPosition = new Vector3(barWidth * frac, 0, 0);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only presses inside the bar background start scrubbing; other presses are ignored.
        if (RectTransformUtility.RectangleContainsScreenPoint(progressBarBG.GetComponent<RectTransform>(), eventData.position))
        {
            currVid.Pause();
            darkenScreen.SetActive(true);
            scrubbing = true;
            mouseStartPos = eventData.position.x;
            
            Vector2 localClick;
            RectTransformUtility.ScreenPointToLocalPointInRectangle
                (progressBarBG.GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out localClick);

            // The local point is measured from the rect's pivot; adding half the width maps it to
            // 0..1 when the pivot is centered. Example: width 400, local x -100 gives 100/400 =
            // 0.25.
            float frac = Mathf.Clamp01((localClick.x + barWidth / 2) / barWidth);
            barTransform.localScale = new Vector3(frac, 1, 1);
            dotTransform.anchoredPosition = new Vector3(barWidth * frac, 0, 0);
            dotStartPos = dotTransform.anchoredPosition.x;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (scrubbing)
        {
            scrubbing = false;
            darkenScreen.SetActive(false);
            // Example: dot at 300 on a 400-wide bar gives 0.75; with 600 frames playback resumes
            // at frame 450.
            float frac = dotTransform.anchoredPosition.x / barWidth;
            currVid.frame = (int)(frac * currVid.frameCount);
            currVid.Play();
            // Playback resumes after any scrub, even if the video was paused before the press.
            vidPlay = true;
            btnPlayPauseIcon.sprite = PauseIcon;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (scrubbing)
        {
            // Pointer movement in pixels is scaled by bar width over screen width, so dragging
            // across the whole screen spans the whole bar. Example: width 400, screen 1600, move
            // 800 gives 200.
            float diff = barWidth * ((eventData.position.x - mouseStartPos) / Screen.width);
            float oldXPos = dotTransform.anchoredPosition.x;
            // A target past either end snaps the dot to that end, unless it is already there; a
            // target inside the bar is followed exactly.
            if (oldXPos != barWidth && dotStartPos + diff > barWidth)
                dotTransform.anchoredPosition = new Vector3(barWidth, 0, 0);
            else if (oldXPos != 0 && dotStartPos + diff < 0)
                dotTransform.anchoredPosition = new Vector3(0, 0, 0);
            else if (dotStartPos + diff >= 0 && dotStartPos + diff <= barWidth)
                dotTransform.anchoredPosition = new Vector3(dotStartPos + diff, 0, 0);
            barTransform.localScale = new Vector3(dotTransform.anchoredPosition.x / barWidth, 1, 1);
        }
    }

    public IEnumerator PlayVideo(VideoType type)
    {
        // The output stays hidden until `FinishLoading`.
        vidOutput.SetActive(false);
        currType = type;
        switch(type) {
            case VideoType.GameIntro:
                currVid = vidGameIntro;
                break;
            case VideoType.LevelIntroFull:
                currVid = vidLevelIntroFull;
                break;
            case VideoType.LevelIntro:
                currVid = vidLevelIntro;
                break; 
            case VideoType.LevelHowToPlay:
                currVid = vidLevelHowToPlay;
                break;
            // `none` or any other value falls back to the game intro.
            default:
                currVid = vidGameIntro;
                break;
        }
        // The error handler is attached only while preparing and is removed in FinishLoading, on an
        // error or on a skip.
        currVid.errorReceived += LoadVidError;
        // Preparation is polled once per frame until `isPrepared` is true.
        currVid.Prepare();
        print("Prepare done");
        while (!currVid.isPrepared)
        {
            yield return null;
        }

        // Called by name after one second; `SkipVideo` cancels this pending call.
        Invoke("FinishLoading", 1f);
    }

    private void FinishLoading()
    {
        // The loaded channel receives 1 whatever the video type.
        vidLoadedChannel.Invoke(1);
        vidOutput.SetActive(true);
        vidRunning = true;
        vidPlay = true;
        currVid.errorReceived -= LoadVidError;
        currVid.Play();
        // `VideoEnd` removes this handler again, so it is attached once per play.
        currVid.loopPointReached += VideoEnd;
    }

    private void LoadVidError(VideoPlayer vp, string message)
    {
        // The failed load ends here: its handler and its wait for preparation are dropped.
        vp.errorReceived -= LoadVidError;
        StopAllCoroutines();
        Debug.LogError("Error loading video: " + message);
        VideoUIClose();
    }

    private void VideoEnd(VideoPlayer vp)
    {
        currVid.loopPointReached -= VideoEnd;
        currVid.Stop();
        VideoUIClose();
    }

    private void VideoUIClose()
    {
        vidRunning = false;
        vidPlay = false;
        vidOutput.SetActive(false);
        // Example: a `LevelIntro` video sends 2.
        vidEndChannel.Invoke((int)currType);
    }

    public void SkipVideo()
    {
        // A video skipped while it loads is dropped with its load, so it never starts afterwards.
        StopAllCoroutines();
        CancelInvoke("FinishLoading");
        currVid.errorReceived -= LoadVidError;
        // Runs the normal end path, so the end channel is published even for a video that never
        // started.
        VideoEnd(currVid);
    }

    public void PlayPauseClick()
    {
        // Toggling works only while a video runs; the icon shows the action the button now offers,
        // `PlayIcon` while paused.
        if(vidRunning)
        {
            if (vidPlay)
            {
                currVid.Pause();
                btnPlayPauseIcon.sprite = PlayIcon;
                vidPlay = false;
            }
            else
            {
                currVid.Play();
                btnPlayPauseIcon.sprite = PauseIcon;
                vidPlay = true;
            }
        }
    }
}
