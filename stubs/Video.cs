// Stand-in for the engine's video player (UnityEngine.Video): there is no decoder. A player with a
// url is prepared on the next frame (without one it raises errorReceived), plays one video frame per
// engine frame for its frameCount frames, then raises loopPointReached.
namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void EventHandler(VideoPlayer source);
        public event ErrorEventHandler errorReceived;
        public event EventHandler loopPointReached;

        public string url;
        public ulong frameCount = 100;
        public long frame;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        int preparingSince = -1;

        public void Prepare()
        {
            if (!isPrepared) preparingSince = Time.frameCount;
        }

        public void Play()
        {
            Prepare();
            isPlaying = true;
        }

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            frame = 0;
        }

        void Update()
        {
            if (preparingSince >= 0 && Time.frameCount > preparingSince)
            {
                preparingSince = -1;
                if (string.IsNullOrEmpty(url)) errorReceived?.Invoke(this, "No url to read the video from.");
                else isPrepared = true;
            }
            else if (isPlaying && isPrepared && ++frame >= (long)frameCount)
            {
                frame = (long)frameCount;
                isPlaying = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
