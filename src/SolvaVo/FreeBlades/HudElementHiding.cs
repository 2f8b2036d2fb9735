using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Fades a HUD element out while cutscene bars are shown and back in when they are hidden. The
    /// state is static, so an element created during a cutscene starts hidden.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class HudElementHiding : MonoBehaviour
    {
        static bool hidden;
        static float fadeTime;

        CanvasGroup canvasGroup;

        /// <summary>
        /// Cutscene bars are being shown: the HUD fades out over time seconds.
        /// </summary>
        public static void Show(float time, CameraCutsceneMode cutsceneMode)
        {
            if (IsHudMode(cutsceneMode))
            {
                hidden = true;
                fadeTime = time;
            }
        }

        public static void Hide(float time, CameraCutsceneMode cutsceneMode)
        {
            if (IsHudMode(cutsceneMode))
            {
                hidden = false;
                fadeTime = time;
            }
        }

        static bool IsHudMode(CameraCutsceneMode cutsceneMode)
        {
            return cutsceneMode == CameraCutsceneMode.ALL || cutsceneMode == CameraCutsceneMode.GAME_HUD;
        }

        void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        void OnEnable()
        {
            canvasGroup.alpha = hidden ? 0f : 1f;
        }

        void Update()
        {
            float target = hidden ? 0f : 1f;
            // A time of 0 or less jumps straight to the target alpha.
            canvasGroup.alpha = fadeTime <= 0f ? target : Mathf.MoveTowards(canvasGroup.alpha, target, Time.unscaledDeltaTime / fadeTime);
        }
    }
}
