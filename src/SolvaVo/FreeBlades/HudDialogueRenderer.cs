/*
 * Tracks which game character currently drives the dialogue HUD and passes start and stop requests
 * to SubtitlesText. StartRender and StopRenderer share the static CurrentGc, so a stop from a
 * character other than the tracked one is ignored. HudDialogueCamera separately switches shadows
 * around one camera's render.
 */
namespace SolvaVo.FreeBlades
{
    using TMPro;
    using UnityEngine;

    public class HudDialogueCamera : MonoBehaviour
    {
        /// <summary>
        /// Turns shadows off globally just before this camera renders. OnPostRender then sets them
        /// to All, not to whatever value was set before.
        /// </summary>
        void OnPreRender()
        {
            QualitySettings.shadows = ShadowQuality.Disable;
        }
        void OnPostRender()
        {
            QualitySettings.shadows = ShadowQuality.All;
        }
    }

    public class HudDialogueRenderer : MonoBehaviour
    {
        static HudDialogueRenderer _instance;
        static GameCharacter CurrentGc;
        public Transform Listener;
        public Camera Cam;
        public static HudDialogueRenderer Instance
        {
            get
            {
                // Falls back to a scene search when Awake has not yet run or the stored object was
                // destroyed.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<HudDialogueRenderer>();
                }
                return _instance;
            }
        }

        void Awake()
        { _instance = this; }

        public static Vector3 GetPosition()
        {
            if (Instance == null) return Vector3.zero;
            return Instance.Listener.position + Vector3.left * 2;
        }


        public static void StartRender(ITalkTarget talkTarget)
        {
            GameCharacter gc = talkTarget as GameCharacter;

            // Switching to a different target drops the tracked character first, so if
            // CanShowHudRender then refuses, no character stays tracked.
            if (CurrentGc != gc)
            {
                ClearGC();
            }

            if (gc)
            {
                if (gc.CanShowHudRender() == false)
                    return;
                SubtitlesText.ChangeDialogueHud(gc);
                CurrentGc = gc;
            }
            else
            {
                SubtitlesText.ChangeDialogueHud(null);
            }
        }
        public static void StopRenderer(ITalkTarget talkTarget)
        {
            GameCharacter gc = talkTarget as GameCharacter;
            if (gc != null)
            {
                // A stop from a character other than the tracked one is ignored, while a null or
                // non-character target always clears.
                if (CurrentGc != null && CurrentGc != gc)
                    return;
            }
            ClearGC();
            SubtitlesText.ChangeDialogueHud(null);
        }

        static void ClearGC()
        {
            if (CurrentGc)
            {
                CurrentGc = null;
            }
        }

        void EnableRendering()
        {

        }
        void DisableRendering()
        {
        }
    }
}
