/*
 * Shows a whole-second countdown for a BombWithShield target as a dynamic HUD element. Each
 * LateUpdate, the base class calls SetPosition. It looks up the BombWithShield on the tracked
 * transform if none is set yet, and destroys this element once the target, canvas or camera is
 * gone or the target is inactive. Otherwise it refreshes the countdown and places the element on
 * the canvas. The text changes, and the cutscene replays, only when the rounded-up second count
 * changes.
 */
using UnityEngine;
using TMPro;

namespace SolvaVo.FreeBlades
{
    public class BombWithShieldHud : DynamicHudElement
    {
        public TMP_Text text;

        [Tooltip("Cutscenka odpalająca się przy zmianie czasu")]
        public CutsceneBase timeChangeCutscene;

        protected BombWithShield bombWithShield;
        /// <summary>
        /// Starting value for the change check, so the first RefreshTime rewrites the text unless
        /// the remaining time rounds to exactly -100.
        /// </summary>
        private int previousTime = -100;

        protected override void SetPosition(bool force)
        {
            if (bombWithShield == null && position != null)
            {
                SetBombWithShield(position.GetComponent<BombWithShield>());
            }

            if (bombWithShield == null || position == null || hudCanvas == null || gameplayCamera == null || (position != null && !position.gameObject.activeInHierarchy))
            {
                SelfDestroyAfterLoosingTarget();
                return;
            }

            // The time is refreshed before positioning, so a target lost in the guard above never
            // reaches this call.
            RefreshTime(bombWithShield.BombTimer(), bombWithShield.bombTimerMax);

            SetCanvasPosition(force);
        }

        void OnDestroy()
        {
        }

        public void SetBombWithShield(BombWithShield bombWithShield)
        {
            this.bombWithShield = bombWithShield;

            if (bombWithShield == null)
            {
                return;
            }

            RefreshTime(bombWithShield.BombTimer(), bombWithShield.bombTimerMax);
        }

        private void RefreshTime(float _time, float _timeMax)
        {
            if (text == null)
            {
                return;
            }
            // Remaining time rounded up. With a max of 10 and 7.2 elapsed, ceil(2.8) gives 3, and
            // 3 stays on screen until 8 has elapsed.
            int newTime = Mathf.CeilToInt(_timeMax - _time);
            if (newTime != previousTime)
            {
                previousTime = newTime;
                // At zero or below, the text is cleared instead of showing 0, and no cutscene is
                // started.
                if (previousTime <= 0)
                {
                    text.text = "";
                }
                else
                {
                    text.text = MassUtils.CreateString(previousTime);
                    // The cutscene is stopped before it is started, so each new second replays it
                    // from the beginning.
                    CutsceneBase.StopCutscene(timeChangeCutscene);
                    CutsceneBase.StartCutscene(timeChangeCutscene, gameObject);
                }
            }
        }
    }
}
