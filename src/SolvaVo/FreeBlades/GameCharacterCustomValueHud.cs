/*
 * Adds a second fill to the world-space health bar for a value read from an ICustomValueOwner.
 * After the base setup subscribes to health, SetGameCharacter subscribes to the owner's value
 * callback and draws the starting value. Each later callback passes through RefreshCustomValueBar,
 * which resizes the fill and reuses the base shouldShow flag and state machine, so a drop in this
 * value alone can bring the bar into view. ClearBeforeRemove unsubscribes after the base cleanup.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades 
{
    public class GameCharacterCustomValueHud : GameCharacterHud
    {
        /// <summary>
        /// Fill is pulled in from the right in proportion to the empty fraction; Mask's width is
        /// the full length used for that.
        /// </summary>
        [Header("Custom Value")]
        public RectTransform CustomValueFill;
        public RectTransform CustomValueMask;

        private float customValue;
        private float customValueMax;

        // ┌──────────────── 1 ────────────────┐
        // SETTINGS
        // └───────────────────────────────────┘
        public override void SetGameCharacter(ITargetable gameCharacter, Canvas hudCanvas, Camera gameplayCamera)
        {
            // The base call ends in HIDDEN; the refresh below may restart SHOWING when health or
            // this value is below its maximum.
            base.SetGameCharacter(gameCharacter, hudCanvas, gameplayCamera);

            if (gameCharacter is ICustomValueOwner customValueOwner)
            {
                customValueOwner.RegisterActionSetCustomValue(ActionSetCustomValue);
                customValueMax = customValueOwner.GetCustomValueMax();
                // Reset to 0 so any nonzero starting value counts as a change in the refresh.
                customValue = 0.0f;
                RefreshCustomValueBar(customValueOwner.GetCustomValue());
            }
        }
        public override void ClearBeforeRemove(bool clearingAll)
        {
            base.ClearBeforeRemove(clearingAll);

            if (gameCharacter != null)
            {
                if (gameCharacter is ICustomValueOwner customValueOwner)
                {
                    customValueOwner.UnregisterActionSetCustomValue(ActionSetCustomValue);
                }
            }
        }

        // ┌──────────────── 2 ────────────────┐
        // EVENTS
        // └───────────────────────────────────┘
        private void ActionSetCustomValue(float _customValue)
        {
            // Ignored once health is zero or below, so a dead character's fill keeps its last
            // value.
            if (health <= 0.0f)
            {
                return;
            }
            RefreshCustomValueBar(_customValue);
        }

        // ┌──────────────── 3 ────────────────┐
        // METHODS
        // └───────────────────────────────────┘
        private void RefreshCustomValueBar(float _customValue)
        {
            if (customValue != _customValue && CustomValueMask != null && CustomValueFill != null)
            {
                customValue = _customValue;
                // Empty fraction: value 25 of max 100 gives x = 0.75, and with a 200-wide mask
                // offsetMax.x becomes -150.
                float x = 1.0f - customValue / customValueMax;
                CustomValueFill.offsetMax = new Vector2(CustomValueMask.sizeDelta.x * -1.0f * x, CustomValueFill.offsetMax.y);

                // A full-health character is still shown while this value is below maximum;
                // nothing here hides the bar, which is left to the SHOWED hold timer.
                if (health <= 0.0f)
                {
                    shouldShow = false;
                }
                else if (health < healthMax)
                {
                    shouldShow = true;
                }
                else if (customValue < customValueMax)
                {
                    shouldShow = true;
                }
                else
                {
                    shouldShow = false;
                }

                if (shouldShow)
                {
                    if (state == State.SHOWED)
                    {
                        StartState(State.SHOWED);
                    }
                    else
                    {
                        StartState(State.SHOWING);
                    }
                }

            }
        }

        /// <summary>
        /// Same steps as the base override: advance fades on non-forced calls, exit early with no
        /// character or zero alpha, keep a wanted bar alive for a controllable character, sync buff
        /// and finisher looks, then place the canvas.
        /// </summary>
        protected override void SetPosition(bool force)
        {
            if (!force)
            {
                RunMover();
            }

            if (gameCharacter == null)
            {
                if (simpleAnimationsEnabled)
                {
                    SetSimpleAnimations(false);
                }
                return;
            }

            if (canvasGroup.alpha == 0.0f)
            {
                if (simpleAnimationsEnabled)
                {
                    SetSimpleAnimations(false);
                }
                return;
            }

            if (!simpleAnimationsEnabled)
            {
                SetSimpleAnimations(true);
            }

            bool canShowFinisherStagger = false;
            if (shouldShow)
            {
                if (gameCharacter.CanBeControlled())
                {
                    if (state == State.SHOWED)
                    {
                        StartState(State.SHOWED);
                    }
                    else
                    {
                        StartState(State.SHOWING);
                    }
                }
            }

            if (gameCharacter.CanShowParryFinisherStagger())
            {
                canShowFinisherStagger = true;
            }

            SetBuffSpriteId();
            if (Death.activeSelf != canShowFinisherStagger)
            {
                FillImg.color = canShowFinisherStagger ? FillFinisherColor : FillDefaultColor;
                Death.SetActive(canShowFinisherStagger);
            }

            SetCanvasPosition(force);
        }
    }
}
