/*
 * Fills revive progress images, keeping at least startProgress visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class GamePlayerReviveProgressHud : DynamicHudElement
    {
        public Image progressImage;
        public Image[] progressImages = new Image[0];
        [Tooltip("Zawsze tyle minimalnie się pojawia, a od tego idzie dalsze napełnianie")]
        [Range(0, 1)]
        public float startProgress;






        public void SetProgress(float progress)
        {
            // Maps 0..1 onto startProgress..1, e.g. startProgress 0.2 and progress 0.5 give 0.2 +
            // 0.5 × 0.8 = 0.6.
            float newProgress = startProgress + (progress * (1f - startProgress));
            for(int i = 0, iMax = progressImages.Length; i < iMax; i ++)
            {
                if(progressImages[i] != null)
                {
                    progressImages[i].fillAmount = newProgress;
                }
            }
        }
    }
}
