/*
 * Fires the style when a Wilhelm player's kick lands on a GameEnemyOniBrute while that enemy's
 * attack with id headAttackID is active, and only where MassPartyManager.IsClientOnly() is false.
 * Each check returns early, so a hit must pass every one of them in order.
 */
using UnityEngine;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public class HeadbuttClashGroupStyleListener : GroupStyleListener
    {
        /// <summary>
        /// Compared with the brute's current attack id; the default is 2.
        /// </summary>
        private int headAttackID = 2;
        public override void OnGameCharacterHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner weaponOwner, WeaponHitbox lastDamageHitbox, float damage)
        {
            // Hits on player-mood characters are ignored, so only non-player characters passed as
            // gameCharacter are checked.
            if (gameCharacter.Mood == GameCharacter.PlayerMood.Player)
            {
                return;
            }

            // The attacking character is found through the buff component of the weapon owner.
            GameCharacter weaponOwnerGameChar = weaponOwner.buffComponent.GetComponent<GameCharacter>();

            //Check if it's even a GameCharacter
            if (weaponOwnerGameChar == null)
                return;

            //Check if it's a player
            GamePlayer challengerPlayer = weaponOwnerGameChar as GamePlayer;
            if (challengerPlayer == null)
                return;

            //for now only for wilhelm
            if (challengerPlayer.playerName != GamePlayer.PlayerName.Wilhelm)
            {
                return;
            }



            if (weaponOwnerGameChar.IsAttackType(AttackType.Kick) && gameCharacter is GameEnemyOniBrute && gameCharacter.IsAttackActive() && gameCharacter.IsCurrentAttackWithId(headAttackID) &&
                !MassPartyManager.IsClientOnly())
            {
                Success();
            }
        }
    }
}
