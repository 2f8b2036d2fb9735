// Stand-in for Unity's VideoPlayer (not the engine): settings kept; nothing can be decoded, so Prepare and Play report an error and the player never plays.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get { return false; } }
        public Texture texture { get { return null; } }
        public ushort audioTrackCount { get { return 0; } }
        public ushort controlledAudioTrackCount { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public VideoAspectRatio aspectRatio { get; set; }
        public VideoRenderMode renderMode { get; set; }

        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        void Fail()
        {
            if (errorReceived != null) errorReceived(this, "VideoPlayer cannot play " + (url ?? "(no url)") + ": no video decoder");
        }

        /// <summary>
        /// Prepare and Play here only raise errorReceived, at once, so prepareCompleted, started
        /// and loopPointReached never fire. Unity instead decodes the url and raises those events
        /// as playback proceeds.
        /// </summary>
        public void Prepare() { Fail(); }
        public void Play() { Fail(); }
        public void Pause() { }
        public void Stop() { }
    }

    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }
    public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
}
