/*
 * Counts, per player party number and per target, fly-projectile hits that an airborne player
 * lands on a grounded target that is not knocked down. When one target's count reaches
 * repeatCount, the listener scores and clears that player's counts. Landing or OnKill for that
 * player also clears them, so all the hits must fall within one stay in the air.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class EnergyAirStrikeGroupStyleListener : GroupStyleListener
    {
        /// <summary>
        /// Keyed by party number rather than by the player object; non-player attackers return
        /// before any entry is made.
        /// </summary>
        Dictionary<int, Dictionary<GameCharacter, int>> hittedEnemies = new Dictionary<int, Dictionary<GameCharacter, int>>();

        [SerializeField]
        int repeatCount;

        public override void OnHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner weaponhitbox, float damage)
        {
            if (!(projectile is FlyProjectile))
                return;
            var attacker = projectile.GetOwner().buffComponent.GetComponent<GameCharacter>();
            var target = weaponhitbox.buffComponent.GetComponent<GameCharacter>();
            if (target == null || attacker == null)
                return;

            if (GroupStyleCharacterState.Air.CompareWith(attacker) && !GroupStyleCharacterState.Knockdown.CompareWith(target) && !GroupStyleCharacterState.Air.CompareWith(target))
            {
                var player = attacker as GamePlayer;
                if (player == null)
                    return;
                int playerId = GamePlayer.GetGamePlayerPartyNumber(player);
                if (!hittedEnemies.ContainsKey(playerId))
                    hittedEnemies.Add(playerId, new Dictionary<GameCharacter, int>());
                if (!hittedEnemies[playerId].ContainsKey(target))
                    hittedEnemies[playerId].Add(target, 0);
                hittedEnemies[playerId][target]++;
                // Example with repeatCount 3: three hits on the same target before landing score
                // once, while hits spread over different targets count separately. With the
                // default of 0, the first hit already scores.
                if (hittedEnemies[playerId][target] >= repeatCount)
                {
                    Success();
                    Stop(attacker);
                }
            }

        }

        public override void OnLand(GameCharacter gameCharacter)
        {
            Stop(gameCharacter);
        }

        public override void OnKill(GameCharacter gameCharacter)
        {
            Stop(gameCharacter);
        }

        public void Stop(GameCharacter gameCharacter)
        {
            var player = gameCharacter as GamePlayer;
            if (player == null)
                return;
            int playerId = GamePlayer.GetGamePlayerPartyNumber(player);
            if (hittedEnemies.ContainsKey(playerId))
                hittedEnemies[playerId].Clear();
        }

    }

}
