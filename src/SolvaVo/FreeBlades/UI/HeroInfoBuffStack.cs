/*
 * One buff stack: a back and a front image that share a fill amount, plus show, hide and added
 * cutscenes. In immediate mode it toggles the objects directly; otherwise it starts a cutscene
 * through `CutsceneBase` and reports completion through the `Is*Finished` checks that
 * `HeroInfoBuffLine` polls. `DoCopy` mirrors another stack's visibility, colours and fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
    public class HeroInfoBuffStack : MonoBehaviour
    {
        [SerializeField]
        private Image backImage;
        [SerializeField]
        private Image frontImage;
        [Tooltip("Cutscenka pokazująca buff stack")]
        [SerializeField]
        private CutsceneBase showCutscene;
        [Tooltip("Cutscenka chowająca buff stack")]
        [SerializeField]
        private CutsceneBase hideCutscene;
        [Tooltip("Cutscenka dodawania kolejnego buff stack (dla plusa tylko?)")]
        [SerializeField]
        private CutsceneBase addedCutscene;

        /// <summary>
        /// Hides the stack and both images and stops all three cutscenes.
        /// </summary>
        public void ResetData()
        {
            MassUtils.SetActive(gameObject, false);
            MassUtils.SetActive(backImage.gameObject, false);
            MassUtils.SetActive(frontImage.gameObject, false);

            CutsceneBase.StopCutscene(showCutscene);
            CutsceneBase.StopCutscene(hideCutscene);
            CutsceneBase.StopCutscene(addedCutscene);
        }

        public void SetBuffConfig(HeroInfoBuffs.BuffConfig buffConfig)
        {
            MassUtils.SetActive(gameObject, true);

            // Colours come from the buff config; fill is set separately by show or percent calls.
            backImage.color = buffConfig.backColor;
            frontImage.color = buffConfig.frontColor;
        }

        public bool StartShow(bool immediate, float percent)
        {
            // The fill is set before either path, so the stack appears with the right amount. It
            // returns `true` when immediate, otherwise whatever `StartCutscene` returns.
            backImage.fillAmount = percent;
            frontImage.fillAmount = percent;
            if (immediate)
            {
                MassUtils.SetActive(gameObject, true);
                MassUtils.SetActive(backImage.gameObject, true);
                MassUtils.SetActive(frontImage.gameObject, true);
                return true;
            }

            return CutsceneBase.StartCutscene(showCutscene, gameObject);
        }

        public bool ChangePercent(bool immediate, float percent)
        {
            // Both images take the new fill at once in either mode, and the method returns `true`.
            backImage.fillAmount = percent;
            frontImage.fillAmount = percent;
            return true;
        }

        public bool StartHide(bool immediate)
        {
            // Immediate hides objects directly; otherwise visibility is left to the hide cutscene.
            if (immediate)
            {
                MassUtils.SetActive(gameObject, false);
                MassUtils.SetActive(backImage.gameObject, false);
                MassUtils.SetActive(frontImage.gameObject, false);
                return true;
            }

            return CutsceneBase.StartCutscene(hideCutscene, gameObject);
        }

        public bool StartAdded(bool immediate)
        {
            // Immediate just makes sure everything is visible; otherwise the added cutscene plays
            // on this stack.
            if (immediate)
            {
                MassUtils.SetActive(gameObject, true);
                MassUtils.SetActive(backImage.gameObject, true);
                MassUtils.SetActive(frontImage.gameObject, true);
                return true;
            }

            return CutsceneBase.StartCutscene(addedCutscene, gameObject);
        }

        public bool IsShowFinished()
        {
            return CutsceneBase.IsCutsceneFinished(showCutscene);
        }

        public bool IsHideFinished()
        {
            return CutsceneBase.IsCutsceneFinished(hideCutscene);
        }

        public bool IsAddedFinished()
        {
            return CutsceneBase.IsCutsceneFinished(addedCutscene);
        }

        public void DoCopy(HeroInfoBuffStack source)
        {
            // Visibility is copied per object, so a partly hidden source stays partly hidden here.
            MassUtils.SetActive(gameObject, source.gameObject.activeSelf);
            MassUtils.SetActive(backImage.gameObject, source.backImage.gameObject.activeSelf);
            MassUtils.SetActive(frontImage.gameObject, source.frontImage.gameObject.activeSelf);
            backImage.color = source.backImage.color;
            frontImage.color = source.frontImage.color;
            backImage.fillAmount = source.backImage.fillAmount;
            frontImage.fillAmount = source.frontImage.fillAmount;
        }
    }
}
