/*
 * Shows the group score as text ending in "x". On enable it takes the value from GameInputManager
 * and subscribes to GameGroupScore changes until disabled. Each refresh glows the text and plays
 * the token animation.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.UI;
using TMPro;

namespace SolvaVo.FreeBlades.UI
{
    public class GroupStyleHud : MonoBehaviour
    {
        [SerializeField] private UiGlow Score;
        [SerializeField] private UiSimpleAnimation TokenAnimation;

        private int score;

        private void ResetData()
        {
        }

        private void OnEnable()
        {
            DoOnEnable();
        }

        public void DoOnEnable()
        {
            ResetData();
            GameGroupScore.RegisterActionSetGroupScore(ActionSetGroupScore);

            score = GameInputManager.GetGroupScore();
            RefreshScore(score);
        }

        private void OnDisable()
        {
            GameGroupScore.UnregisterActionSetGroupScore(ActionSetGroupScore);
        }

        /// <summary>
        /// Notifications that repeat the current score are ignored, so the glow and animation fire
        /// only on real changes.
        /// </summary>
        private void ActionSetGroupScore(int _score)
        {
            if (score != _score)
                RefreshScore(_score);
        }

        private void RefreshScore(int _score)
        {
            score = _score;
            SetScore(score, true);
        }

        /// <summary>
        /// The parameter shadows the field of the same name, hence this.Score for the UI element.
        /// </summary>
        public void SetScore(int Score, bool Animation = true)
        {
            if (this.Score != null)
            {
                // The spaces in the format are literal group separators, so 1234567 shows as "1
                // 234 567x".
                this.Score.text = Score.ToString("### ### ##0") + "x";
                if (Animation)
                {
                    this.Score.Glow();
                    TokenAnimation.Play();
                }
            }
        }
    }
}
