/*
 * Adds turning eyes and externally timed attacks to a Geyser-based hazard. StartAttack stores the
 * anticipation and attack durations and, from Waiting or Vulnerable, starts Anticipation. RunState
 * then advances by stateTimer rather than cutscenes, from Anticipation to Attacking to Dying, and
 * StopAttack can cut to Dying or back to Waiting. Each frame RunTargetting runs first: in
 * Vulnerable it keeps picking the nearest player and turns each eye toward it at a capped angular
 * speed; otherwise the eyes turn back to a fixed rest rotation.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ShipEyes : Geyser, IHazardGroup
    {
        [SerializeField] 
        [Tooltip("oczy, które mają podążać za graczem")]
        private Transform[] eyesAnchors = new Transform[0];

        [SerializeField]
        [Tooltip("prędkość kątowa celowania oczu w gracza")]
        private float targettingAngleSpeed = 60f;

        /// <summary>
        /// Retarget interval in seconds; a missing, inactive or dead target is replaced on the next
        /// frame regardless of this interval.
        /// </summary>
        [SerializeField]
        [Tooltip("co tyle czasu zmienia cel na najbliższy")]
        private float changeTargetTimerMax = 0.5f;

        /// <summary>
        /// Defaults until StartAttack overwrites them. StartAttack stores the new values even when
        /// the state check then refuses to start, so they apply to the next anticipation.
        /// </summary>
        [SerializeField]
        [Tooltip("czas anticipation")]
        private float anticipationTime = 10f;

        [SerializeField]
        [Tooltip("czas ataku")]
        private float attackTime = 10f;
        
        private bool targetting;
        private ITargetable currentTarget;

        [SerializeField]
        [Tooltip("anchor, który steruje celowaniem wszystkich oczu")]
        private Transform eyesTargettingAnchor;
        
        private float changeTargetTimer;

        public void StartAttack(float anticipationTime, float attackTime)
        {
            this.anticipationTime = anticipationTime;
            this.attackTime = attackTime;
            
            if (state == State.Waiting || state == State.Vulnerable)
            {
                StartState(State.Anticipation);
            }
        }

        public void StopAttack()
        {
            if (state == State.Anticipation || state == State.Attacking)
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
        /// targetting is cleared first and set only for Vulnerable; the base class then applies the
        /// state itself.
        /// </summary>
        public override void SynchronizeStartState(State state)
        {
            targetting = false;
            switch (state)
            {
                case State.Waiting:
                    break;
                case State.Anticipation:
                    break;
                case State.Vulnerable:
                    targetting = true;
                    break;
                case State.Attacking:
                    break;
                case State.Dying:
                    break;
                case State.Hitted:
                    break;
                case State.Dead:
                    break;
            }
            
            base.SynchronizeStartState(state);
        }

        private void RunTargetting(float time)
        {
            if (targetting)
            {
                changeTargetTimer += time;
                if (currentTarget == null || !currentTarget.IsActive() || !currentTarget.IsAlive() || 
                    changeTargetTimer > changeTargetTimerMax)
                {
                    changeTargetTimer = 0;
                    // If this returns null, the eyes turn to the rest rotation below.
                    currentTarget = GameManager.GetNearestPlayerCharacter(eyesTargettingAnchor.position);
                }
            }
            else
            {
                changeTargetTimer = 0;
                currentTarget = null;
            }

            Quaternion targetRotation;
            if (currentTarget != null)
            {
                // The shared anchor is aimed with LookAt, and its local rotation becomes every
                // eye's goal. Each eye turns at most targettingAngleSpeed × time degrees per
                // frame: at 60 with 0.02-second frames that is 1.2 degrees, so a 90-degree swing
                // takes 1.5 seconds.
                eyesTargettingAnchor.LookAt(currentTarget.GetPosition());
                targetRotation = eyesTargettingAnchor.localRotation;
            }
            else
            {
                // Local rest rotation of 90 degrees about the y axis.
                targetRotation = Quaternion.Euler(0, 90, 0);
            }

            foreach (Transform eye in eyesAnchors)
            {
                eye.localRotation = Quaternion.RotateTowards(eye.localRotation, targetRotation, targettingAngleSpeed * time);
            }
        }

        /// <summary>
        /// Waiting and Vulnerable have no case here, so within this class only StartAttack or
        /// StopAttack move out of them; Hitted returns to Anticipation on its next update.
        /// </summary>
        protected override void RunState(float time)
        {
            RunTargetting(time);
            
            stateTimer += time;

            switch (state)
            {
                case State.Anticipation:
                    if (stateTimer > anticipationTime)
                        StartState(State.Attacking);
                    break;
                case State.Hitted:
                    StartState(State.Anticipation);
                    break;
                case State.Attacking: //active hit
                    if (stateTimer > attackTime)
                        StartState(State.Dying);
                    else
                        UpdatePulseHit(time);
                    break;
                case State.Dying:
                    //wait for cutscene started from SynchronizeStartState()
                    if (CutsceneBase.IsCutsceneFinished(dyingCutscene))
                    {
                        if (deathAfterAttack)
                            SynchronizeStartState(State.Dead);
                        else
                            StartState(State.Waiting);
                    }
                    break;
            }
        }
    }
}
