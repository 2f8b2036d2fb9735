/*
 * A geyser hazard driven by cutscenes through Waiting, Vulnerable, Hitted, Anticipation, Attacking
 * and Dying, then back to Waiting or on to Dead. SynchronizeStartState enters a state: it resets
 * the timer, stops all cutscenes, starts that state's cutscene and turns the weapon hitbox on only
 * for Attacking. RunState runs each frame and moves on through StartState when the current
 * cutscene finishes. A damaging hit in Vulnerable, filtered by attack tags, switches to Hitted.
 * During Attacking the hitbox is re-armed every pulseTimerMax seconds, so targets can be struck
 * repeatedly.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using Mirror;

    public class Geyser : Hazard
    {

        /// <summary>
        /// Passed to WeaponHitBox.Show each time ResetWeaponHitBox re-arms the hitbox.
        /// </summary>
        [HideInInspector]
        public AttacksConfig.Hit HitData;

        #region Inspector

        [AttackTagId(1), Tooltip("Tagi ataków, które mogą zadać obrażenia; tylko te zadają obrażenia; jak pusta lista, to wszystkie zadają obrażenia")]
        public  int[] attackHitTags = {}; 

        [Tooltip("czy waiting ma trwać w nieskończoność; kończyć się tylko z kodu")]
        public bool waitingInfiniteTime;
        [Tooltip("Cutscenka rozpoczęcia fazy; np. dla spawnowania, przechodzi do vulnerable")]
        public CutsceneBase waitingCutscene;


        [Tooltip("czy vulnerable ma trwać w nieskończoność; kończyć się tylko po uderzeniu")]
        public bool vulnerableInfiniteTime;
        [Tooltip("Cutscenka podatności na obrażenia; przechodzi do anticipation po czasie lub do hitted po uderzeniu")]
        public CutsceneBase vulnerableCutscene;
        [Tooltip("Cutscenka uderzenia w gejzer; przechodzi do anticipation")]
        public CutsceneBase hittedCutscene;


        [Tooltip("Cutscenka oczekiwania na wybuch; przechodzi do attacking")]
        public CutsceneBase anticipationCutscene;
        [Tooltip("Cutscenka atakowania, wystrzelenia gejzera; przechodzi do dying po zakończeniu")]
        public CutsceneBase attackingCutscene;


        [Tooltip("Cutscenka umierania, np. wygaszenie gejzera po czasie")]
        public CutsceneBase dyingCutscene;

        [Tooltip("czy umiera po ataku")]
        public bool deathAfterAttack;

        public WeaponHitbox WeaponHitBox;


        
        [HideInInspector, Tooltip("Co ile pulsuje uderzenie np dla dasha wewnątrz shielda")]
        public float pulseTimerMax = 0.05f;

        #endregion


        #region Logic

        /// <summary>
        /// The hitbox owner is assigned before Waiting is entered, and entering Waiting disables
        /// the hitbox.
        /// </summary>
        protected override void ResetHazard()
        {
            base.ResetHazard();
            SetWeaponHitboxOwner();
            SynchronizeStartState(State.Waiting);
        }

        /// <summary>
        /// The base update runs first; the state machine then uses the same time step.
        /// </summary>
        protected override void DoUpdate(float _time)
        {
            base.DoUpdate(_time);
            RunState(_time);
        }

        
        /// <summary>
        /// Called on entry to every state, so at most the new state's cutscene keeps playing.
        /// </summary>
        void StopAllCutscenes()
        {
            CutsceneBase.StopCutscene(waitingCutscene);
            CutsceneBase.StopCutscene(anticipationCutscene);
            CutsceneBase.StopCutscene(vulnerableCutscene);
            CutsceneBase.StopCutscene(hittedCutscene);
            CutsceneBase.StopCutscene(attackingCutscene);
            CutsceneBase.StopCutscene(dyingCutscene);
        }

        #endregion

        #region GeyserState

        /// <summary>
        /// Enters the state directly: it sets the state, zeroes stateTimer and swaps the cutscene.
        /// Every state except Attacking disables the hitbox. A State value not listed here only
        /// sets the state and timer.
        /// </summary>
        public override void SynchronizeStartState(State state)
        {
            this.state = state;
            stateTimer = 0f;

            switch (state)
            {
                case State.Waiting:
                    {
                        DisableWeaponHitBox();
                        StopAllCutscenes();
                        CutsceneBase.StartCutscene(waitingCutscene, this.gameObject);
                    }
                    break;

               

                case State.Anticipation:
                    {
                        DisableWeaponHitBox();
                        StopAllCutscenes();
                        CutsceneBase.StartCutscene(anticipationCutscene, this.gameObject);
                    }
                    break;

                case State.Vulnerable:
                    {
                        DisableWeaponHitBox();
                        StopAllCutscenes();
                        CutsceneBase.StartCutscene(vulnerableCutscene, this.gameObject);
                    }
                    break;

                case State.Hitted:
                    {
                        DisableWeaponHitBox();
                        StopAllCutscenes();
                        CutsceneBase.StartCutscene(hittedCutscene, this.gameObject);
                    }
                    break;

                // The cutscene starts before the hitbox is enabled and re-armed, so the pulse
                // timer begins at zero together with the attack.
                case State.Attacking:
                    {
                        StopAllCutscenes();
                        CutsceneBase.StartCutscene(attackingCutscene, this.gameObject);
                        EnableWeaponHitBox();

                        ResetPulseHitAttack();
                    }
                    break;

                case State.Dying:
                    {
                        DisableWeaponHitBox();
                        StopAllCutscenes();
                        CutsceneBase.StartCutscene(dyingCutscene, this.gameObject);
                    }
                    break;

                // Dead has no cutscene, and the object is destroyed immediately.
                case State.Dead:
                    {
                        StopAllCutscenes();
                        DestroyGameObject();
                    }
                    break;
            }
        }

       

        /// <summary>
        /// Adds the frame time to stateTimer, then moves on only when the current state's cutscene
        /// has finished. The timer itself is not read here.
        /// </summary>
        protected override void RunState(float time)
        {
            stateTimer += time;

            switch (state)
            {
                case State.Waiting:
                    {
                        if (CutsceneBase.IsCutsceneFinished(waitingCutscene) && waitingInfiniteTime == false)
                        {
                            StartState(State.Vulnerable);
                        }
                        
                    }
                    break;

                

                case State.Anticipation:
                    {
                        if (CutsceneBase.IsCutsceneFinished(anticipationCutscene))
                        {
                            StartState(State.Attacking);
                        }
                    }
                    break;

                case State.Vulnerable:
                    {
                        if (CutsceneBase.IsCutsceneFinished(vulnerableCutscene) && vulnerableInfiniteTime == false)
                        {
                            StartState(State.Anticipation);
                        }
                    }
                    break;

                // Hitted leads to Anticipation just as a Vulnerable timeout does, so a hit cuts
                // the vulnerable window short.
                case State.Hitted:
                    {
                        if (CutsceneBase.IsCutsceneFinished(hittedCutscene))
                        {
                            StartState(State.Anticipation);
                        }
                    }
                    break;

                // Pulses run only while the attack cutscene plays. On the frame it finishes, the
                // geyser goes to Dying without a pulse update.
                case State.Attacking:
                    {
                        if (CutsceneBase.IsCutsceneFinished(attackingCutscene))
                        {
                            StartState(State.Dying);
                        }
                        else
                        {
                            UpdatePulseHit(time);
                        }
                    }
                    break;

                case State.Dying:
                    {
                        if (CutsceneBase.IsCutsceneFinished(dyingCutscene))
                        {

                            // Dead is entered through SynchronizeStartState directly, whereas
                            // every other transition uses StartState.
                            if (deathAfterAttack)
                            {
                                SynchronizeStartState(State.Dead);
                            }
                            else
                            {
                                StartState(State.Waiting);
                            }
                        }
                    }
                    break;
            }
        }

        #endregion





        /// <summary>
        /// Dying and Dead always report inactive, whatever the base class says.
        /// </summary>
        public override bool IsActive()
        {
            if (state == State.Dying || state == State.Dead)
            {
                return false;
            }
            return base.IsActive();
        }

        /// <summary>
        /// Only the Vulnerable state accepts hits.
        /// </summary>
        bool CanBeHitted()
        {
            if (state == State.Vulnerable)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Three checks run in order: state, tag filter, then base. The tag filter is skipped, and
        /// passes, when the tag list is empty, the hitbox is null or its BuffArray is null.
        /// </summary>
        public override bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            if (!CanBeHitted())
            {
                return false;
            }

            bool tagMatch = true;
            if (attackHitTags.Length > 0 && LastDamageHitbox != null && LastDamageHitbox.BuffArray != null)
            {
                tagMatch = false;
                for (int i = 0; i < attackHitTags.Length; i++)
                {
                    if (LastDamageHitbox.BuffArray.WithTag(attackHitTags[i]))
                    {
                        tagMatch = true;
                        break;
                    }
                }
            }
            if (!tagMatch)
            {
                return false;
            }

            return base.CanStartHit(LastDamageHitbox);
        }

        /// <summary>
        /// BuffComponent computes the damage. Positive damage while Vulnerable switches to Hitted.
        /// The hit event is reported even for zero damage, unsynchronized when offline and sent
        /// from player to all otherwise.
        /// </summary>
        public override void AddDamage(WeaponHitbox LastDamageHitbox)
        {
            float damage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);
            if (damage > 0f)
            {
                StartAttackAfterHit();
            }
            FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget(IsOffline() ? SynchronizationType.None : SynchronizationType.FromPlayerToAll, this, damage, LastDamageHitbox);
        }

        void StartAttackAfterHit()
        {
            if (CanBeHitted())
            {
                StartState(State.Hitted, true);
            }
        }

        #region Weapon hitbox

        /// <summary>
        /// PositiveDir is set to true here; EventGuardHitTarget may flip it later.
        /// </summary>
        public override void SetWeaponHitboxOwner()
        {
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

        /// <summary>
        /// Always returns zero for this hazard.
        /// </summary>
        public override float GetAttackTimerFromAttackStart()
        {
            return 0f;
        }

        /// <summary>
        /// After the hit is reported, the pulse timer is zeroed, so the next re-arm is counted from
        /// this hit.
        /// </summary>
        public override void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
            EventHitTargetWithShield(Target, damage, WeaponHitBox);
            HitAllTargets();
        }

        /// <summary>
        /// Sets the hitbox direction from the sign of the world-space z offset to the target. For
        /// example, a target at z=5 and a geyser at z=2 give 3, so PositiveDir is true.
        /// </summary>
        public override void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
            Vector3 EnemyDir = Target.GetPosition() - GetPosition();
            WeaponHitBox.PositiveDir = EnemyDir.z > 0f;
            HitAllTargets();
        }

        /// <summary>
        /// Cleans the hitbox, then shows it again with the current game time and HitData.
        /// </summary>
        public void ResetWeaponHitBox()
        {
            WeaponHitBox.Clean();
            WeaponHitBox.Show(GetGameTime(), HitData);
        }

        /// <summary>
        /// Only resets the pulse timer and leaves the hitbox as it is.
        /// </summary>
        void HitAllTargets()
        {
            ResetPulseHit();
        }

        protected void OnFirstHitAction()
        {
        }

        /// <summary>
        /// The hitbox is cleaned both when enabled and when disabled, so it never carries earlier
        /// hit state into a new state.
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
        #endregion

        #region Direction
        /// <summary>
        /// The offset is compared in the geyser's local space, so rotation matters. Turned 180°
        /// about y, a point at world z offset +1 has local z −1 and counts as not on the right
        /// side.
        /// </summary>
        public override bool IsOnRightSide(Vector3 _position)
        {          
            return transform.InverseTransformVector(_position - GetPosition()).z > 0;
        }
        /// <summary>
        /// The same test as above, but measured from _targetPosition instead of the geyser.
        /// </summary>
        public override bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
        {        
            return transform.InverseTransformVector(_position - _targetPosition).z > 0;
        }
        #endregion

        #region Attack pulse




        /// <summary>
        /// Time since the last re-arm; ResetPulseHit and ResetPulseHitAttack both zero it.
        /// </summary>
        float pulseTimer;

        protected void ResetPulseHit()
        {
            pulseTimer = 0f;
        }



        bool IsActiveAttack()
        {
            return state == State.Attacking;
        }



        /// <summary>
        /// Deactivates and reactivates the hitbox object, then cleans it and shows it again with
        /// HitData; this is skipped when there is no hitbox.
        /// </summary>
        private void ResetPulseHitAttack()
        {
            pulseTimer = 0f;
            if (WeaponHitBox != null)
            {
                MassUtils.SetActive(WeaponHitBox.gameObject, false);
                MassUtils.SetActive(WeaponHitBox.gameObject, true);

                ResetWeaponHitBox();
            }
        }

        /// <summary>
        /// Does anything only in Attacking; RunState calls it from that branch while the attack
        /// cutscene plays.
        /// </summary>
        protected void UpdatePulseHit(float _time)
        {
            if (IsActiveAttack())
            {
                pulseTimer += _time;

                // With a non-positive interval the timer keeps growing but never triggers a
                // re-arm, and the hitbox is cleaned every frame instead.
                if (pulseTimerMax <= 0f)
                {
                    WeaponHitBox.Clean();
                }
                else
                {
                    // A strict comparison, so a re-arm happens only once the timer exceeds the
                    // interval, not on reaching it.
                    if (pulseTimer > pulseTimerMax)
                    {
                        ResetPulseHitAttack();
                    }
                }
            }
        }
        #endregion


    }
}
