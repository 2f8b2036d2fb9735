/*
 * Scores when a character evades evadeCount attacks within timeLimit seconds of its first counted
 * evade, with each character's counter and timer kept in a ParamTimeRepeatInfo. A hit on a
 * friendly-faction target resets that defender's chain, and OnUpdate resets any chain whose timer
 * runs past the limit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class EvadeChainGroupStyleListener : GroupStyleListener
    {
        [SerializeField]
        int evadeCount = 2;
        [SerializeField]
        float timeLimit = 1;

        Dictionary<GameCharacter, ParamTimeRepeatInfo> characterParamInfo = new Dictionary<GameCharacter, ParamTimeRepeatInfo>();

        public override void OnGameCharacterHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (defender == null)
                return;
            if (target.Faction() == GameCharacter.PlayerMood.Friendly && characterParamInfo.ContainsKey(defender))
            {
                characterParamInfo[defender].Reset();
            }
        }

        public override void OnEvadeAttack(GameCharacter gameCharacter)
        {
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
            // Example with the defaults of 2 and 1: evades at 0 and 0.7 seconds score and restart
            // the chain. A second evade at 1.3 seconds comes after the timer reset and counts as
            // the first again.
            if (info.repeatCounter >= evadeCount)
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
