/*
 * Routes static subtitle calls to the scene's UiSubtitles instance. Show, Skip, Hide and
 * ChangeDialogueHud invoke private static delegates. Each enabled instance subscribes its handlers
 * in OnEnable and removes them in OnDisable, so calls made while no instance is enabled do
 * nothing. On game load or loading start it hides its text and switches the Subs object off and
 * back on. The text helpers return early when subtitlesText is unassigned.
 */
using System;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades.UI;
using SFX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;

namespace SolvaVo.FreeBlades
{
    public class SubtitlesText : MonoBehaviour
    {
        public const float DURATION_MIN = 0.85f;
        public const float DURATION_MAX = 7.0f;
        public const float GAP_BETWEEN_SUBS = 0.16f;
        public const int LETTERS_PER_LINE_MAX = 42;
        public const int LINES_PER_TEXT_MAX = 2;
        /// <summary>
        /// Equals LETTERS_PER_LINE_MAX times LINES_PER_TEXT_MAX: 42 × 2 = 84.
        /// </summary>
        public const int LETTERS_PER_TEXT_MAX = 84;

        public UiSubtitles Subs;
        public TextMeshProUGUI subtitlesText;

        /// <summary>
        /// These delegates are static, so callers need no instance reference and every
        /// SubtitlesText shares them.
        /// </summary>
        private static Action<ITalkTarget, SFXManagerSource, float, string> OnShow;
        private static Action<ITalkTarget, SFXManagerSource> OnSkip;
        private static Action<ITalkTarget> OnHide;
        public static Action<GameCharacter> OnDialogueHud;

        public GameObject DialogueHud;
        public TextMeshProUGUI DialogueGcName;

        /// <summary>
        /// The GameFlowFsm registration made here lasts until OnDestroy, across enable and disable
        /// cycles.
        /// </summary>
        private void Awake()
        {
            DeactivateText();
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
        }

        private void OnDestroy()
        {
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
        }
        
        /// <summary>
        /// restart is ignored, so a load and a loading start reset things the same way.
        /// </summary>
        private void ActionLoadGame(bool restart)
        {
            DeactivateText();
            // Passing null leaves the name text unchanged, because DialogueHudUpdate ignores a
            // null character.
            DialogueHudUpdate(null);
            // Turns the Subs object off and then back on within the same call, leaving it active.
            MassUtils.SetActive(Subs.gameObject, false);
            MassUtils.SetActive(Subs.gameObject, true);
        }
        
        private void ActionLoadingStarted()
        {
            ActionLoadGame(false);
        }
        
        public static void Show(ITalkTarget target, SFXManagerSource source, float time, string text)
        {
            OnShow?.Invoke(target, source, time, text);
        }

        public static void Skip(ITalkTarget target, SFXManagerSource source)
        {
            OnSkip?.Invoke(target, source);
        }
        
        public static void Hide(ITalkTarget target)
        {
            OnHide?.Invoke(target);
        }

        private void OnEnable()
        {
            // Removing before adding keeps exactly one subscription even if OnEnable runs again
            // without a matching OnDisable.
            OnShow -= _Show;
            OnShow += _Show;
            
            OnSkip -= _Skip;
            OnSkip += _Skip;
            
            OnHide -= _Hide;
            OnHide += _Hide;
            
            OnDialogueHud -= DialogueHudUpdate;
            OnDialogueHud += DialogueHudUpdate;
        }

        /// <summary>
        /// Unsubscribes so a disabled or destroyed instance no longer receives static calls.
        /// </summary>
        private void OnDisable()
        {
            OnShow -= _Show;
            OnSkip -= _Skip;
            OnHide -= _Hide;
            OnDialogueHud -= DialogueHudUpdate;
        }
        
        private void _Show(ITalkTarget target, SFXManagerSource source, float time, string text)
        {
            // Passes text before time, the reverse of the order in Show's parameters.
            Subs.ShowSubtitles(target, source, text, time);
        }
        
        private void _Hide(ITalkTarget target)
        {
            Subs.HideSubtitles(target);
        }
        
        private void _Skip(ITalkTarget target, SFXManagerSource source)
        {
            Subs.SkipSubtitles(target, source);
        }

        public static void ChangeDialogueHud(GameCharacter gc)
        {
            // Reaches every enabled instance's DialogueHudUpdate, and does nothing when none is
            // subscribed.
            OnDialogueHud?.Invoke(gc);
        }

        private void DialogueHudUpdate(GameCharacter gc)
        {
            // A null or destroyed character fails Unity's bool check, so the previous name stays
            // on screen.
            if (gc)
            {
                DialogueGcName.text = gc.name;
            }
        }

        private void SetText(string text)
        {
            if (subtitlesText == null)
            {
                return;
            }

            subtitlesText.text = text;
        }

        private void ActivateText()
        {
            if (subtitlesText == null)
            {
                return;
            }
            MassUtils.SetActive(subtitlesText.gameObject, true);
        }
        
        /// <summary>
        /// Returns early when subtitlesText is unassigned, so Awake and load resets work without
        /// that reference.
        /// </summary>
        private void DeactivateText()
        {
            if (subtitlesText == null)
            {
                return;
            }
            MassUtils.SetActive(subtitlesText.gameObject, false);
        }
    }
}
