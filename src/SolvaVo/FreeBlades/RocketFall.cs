/*
 * Runs a hazard whose cycle is timed by cutscenes. Waiting plays its cutscene and then goes
 * straight to Attacking. Attacking turns the weapon hitbox on and keeps re-arming it at a fixed
 * interval until the attacking cutscene ends. Dying then either destroys the object or returns to
 * Waiting, according to deathAfterAttack. SynchronizeStartState applies each state's side effects,
 * RunState (called every frame from DoUpdate) polls for transitions, and the pulse methods share
 * pulseTimer. Damage never changes the state, because CanBeHitted returns false; it only reports
 * the hit.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class RocketFall : Hazard
    {
        /// <summary>
        /// Used every time ResetWeaponHitBox re-shows the hitbox, so each pulse of an attack uses
        /// the same hit data.
        /// </summary>
        [HideInInspector]
        public AttacksConfig.Hit HitData;

        /// <summary>
        /// RunState moves through the waiting, attacking and dying cutscenes on its own; nothing in
        /// this class enters Anticipation, Vulnerable or Hitted.
        /// </summary>
        [Tooltip("Cutscenka rozpoczęcia fazy; np. dla spawnowania, przechodzi do attacking")]
        public CutsceneBase waitingCutscene;
        
        [Tooltip("Cutscenka podatności na obrażenia; przechodzi do anticipation po czasie lub do hitted po uderzeniu")]
        [HideInInspector]
        public CutsceneBase vulnerableCutscene;

        [Tooltip("Cutscenka uderzenia w gejzer; przechodzi do anticipation")]
        [HideInInspector]
        public CutsceneBase hittedCutscene;
        
        [Tooltip("Cutscenka oczekiwania na wybuch; przechodzi do attacking")]
        [HideInInspector]
        public CutsceneBase anticipationCutscene;

        [Tooltip("Cutscenka atakowania, lot rakiety i uderzenie w ziemię; przechodzi do dying po zakończeniu")]
        public CutsceneBase attackingCutscene;

        [Tooltip("Cutscenka umierania, np. zakończenie ataku")]
        public CutsceneBase dyingCutscene;

        [Tooltip("czy umiera po ataku")]
        public bool deathAfterAttack;
        
        /// <summary>
        /// Enabled only on entering Attacking; every other state except Dead disables it on entry.
        /// UpdatePulseHit (when pulseTimerMax is zero or less) and ResetWeaponHitBox dereference it
        /// without a null check.
        /// </summary>
        public WeaponHitbox WeaponHitBox;

        /// <summary>
        /// Compared with a strict greater-than. At 0.05 with 0.02-second frames, the timer reads
        /// 0.02, 0.04, then 0.06, so the hitbox re-arms on the third frame rather than at exactly
        /// 50 ms. A value of zero or less makes each frame call Clean instead.
        /// </summary>
        [Tooltip("Co ile pulsuje uderzenie np dla dasha wewnątrz shielda")]
        [HideInInspector]
        public float pulseTimerMax = 0.05f; //very important for shield (because it pushes object) so it pulse every 50ms
        /// <summary>
        /// Seconds since the hitbox was last re-armed or a hit was registered; zeroed by
        /// ResetPulseHit and ResetPulseHitAttack.
        /// </summary>
        private float pulseTimer;
        
        /// <summary>
        /// Sets the hitbox owner before entering Waiting, which disables the hitbox and restarts
        /// the waiting cutscene.
        /// </summary>
        protected override void ResetHazard()
        {
            base.ResetHazard();

            SetWeaponHitboxOwner();
            //reset state
            SynchronizeStartState(State.Waiting);
        }

        protected override void DoUpdate(float _time)
        {
            base.DoUpdate(_time);
            
            RunState(_time);
        }

        void StopAllCutscenes()
        {
            CutsceneBase.StopCutscene(waitingCutscene);
            CutsceneBase.StopCutscene(anticipationCutscene);
            CutsceneBase.StopCutscene(vulnerableCutscene);
            CutsceneBase.StopCutscene(hittedCutscene);
            CutsceneBase.StopCutscene(attackingCutscene);
            CutsceneBase.StopCutscene(dyingCutscene);
        }
        
        /// <summary>
        /// Attacking is the only state that enables the hitbox, doing so after starting its
        /// cutscene and then re-arming it at once with ResetPulseHitAttack so the pulse count
        /// starts from zero. Dead leaves the hitbox as it is and destroys the object.
        /// </summary>
        public override void SynchronizeStartState(State state)
        {
            this.state = state;
            stateTimer = 0;

            switch (state)
            {
                case State.Waiting:
                    DisableWeaponHitBox();
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(waitingCutscene, gameObject);
                    break;
                case State.Anticipation:
                    DisableWeaponHitBox();
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(anticipationCutscene, gameObject);
                    break;
                case State.Vulnerable:
                    DisableWeaponHitBox();
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(vulnerableCutscene, gameObject);
                    break;
                case State.Hitted:
                    DisableWeaponHitBox();
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(hittedCutscene, gameObject);
                    break;
                case State.Attacking:
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(attackingCutscene, gameObject);
                    EnableWeaponHitBox();
                    ResetPulseHitAttack();
                    break;
                case State.Dying:
                    DisableWeaponHitBox();
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(dyingCutscene, gameObject);
                    break;
                case State.Dead:
                    StopAllCutscenes();
                    DestroyGameObject(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the frame time to stateTimer, then advances when a cutscene has finished.
        /// Vulnerable does not wait and leaves for Attacking on its first update.
        /// </summary>
        protected override void RunState(float time)
        {
            stateTimer += time;

            switch (state)
            {
                case State.Waiting:
                    //wait for cutscene started from SynchronizeStartState()
                    if (CutsceneBase.IsCutsceneFinished(waitingCutscene))
                        StartState(State.Attacking);
                    break;
                case State.Anticipation:
                    //wait for cutscene started from SynchronizeStartState()
                    if (CutsceneBase.IsCutsceneFinished(anticipationCutscene))
                        StartState(State.Attacking);
                    break;
                case State.Vulnerable:
                    StartState(State.Attacking);
                    break;
                // The pulse update runs only on frames where the attacking cutscene is still
                // playing; the frame in which it finishes goes to Dying without a pulse.
                case State.Attacking: //active hit
                    //wait for cutscene started from SynchronizeStartState()
                    if (CutsceneBase.IsCutsceneFinished(attackingCutscene))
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
        
        /// <summary>
        /// Dying and Dead report inactive, so the hazard stops counting as active as soon as the
        /// attack cutscene ends.
        /// </summary>
        public override bool IsActive()
        {
            if (state == State.Dying || state == State.Dead)
                return false;
            return base.IsActive();
        }

        void StartAttackAfterHit()
        {
            if (CanBeHitted())
                StartState(State.Hitted, true);
        }

        /// <summary>
        /// Always false, so StartAttackAfterHit never enters Hitted.
        /// </summary>
        bool CanBeHitted()
        {
            return false;
        }

        /// <summary>
        /// Positive damage calls StartAttackAfterHit, which does nothing here, and HP is never
        /// touched. The hit event is sent on every call, including zero damage, tagged Offline or
        /// Online from IsOffline().
        /// </summary>
        public override void AddDamage(WeaponHitbox LastDamageHitbox)
        {
            float damage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);

            //aktywacja hazarda
            if (damage > 0)
            {
                StartAttackAfterHit();
            }
            
            FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Online, this, damage, LastDamageHitbox);
        }

        public override void SetWeaponHitboxOwner()
        {
            //for attack with particles
            if (WeaponHitBox)
            {
                WeaponHitBox.Owner = this;
                WeaponHitBox.PositiveDir = true;
            }
        }

        public override void EnablePlayerComboStateHit()
        {
        }

        public override void SynchronizeEnablePlayerComboStateHit()
        {
        }

        public override float GetAttackTimerFromAttackStart()
        {
            return 0;
        }

        /// <summary>
        /// After the shield handling, HitAllTargets zeroes pulseTimer, so each registered hit
        /// pushes the next re-arm back. For example, with 0.05, a hit at 0.04 into a pulse restarts
        /// the count, and the next re-arm needs more than 0.05 further seconds.
        /// </summary>
        public override void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
            EventHitTargetWithShield(Target, damage, WeaponHitBox);

            HitAllTargets();
        }

        public override void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
            // Only the sign of the world-space z offset is kept: above zero gives PositiveDir
            // true, zero or below gives false.
            Vector3 DirOfHit = Target.GetPosition() - GetPosition();
            WeaponHitBox.PositiveDir = DirOfHit.z > 0;
            HitAllTargets();
        }
        
        /// <summary>
        /// Requires WeaponHitBox to be assigned; calls Clean, then Show with the current game time
        /// and HitData.
        /// </summary>
        public void ResetWeaponHitBox()
        {
            WeaponHitBox.Clean();
            WeaponHitBox.Show(GetGameTime(), HitData);
        }
        
        private void HitAllTargets()
        {
            ResetPulseHit();
        }

        protected void OnFirstHitAction()
        {
        }

        /// <summary>
        /// Enabling and disabling both pair the component's enabled flag with a Clean call and are
        /// skipped when no hitbox is assigned.
        /// </summary>
        protected void EnableWeaponHitBox()
        {
            if (WeaponHitBox != null)
            {
                WeaponHitBox.enabled = true;
                WeaponHitBox.Clean();
            }
        }

        protected void DisableWeaponHitBox()
        {
            if (WeaponHitBox != null)
            {
                WeaponHitBox.enabled = false;
                WeaponHitBox.Clean();
            }
        }

        /// <summary>
        /// Uses this transform's local z, so the side follows the hazard's rotation; the second
        /// overload measures from _targetPosition instead of from the hazard.
        /// </summary>
        public override bool IsOnRightSide(Vector3 _position)
        {
            return transform.InverseTransformVector(_position - GetPosition()).z > 0;
        }
        
        public override bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
        {
            return transform.InverseTransformVector(_position - _targetPosition).z > 0;
        }
        
        protected void ResetPulseHit()
        {
            pulseTimer = 0;
        }

        /// <summary>
        /// Keeps UpdatePulseHit from counting in any state other than Attacking.
        /// </summary>
        private bool IsActiveAttack()
        {
            return state == State.Attacking;
        }

        /// <summary>
        /// Zeroes the timer, then cycles the hitbox game object's active state off and on before
        /// Clean and Show. With no hitbox assigned, only the timer is reset.
        /// </summary>
        private void ResetPulseHitAttack()
        {
            pulseTimer = 0;
            if (WeaponHitBox != null)
            {
                MassUtils.SetActive(WeaponHitBox.gameObject, false);
                MassUtils.SetActive(WeaponHitBox.gameObject, true);
                ResetWeaponHitBox();
            }
        }
        
        /// <summary>
        /// Example with pulseTimerMax 0.05 and 0.03-second frames: the timer reads 0.03 and waits,
        /// then 0.06 exceeds the limit and re-arms, restarting at 0. With pulseTimerMax at zero or
        /// below, each frame only calls Clean, and Show is not called again until Attacking is next
        /// entered.
        /// </summary>
        protected void UpdatePulseHit(float _time)
        {
            if (IsActiveAttack())
            {
                pulseTimer += _time;
                if (pulseTimerMax <= 0)
                {
                    WeaponHitBox.Clean();
                }
                else if (pulseTimer > pulseTimerMax)
                {
                    ResetPulseHitAttack();
                }
            }
        }
    }
}
