/*
 * Counts collects per character and succeeds when one character makes orbCountRequirement collects
 * within one timeLimit window. Each character gets its own ParamTimeRepeatInfo on its first
 * collect. OnUpdate advances the timer of every active entry and calls Reset once it passes
 * timeLimit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class OrbCollectorGroupStyleListener : GroupStyleListener
    {
        [SerializeField]
        private int orbCountRequirement = 1;
        [SerializeField]
        private float timeLimit = 1f;
        /// <summary>
        /// Entries are added but never removed, so every character that has ever collected stays
        /// here.
        /// </summary>
        private Dictionary<GameCharacter, ParamTimeRepeatInfo> characterParamInfo = new Dictionary<GameCharacter, ParamTimeRepeatInfo>();

        public override void OnCollect(GameCharacter gameCharacter, Collectable collectable)
        {
            if (!characterParamInfo.ContainsKey(gameCharacter))
            {
                characterParamInfo.Add(gameCharacter, new ParamTimeRepeatInfo());
            }

            var param = characterParamInfo[gameCharacter];
            if (!param.active)
            {
                param.active = true;
            }

            // Any collectable counts, so with the default requirement of 1 every collect succeeds.
            param.repeatCounter++;
            if (param.repeatCounter >= orbCountRequirement)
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
