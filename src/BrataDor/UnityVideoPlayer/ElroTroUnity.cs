/*
 * Plays a video from the streaming assets folder on a quad in front of a dedicated orthographic
 * camera, with an optional image sprite drawn over it, through a singleton whose public static
 * methods forward to the instance. _StartMovie builds the camera, quad, material and sprite object
 * on demand, stops any current playback, then configures and prepares a VideoPlayer whose events
 * drive the shared state: preparation starts playback and sizes the quad to the video, the start
 * event reveals it, errors mark failure, and the end of a non-looping video hides everything one
 * frame later. Pause, resume and stop act only from specific states, and callers poll
 * GetMovieState and GetMovieImageState as integers. MOVIE_WIDTH and MOVIE_HEIGHT are shared by
 * camera framing, quad scale and image placement; they start at 1920x1080 and are replaced by the
 * video's size once it is prepared.
 */
using System.Collections;
using System.IO;
using SolvaVo.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.Video;

namespace BrataDor.UnityVideoPlayer
{
    public class ElroTroUnity : Singleton<ElroTroUnity>
    {
        /// <summary>
        /// Movie width in world units; the quad is scaled to it, so one unit equals one video pixel
        /// once SetMovieSize has replaced the default.
        /// </summary>
        private int MOVIE_WIDTH = 1920;

        private int MOVIE_HEIGHT = 1080;

        private GameObject movieObject_;

        private Renderer movieRenderer_;

        private Mesh movieMesh_;

        private Material movieMaterial_;

        private GameObject movieImageObject_;

        private SpriteRenderer movieImageRenderer_;

        private GameObject cameraObject_;

        private Camera mainCamera_;

        /// <summary>
        /// Starts as MOVIE_STATE_NONE, the enum's zero value, until a movie is started.
        /// </summary>
        private State state_;

        private ImageState imageState_;

        private VideoPlayer video;

        private AudioSource audioSource;

        /// <summary>
        /// Full path built by _StartMovie; the VideoPlayer url is read from this field.
        /// </summary>
        private string moviePath_ = "";

        private float volume_ = 1;

        private System.Random rnd;

        /// <summary>
        /// Looked up by name through Shader.Find; if no shader is found, _StartMovie stops with
        /// MOVIE_STATE_INITIALIZATION_FAILED.
        /// </summary>
        public const string UNITY_VIDEO_TEXTURE_SHADER = "UI/Default";

        private static Shader unityVideoTextureShader_;

        /// <summary>
        /// Chosen on each start and read by SetMovieSize to pick how the camera frames the video.
        /// </summary>
        private ElroTro.VideoAspectRadio aspectRatio_;

        /// <summary>
        /// Caches the quad's Renderer on first use; returns null while the quad does not exist,
        /// which lets Awake and _HideMovie run before CreateObject.
        /// </summary>
        private Renderer movieRenderer { get { if (movieRenderer_ == null && movieObject_ != null) { movieRenderer_ = movieObject_.GetComponent<Renderer>(); } return movieRenderer_; } }
        private Mesh movieMesh { get { if (movieMesh_ == null) { movieMesh_ = movieObject_.GetComponent<Mesh>(); } return movieMesh_; } }
        private SpriteRenderer movieImageRenderer { get { if (movieImageRenderer_ == null) { movieImageRenderer_ = movieImageObject_.GetComponent<SpriteRenderer>(); } return movieImageRenderer_; } }

        /// <summary>
        /// Unlike movieRenderer this getter reads cameraObject_ without a null check, so it may
        /// only be used after CreateObject has created the camera object.
        /// </summary>
        private Camera mainCamera { get { if (mainCamera_ == null) { mainCamera_ = cameraObject_.GetComponent<Camera>(); } return mainCamera_; } }

        private void setState(State _movieState)
        {
            state_ = _movieState;
        }

        private void setImageState(ImageState _movieImageState)
        {
            imageState_ = _movieImageState;
        }

        /// <summary>
        /// Runs before any objects exist, so _HideMovie only deactivates this GameObject and
        /// _HideMovieImage only resets the image state; their null checks allow this.
        /// </summary>
        private void Awake()
        {
            rnd = new System.Random();
            _HideMovie();
            _HideMovieImage();
        }

        /// <summary>
        /// Static cache shared by all instances; while Shader.Find keeps returning null the lookup
        /// is retried on every access.
        /// </summary>
        private static Shader unityVideoTextureShader { get { if (unityVideoTextureShader_ == null) { unityVideoTextureShader_ = Shader.Find(ElroTroUnity.UNITY_VIDEO_TEXTURE_SHADER); } return unityVideoTextureShader_; } }

        /// <summary>
        /// Each piece is created only when missing, so repeated starts reuse the same camera, quad,
        /// material and sprite object. The hierarchy is this object, then the camera, then the
        /// movie quad at local z 10 and the image at z 9, one unit nearer the camera.
        /// </summary>
        private void CreateObject()
        {
            // The camera's culling mask and both child objects use this one layer, so the camera
            // renders only the movie quad and the image.
            int blockLayerIndex = LayerMask.NameToLayer("Water");

            gameObject.hideFlags = HideFlags.None;
            gameObject.transform.position = new Vector3(-400.0f, 0.0f, 0.0f);

            // Create camera
            if (cameraObject_ == null)
            {
                cameraObject_ = new GameObject();
                cameraObject_.name = "Camera";
                cameraObject_.transform.SetParent(gameObject.transform);
                cameraObject_.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }

            // Create the camera and set it to point at our movie plane.
            if (mainCamera == null)
            {
                // The getter finds the new component on its next access, which is why the
                // following check reads mainCamera again.
                cameraObject_.AddComponent<Camera>();
            }

            // This getter call also fills mainCamera_, which the lines below use directly.
            if (mainCamera != null)
            {
                mainCamera_.clearFlags = CameraClearFlags.SolidColor;
                mainCamera_.backgroundColor = Color.black;
                mainCamera_.depth = 80;
                mainCamera_.cullingMask = 1 << blockLayerIndex;
                mainCamera_.orthographic = true;

                // The orthographic size is half the visible height in world units. Screen
                // 2560x1080 (2.37) against 16:9 (1.78) uses 540, showing the full height with bars
                // at the sides; screen 1920x1200 (1.6) uses 1920 / 1.6 * 0.5 = 600, so the visible
                // area is 1920 wide and 1200 high, with bars above and below.
                float screenRatio = (float)Screen.width / Screen.height;
                float movieRatio = (float)MOVIE_WIDTH / MOVIE_HEIGHT;

                if (screenRatio >= movieRatio)
                {
                    mainCamera_.orthographicSize = (float)MOVIE_HEIGHT * 0.5f;
                }
                else
                {
                    mainCamera_.orthographicSize = ((float)MOVIE_WIDTH / screenRatio) * 0.5f;
                }

                mainCamera_.useOcclusionCulling = false;
            }

            // Create a plane (just use the version supplied by Unity) and scale it
            if (movieObject_ == null)
            {
                // The built-in quad is one unit square and comes with a MeshCollider, which is
                // removed; it is scaled to the movie size further down.
                movieObject_ = GameObject.CreatePrimitive(PrimitiveType.Quad);
                movieObject_.name = "Movie";
                movieObject_.transform.SetParent(cameraObject_.transform);
                movieObject_.transform.localPosition = new Vector3(0, 0, 10);
                movieObject_.layer = blockLayerIndex;
                MeshCollider c = movieObject_.GetComponent<MeshCollider>();
                if (c != null)
                {
                    Destroy(c);
                }
            }

            // Create a material for the movie
            if (movieMaterial_ == null)
            {
                // The VideoPlayer later added to the quad writes its frames into this material in
                // MaterialOverride mode.
                movieMaterial_ = new Material(unityVideoTextureShader);
            }

            // This getter call caches movieRenderer_, which the lines below use directly.
            if (movieRenderer != null)
            {
                movieObject_.transform.localScale = new Vector3(MOVIE_WIDTH, MOVIE_HEIGHT, 1);
                movieRenderer_.receiveShadows = false;
                movieRenderer_.lightProbeUsage = LightProbeUsage.Off;
                movieRenderer_.reflectionProbeUsage = ReflectionProbeUsage.Off;
                movieRenderer_.material = movieMaterial_;
            }

            if (movieImageObject_ == null)
            {
                movieImageObject_ = new GameObject();
                movieImageObject_.name = "MovieImage";
                movieImageObject_.transform.SetParent(cameraObject_.transform);
                movieImageObject_.transform.localPosition = new Vector3(0, 0, 9);
                movieImageObject_.layer = blockLayerIndex;
            }
            if (movieImageRenderer == null)
            {
                movieImageObject_.AddComponent<SpriteRenderer>();
            }
            // Reads the getter only to cache movieImageRenderer_, which _ShowMovieImage and
            // _HideMovieImage use as a field.
            _ = movieImageRenderer;
        }

        /// <summary>
        /// Called from VideoPrepareCompleted, when the texture exists. FitVertically always shows
        /// the full height: a 1920x1080 video on a 1440x1080 screen gets size 540 and only 1440 of
        /// its 1920 units are visible. FitInside gives 1920 / 1.333 * 0.5 = 720 there, so the full
        /// width fits with bars above and below.
        /// </summary>
        private void SetMovieSize(VideoPlayer source)
        {
            MOVIE_WIDTH = source.texture.width;
            MOVIE_HEIGHT = source.texture.height;

            if (movieRenderer != null)
            {
                movieObject_.transform.localScale = new Vector3(MOVIE_WIDTH, MOVIE_HEIGHT, 1);
            }

            if (mainCamera != null)
            {
                float movieRatio = (float)MOVIE_WIDTH / MOVIE_HEIGHT;
                float screenRatio = (float)Screen.width / Screen.height;

                switch (aspectRatio_)
                {
                    case ElroTro.VideoAspectRadio.FitVertically:
                        mainCamera_.orthographicSize = (float)MOVIE_HEIGHT * 0.5f;
                        break;
                    // Any value other than FitVertically is handled as FitInside.
                    default:
                    case ElroTro.VideoAspectRadio.FitInside:
                        if (screenRatio >= movieRatio)
                        {
                            mainCamera_.orthographicSize = (float)MOVIE_HEIGHT * 0.5f;
                        }
                        else
                        {
                            mainCamera_.orthographicSize = ((float)MOVIE_WIDTH / screenRatio) * 0.5f;
                        }
                        break;
                }
            }
        }

        #region MovieActions


        private void _DoNothing()
        {
        }

        /// <summary>
        /// Only reactivates the hierarchy; the quad's renderer stays off until VideoStarted.
        /// </summary>
        private void _ShowMovie()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Deactivating this GameObject also hides the camera, quad and image, since they are its
        /// children. Video and audio are stopped only when the video reports that it is playing,
        /// and the image is cleared as well.
        /// </summary>
        private void _HideMovie()
        {
            if (movieRenderer != null)
            {
                movieRenderer.enabled = false;
            }
            gameObject.SetActive(false);
            if (video != null && video.isPlaying)
            {
                video.Stop();
                audioSource.Stop();
            }
            _HideMovieImage();
        }
        #endregion



        #region MovieStart

        /// <summary>
        /// Forwards to the same _StartMovie with the same arguments as StartMovie.
        /// </summary>
        public static void StartMovieTapToSkip(string path, ElroTro.VideoAspectRadio aspectRatio, bool looping, float volume)
        {
            Instance._StartMovie(path, aspectRatio, looping, volume);
        }

        public static void StartMovie(string path, ElroTro.VideoAspectRadio aspectRatio, bool looping, float volume)
        {
            Instance._StartMovie(path, aspectRatio, looping, volume);
        }

        /// <summary>
        /// Order matters: _StopMovie may deactivate the hierarchy, so _ShowMovie must run after it;
        /// the shader is checked first so nothing is built or stored when it is unavailable. The
        /// path is relative to the streaming assets folder.
        /// </summary>
        private void _StartMovie(string path, ElroTro.VideoAspectRadio aspectRatio, bool looping, float volume)
        {
            if (unityVideoTextureShader == null)
            {
                setState(State.MOVIE_STATE_INITIALIZATION_FAILED);
                return;
            }
            volume_ = volume;
            aspectRatio_ = aspectRatio;
            CreateObject();
            _StopMovie();
            setState(State.MOVIE_STATE_INITIALIZE);
            moviePath_ = Path.Combine(Application.streamingAssetsPath, path);
            _ShowMovie();
            _StartMovieCoroutine(moviePath_, looping);
        }

        /// <summary>
        /// The AudioSource and VideoPlayer are added to the quad once and reused, so the event
        /// handlers are subscribed only once. Prepare works asynchronously; playback begins in
        /// VideoPrepareCompleted.
        /// </summary>
        private void _StartMovieCoroutine(string path, bool looping = false)
        {
            if (audioSource == null)
            {
                audioSource = movieObject_.AddComponent<AudioSource>();
				audioSource.playOnAwake = false;
            }
            if (video == null)
            {
                video = movieObject_.AddComponent<VideoPlayer>();
                video.playOnAwake = false;
                video.prepareCompleted += VideoPrepareCompleted;
                video.errorReceived += VideoErrorReceived;
                video.started += VideoStarted;
                video.loopPointReached += VideoEnded;
                video.audioOutputMode = VideoAudioOutputMode.AudioSource;
                // The player does no scaling; framing comes from the quad scale and camera size
                // set in SetMovieSize.
                video.aspectRatio = VideoAspectRatio.NoScaling;
            }
            if (movieRenderer != null)
            {
                // Kept disabled until the started event, so nothing is drawn on the quad while the
                // video prepares.
                movieRenderer.enabled = false;
            }
            setState(State.MOVIE_STATE_INITIALIZE);
            video.url = moviePath_;
            video.isLooping = looping;
            video.renderMode = VideoRenderMode.MaterialOverride;
            audioSource.volume = volume_;
            // Audio track 0 is routed to the AudioSource before preparing; VideoPrepareCompleted
            // sets the track count to zero when the file has no audio.
            video.controlledAudioTrackCount = 1;
            video.EnableAudioTrack(0, true);
            video.SetTargetAudioSource(0, audioSource);
            video.Prepare();
        }



        /// <summary>
        /// loopPointReached also fires on each pass of a looping video, so only a non-looping video
        /// ends the movie here.
        /// </summary>
        private void VideoEnded(VideoPlayer source)
        {
            if (!source.isLooping)
            {
                StartCoroutine(VideoEndedCoroutine());
            }
        }

        /// <summary>
        /// Waits one frame so the teardown runs outside the VideoPlayer callback, then hides
        /// everything and marks the movie and image as stopped and invisible.
        /// </summary>
        private IEnumerator VideoEndedCoroutine()
        {
            yield return null;
            _HideMovie();
            setState(State.MOVIE_STATE_STOP);
            setImageState(ImageState.MOVIE_IMAGE_STATE_INVISIBLE);
        }

        private void VideoStarted(VideoPlayer source)
        {
            if (movieRenderer != null)
            {
                movieRenderer.enabled = true;
            }
            setState(State.MOVIE_STATE_PLAY);
        }

        /// <summary>
        /// The message is not used; the renderer stays disabled, and _StopMovie accepts this state
        /// so it can be cleaned up.
        /// </summary>
        private void VideoErrorReceived(VideoPlayer source, string message)
        {
            setState(State.MOVIE_STATE_INITIALIZATION_FAILED);
        }

        /// <summary>
        /// Plays first, then matches the controlled track count to the tracks found, starts the
        /// AudioSource and sizes the quad and camera from the now available texture.
        /// </summary>
        private void VideoPrepareCompleted(VideoPlayer source)
        {
            video.Play();
            if (video.audioTrackCount > 0)
            {
                video.controlledAudioTrackCount = 1;
            }
            else
            {
                video.controlledAudioTrackCount = 0;
            }
            audioSource.Play();
            SetMovieSize(video);
        }
        #endregion

        #region MovieInformation

        /// <summary>
        /// Used by HideMovieImage to decide whether the request applies.
        /// </summary>
        private static bool IsPlaying()
        {
            return Instance.isPlaying();
        }

        private bool isPlaying()
        {
            return state_ == State.MOVIE_STATE_PLAY;
        }

        private static bool IsPaused()
        {
            return Instance.isPaused();
        }

        private bool isPaused()
        {
            return state_ == State.MOVIE_STATE_PAUSE;
        }

        private bool isStopped()
        {
            return state_ == State.MOVIE_STATE_STOP || state_ == State.MOVIE_STATE_NONE || state_ == State.MOVIE_STATE_INITIALIZATION_FAILED;
        }
        #endregion

        #region MovieActions

        public static void PauseMovie()
        {
            Instance._PauseMovie();
        }

        /// <summary>
        /// Only PLAY moves to PAUSE; in any other state, including while preparing, the call does
        /// nothing.
        /// </summary>
        private void _PauseMovie()
        {
            if (video == null)
            {
                return;
            }
            if (state_ == State.MOVIE_STATE_PLAY)
            {
                video.Pause();
                audioSource.Pause();
                setState(State.MOVIE_STATE_PAUSE);
            }
        }

        public static void ResumeMovie()
        {
            Instance._ResumeMovie();
        }

        /// <summary>
        /// Only PAUSE moves back to PLAY; other states are left unchanged.
        /// </summary>
        private void _ResumeMovie()
        {
            if (video == null)
            {
                return;
            }
            if (state_ == State.MOVIE_STATE_PAUSE)
            {
                video.Play();
                audioSource.Play();
                setState(State.MOVIE_STATE_PLAY);
            }
        }

        public static void StopMovie()
        {
            Instance._StopMovie();
        }

        /// <summary>
        /// Acts from PLAY, PAUSE or INITIALIZATION_FAILED; while preparing or already stopped the
        /// call does nothing.
        /// </summary>
        private void _StopMovie()
        {
            if (video == null)
            {
                return;
            }
            if (state_ == State.MOVIE_STATE_PLAY || state_ == State.MOVIE_STATE_PAUSE || state_ == State.MOVIE_STATE_INITIALIZATION_FAILED)
            {
                if (video.isPlaying)
                {
                    video.Stop();
                    audioSource.Stop();
                }
                _HideMovie();
                setState(State.MOVIE_STATE_STOP);
                setImageState(ImageState.MOVIE_IMAGE_STATE_INVISIBLE);
            }
        }

        public static int GetMovieState()
        {
            return Instance._GetMovieState();
        }

        /// <summary>
        /// Returns the enum's integer values: NONE 0, INITIALIZE 1, INITIALIZATION_FAILED 2, PLAY
        /// 3, PAUSE 4. STOP is reported as NONE, so 5 is never returned, and with no VideoPlayer
        /// yet the result is INITIALIZE.
        /// </summary>
        private int _GetMovieState()
        {
            if (video == null)
            {
                return (int)State.MOVIE_STATE_INITIALIZE;
            }
            switch (state_)
            {
                case State.MOVIE_STATE_INITIALIZE:
                    return (int)State.MOVIE_STATE_INITIALIZE;
                case State.MOVIE_STATE_INITIALIZATION_FAILED:
                    return (int)State.MOVIE_STATE_INITIALIZATION_FAILED;
                case State.MOVIE_STATE_PLAY:
                    return (int)State.MOVIE_STATE_PLAY;
                case State.MOVIE_STATE_PAUSE:
                    return (int)State.MOVIE_STATE_PAUSE;
                case State.MOVIE_STATE_STOP:
                    return (int)State.MOVIE_STATE_NONE;
            }
            return (int)State.MOVIE_STATE_NONE;
        }
        #endregion
        #region MovieImageActions

        public static void ShowMovieImage(string _name, float _canvasScaler, float _canvasWidth, float _canvasHeight, float _width, float _height, float _anchorX, float _anchorY)
        {
            Instance._ShowMovieImage(_name, _canvasScaler, _canvasWidth, _canvasHeight, _width, _height, _anchorX, _anchorY);
        }

        /// <summary>
        /// Uses movieImageObject_ and movieImageRenderer_ directly, so it needs CreateObject to
        /// have run. The state becomes VISIBLE before loading; a failed load or missing texture
        /// resets it through _HideMovieImage.
        /// </summary>
        private void _ShowMovieImage(string _name, float _canvasScaler, float _canvasWidth, float _canvasHeight, float _width, float _height, float _anchorX, float _anchorY)
        {
            setImageState(ImageState.MOVIE_IMAGE_STATE_VISIBLE);
            movieImageObject_.SetActive(true);

            float width = 0;
            float height = 0;
            float scale = 1.0f;
            // Blends width and height matching: _canvasScaler 0 maps canvas width onto movie
            // width, 1 maps height. With canvas 1280x720, movie 1920x1080 and scaler 0.5, scale is
            // 0.5 * 1.5 + 0.5 * 1.5 = 1.5, so a 200x100 image is placed as 300x150 units.
            scale = (1.0f - _canvasScaler) * ((float)MOVIE_WIDTH / _canvasWidth) + (_canvasScaler) * ((float)MOVIE_HEIGHT / _canvasHeight);
            width = _width * scale;
            height = _height * scale;

            // The texture is loaded from the streaming assets folder through a file URL.
            UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(Path.Combine("file:///" + Application.streamingAssetsPath, _name));
            webRequest.SendWebRequest();
            while (!webRequest.isDone)
            {
                //wait
            }
            if (!string.IsNullOrEmpty(webRequest.error))
            {
                _HideMovieImage();
                return;
            }

            Texture2D texture = DownloadHandlerTexture.GetContent(webRequest);
            if (texture == null)
            {
                _HideMovieImage();
                return;
            }
            int textureWidth = texture.width;
            int textureHeight = texture.height;

            // Anchors run from 0 to 1 across the movie, and the sprite pivot is its bottom-left
            // corner. Example: anchor 0 gives x = -MOVIE_WIDTH/2, the left edge. Y is negated and
            // the image height subtracted, so anchor 0 puts the image's top at the top edge.
            float xPos = ((float)MOVIE_WIDTH - width) * _anchorX - MOVIE_WIDTH * 0.5f;
            // With anchor 1 the result is -MOVIE_HEIGHT/2, putting the image's bottom on the
            // bottom edge; an X anchor of 1 likewise puts its right side on the right edge.
            float yPos = -(((float)MOVIE_HEIGHT - height) * _anchorY - MOVIE_HEIGHT * 0.5f) - height;

            // Pixels per unit of 1/scale makes a texture w pixels wide span w * scale units, e.g.
            // 200 pixels at scale 1.5 span 300 units; the zero pivot is the bottom-left corner
            // that the position above assumes.
            Sprite sp = Sprite.Create(texture, new Rect(0.0f, 0.0f, (float)textureWidth, (float)textureHeight), Vector2.zero, 1.0f / scale, 0, SpriteMeshType.FullRect);

            movieImageRenderer_.sprite = sp;
            movieImageObject_.transform.localPosition = new Vector3(xPos, yPos, 9);
        }

        /// <summary>
        /// Acts only while the movie is playing or paused; other states are ignored here.
        /// </summary>
        public static void HideMovieImage()
        {
            if (IsPlaying() || IsPaused())
            {
                Instance._HideMovieImage();
            }
        }

        /// <summary>
        /// Called from Awake before the objects exist, hence the null checks; clearing the sprite
        /// drops the reference to the loaded texture's sprite.
        /// </summary>
        private void _HideMovieImage()
        {
            setImageState(ImageState.MOVIE_IMAGE_STATE_INVISIBLE);
            if(movieImageObject_ != null)
            {
                movieImageObject_.SetActive(false);
            }

            if(movieImageRenderer_ != null)
            {
                movieImageRenderer_.sprite = null;
            }
        }

        public static int GetMovieImageState()
        {
            return Instance._GetMovieImageState();
        }

        /// <summary>
        /// Reports INVISIBLE whenever no VideoPlayer has been created yet, whatever imageState_
        /// holds.
        /// </summary>
        private int _GetMovieImageState()
        {
            if (video == null)
            {
                return (int)ImageState.MOVIE_IMAGE_STATE_INVISIBLE;
            }
            switch (imageState_)
            {
                case ImageState.MOVIE_IMAGE_STATE_INVISIBLE:
                    return (int)ImageState.MOVIE_IMAGE_STATE_INVISIBLE;
                case ImageState.MOVIE_IMAGE_STATE_VISIBLE:
                    return (int)ImageState.MOVIE_IMAGE_STATE_VISIBLE;
            }
            return (int)ImageState.MOVIE_IMAGE_STATE_INVISIBLE;
        }
        #endregion
        /// <summary>
        /// Values are returned as integers by GetMovieState, so their order is part of what callers
        /// see.
        /// </summary>
        private enum State
        {
            MOVIE_STATE_NONE,
            MOVIE_STATE_INITIALIZE,
            MOVIE_STATE_INITIALIZATION_FAILED,
            MOVIE_STATE_PLAY,
            MOVIE_STATE_PAUSE,
            MOVIE_STATE_STOP
        }
        private enum ImageState
        {
            MOVIE_IMAGE_STATE_INVISIBLE,
            MOVIE_IMAGE_STATE_VISIBLE
        }
    }
}
