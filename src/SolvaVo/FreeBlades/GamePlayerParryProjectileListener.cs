/*
 * Counts projectile parries made by any controllable character and destroys a static HUD element
 * once the count reaches counterMax. A parry handler is attached to each non-null character in
 * GameInputManager's controllableCharacters on enable, reading that array once, and detached on
 * disable unless the manager is gone.
 */
using SolvaVo.Collections;
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GamePlayerParryProjectileListener : MonoBehaviour
    {
        [Tooltip("ile odbić pocisków wykonać")]
        public int counterMax;
        /// <summary>
        /// Counted parries since the last enable; ResetActions zeroes it.
        /// </summary>
        private int counter;

        [Tooltip("Id statycznego elementu, który odpalić po przekroczeniu counterMax")]
        public int staticHudElementId;

        private void OnEnable()
        {
            ResetActions();
            AddListeners();
        }

        private void OnDisable()
        {
            RemoveListeners();
        }

        private void AddListeners()
        {
            GameCharacter[] gameCharacters = SingletonDestroyable<GameInputManager>.Instance.controllableCharacters;
            for (int i = gameCharacters.Length - 1; i >= 0; i--)
            {
                if (gameCharacters[i] != null)
                {
                    gameCharacters[i].RegisterActionParry(ActionParry);
                }
            }
        }

        private void RemoveListeners()
        {
            if (GameInputManager.InstanceOnDisable == null)
                return;

            GameCharacter[] gameCharacters = SingletonDestroyable<GameInputManager>.InstanceOnDisable.controllableCharacters;
            for (int i = gameCharacters.Length - 1; i >= 0; i--)
            {
                if (gameCharacters[i] != null)
                {
                    gameCharacters[i].UnregisterActionParry(ActionParry);
                }
            }
        }

        private bool IsValid()
        {
            return Hud.GetStaticHudElement(staticHudElementId) != null;
        }

        private void ResetActions()
        {
            counter = 0;
        }

        private void ActionParry(int parryType, IWeaponHitboxOwner Target, bool Inverted)
        {
            // Only parries whose target is a Projectile count; the parry type and inversion flag
            // are ignored.
            if (Target is Projectile)
                AddAction();
        }

        private void AddAction()
        {
            // Counting stops once the HUD element no longer exists. With counterMax 3 the third
            // counted parry destroys it; a counterMax of 0 or less destroys it on the first.
            if(IsValid())
            {
                counter++;
                if(counter >= counterMax)
                {
                    Hud.DestroyStaticHudElement(staticHudElementId);
                }
            }
        }
    }
}
