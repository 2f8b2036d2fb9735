/*
 * Counts, per player-mood character, parries of FlyProjectile targets and succeeds when one
 * character parries projectilesToParry of them within one timeLimit window. Each character gets
 * its own ParamTimeRepeatInfo on its first parry. OnUpdate advances the timers of active entries
 * and calls Reset once they pass timeLimit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ProjectileParryChainGroupStyleListener : GroupStyleListener
    {
        [SerializeField]
        private float timeLimit = 10f;
        /// <summary>
        /// The serialized default is 0, so unless it is set, the first parry already meets it.
        /// </summary>
        [SerializeField]
        private int projectilesToParry;
        private Dictionary<GameCharacter, ParamTimeRepeatInfo> characterParamInfo = new Dictionary<GameCharacter, ParamTimeRepeatInfo>();

        public override void OnParryAttack(GameCharacter gameCharacter, int parryType, IWeaponHitboxOwner target)
        {
            // Parries by non-player characters, and parries of anything other than a
            // FlyProjectile, are ignored.
            if (gameCharacter.Mood != GameCharacter.PlayerMood.Player || !(target is FlyProjectile)) 
            {
                return;
            }

            if (!characterParamInfo.ContainsKey(gameCharacter))
            {
                characterParamInfo.Add(gameCharacter, new ParamTimeRepeatInfo());
            }

            var param = characterParamInfo[gameCharacter];
            if (!param.active)
            {
                param.active = true;
            }

            param.repeatCounter++;
            if (param.repeatCounter >= projectilesToParry)
            {
                Success();
                param.Reset();
            }
        }

        public override void OnUpdate(float time)
        {
            base.OnUpdate(time);

            foreach (var param in characterParamInfo.Values)
            {
                if (param.active)
                {
                    param.timer += time;
                    if (param.timer > timeLimit)
                    {
                        param.Reset();
                    }
                }
            }
        }
    }
}
