/*
 * Scores when a projectile owner lands projectileCount hits on enemies that are airborne, knocked
 * down and above land height, all within timeLimit seconds of the first counted hit. Each owner
 * has its own ParamTimeRepeatInfo: hits advance its counter, and OnUpdate advances its timer and
 * resets it once the limit passes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class EnergyProjectileJuggleGroupStyleListener : GroupStyleListener
    {
        [SerializeField]
        int projectileCount = 1;
        [SerializeField]
        float timeLimit = 1;

        Dictionary<GameCharacter, ParamTimeRepeatInfo> characterParamInfo = new Dictionary<GameCharacter, ParamTimeRepeatInfo>();

        public override void OnHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner target, float damage)
        {
            var enemy = target.buffComponent.GetComponent<GameCharacter>();
            if (enemy == null || !GroupStyleCharacterState.AirKnockdown.CompareWith(enemy) || !enemy.IsOverLandHeight())
                return;
            var gameCharacter = projectile.GetOwner().buffComponent.GetComponent<GameCharacter>();
            if (gameCharacter == null)
                return;
            if (!characterParamInfo.ContainsKey(gameCharacter))
            {
                characterParamInfo.Add(gameCharacter, new ParamTimeRepeatInfo());
            }
            var info = characterParamInfo[gameCharacter];
            if (!info.active)
            {
                info.active = true;
            };
            info.repeatCounter++;
            if (info.repeatCounter >= projectileCount)
            {
                Success();
                info.Reset();
            }

        }

        public override void OnUpdate(float time)
        {
            base.OnUpdate(time);

            foreach (var item in characterParamInfo.Values)
            {
                if (item.active)
                {
                    // The timer runs from activation and later hits do not restart it. Example
                    // with projectileCount 3 and timeLimit 1: hits at 0, 0.4 and 0.8 seconds
                    // score, but a third hit at 1.2 seconds comes after the reset and counts as 1.
                    item.timer += time;
                    if (item.timer > timeLimit)
                    {
                        item.Reset();
                    }

                }


            }

        }
    }

}
