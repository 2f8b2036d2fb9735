/*
 * Runs a geyser-based hazard for the final terraformer fight through anticipation, attacking and
 * dying phases. Each phase ends on a timer, or on its cutscene finishing when the timer is zero.
 * StartAttack stores both durations and starts anticipation only from Waiting or Vulnerable.
 * StopAttack sends an active attack to Dying and a vulnerable hazard back to Waiting.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class HazardFinalTerraformer : Geyser, IHazardGroup
    {
        [SerializeField]
        [Tooltip("czas anticipation; jak 0 to po zakończeniu cutscenki")]
        float anticipationTime = 10f;
        [SerializeField]
        [Tooltip("czas ataku; jak 0 to po zakończeniu cutscenki")]
        float attackTime = 10f;

        /// <summary>
        /// The new durations are kept even when the current state does not allow an attack to
        /// start, so they apply to the next one.
        /// </summary>
        public void StartAttack(float anticipationTime, float attackTime)
        {
            this.anticipationTime = anticipationTime;
            this.attackTime = attackTime;
            if ((state == State.Waiting) || (state == State.Vulnerable))
            {
                StartState(State.Anticipation);
            }
        }

        public void StopAttack()
        {
            if ((state == State.Anticipation) || (state == State.Attacking))
            {
                StartState(State.Dying);
            }
            else if (state == State.Vulnerable)
            {
                StartState(State.Waiting);
            }
        }

        public bool IsInState(State state)
        {
            return this.state == state;
        }

        /// <summary>
        /// States not listed in the switch only advance stateTimer here.
        /// </summary>
        protected override void RunState(float time)
        {
            stateTimer += time;
            switch (state)
            {
                case State.Anticipation:
                    if (anticipationTime > 0)
                    {
                        // Example: with 10 seconds of anticipation, the first tick after the timer
                        // passes 10 switches to Attacking.
                        if (stateTimer > anticipationTime)
                        {
                            StartState(State.Attacking);
                        }
                    }
                    else if (CutsceneBase.IsCutsceneFinished(anticipationCutscene))
                    {
                        StartState(State.Attacking);
                    }
                    break;
                // A hit simply sends the hazard back into Anticipation on the next tick.
                case State.Hitted:
                    StartState(State.Anticipation);
                    break;
                case State.Attacking:
                    if (attackTime > 0)
                    {
                        if (stateTimer > attackTime)
                        {
                            StartState(State.Dying);
                        }
                        else
                        {
                            // Pulse hits are only applied while the attack is still running, not
                            // on the tick it ends.
                            UpdatePulseHit(time);
                        }
                    }
                    else if (CutsceneBase.IsCutsceneFinished(attackingCutscene))
                    {
                        StartState(State.Dying);
                    }
                    else
                    {
                        UpdatePulseHit(time);
                    }
                    break;
                // Dying always waits for its cutscene; then the hazard becomes Dead (synchronized)
                // or goes back to Waiting for the next StartAttack.
                case State.Dying:
                    if (CutsceneBase.IsCutsceneFinished(dyingCutscene))
                    {
                        if (deathAfterAttack)
                        {
                            SynchronizeStartState(Hazard.State.Dead);
                        }
                        else
                        {
                            StartState(State.Waiting);
                        }
                    }
                    break;
            }
        }
    }
}
