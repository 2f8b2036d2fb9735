using System.Collections.Generic;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Scores when two friendly characters parry the same attacker within the time limit.
    /// </summary>
    public class CoopParryFinisherGroupStyleListener : GroupStyleListener
    {
        Dictionary<GameCharacter, GameCharacter> repeatDict = new Dictionary<GameCharacter, GameCharacter>();
        public TimeLimitComponent timeLimitComponent;

        public override void OnParryAttack(GameCharacter gameCharacter, int parryType, IWeaponHitboxOwner target)
        {
            // Only parries made by friendly characters count.
            if (gameCharacter.Mood != GameCharacter.PlayerMood.Friendly)
                return;

            var attacker = target.buffComponent.GetComponent<GameCharacter>();
            if (parryType == 1)
            {
                // The first type 1 parry starts the timer and is recorded in repeatDict.
                if (timeLimitComponent.TimeStartStamp == 0)
                {
                    timeLimitComponent.SetStartTimeStamp();
                    repeatDict[gameCharacter] = attacker;
                    return;
                }
                // A character's first recorded parry is compared with the attackers that other
                // characters have parried. A match is checked against the time window before this
                // character is added.
                if (!repeatDict.ContainsKey(gameCharacter))
                {
                    CheckSharedAttacker(attacker);
                    repeatDict.Add(gameCharacter, attacker);

                }
                else
                {
                    // A later parry of a new attacker by a recorded character is compared with the
                    // attackers that other characters have parried, then updates which attacker it
                    // last parried.
                    if (repeatDict[gameCharacter] != attacker)
                    {
                        CheckSharedAttacker(attacker);
                        repeatDict[gameCharacter] = attacker;                  
                    }
                }



            }
        }
        /// <summary>
        /// An attacker that another character has parried scores inside the time window and fails
        /// outside it.
        /// </summary>
        void CheckSharedAttacker(GameCharacter attacker)
        {
            if (repeatDict.ContainsValue(attacker))
            {
                if (timeLimitComponent.CheckTime())
                {
                    Success();
                }
                else
                {
                    Fail();
                }
            }
        }

        /// <summary>
        /// A failure restarts the window from now instead of clearing it to 0.
        /// </summary>
        public override void Fail()
        {
            timeLimitComponent.SetStartTimeStamp();
        }
    }
}
