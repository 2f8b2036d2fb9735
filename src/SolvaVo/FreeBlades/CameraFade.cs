/*
 * Fades the screen to and from a colour with a full-screen image. The static FadeIn and FadeOut
 * are passed through the OnFade event to each initialized instance. The instance lerps the image
 * colour with a MoverTimer and ties gameplay music volume to the image's alpha. Static fields keep
 * the last requested fade and whether the image is active. Network sync writes these and replays
 * only a request that differs from the local one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class CameraFade : MonoBehaviour
    {
        public Image fadeImage;

        MoverTimer moverTimer_;
        MoverTimer moverTimer {
            get {
                if (moverTimer_ == null) {
                    moverTimer_ = MoverTimer.GetMover(gameObject, MoverTimer.TimeType.DeltaTime);
                }
                return moverTimer_;
            }
        }

        static System.Action<bool, float, Color> OnFade;

        Color fadeColor = Color.black;

        /// <summary>
        /// Awake and OnEnable both call Initialize. These flags make it run once and never after
        /// OnDestroy.
        /// </summary>
        bool initialized = false;
        bool destroyed = false;

        /// <summary>
        /// Set when an instance shows its image and cleared when one hides it. Serialization sends
        /// the fade details only while it is set.
        /// </summary>
        static bool isActivated = false;

        /// <summary>
        /// The last request recorded by SetFadeType on every Fade call, used to spot matching
        /// requests during deserialization.
        /// </summary>
        static bool IsFadeIn;
        static float FadeTime;
        static Color FadeColor;

        void Awake () {
            Initialize();
        }

        /// <summary>
        /// The first fade lerps from the starting black to clear over 5 seconds. It takes the
        /// fade-out branch, so the image stays active afterwards.
        /// </summary>
        void Initialize () {
            if (!initialized && !destroyed) {
                initialized = true;

                Fade(false, 5.0f, Color.clear);

                OnFade -= Fade;
                OnFade += Fade;
            }
        }

        /// <summary>
        /// A fade-in always heads to clear. With no subscriber, the call does nothing.
        /// </summary>
        public static void FadeIn (float time) {
            if (OnFade != null) {
                OnFade(true, time, Color.clear);
            }
        }

        public static void FadeOut (float time, Color color) {
            if (OnFade != null) {
                OnFade(false, time, color);
            }
        }

        void OnEnable () {
            Initialize();
        }

        void OnDestroy () {
            destroyed = true;
            OnFade -= Fade;
        }

        /// <summary>
        /// Starting from the current fadeColor lets a new fade take over mid-way without jumping.
        /// </summary>
        void Fade (bool fadeIn, float time, Color color) {
            Color startColor = fadeColor;

            SetFadeType(fadeIn, time, color);

            ActivateImage();

            if (fadeIn == false) {
                // Fade out
                moverTimer.MoveTo(time, 0, 1, () => {
                }, (progress) => {

                    fadeColor = Color.Lerp(startColor, color, progress);

                    SetFadeColor(fadeColor);
                });
            } else {
                // Fade in 
                moverTimer.MoveTo(time, 0, 1, () => {
                    DeactivateImage();
                }, (progress) => {

                    fadeColor = Color.Lerp(startColor, Color.clear, progress);

                    SetFadeColor(fadeColor);
                });
            }

        }

        /// <summary>
        /// While the image is active, music volume is 1 minus the alpha, so alpha 0.25 gives 0.75.
        /// When it is inactive, volume is full.
        /// </summary>
        void SetFadeColor (Color color) {
            if (fadeImage == null) {
                return;
            }

            fadeImage.color = color;
            if (fadeImage.gameObject.activeSelf == true) {
                SFX.MusicManager.SetGameplayVolume(1f - color.a);
            } else {
                SFX.MusicManager.SetGameplayVolume(1f);
            }
        }

        public static bool IsActivated () {
            return isActivated;
        }

        public static void SetFadeType (bool fadeIn, float fadeTime, Color fadeColor) {
            IsFadeIn = fadeIn;
            FadeTime = fadeTime;
            FadeColor = fadeColor;
        }

        /// <summary>
        /// The direction, time and colour are written only when the image is active.
        /// </summary>
        public static void OnChildSerializeAll (NetworkWriter writer) {
            writer.WriteBoolean(isActivated);
            if (isActivated) {
                writer.WriteBoolean(IsFadeIn);
                writer.WriteSingle(FadeTime);
                writer.WriteColor(FadeColor);
            }
        }

        /// <summary>
        /// A request matching the local active fade is skipped so the animation does not restart.
        /// If the sender is inactive but this side is active, a 0.1-second fade-in clears the
        /// image.
        /// </summary>
        public static void OnChildDeserializeAll (NetworkReader reader) {
            if(reader.ReadBoolean()) {
                bool IsFadeInSocket = reader.ReadBoolean();
                float FadeTimeSocket = reader.ReadSingle();
                Color FadeColorSocket = reader.ReadColor();

                if(IsActivated() == false || IsFadeInSocket != IsFadeIn || FadeTimeSocket != FadeTime || FadeColorSocket != FadeColor) {
                    if (IsFadeInSocket) {
                        FadeIn(FadeTimeSocket);
                    } else {
                        FadeOut(FadeTimeSocket, FadeColorSocket);
                    }
                }
            } else {
                if (IsActivated()) {
                    FadeIn(0.1f);
                }

            }
        }

        void ActivateImage () {
            if (fadeImage == null) {
                return;
            }
            isActivated = true;
            MassUtils.SetActive(fadeImage.gameObject, true);
        }

        void DeactivateImage () {
            if (fadeImage == null) {
                return;
            }
            isActivated = false;
            MassUtils.SetActive(fadeImage.gameObject, false);
        }
    }
}
