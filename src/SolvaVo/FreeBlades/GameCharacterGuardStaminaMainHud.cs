/*
 * Mirrors the character's guard stamina onto a HeroInfoBar in the main HUD: the base setup
 * supplies gameCharacter, then this class subscribes to its guard-stamina callback, seeds the bar,
 * forwards each change as a fall or a rise, and unsubscribes in ClearBeforeRemove.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GameCharacterGuardStaminaMainHud : GameCharacterMainHud
    {
        public UI.HeroInfoBar HeroGuardStaminaInfo;

        private float guardStamina;

        public override void SetGameCharacter(ITargetable targetable, string name, int id, RectTransform parentTransform)
        {
            base.SetGameCharacter(targetable, name, id, parentTransform);

            if (gameCharacter!=null)
            {
                gameCharacter.RegisterActionSetGuardStamina(ActionSetGuardStamina);
                // Seeded with the current stamina, so a first callback with the same value changes
                // nothing.
                guardStamina = gameCharacter.GuardStamina;
                HeroGuardStaminaInfo.SetHP(guardStamina, gameCharacter.GuardStamina_Max);
            }
        }
        
        public override void ClearBeforeRemove()
        {
            base.ClearBeforeRemove();
            if (gameCharacter != null)
            {
                gameCharacter.UnregisterActionSetGuardStamina(ActionSetGuardStamina);
            }
        }

        private void ActionSetGuardStamina(float _guardStamina)
        {
            RefreshGuardStaminaBar(_guardStamina);
        }

        private void RefreshGuardStaminaBar(float _guardStamina)
        {
            if (guardStamina != _guardStamina)
            {
                // Lower values go to AddDamage and higher ones to HealHp, each passed the new
                // value.
                if (guardStamina > _guardStamina)
                {
                    HeroGuardStaminaInfo.AddDamage(_guardStamina);
                }
                else
                {
                    HeroGuardStaminaInfo.HealHp(_guardStamina);
                }

                guardStamina = _guardStamina;
            }
        }
    }
}
