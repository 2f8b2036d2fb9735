/*
 * Runs a stationary hazard through a cutscene-driven cycle. Each frame DoUpdate calls RunState,
 * which waits for the current state's cutscene to finish and then moves on: Waiting, Anticipation,
 * Vulnerable, Attacking, Dying, and from Dying either to Dead or back to Waiting depending on
 * deathAfterAttack. SynchronizeStartState is where each state's side effects happen: it resets
 * stateTimer, stops all six cutscenes and starts the one for the new state. A qualifying character
 * entering the trigger while Waiting skips straight to Anticipation. Damage that drops HP to zero
 * during Waiting, Anticipation or Vulnerable diverts to Hitted, whose cutscene ends in Dead.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    //Puffball
    public class Puffball : Hazard, ICollectableSpawner
    {
        /// <summary>
        /// Hit settings that ResetWeaponHitBox passes to WeaponHitBox.Show together with the
        /// current game time.
        /// </summary>
        [HideInInspector]
        public AttacksConfig.Hit HitData;

        /// <summary>
        /// Its game object is the visible body: ShowPuffball and HidePuffball toggle it, and
        /// StartDissolve calls Kill on it when Hitted is entered.
        /// </summary>
        public SkinCut SkinCut;
        /// <summary>
        /// Each cutscene is started on entry to its state by SynchronizeStartState and polled by
        /// RunState. Its finishing is the only thing that advances that state, so a cutscene that
        /// never reports finished holds the hazard where it is.
        /// </summary>
        public CutsceneBase waitingCutscene;
        public CutsceneBase anticipationCutscene;
        public CutsceneBase vulnerableCutscene;
        public CutsceneBase hittedCutscene;
        public CutsceneBase attackingCutscene;
        public CutsceneBase dyingCutscene;

        /// <summary>
        /// Read when the dying cutscene ends: true goes to Dead and destroys the object, false
        /// loops back to Waiting so the hazard can run its cycle again.
        /// </summary>
        [Tooltip("czy umiera po ataku")]
        public bool deathAfterAttack;

        /// <summary>
        /// This class only ever switches it off: on entry to every state except Waiting and Dead,
        /// and in DoOnDisable.
        /// </summary>
        [Tooltip("obiekt który odpala proximity po jego trigerrowaniu")]
        public GameObject proximityTriggerObject;

        /// <summary>
        /// SetWeaponHitboxOwner, EnableWeaponHitBox and DisableWeaponHitBox tolerate it being
        /// unassigned, but ResetWeaponHitBox and EventGuardHitTarget dereference it directly.
        /// </summary>
        [HideInInspector]
        public WeaponHitbox WeaponHitBox;

        [HideInInspector]
        [Tooltip("Co ile pulsuje uderzenie np dla dasha wewnątrz shielda")]
        public float pulseTimerMax = 0.05f;

        /// <summary>
        /// The body is shown and the hitbox owner set before entering Waiting, so a reset after
        /// Dead, which hid the body, makes it visible again before the waiting cutscene restarts.
        /// </summary>
        protected override void ResetHazard()
        {
            base.ResetHazard();
            
            ShowPuffball();
            SetWeaponHitboxOwner();
            //reset state
            SynchronizeStartState(State.Waiting);
        }

        /// <summary>
        /// The base update runs first; RunState then adds _time to stateTimer and checks whether
        /// the current state should end.
        /// </summary>
        protected override void DoUpdate(float _time)
        {
            base.DoUpdate(_time);
            
            RunState(_time);
        }
        
        protected override void DoOnDisable()
        {
            base.DoOnDisable();
            // wyłącza colider triggera do spellów - bo colliderTrigger był serwerowo na wyłączonym objekcie
            MassUtils.SetActive(proximityTriggerObject, false);
        }

        /// <summary>
        /// Stops every cutscene rather than just the current one, so entering a state never leaves
        /// an earlier cutscene running alongside the new one.
        /// </summary>
        private void StopAllCutscenes()
        {
            CutsceneBase.StopCutscene(waitingCutscene);
            CutsceneBase.StopCutscene(anticipationCutscene);
            CutsceneBase.StopCutscene(vulnerableCutscene);
            CutsceneBase.StopCutscene(hittedCutscene);
            CutsceneBase.StopCutscene(attackingCutscene);
            CutsceneBase.StopCutscene(dyingCutscene);
        }

        /// <summary>
        /// Applies a state directly by setting the field, zeroing stateTimer, disabling the hitbox,
        /// and switching off the proximity trigger where needed, then swapping the running
        /// cutscene. RunState enters Dead through this method directly, while its other transitions
        /// go through StartState from the base class.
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
                    MassUtils.SetActive(proximityTriggerObject, false);
                    StopAllCutscenes();
                    //play anticipation animation (no shader for this moment)
                    CutsceneBase.StartCutscene(anticipationCutscene, gameObject);
                    break;
                case State.Vulnerable:
                    DisableWeaponHitBox();
                    MassUtils.SetActive(proximityTriggerObject, false);
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(vulnerableCutscene, gameObject);
                    break;
                case State.Hitted:
                    DisableWeaponHitBox();
                    // Hitted is the only state that calls StartDissolve on entry, before its
                    // cutscene starts.
                    StartDissolve();
                    MassUtils.SetActive(proximityTriggerObject, false);
                    //play hitted animation (no shader for this moment)
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(hittedCutscene, gameObject);
                    break;
                case State.Attacking:
                    DisableWeaponHitBox();
                    MassUtils.SetActive(proximityTriggerObject, false);
                    //play attacking animation
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(attackingCutscene, gameObject);
                    break;
                case State.Dying:
                    DisableWeaponHitBox();
                    MassUtils.SetActive(proximityTriggerObject, false);
                    //play dying animation (no shader for this moment)
                    StopAllCutscenes();
                    CutsceneBase.StartCutscene(dyingCutscene, gameObject);
                    break;
                // Dead starts no cutscene; it hides the body and calls DestroyGameObject(false).
                // RunState has no case for Dead, so no further transition follows.
                case State.Dead:
                    StopAllCutscenes();
                    HidePuffball();
                    DestroyGameObject(false);
                    break;
                default:
                    break;
            }
        }

        void StartDissolve()
        {
            SkinCut.go = SkinCut.gameObject;
            SkinCut.Kill(true, true);
        }

        private void ShowPuffball()
        {
            MassUtils.SetActive(SkinCut.gameObject, true);
        }

        private void HidePuffball()
        {
            MassUtils.SetActive(SkinCut.gameObject, false);
        }

        /// <summary>
        /// Adds the frame time to stateTimer, then moves on if the current state's cutscene has
        /// finished. For example, with deathAfterAttack false the cycle runs Waiting, Anticipation,
        /// Vulnerable, Attacking, Dying and back to Waiting, one step per finished cutscene.
        /// </summary>
        protected override void RunState(float time)
        {
            stateTimer += time;

            switch (state)
            {
                case State.Waiting:
                    //wait for cutscene started from SynchronizeStartState()
                    if (CutsceneBase.IsCutsceneFinished(waitingCutscene))
                    {
                        StartState(State.Anticipation);
                    }
                    break;
                case State.Anticipation:
                    //wait for cutscene started from SynchronizeStartState()
                    if (CutsceneBase.IsCutsceneFinished(anticipationCutscene))
                    {
                        StartState(State.Vulnerable);
                    }
                    break;
                case State.Vulnerable:
                    //wait for cutscene started from SynchronizeStartState()
                    if (CutsceneBase.IsCutsceneFinished(vulnerableCutscene))
                    {
                        StartState(State.Attacking);
                    }
                    break;
                case State.Hitted:
                    //wait for cutscene started from SynchronizeStartState()
                    if (CutsceneBase.IsCutsceneFinished(hittedCutscene))
                    {
                        // Hitted ends in Dead regardless of deathAfterAttack.
                        SynchronizeStartState(State.Dead);
                    }
                    break;
                case State.Attacking://active hit
                    //wait for cutscene started from SynchronizeStartState()
                    if (CutsceneBase.IsCutsceneFinished(attackingCutscene))
                    {
                        StartState(State.Dying);
                    }
                    else
                    {
                        UpdatePulseHit(time);
                    }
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
        /// Dying and Dead report inactive whatever the base says, so callers checking IsActive
        /// treat the hazard as gone from the moment its dying cutscene starts.
        /// </summary>
        public override bool IsActive()
        {
            if (state == State.Dying || state == State.Dead)
                return false;
            return base.IsActive();
        }

        /// <summary>
        /// Called from AddDamage once HP reaches zero. Outside Waiting, Anticipation and Vulnerable
        /// the call does nothing, so a puffball already Attacking or Dying finishes its cycle.
        /// </summary>
        void StartAttackAfterHit()
        {
            if (CanBeHitted())
                StartState(State.Hitted, true);
        }

        bool CanBeHitted()
        {
            //for now it can be hitted only on start/charge
            if (state == State.Vulnerable || state == State.Anticipation || state == State.Waiting)
                return true;
            return false;
        }

        /// <summary>
        /// Refuses the hit before the base check runs whenever CanBeHitted is false, that is, in
        /// Hitted, Attacking, Dying and Dead.
        /// </summary>
        public override bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            if (!CanBeHitted())
                return false;
            return base.CanStartHit(LastDamageHitbox);
        }

        /// <summary>
        /// BuffComponent computes the damage. HP is lowered only while it is positive, and the zero
        /// check comes after. For example, HP 10 and damage 12 passes -2 to SetHpDamage, and if HP
        /// then reads zero or less, StartAttackAfterHit runs; damage 4 passes 6 and changes no
        /// state. The hit event is sent on every call, including zero damage, tagged Offline or
        /// Online from IsOffline().
        /// </summary>
        public override void AddDamage(WeaponHitbox LastDamageHitbox)
        {
            float damage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);

            if (damage > 0)
            {
                if (HP > 0)
                    SetHpDamage(HP - damage, HpChangeTypes.Standard);

                if (HP <= 0)
                {
                    StartAttackAfterHit();
                }
            }

            FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Online, this, damage, LastDamageHitbox);
        }

        /// <summary>
        /// Makes this hazard the hitbox's Owner and resets PositiveDir to true; does nothing when
        /// no hitbox is assigned.
        /// </summary>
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
        /// Passes the hit to the base shield handling with this hazard's hitbox, then calls
        /// HitAllTargets.
        /// </summary>
        public override void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
            EventHitTargetWithShield(Target, damage, WeaponHitBox);

            HitAllTargets();
        }

        public override void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
            // Only the sign of the world-space z offset from hazard to target is kept. A target at
            // a higher world z gives PositiveDir true; equal or lower z gives false.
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
        /// Enabling and disabling both pair the component's enabled flag with a Clean call.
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
        /// The offset is converted into this transform's local space, so the right side means
        /// positive local z and follows the hazard's rotation rather than the world axes. The
        /// second overload measures from _targetPosition instead of from the hazard.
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
        }

        protected void UpdatePulseHit(float _time)
        {
        }
        
        /// <summary>
        /// Proximity counts only while Waiting; in any other state, entering the trigger starts
        /// nothing.
        /// </summary>
        private bool CanProximityTrigger()
        {
            return state == State.Waiting;
        }
        
        private bool IsProximityTarget(IWeaponHitboxOwner weaponHitboxOwner)
        {
            // Inactive or dead owners never qualify. Both faction checks cast the owner to
            // IFactionMember, so an owner without that interface throws InvalidCastException.
            // HitEnemy and HitAlly select which sides qualify; with both true, any active, live
            // owner does.
            if (!weaponHitboxOwner.IsActive() || !weaponHitboxOwner.IsAlive())
                return false;

            return (HitEnemy && GameCharacter.IsEnemy(Mood, (IFactionMember)weaponHitboxOwner)) || 
                   (HitAlly && !GameCharacter.IsEnemy(Mood, (IFactionMember)weaponHitboxOwner));
        }
        
        /// <summary>
        /// Base hitbox handling comes first and short-circuits with true. Outside Waiting, or when
        /// this hazard is not alive, the method returns true without looking at the collider. Only
        /// the path that inspects the collider for an IWeaponHitboxOwner returns false, whether or
        /// not Anticipation was started.
        /// </summary>
        public override bool DoTriggerEnter(Collider other)
        {
            //hitbox trigger
            if (base.DoTriggerEnter(other)) 
                return true;
            
            //other stuff
            if (!CanProximityTrigger() || !IsAlive())
                return true;
            
            IWeaponHitboxOwner target = other.GetComponent<IWeaponHitboxOwner>();
            if (target != null && IsProximityTarget(target))
            {
                StartProximityTrigger();
            }
            return false;
        }                
        
        private void StartProximityTrigger()
        {
            if (CanProximityTrigger())
            {
                StartState(State.Anticipation);
            }
        }
        
        /// <summary>
        /// Always false; the spawn position is the hazard's own GetPosition.
        /// </summary>
        public bool IsCollectableProvoked()
        {
            return false;
        }

        public Vector3 GetCollectableSpawnPosition()
        {
            return GetPosition();
        }
    }
}
