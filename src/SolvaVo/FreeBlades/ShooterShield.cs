/*
 * Adds a four-state lifecycle (ENABLED, DISABLED, DYING, DEAD) to the shield, tied to an owning
 * GameCharacter, a WeaponHitbox the shield owns and a ShieldLansalix display. Each frame, DoUpdate
 * runs the handler for the current state and then pulses the hitbox, so targets inside it are hit
 * repeatedly. SynchronizeStartState is where a state is actually applied, toggling visuals,
 * hitbox, buffs and the owner's IgnoreTakeHit. Only ENABLED counts as active, so damage, recovery
 * and hit checks stop in every other state. The state and its timer are appended to the base
 * network snapshot.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class ShooterShield : Shield
    {
        public GameCharacter Owner;
        private ShieldLansalix shieldLansalix_;
        /// <summary>
        /// Starts as ENABLED and is changed only in SynchronizeStartState.
        /// </summary>
        protected State state = State.ENABLED;
        /// <summary>
        /// Seconds in the current state; reset by each state change and used to time DYING.
        /// </summary>
        protected float timer = 0; // Time In State.
        /// <summary>
        /// Seconds spent DYING before DEAD is requested.
        /// </summary>
        public float dyingTime = 1.0f;

        /// <summary>
        /// runObject is shown only while ENABLED, and dyingObject only while DYING.
        /// </summary>
        public GameObject runObject;
        public GameObject dyingObject;

        public WeaponHitbox WeaponHitBox;
        public GameObject ShieldHittedObject;

        public ShieldLansalix shieldLansalix
        {
            get
            {
                if (shieldLansalix_ == null)
                    shieldLansalix_ = GetComponent<ShieldLansalix>();

                return shieldLansalix_;
            }
        }

        public override State GetState()
        {
            return state;
        }

        /// <summary>
        /// After the base reset, registers with the owner's AI controller if one exists, then
        /// applies ENABLED locally without a network message. Owner must be assigned because it is
        /// dereferenced here.
        /// </summary>
        protected override void ResetShield()
        {
            base.ResetShield();

            var CAI = Owner.GetComponent<GameEnemyAiController>();

            if (CAI != null)
                CAI.shield = this;

            SynchronizeStartState(State.ENABLED);
        }
        /// <summary>
        /// Only a DISABLED shield can be re-enabled; a DYING or DEAD shield is left as it is.
        /// </summary>
        public virtual void EnableShield()
        {
            if (state == State.DISABLED)
                StartState(State.ENABLED);
        }
        /// <summary>
        /// Only an ENABLED shield is disabled.
        /// </summary>
        public virtual void DisableShield()
        {
            if (state == State.ENABLED)
                StartState(State.DISABLED);
        }
        public virtual void DestroyShield()
        {
            // Any state moves to DYING here, which then moves to DEAD after dyingTime.
            StartState(State.DYING);
        }

        protected override void DoUpdate(float _time)
        {
            base.DoUpdate(_time);

            switch (state)
            {
                case State.ENABLED:
                    {
                        DoUpdateStateEnabled(_time);
                        break;
                    }
                case State.DISABLED:
                    {
                        DoUpdateStateDisabled(_time);
                        break;
                    }
                case State.DYING:
                    {
                        DoUpdateStateDying(_time);
                        break;
                    }
                case State.DEAD:
                    {
                        DoUpdateStateDead(_time);
                        break;
                    }
            }

            UpdatePulseHit(_time);
        }

        /// <summary>
        /// Forces the world rotation to identity every frame after the regular updates, so the
        /// shield stays unrotated whatever its parent does.
        /// </summary>
        protected override void DoLateUpdate(float _time)
        {
            transform.rotation = Quaternion.identity;
        }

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

        // State Managing.

        public override void SynchronizeStartState(State _state)
        {
            // Timer, state and listeners are handled before any side effects, so listeners see the
            // new state before objects are toggled.
            timer = 0.0f;
            state = _state;
            ActionStartState(_state);

            switch (state)
            {
                case State.ENABLED:
                    {
                        // ENABLED turns the hitbox on and clears it, restarts buffs and the
                        // display, and shows the run visual.
                        MassUtils.SetActive(gameObject, true);
                        DoStartStateEnabled();
                        EnableWeaponHitBox();
                        StartShieldLansalix();
                        MassUtils.SetActive(runObject, true);
                        MassUtils.SetActive(dyingObject, false);
                        break;
                    }
                case State.DISABLED:
                    {
                        MassUtils.SetActive(gameObject, true);
                        DoStartStateDisabled();
                        DisableWeaponHitBox();
                        StopShieldLansalix();
                        MassUtils.SetActive(runObject, false);
                        MassUtils.SetActive(dyingObject, false);
                        Owner.IgnoreTakeHit = false;
                        break;
                    }
                case State.DYING:
                    {
                        // DYING leaves the hitbox's enabled flag untouched, but IsActive is now
                        // false, so CanStartHit and CanBeHitByWeaponHitbox refuse hits.
                        DoStartStateDying();
                        StopShieldLansalix();
                        MassUtils.SetActive(runObject, false);
                        MassUtils.SetActive(dyingObject, true);
                        Owner.IgnoreTakeHit = false;
                        break;
                    }
                case State.DEAD:
                    {
                        // DEAD destroys buffs, turns the hitbox off and deactivates the whole
                        // GameObject, which stops Update and with it the state machine.
                        DoStartStateDead();
                        DisableWeaponHitBox();
                        Owner.IgnoreTakeHit = false;

                        MassUtils.SetActive(gameObject, false);
                        break;
                    }
            }
        }

        public override bool IsActive()
        {
            return state == State.ENABLED;
        }

        public override bool IsAlive()
        {
            // Alive means ENABLED with HP above zero, so RecoverHP does nothing in any other
            // state.
            return IsActive() && HP > 0;
        }

        // Shield Lansalix

        protected void StartShieldLansalix()
        {
            InitBuffs();
            var shieldLansalix = this.shieldLansalix;
            if (shieldLansalix == null)
                return;

            shieldLansalix.Reset(false);
            shieldLansalix.StartShield();

            SetWeaponHitboxOwner();
            // WeaponHitBox and HitData must be set once a ShieldLansalix exists. Unlike the enable and
            // disable helpers, this call has no null check.
            WeaponHitBox.Show(GetGameTime(), HitData);

            WeaponHitBox.HitFxType = FXManager.FxTypes.None;

            WeaponHitBox.GuardBreakFxType = FXManager.FxTypes.None;
            WeaponHitBox.GuardHitFxType = FXManager.FxTypes.None;
            WeaponHitBox.ParryStandardFxType = FXManager.FxTypes.None;
            WeaponHitBox.ParryFinisherFxType = FXManager.FxTypes.None;
        }

        protected void OnFirstHitAction()
        {

        }

        protected void StopShieldLansalix()
        {
            DestroyBuffs();
        }

        protected void UpdateShieldLansalix()
        {
            var shieldLansalix = this.shieldLansalix;
            if (shieldLansalix == null)
                return;

            // Passes HP as a fraction; for example, 30 of 120 gives 0.25.
            shieldLansalix.UpdateHP(HP / MaxHP);
        }

        protected void AttackEnemy(float _time)
        {

        }

        [Tooltip("Co ile pulsuje uderzenie np dla dasha wewnątrz shielda")]
        public float pulseTimerMax = 0.4f;
        float pulseTimer = 0;

        protected void ResetPulseHit()
        {
            pulseTimer = 0;
        }

        protected void UpdatePulseHit(float _time)
        {
            // While ENABLED, once more than pulseTimerMax seconds build up, the hitbox object is
            // toggled off and on and shown again so it can hit targets anew; leftover time is
            // dropped. With 0.4 and frames of 0.25 s, the pulse fires on the second frame, at 0.5.
            if (IsActive())
            {
                pulseTimer += _time;

                if (pulseTimer > pulseTimerMax)
                {
                    pulseTimer = 0;

                    if (WeaponHitBox != null)
                    {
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

        //---------------------
        //      Funcs
        //---------------------

        // TimerFunc Enabled State.

        protected virtual void DoStartStateEnabled()
        {
        }

        protected virtual void DoUpdateStateEnabled(float _time)
        {
            UpdateShieldLansalix();
            AttackEnemy(_time);
            // Re-applied every frame while ENABLED; every other state clears it on entry.
            Owner.IgnoreTakeHit = true;

            RecoverHP(_time);
        }

        // Disabled.

        protected virtual void DoStartStateDisabled()
        {

        }

        protected virtual void DoUpdateStateDisabled(float _time)
        {

        }

        // TimerFunc Dying State.

        protected virtual void DoStartStateDying()
        {

        }

        protected virtual void DoUpdateStateDying(float _time)
        {
            timer += _time;

            // With the default dyingTime of 1.0 and 0.4 s frames, DEAD is requested on the third
            // frame, at 1.2.
            if (timer >= dyingTime)
                StartState(State.DEAD);
        }

        // TimerFunc Dead State.

        protected virtual void DoStartStateDead()
        {
            DestroyBuffs();
        }

        protected virtual void DoUpdateStateDead(float _time)
        {

        }

        // Show Shield Hit Methods.

        public override void ShowShieldHit(WeaponHitbox LastDamageHitbox, float damage)
        {
            if (ShieldHittedObject == null)
                return;

            // Spawns the hit visual under runObject at its local origin. Its z scale is flipped to
            // -1 when the attacker's z is not below the shield's; for example, an attacker at z 2
            // against a shield at z 1 mirrors it.
            var shieldHitted = PreloadManager.Spawn(ShieldHittedObject);
            MassUtils.SetActive(shieldHitted, true);
            shieldHitted.transform.SetParent(runObject.transform);

            var CharacterPosition = LastDamageHitbox.Owner.GetPosition();

            Vector3 _position = GetPosition();
            shieldHitted.transform.localPosition = new Vector3(0, 0, 0);

            if (CharacterPosition.z < _position.z)
            {
                shieldHitted.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                shieldHitted.transform.localScale = new Vector3(1, 1, -1);
            }
        }

        // Weapon Hitboxes processing.

        public override void SetWeaponHitboxOwner()
        {
            if (WeaponHitBox)
            {
                WeaponHitBox.Owner = this;
                WeaponHitBox.PositiveDir = true;
            }
        }

        // Initial Hit Mechanic.

        public override void EnablePlayerComboStateHit()
        {

        }

        public override void SynchronizeEnablePlayerComboStateHit()
        {

        }

        // Time in sec from attack start.
        public override float GetAttackTimerFromAttackStart()
        {
            return 0f;
        }

        public AttacksConfig.Hit HitData = null;

        public override void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
            // After a hit, both callbacks re-arm the hitbox and restart the pulse interval, so the
            // next automatic pulse comes a full interval later.
            EventHitTargetWithShield(Target, damage, WeaponHitBox);
            HitAllTargets();
        }
        public override void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
            Vector3 dir = Target.GetPosition() - GetPosition();
            WeaponHitBox.PositiveDir = dir.z > 0;

            HitAllTargets();
        }

        public void ResetWeaponHitBox()
        {
            // Requires WeaponHitBox. Clears its hit records and shows it again with the current
            // game time and HitData.
            WeaponHitBox.Clean();
            WeaponHitBox.Show(GetGameTime(), HitData);
        }

        private void HitAllTargets()
        {
            ResetWeaponHitBox();
            ResetPulseHit();
        }
        //---------------------
        //      Networking
        //---------------------

        public override void OnChildSerializeAllShield(NetworkWriter writer)
        {
            // Written after the base HP: the state as one byte, then the state timer, in the order
            // OnChildDeserializeAllShield reads them.
            writer.WriteByte((byte)state);
            writer.WriteSingle(timer);
        }

        public override void OnChildDeserializeAllShield(NetworkReader reader)
        {
            State _state = (State)reader.ReadByte();

            // A transition runs only if the state changed. The timer is read afterwards because
            // SynchronizeStartState zeroes it.
            if (state != _state)
            {
                SynchronizeStartState(_state);
            }

            timer = reader.ReadSingle();
        }
    }
}
