/*
 * Shows one of eight serialized video players for a chosen VideoType and reports back when it
 * ends. PlayVideo hides the output, picks the player, prepares it and waits one frame at a time
 * until it is ready. After a one-second delay, FinishLoading shows the output and frame and starts
 * playback. When the clip reaches its end, VideoEnd hides everything again and broadcasts the
 * type's integer value on vidEndChannel. currVid and currType are shared across these steps, so a
 * second PlayVideo started before the first ends will replace them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class ErrorVideoPlayer : MonoBehaviour
{
    /// <summary>
    /// Listeners receive these values as integers (OffCourse 0, none 3, Terrain 8), so reordering
    /// or inserting members changes what they get.
    /// </summary>
    public enum VideoType
    {
        OffCourse,
        MissCheckpoint,
        InsidePattern,
        none,

        UnderTraffic,
        NoiseLevel,
        Wildlife,
        Storm,
        Terrain
    }

    [SerializeField] VideoPlayer vidOffCourse;
    [SerializeField] VideoPlayer vidMissCheckpoint;
    [SerializeField] VideoPlayer vidInsidePattern;
    [SerializeField] VideoPlayer vidUnderTraffic;
    [SerializeField] VideoPlayer vidNoiseLevel;
    [SerializeField] VideoPlayer vidWildlife;
    [SerializeField] VideoPlayer vidStorm;
    [SerializeField] VideoPlayer vidTerrain;
    [SerializeField] IntEventChannel vidEndChannel;

    VideoType currType = VideoType.none;
    VideoPlayer currVid;

    [SerializeField] GameObject vidOutput;
    [SerializeField] GameObject vidFrame;
    private void Awake()
    {
        vidOutput.SetActive(false);
        vidFrame.SetActive(false);
    }

    /// <summary>
    /// This is an iterator: its body runs only when it is started with StartCoroutine and stepped,
    /// and calling it directly does nothing.
    /// </summary>
    public IEnumerator PlayVideo(VideoType type)
    {
        vidOutput.SetActive(false);
        vidFrame.SetActive(false);
        currType = type;
        
        switch (type)
        {
            case VideoType.OffCourse:
                currVid = vidOffCourse;
                break;
            case VideoType.MissCheckpoint:
                currVid = vidMissCheckpoint;
                break;
            case VideoType.InsidePattern:
                currVid = vidInsidePattern;
                break;
            case VideoType.UnderTraffic:
                currVid = vidUnderTraffic;
                break;
            case VideoType.NoiseLevel:
                currVid = vidNoiseLevel;
                break;
            case VideoType.Wildlife:
                currVid = vidWildlife;
                break;
            case VideoType.Storm:
                currVid = vidStorm;
                break;
            case VideoType.Terrain:
                currVid = vidTerrain;
                break;
            // A type of none falls back to the off-course video, but currType stays none, so the
            // end event still sends 3.
            default:
                currVid = vidOffCourse;
                break;
        }
        currVid.Prepare();
        while (!currVid.isPrepared)
        {
            yield return null;
        }
        // The method is found by its name string, so renaming FinishLoading breaks the call
        // without a compile error.
        Invoke("FinishLoading", 1.0f);
    }

    void FinishLoading()
    {
        vidOutput.SetActive(true);
        vidFrame.SetActive(true);
        currVid.Play();
        // The handler is added after playback starts and removed in VideoEnd, so handlers do not
        // pile up when videos are replayed.
        currVid.loopPointReached += VideoEnd;
    }

    private void VideoEnd(VideoPlayer vp)
    {
        currVid.loopPointReached -= VideoEnd;
        currVid.Stop();
        vidOutput.SetActive(false);
        vidFrame.SetActive(false);
        vidEndChannel.Invoke((int) currType);
    }
}
