/*
 * Adds a guard-stamina fill to the world-space health bar, for targets that are GameCharacter
 * instances. SetGameCharacter lets the base bind health first, then subscribes to the character's
 * guard-stamina callback, reads GuardStamina_Max and draws the current stamina. Later callbacks go
 * through RefreshGuardStaminaBar, which resizes the fill and sets the shared shouldShow flag and
 * state, so spent stamina alone can reveal the bar. ClearBeforeRemove unsubscribes after the base
 * cleanup.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades 
{
    public class GameCharacterGuardStaminaHud : GameCharacterHud
    {
        /// <summary>
        /// GuardStaminaMask's width is the full bar length; GuardStaminaFill's right edge is moved
        /// in by the spent fraction of it.
        /// </summary>
        [Header("Guard Stamina")]
        public RectTransform GuardStaminaFill;
        public RectTransform GuardStaminaMask;

        private float guardStamina;
        private float guardStaminaMax;

        // ┌──────────────── 1 ────────────────┐
        // SETTINGS
        // └───────────────────────────────────┘
        public override void SetGameCharacter(ITargetable gameCharacter, Canvas hudCanvas, Camera gameplayCamera)
        {
            // Base setup finishes in HIDDEN; the stamina refresh below can start SHOWING again.
            base.SetGameCharacter(gameCharacter, hudCanvas, gameplayCamera);

            if (gameCharacter is GameCharacter gameChar)
            {
                gameChar.RegisterActionSetGuardStamina(ActionSetGuardStamina);
                guardStaminaMax = gameChar.GuardStamina_Max;
                // Zeroed so the first refresh applies any nonzero stamina.
                guardStamina = 0.0f;
                RefreshGuardStaminaBar(gameChar.GuardStamina);
            }
        }
        public override void ClearBeforeRemove(bool clearingAll)
        {
            base.ClearBeforeRemove(clearingAll);

            if (gameCharacter != null)
            {
                if (gameCharacter is GameCharacter gameChar)
                {
                    gameChar.UnregisterActionSetGuardStamina(ActionSetGuardStamina);
                }
            }
        }

        // ┌──────────────── 2 ────────────────┐
        // EVENTS
        // └───────────────────────────────────┘
        private void ActionSetGuardStamina(float _guardStamina)
        {
            // Stamina changes on a dead character are dropped, leaving the fill and visibility as
            // they were.
            if (health <= 0.0f)
            {
                return;
            }
            RefreshGuardStaminaBar(_guardStamina);
        }

        // ┌──────────────── 3 ────────────────┐
        // METHODS
        // └───────────────────────────────────┘
        private void RefreshGuardStaminaBar(float _guardStamina)
        {
            if (guardStamina != _guardStamina && GuardStaminaMask != null && GuardStaminaFill != null)
            {
                guardStamina = _guardStamina;
                // Spent fraction: stamina 30 of 40 gives x = 0.25, and a 160-wide mask puts
                // offsetMax.x at -40.
                float x = 1.0f - guardStamina / guardStaminaMax;
                GuardStaminaFill.offsetMax = new Vector2(GuardStaminaMask.sizeDelta.x * -1.0f * x, GuardStaminaFill.offsetMax.y);

                // Visible while alive and either hurt or short of full stamina; a full refill sets
                // shouldShow false but hides nothing, leaving that to the hold timer.
                if (health <= 0.0f)
                {
                    shouldShow = false;
                }
                else if (health < healthMax)
                {
                    shouldShow = true;
                }
                else if (guardStamina < guardStaminaMax)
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
        /// Mirrors the base SetPosition: fades advance only on non-forced calls, no character or
        /// zero alpha ends early with animations off, a wanted bar on a controllable character is
        /// kept shown, then buff icon, finisher look and canvas position are updated.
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
