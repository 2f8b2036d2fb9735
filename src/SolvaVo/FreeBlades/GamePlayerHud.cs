/*
 * Player version of the character HUD: on each SetPosition it advances the mover and switches
 * simple animations to follow visibility. While the player is alive with a health fraction at or
 * below playerHealthShowPercent, it shows the Death object and, when shouldShow is set, moves the
 * health display into a shown state.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GamePlayerHud : GameCharacterHud
    {
        [Tooltip("Poniżej tylu procent pokazuje cały czas życie")]
        [Range(0, 1)]
        public float playerHealthShowPercent;




        protected override void SetPosition(bool force)
        {
            // A forced call skips the mover step and only re-evaluates state and position.
            if(!force)
            {
                RunMover();
            }

            if(gameCharacter == null)
            {
                if(simpleAnimationsEnabled)
                {
                    SetSimpleAnimations(false);
                }
                return;
            }

            if(canvasGroup.alpha == 0f)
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

            bool shouldDeath = false;

            float hp = gameCharacter.GetHp();
            // For example, with playerHealthShowPercent 0.25, hp 20 of 100 gives 0.2 and shows
            // Death, while hp 0 hides it because of the hp > 0 check.
            if ((hp / gameCharacter.GetMaxHp()) <= playerHealthShowPercent && hp > 0f)
            {
                if(shouldShow)
                {
                    if(state == State.NONE)
                    {
                        StartState(State.SHOWED);
                    }
                    else
                    {
                        StartState(State.SHOWING);
                    }
                }
                shouldDeath = true;
            }
            if(Death.activeSelf != shouldDeath)
            {
                Death.SetActive(shouldDeath);
            }



            SetCanvasPosition(force);
        }
    }
}
