/*
 * Runs a bomb's shield as a state machine with four states: ENABLED, DISABLED, DYING and DEAD.
 * Each frame DoUpdate calls the handler for the current state. SynchronizeStartState applies the
 * effects of entering a state: it toggles the run and dying objects, the weapon hitbox and buffs,
 * and notifies Owner. While enabled, the hitbox is re-armed every pulseTimerMax seconds, so
 * targets that stay inside keep getting hit. When HP runs out the shield disables itself, refills
 * HP and re-enables after disabledTime, playing charge FX during the wait. State and timer are
 * sent over the network as a byte followed by a float.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FX;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class BombShield : Shield
    {
        /// <summary>
        /// Owner receives ShieldEnabled on every enabled frame and ShieldDisabled on entering
        /// DISABLED, DYING or DEAD. Its IsAlive decides between dying and re-enabling, so it must
        /// be assigned before the shield updates or changes state.
        /// </summary>
        public BombWithShield Owner;
        private ShieldLansalix shieldLansalix_;
        /// <summary>
        /// Looks up ShieldLansalix lazily. If the component is missing, the cached field stays null
        /// and each access repeats the lookup; callers treat null as having no visual shield.
        /// </summary>
        public ShieldLansalix shieldLansalix
        {
            get
            {
                if (shieldLansalix_ == null) shieldLansalix_ = GetComponent<ShieldLansalix>();
                return shieldLansalix_;
            }
        }
        
        protected State state;
        /// <summary>
        /// Counts seconds spent in the current state. SynchronizeStartState resets it to 0 and
        /// deserialization overwrites it; the DISABLED and DYING updates read it.
        /// </summary>
        protected float timer;
        public GameObject runObject;
        public GameObject dyingObject;
        public float dyingTime = 1f;
        [Tooltip("Co ile pulsuje uderzenie np dla dasha wewnątrz shielda")]
        public float pulseTimerMax = 0.4f;

        public WeaponHitbox WeaponHitBox;
        public GameObject ShieldHittedObject;

        public AttacksConfig.Hit HitData;
        /// <summary>
        /// Counts seconds since the weapon hitbox was last re-armed; it only advances while the
        /// shield is ENABLED.
        /// </summary>
        private float pulseTimer;

        public override State GetState()
        {
            return state;
        }
        protected override void DoOnEnable()
        {
            base.DoOnEnable();
        }
        protected override void DoOnDisable() {
            base.DoOnDisable();

        }

        /// <summary>
        /// Makes sure the charge FX parts exist, lets the base class reset, then forces the ENABLED
        /// state with all of its entry effects.
        /// </summary>
        protected override void ResetShield()
        {
            StartCoroutine(Generate());
            base.ResetShield();
            SynchronizeStartState(State.ENABLED);
        }

        public float disabledTime = 1f;
        [Header("Shield Charge")]
        [Tooltip("czas po jakim zaczyna pojawiać się charge")]
        public float chargeStartTime = 0.5f;
        [Tooltip("ile będzie trwała przerwa między odpalaniem fxów na starcie charge")]
        public float chargeIdleStartTime = 0.1f;
        [Tooltip("ile będzie trwała przerwa między odpalaniem fxów na końcu charge")]
        public float chargeIdleEndTime;

        [Tooltip("Id dla FX Charge")]
        public FXManager.ParticleType chargeFxId;

        [Tooltip("Pivot dla FX Charge")]
        public Transform chargeFxPivot;

        /// <summary>
        /// Makes Generate prepare the charge FX parts only once for the lifetime of this component.
        /// </summary>
        bool generated = false;

        public virtual void EnableShield()
        {
            if(state == State.DISABLED)
            {
                StartState(State.ENABLED);
            }
        }
        /// <summary>
        /// From ENABLED this switches to DISABLED. If the shield is already disabled, it restarts
        /// the countdown, so re-enabling waits a full disabledTime again.
        /// </summary>
        public virtual void DisableShield()
        {
            if(state == State.ENABLED)
            {
                StartState(State.DISABLED);
            } else if(state == State.DISABLED)
            {
                timer = 0f;
            }
        }
        /// <summary>
        /// Behaves like DisableShield, but also plays the disable FX when it actually leaves
        /// ENABLED.
        /// </summary>
        public virtual void DestroyShield()
        {
                if (state == State.ENABLED)
                {
                    StartState(State.DISABLED);
                    ShowDisableFx();
                }
                else if (state == State.DISABLED)
                {
                    timer = 0f;
                }
        }
        protected override void DoUpdate(float _time)
        {
            base.DoUpdate(_time);




            // DEAD has an empty handler, so a dead shield only stays dead. The pulse update after
            // the switch does nothing unless the state is ENABLED.
            switch (state)
            {
                case State.ENABLED:
                    DoUpdateStateEnabled(_time);
                    break;

                case State.DISABLED:
                    DoUpdateStateDisabled(_time);
                    break;

                case State.DYING:
                    DoUpdateStateDying(_time);
                    break;

                case State.DEAD:
                    DoUpdateStateDead(_time);
                    break;
            }
            UpdatePulseHit(_time);
        }
        protected override void DoLateUpdate(float _time)
        {
            // Keeps the shield unrotated in world space, whatever rotation its parent has.
            transform.rotation = Quaternion.identity;
        }
        protected void EnableWeaponHitBox() {
            if(WeaponHitBox!=null) {
                WeaponHitBox.enabled = true;
                WeaponHitBox.Clean();
            }
        }
        protected void DisableWeaponHitBox() {
            if(WeaponHitBox!=null) {
                WeaponHitBox.enabled = false;
                WeaponHitBox.Clean();
            }
        }
        /// <summary>
        /// Sets the state and resets timer, then applies that state's entry effects. DYING leaves
        /// the weapon hitbox as it was. DEAD disables the hitbox and deactivates the whole
        /// GameObject as its last step.
        /// </summary>
        public override void SynchronizeStartState(State _state) {
            timer = 0f;
            state = _state;
            ActionStartState(_state);

            switch(state) {
                case State.ENABLED:
                    MassUtils.SetActive(gameObject, true);
                    DoStartStateEnabled();
                    EnableWeaponHitBox();
                    StartShieldLansalix();
                    MassUtils.SetActive(runObject, true);
                    MassUtils.SetActive(dyingObject, false);
                    break;
                case State.DISABLED:
                 
                    MassUtils.SetActive(gameObject, true);
                    DoStartStateDisabled();
                    DisableWeaponHitBox();
                    StopShieldLansalix();
                    MassUtils.SetActive(runObject, false);
                    MassUtils.SetActive(dyingObject, false);
                    Owner.ShieldDisabled();
                    break;
                case State.DYING:
                    DoStartStateDying();
                    StopShieldLansalix();
                    MassUtils.SetActive(runObject, false);
                    MassUtils.SetActive(dyingObject, true);
                    Owner.ShieldDisabled();
                    break;
                case State.DEAD:
                    DoStartStateDead();
                    DisableWeaponHitBox();
                    Owner.ShieldDisabled();
                    MassUtils.SetActive(gameObject, false);
                    break;
            }
        }
        public override bool IsActive()
        {
            return (state == State.ENABLED);
        }

        public override bool IsAlive() {
            // Requires ENABLED as well as positive HP, so a disabled shield with full HP still
            // reports as not alive.
            return (IsActive() && HP > 0);
        }
        protected void StartShieldLansalix() {
            InitBuffs();
            var _shieldLansalix = shieldLansalix;
            // With no ShieldLansalix the hitbox is neither given an owner nor shown.
            if (_shieldLansalix == null) return;
            _shieldLansalix.Reset(false);
            _shieldLansalix.StartShield();
            // The owner has to be set before Show, because Show arms the hitbox with HitData at
            // the current game time.
            SetWeaponHitboxOwner();
            WeaponHitBox.Show(GetGameTime(), HitData );

        }
        protected void OnFirstHitAction() {
        }
        protected void StopShieldLansalix() {
            DestroyBuffs();
        }
        protected void UpdateShieldLansalix() {
            var _shieldLansalix = shieldLansalix;
            if (_shieldLansalix == null) return;
            // Passes HP as a fraction of MaxHP; for example, 30 HP out of 120 gives 0.25.
            _shieldLansalix.UpdateHP(HP / MaxHP);
        }


        protected void AttackEnemy(float _time) {
        }

        protected void ResetPulseHit()
        {
            pulseTimer = 0f;

        }
        /// <summary>
        /// With pulseTimerMax 0.4 and frames of 0.1 s, the timer reaches 0.4 after four frames,
        /// which is not greater than the limit. On the fifth frame (0.5) it resets to 0, and any
        /// excess time is dropped.
        /// </summary>
        protected void UpdatePulseHit(float _time) {
            if (IsActive())
            {

                pulseTimer += _time;
                if (pulseTimer > pulseTimerMax)
                {
                    pulseTimer = 0;
                    if (WeaponHitBox != null)
                    {

                        // Turns the hitbox object off and back on before ResetWeaponHitBox cleans
                        // it and shows it again. This lets targets already inside be hit again.
                        MassUtils.SetActive(WeaponHitBox.gameObject, false);
                        MassUtils.SetActive(WeaponHitBox.gameObject, true);
                        ResetWeaponHitBox();
                    }
                }
            }
        }
        protected void PulseHit()
        {
        }

      
        protected virtual void DoStartStateEnabled() { }
        protected virtual void DoUpdateStateEnabled(float _time)
        {
            UpdateShieldLansalix();
            AttackEnemy(_time);
            Owner.ShieldEnabled();
            // When HP is depleted, the shield goes DISABLED and is refilled to MaxHP, so it comes
            // back at full strength. Only while it still has HP does a dead owner send it to
            // DYING.
            if (!IsAlive()) {              
                StartState(State.DISABLED);
                SetHp(MaxHP, HpChangeTypes.Reset);
                ShowDisableFx();
            }
            else if(!Owner.IsAlive()) {
                StartState(State.DYING);
            }
            // Regeneration runs on every enabled frame, including the frame on which one of the
            // transitions above happened.
            RecoverHP(_time);
        }
        private IEnumerator Generate() {
            // Later calls from ResetShield yield nothing once the parts have been generated.
            if(!generated) {
                var _transform = transform;
                CharacterFxManager.GenerateAvaiableParts(ref chargeFxId, _transform);
                generated = true;
                yield return null;
            }
        }

        float chargeTimer;
        protected virtual void DoStartStateDisabled() {
            
            chargeTimer = 0;
        }

        protected virtual void DoUpdateStateDisabled(float _time)
        {
            timer += _time;
            if(disabledTime > 0) UpdateCharge(_time);
            // A disabledTime of zero or less turns off both the charge FX and automatic
            // re-enabling. Even after the wait, the shield re-enables only if the owner is alive.
            if (disabledTime > 0 && timer >= disabledTime && Owner.IsAlive()) {
                    StartState(State.ENABLED);
            }
        }
        public GameObject disableFx;
        public void ShowDisableFx()
        {
            if (disableFx == null) return;
            SynchronizationType synchronization = IsOffline() ? SynchronizationType.Offline : SynchronizationType.AllClients;
            FreeBladesNetworkPlayer.ActivateGameObjectSynchronized(synchronization, disableFx, true);

        }
        private void UpdateCharge(float _time) {
            // Maps the part of the wait after chargeStartTime onto 0 to 1. For example, with timer
            // 0.75, chargeStartTime 0.5 and disabledTime 1, the value is 0.25 / 0.5 = 0.5. FX play
            // only while the value is strictly between 0 and 1.
            float time = (timer - chargeStartTime) / (disabledTime - chargeStartTime);

            if (time > 0 && time < 1)
            {
                chargeTimer -= _time;
                if (chargeTimer <= 0)
                {
                    // The gap before the next FX slides from chargeIdleStartTime to
                    // chargeIdleEndTime. With 0.1 and 0 at the midpoint 0.5, the next burst comes
                    // after 0.05 s.
                    chargeTimer = Mathf.Lerp(chargeIdleStartTime, chargeIdleEndTime, time);
                    PlayChargeFx();
                }
            }
        }
        private void PlayChargeFx()
        {
            var fx = FXManager.PlayAvaiableParticle(chargeFxId, chargeFxPivot, chargeFxPivot.position, chargeFxPivot.rotation, Vector3.one);
        }
        protected virtual void DoStartStateDying() {
        }
        protected virtual void DoUpdateStateDying(float _time)
        {
            timer += _time;
            // After dyingTime seconds in DYING, the shield moves to DEAD, which hides the whole
            // object.
            if(timer >= dyingTime) {
                StartState(State.DEAD);
            }
        }
        protected virtual void DoStartStateDead() {
            DestroyBuffs();
        }
        protected virtual void DoUpdateStateDead(float _time) { }
        /// <summary>
        /// Spawns the hit effect under runObject at its origin and mirrors it along z so it faces
        /// the attacker. An attacker at a lower z than the bomb keeps scale z 1; otherwise the
        /// scale z is -1.
        /// </summary>
        public override void ShowShieldHit(WeaponHitbox LastDamageHitbox, float damage) {
            if(ShieldHittedObject == null)return;
            GameObject dust_go = PreloadManager.Spawn(ShieldHittedObject);

            MassUtils.SetActive(dust_go, true);
            dust_go.transform.SetParent(runObject.transform);

            Vector3 enemypos = LastDamageHitbox.Owner.GetPosition();
            Vector3 bombpos = GetPosition();
            dust_go.transform.localPosition = new Vector3(0, 0, 0);
            if (enemypos.z < bombpos.z)
                dust_go.transform.localScale = new Vector3(1f, 1f, 1f);
            else
                dust_go.transform.localScale = new Vector3(1f, 1f, -1f);


        }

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
            //Nie dotyczy Bomby
        }
        public override void SynchronizeEnablePlayerComboStateHit() {
            // not applicable for bombs
        }
        public override float GetAttackTimerFromAttackStart()
        {
            return 0f;
        }


        // ----------------------------
        public override void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {

            // After a hit, the hitbox is re-armed at once and the pulse timer restarts, so the
            // next automatic pulse is a full pulseTimerMax away.
            EventHitTargetWithShield(Target, damage, WeaponHitBox);
            HitAllTargets();
        }

        public override void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {


            Vector3 dir = Target.GetPosition() - GetPosition();
            // Points the hitbox direction toward the guarding target along z: positive when the
            // target is at a higher z than the shield.
            WeaponHitBox.PositiveDir = (dir.z > 0);
            HitAllTargets();
        }
        public void ResetWeaponHitBox()
        {
            WeaponHitBox.Clean();
            WeaponHitBox.Show(GetGameTime(), HitData );

        }
        private void HitAllTargets()
        {
            ResetWeaponHitBox();
            ResetPulseHit();
        }

        public override void OnChildSerializeAllShield(Mirror.NetworkWriter writer) {
            // The write order, a byte state and then a float timer, must match the read order in
            // OnChildDeserializeAllShield.
            writer.WriteByte((byte)state);
            writer.WriteSingle(timer);
        }
        public override void OnChildDeserializeAllShield(Mirror.NetworkReader reader) {
            State st = (State)reader.ReadByte();

            // Entry effects run only when the received state differs, so they are not repeated on
            // every sync. The timer is read afterwards and replaces the 0 that
            // SynchronizeStartState set.
            if(state != st) SynchronizeStartState(st);
            timer = reader.ReadSingle();
        }





    }
}
