/*
 * Mirrors a skip action on the HUD by listening to CTE_Skip's static start, progress, stop and
 * success events while enabled. Start shows the given input key on each key image and resets all
 * progress bars, progress fills them, and stop or success asks Hud to destroy the static element.
 */
namespace SolvaVo.FreeBlades
{
    using SolvaVo.FreeBlades.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class SkipHud : MonoBehaviour
    {
        public InputKeyImageBase[] inputKeyImages = new InputKeyImageBase[0];
        public GameObject[] Buttons;
        public Image[] progressBars;

        [System.Obsolete("Use inputKeyImage array")]
        public InputKeyImageBase inputKeyImage;

        [System.Obsolete("Use progressBar array")]
        public Image progressBar;

        /// <summary>
        /// The handlers are detached in OnDisable; without that, a disabled or destroyed HUD would
        /// still receive the static events.
        /// </summary>
        private void OnEnable()
        {
            CTE_Skip.actionSkipStart += SkipStart;
            CTE_Skip.actionSkipProgress += SkipProgress;
            CTE_Skip.actionSkipStop += SkipStop;
            CTE_Skip.actionSkipSuccess += SkipSuccess;
        }
        private void OnDisable()
        {
            CTE_Skip.actionSkipStart -= SkipStart;
            CTE_Skip.actionSkipProgress -= SkipProgress;
            CTE_Skip.actionSkipStop -= SkipStop;
            CTE_Skip.actionSkipSuccess -= SkipSuccess;
        }

        public void SkipStart(string btn)
        {
            for (int i = 0, c = inputKeyImages.Length; i < c; ++i)
            {
                // Null slots are skipped, so array entries may be left unassigned.
                if (inputKeyImages[i])
                {
                    inputKeyImages[i].inputKey = btn;
                    inputKeyImages[i].OnUpdate(false);
                }
            }

            SetProgressBar(0.0f);
        }

        void SetProgressBar(float progress)
        {
            for (int i= 0, c = progressBars.Length; i<c; ++i)
            {
                if (progressBars[i])
                {
                    progressBars[i].fillAmount = progress;
                }
            }
        }

        private void SkipProgress(float progress)
        {
            SetProgressBar(progress);
        }

        private void SkipStop()
        {
            Hud.DestroyStaticHudElement(-100, false);
        }

        private void SkipSuccess()
        {
            // Success fills the bars before the element is destroyed, while stop destroys it at
            // whatever progress was reached.
            SetProgressBar(1.0f);
            Hud.DestroyStaticHudElement(-100, false);
        }
    }
}
