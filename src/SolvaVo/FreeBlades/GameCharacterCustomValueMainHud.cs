/*
 * Mirrors an ICustomValueOwner's value onto a HeroInfoBar in the main HUD. After the base setup it
 * subscribes to the owner's callback and initialises the bar; every callback routes through
 * RefreshCustomValueBar, which tells the bar whether the value fell or rose, and ClearBeforeRemove
 * unsubscribes.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GameCharacterCustomValueMainHud : GameCharacterMainHud
    {
        public UI.HeroInfoBar HeroCustomValueInfo;

        private float customValue;
        private float customValueMax;

        public override void SetGameCharacter(ITargetable targetable, string name, int id, RectTransform parentTransform)
        {
            base.SetGameCharacter(targetable, name, id, parentTransform);

            if (gameCharacter is ICustomValueOwner customValueOwner)
            {
                customValueOwner.RegisterActionSetCustomValue(ActionSetCustomValue);
                customValueMax = customValueOwner.GetCustomValueMax();
                // The bar is initialised at 0 of the owner's maximum; the first callback with a
                // different value moves it.
                customValue = 0.0f;
                HeroCustomValueInfo.SetHP(customValue, customValueMax);
            }
        }
       
        public override void ClearBeforeRemove()
        {
            base.ClearBeforeRemove();
            if (gameCharacter != null)
            {
                if (gameCharacter is ICustomValueOwner customValueOwner)
                {
                    customValueOwner.UnregisterActionSetCustomValue(ActionSetCustomValue);
                }
            }
        }

        private void ActionSetCustomValue(float _customValue)
        {
            RefreshCustomValueBar(_customValue);
        }

        private void RefreshCustomValueBar(float _customValue)
        {
            if (customValue != _customValue)
            {
                // A drop goes to AddDamage and a rise to HealHp, each given the new value rather
                // than the difference; equal values are ignored.
                if (customValue > _customValue)
                {
                    HeroCustomValueInfo.AddDamage(_customValue);
                }
                else
                {
                    HeroCustomValueInfo.HealHp(_customValue);
                }

                customValue = _customValue;
            }
        }
    }
}
