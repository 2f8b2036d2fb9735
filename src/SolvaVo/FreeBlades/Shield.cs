/*
 * Damageable, faction-aware shield component that holds HP, reacts to weapon hitboxes and sends
 * every HP, state and hit change through FreeBladesNetworkPlayer instead of writing fields
 * directly. The sync type is Local when offline and a networked type otherwise. The Synchronize*
 * methods are what actually write the fields and notify registered listeners. Trigger contact
 * registers a hitbox with WeaponHitboxOwnerHitSystem, and CheckHit then answers numbered phases
 * for marking, parrying and applying damage. Buff lookups go through a lazily cached
 * BuffComponent, and the child-network callbacks set the flags that choose offline or networked
 * sync.
 */
using System;
using UnityEngine;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class Shield : MonoBehaviour,
    IWeaponHitboxOwner,
    IWeaponHitTarget,
    IFactionMember,
    IBuffTarget,
    INetworkChildBehaviour,
    IHPOwnerScore,
    IHpOwner
    {
        /// <summary>
        /// Faction used by IsEnemy and CanBeHitByWeaponHitbox to decide whether another faction
        /// member counts as an enemy.
        /// </summary>
        public GameCharacter.PlayerMood Mood;

        /// <summary>
        /// States are tracked only by subclasses; the base GetState always reports DEAD.
        /// </summary>
        public enum State
        {
            ENABLED,
            DISABLED,
            DYING,
            DEAD,
        }

        /// <summary>
        /// Current health, kept within 0..MaxHP by SynchronizeHp and requested back to MaxHP each
        /// time the component is enabled.
        /// </summary>
        public float HP = 0;
        public float MaxHP;
        [Tooltip("Score Per Health - tyle score za maksymalną ilość życia")]
        public int scorePerHealth;
        /// <summary>
        /// Listeners fired by SynchronizeHp with the already clamped value.
        /// </summary>
        private Action<float, HpChangeTypes> actionSetHealth_;
        /// <summary>
        /// Listeners fired by subclasses through ActionStartState when a state is applied.
        /// </summary>
        private Action<State> actionStartState_;
        /// <summary>
        /// Health added per second by RecoverHP, scaled by frame time.
        /// </summary>
        public float HPRecoveryPerSecond = 0;
        public bool HitEnemy;                  // Shield hit enemy play.
        public bool HitAlly;                   // Shield hit ally play.
        public Rigidbody RigBody;

        public float GetHp()
        {
            return HP;
        }
        public float GetMaxHp()
        {
            return MaxHP;
        }
        /// <summary>
        /// Scales the configured score by the buff multiplier, which is 1 without buffs, and
        /// truncates. For example, 10 × 1.25 = 12.5 gives 12.
        /// </summary>
        public int ScorePerHealth()
        {
            return (int)(scorePerHealth * GetBuffModifyFloatParameter(BuffElement.PARAMETER_FLOAT_SCORE_PER_HEALTH_MULTIPLIER, 1, this, this));
        }
        /// <summary>
        /// Requests a plain HP change. It is applied locally when offline and sent as a server-only
        /// sync otherwise; reset and regeneration use this path.
        /// </summary>
        public void SetHp(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            FreeBladesNetworkPlayer.ShieldSyncHp(
                IsOffline() ? SynchronizationType.Local : SynchronizationType.FromServerOnly,
                this,
                hp,
                HpChangeType
            );
        }
        /// <summary>
        /// Same as SetHp, but uses ToServerAndClients when online; AddDamage takes this path for
        /// damage.
        /// </summary>
        public void SetHpDamage(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            FreeBladesNetworkPlayer.ShieldSyncHp(
                IsOffline() ? SynchronizationType.Local : SynchronizationType.ToServerAndClients,
                this,
                hp,
                HpChangeType
            );
        }
        /// <summary>
        /// Clamps to 0..MaxHP, then notifies listeners with the clamped value. With MaxHP 100, 120
        /// gives 100, 40 gives 40 and -5 gives 0. NaN also gives 0 because both comparisons fail.
        /// </summary>
        public void SynchronizeHp(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            if (hp > MaxHP)
                HP = MaxHP;
            else if (hp > 0)
                HP = hp;
            else
                HP = 0;

            ActionSetHealth(HP, HpChangeType);
        }

        protected void ActionSetHealth(float health, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            actionSetHealth_?.Invoke(health, HpChangeType);
        }
        /// <summary>
        /// Removing before adding keeps a handler from being subscribed twice when it is registered
        /// repeatedly.
        /// </summary>
        public void RegisterActionSetHealth(Action<float, HpChangeTypes> _event)
        {
            actionSetHealth_ -= _event;
            actionSetHealth_ += _event;
        }
        public void UnregisterActionSetHealth(Action<float, HpChangeTypes> _event)
        {
            actionSetHealth_ -= _event;
        }

        /// <summary>
        /// Offline, the state is applied at once; online, it is sent as a server-only sync instead
        /// of being applied here.
        /// </summary>
        protected void StartState(State state)
        {
            if (!IsOffline())
            {
                FreeBladesNetworkPlayer.ShieldSyncStartState(
                    SynchronizationType.FromServerOnly,
                    this,
                    state
                );
            }
            else
            {
                SynchronizeStartState(state);
            }
        }
        /// <summary>
        /// Applies a state; empty here, and subclasses override it with the actual transition.
        /// </summary>
        public virtual void SynchronizeStartState(State state)
        {

        }
        protected void ActionStartState(State state)
        {
            actionStartState_?.Invoke(state);
        }
        public void RegisterActionStartState(Action<State> _event)
        {
            actionStartState_ -= _event;
            actionStartState_ += _event;
        }
        public void UnregisterActionStartState(Action<State> _event)
        {
            actionStartState_ -= _event;
        }
        /// <summary>
        /// Seconds accumulated in Update since the last ResetGameTime; reset on every enable.
        /// </summary>
        private float gameTime = 0;   // Game Time In State.
        public void ResetGameTime()
        {
            gameTime = 0;
        }
        public float GetGameTime()
        {
            return gameTime;
        }

        //---------------------
        //      Methods
        //---------------------

        // Init.

        private void OnEnable()
        {
            // Every enable, including reactivation of the GameObject, resets time, HP, mass and
            // buffs.
            DoOnEnable();
        }
        private void OnDisable()
        {
            DoOnDisable();
        }
        protected virtual void DoOnEnable()
        {
            ResetShield();
        }
        protected virtual void DoOnDisable()
        {
        }

        // Update shield.

        private void Update()
        {
            // Time advances before DoUpdate, so subclass updates already see this frame counted in
            // GetGameTime.
            float time = Time.deltaTime;

            gameTime += time;

            DoUpdate(time);
        }

        private void LateUpdate()
        {
            DoLateUpdate(Time.deltaTime);
        }

        public virtual State GetState()
        {
            return State.DEAD;
        }

        public void SetAsImmovableMovingOthers()
        {
            // Requires RigBody to be assigned; the mass is fixed at 110.
            RigBody.mass = 110;
        }
        /// <summary>
        /// Order is time first, then full HP with the Reset change type, then mass, then buff
        /// restart.
        /// </summary>
        protected virtual void ResetShield()
        {
            ResetGameTime();
            SetHp(MaxHP, HpChangeTypes.Reset);
            SetAsImmovableMovingOthers();
            InitBuffs();
        }
        protected virtual void DoUpdate(float _time)
        {
            DoUpdateBuffs(_time);
        }
        protected virtual void DoLateUpdate(float _time)
        {

        }
        /// <summary>
        /// Runs only while IsAlive, and SynchronizeHp caps the result at MaxHP. For example, 2 HP/s
        /// over 0.5 s adds 1.
        /// </summary>
        protected void RecoverHP(float _time)
        {
            if (IsAlive())
                SetHp(HP + HPRecoveryPerSecond * _time, HpChangeTypes.Standard);
        }

        // Weapon Hitboxes processing.

        void OnTriggerEnter(Collider other)
        {
            // Unity also sends trigger events to disabled MonoBehaviours, so this check keeps a
            // disabled shield from reacting to contacts.
            if (!enabled)
                return;

            DoTriggerEnter(other);
        }

        /// <summary>
        /// Only objects tagged HitCollider that carry a WeaponHitbox are registered. Other
        /// colliders are ignored, and so is everything while the shield is inactive.
        /// </summary>
        public virtual void DoTriggerEnter(Collider other)
        {
            if (!IsActive())
                return;

            if (other.gameObject.CompareTag("HitCollider"))
            {
                WeaponHitbox newHitbox = other.gameObject.GetComponent<WeaponHitbox>();
                if (!newHitbox)
                    return;

                WeaponHitboxOwnerHitSystem.Register(this, newHitbox);
            }
        }

        // Damage processing.

        public virtual void AddDamage(WeaponHitbox LastDamageHitbox)
        {
            // Damage comes from the buff system, computed for this target and hitbox.
            float damage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);
            if (damage > 0)
            {
                // HP is lowered only for positive damage and only while HP is above zero;
                // SynchronizeHp clamps the result at zero.
                if (HP > 0)
                    SetHpDamage(HP - damage);
            }

            // The hit event and the shield-hit display are broadcast even when damage is zero or
            // negative.
            FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget(
                IsOffline() ? SynchronizationType.Local : SynchronizationType.ToServerAndClients,
                this,
                damage,
                LastDamageHitbox
            );

            // Show hit on the shield.

            FreeBladesNetworkPlayer.ShieldSyncShowShieldHit(
                IsOffline() ? SynchronizationType.Local : SynchronizationType.ToServerAndClients,
                this,
                LastDamageHitbox,
                damage
           );
        }

        public virtual bool IsActive()
        {
            return true;
        }

        public virtual bool IsAlive()
        {
            return HP > 0;
        }

        /// <summary>
        /// A hit needs a hitbox with an owner, the owner's approval through its
        /// CanBeHitByWeaponHitbox, and this shield being active.
        /// </summary>
        public virtual bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            if (!LastDamageHitbox || LastDamageHitbox.Owner == null)
                return false;

            if (!LastDamageHitbox.Owner.CanBeHitByWeaponHitbox(this, LastDamageHitbox))
                return false;

            return IsActive();
        }
        /// <summary>
        /// Base shields never parry, so CheckHit phase 2 always returns false here.
        /// </summary>
        public virtual bool CanParryHit(WeaponHitbox LastDamageHitbox)
        {
            return false;
        }
        public virtual void ShowShieldHit(WeaponHitbox LastDamageHitbox, float damage)
        {

        }

        public virtual bool CanStartParryStandard()
        {
            return false;
        }

        public virtual bool StartParryStandard()
        {
            return false;
        }

        public virtual bool CanStartParryFinisher()
        {
            return false;
        }

        public virtual bool StartParryFinisher()
        {
            return false;
        }

        /// <summary>
        /// Target must implement IFactionMember because it is cast explicitly. Enemies are accepted
        /// only if the hitbox has HitEnemy set, and allies only if it has HitAlly set.
        /// </summary>
        public virtual bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox)
        {
            if (!IsActive())
                return false;

            bool isEnemy = GameCharacter.IsEnemy(Mood, (IFactionMember)Target);

            if ((isEnemy && WeaponHitBox.HitEnemy) || (!isEnemy && WeaponHitBox.HitAlly))
                return true;

            return false;
        }

        /// <summary>
        /// An inactive shield treats nobody as an enemy.
        /// </summary>
        public virtual bool IsEnemy(IFactionMember _factionMember)
        {
            if (!IsActive())
                return false;

            return GameCharacter.IsEnemy(Mood, _factionMember);
        }

        public GameCharacter.PlayerMood Faction()
        {
            return Mood;
        }

        /// <summary>
        /// Answers one numbered phase of hit processing per call; any checkNumber other than 0 to 4
        /// returns false.
        /// </summary>
        public bool CheckHit(WeaponHitbox LastDamageHitbox, int checkNumber)
        {
            // Standard Hit.
            switch (checkNumber)
            {
                // Phase 0 returns false only on the first qualifying contact. It first records
                // this GameObject in the hitbox, so later phase-0 checks with the same hitbox
                // return true.
                case 0:
                    {
                        // Has not hitted this shield.

                        if (!LastDamageHitbox.WasHited(gameObject))
                        {
                            if (CanStartHit(LastDamageHitbox))
                            {
                                LastDamageHitbox.AddToHited(gameObject);
                                return false;
                            }
                        }
                        else
                            return true;

                        return true;
                    }
                // Phase 1 returns false when the hitbox exists and has an owner, and true
                // otherwise.
                case 1: // Parry Enemy StartBullet Hit.
                    {
                        if (LastDamageHitbox != null && LastDamageHitbox.Owner != null)
                        {
                            return false;
                        }
                        else
                            return true;
                    }
                // The finisher is checked before the standard parry. The sync type sent, 2 or 1,
                // matches CheckHitSyncTypeParryFinisher or CheckHitSyncTypeParryStandard.
                case 2: // Parry Standard Hit.
                    {
                        if (CanParryHit(LastDamageHitbox))
                        {
                            // Finisher.

                            if (CanStartParryFinisher() &&
                                LastDamageHitbox.Owner.CanStartParryFinisherStagger(this))
                            {
                                FreeBladesNetworkPlayer.ShieldCheckHit(
                                    IsOffline() ? SynchronizationType.Local : SynchronizationType.ToServerAndClients,
                                    2,
                                    this,
                                    LastDamageHitbox
                                );
                                return true;
                            }

                            // Standard.

                            if (CanStartParryStandard() &&
                                LastDamageHitbox.Owner.CanStartParryStandardStagger(this))
                            {
                                FreeBladesNetworkPlayer.ShieldCheckHit(
                                    IsOffline() ? SynchronizationType.Local : SynchronizationType.ToServerAndClients,
                                    1,
                                    this,
                                    LastDamageHitbox
                                );
                                return true;
                            }
                        }

                        return false;
                    }
                case 3: // Falling Damage.
                    {
                        return false;
                    }
                // When allowed, phase 4 applies damage and broadcasts sync type 0,
                // CheckHitSyncTypeStandard. It returns true whether or not damage was applied.
                case 4: // Applying Damage.
                    {
                        if (CanStartHit(LastDamageHitbox))
                        {
                            AddDamage(LastDamageHitbox);

                            FreeBladesNetworkPlayer.ShieldCheckHit(
                                IsOffline() ? SynchronizationType.Local : SynchronizationType.ToServerAndClients,
                                0,
                                this,
                                LastDamageHitbox
                            );
                            return true;
                        }
                        return true;
                    }
            }

            return false;
        }

        /// <summary>
        /// Applies a broadcast hit result; syncType values match the CheckHitSyncType constants,
        /// and unknown values do nothing.
        /// </summary>
        public void SynchronizeCheckHit(byte syncType, WeaponHitbox LastDamageHitbox)
        {
            switch (syncType)
            {
                case 0: // Standard Hit.
                    {
                        LastDamageHitbox?.ShowFxHit(gameObject);
                        break;
                    }
                case 1: // Parry Standard Hit + Parry Stagger.
                    {
                        // Both sides react: this shield starts its parry, the attacker's owner
                        // starts its stagger, and then the hit FX plays.
                        StartParryStandard();
                        LastDamageHitbox.Owner.StartParryStandardStagger(this);
                        LastDamageHitbox?.ShowFxHit(gameObject);
                        break;
                    }
                case 2: // Parry Finisher Hit + Parry Stagger.
                    {
                        StartParryFinisher();
                        LastDamageHitbox.Owner.StartParryFinisherStagger(this);
                        LastDamageHitbox?.ShowFxHit(gameObject);
                        break;
                    }
            }
        }

        /// <summary>
        /// Set by the first InitializeComponents. After that, the accessors stop looking up
        /// components, so one missing at that time stays null unless InitializeComponents is called
        /// again.
        /// </summary>
        private bool initializedComponents;
        private BuffComponent buffComponent_;
        private NetworkObject networkObject_;
        private NetworkChild networkChild_;

        public NetworkObject GetNetworkObject()
        {
            if (!initializedComponents)
                InitializeComponents();

            return networkObject_;
        }
        public virtual void SetWeaponHitboxOwner()
        {

        }
        public virtual bool DestroyOwner()
        {
            return false;
        }
        public virtual void EnablePlayerComboStateHit()
        {

        }
        public virtual void SynchronizeEnablePlayerComboStateHit()
        {

        }
        // Time in sec from attack start.
        public virtual float GetAttackTimerFromAttackStart()
        {
            return 0;
        }

        //--------------------------------------------
        //              Parry Methods
        //--------------------------------------------

        public virtual bool CanStartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
        {
            return false;
        }

        public virtual bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
        {
            return false;
        }

        public virtual bool CanStartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
        {
            return false;
        }
        public virtual bool StartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
        {
            return false;
        }

        //--------------------------------------------
        //              Show Shield Hit Methods
        //--------------------------------------------

        public virtual Vector3 GetPosition()
        {
            return transform.position;
        }

        public virtual Vector3 GetForward()
        {
            return transform.forward;
        }
        public virtual Vector3 GetRight()
        {
            return transform.right;
        }

        public virtual Vector3 GetHitNormal()
        {
            return transform.up;
        }

        public virtual bool FaceTarget(IWeaponHitboxOwner Target)
        {
            return false;
        }
        public virtual void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {

        }

        public void EventHitTargetWithShield(IWeaponHitboxOwner Target, float damage, WeaponHitbox WeaponHitBox)
        {
            if (damage > 0)
            {
                // Play Fx Hit.

                if (!WeaponHitBox.FXshowed && WeaponHitBox.AnyHitted())
                {
                    // The hit point is the hitbox collider point closest to the target. The
                    // direction is flattened to the horizontal plane, and its z sign sets
                    // PositiveDir.
                    Vector3 hitPosition = WeaponHitBox.HitBox.ClosestPoint(Target.GetPosition());
                    Vector3 dir = Target.GetPosition() - hitPosition;
                    dir.y = 0;
                    WeaponHitBox.PositiveDir = dir.z > 0;

                    int FxId = WeaponHitBox.HitFX(this);

                    // An FX id of 0 or less means no effect is played.
                    if (FxId > 0)
                    {
                        Quaternion FxRotation = Quaternion.identity;
                        Vector3 FxScale = new Vector3(1, 1, 1);

                        dir = dir.normalized;
                        FxRotation = Quaternion.LookRotation(dir, Vector3.up);

                        Vector3 CharacterPosition = hitPosition;

                        // For characters, the effect is lifted to half the collider height above
                        // the target's position.
                        if (Target is GameCharacter _enemy && _enemy != null)
                        {
                            CharacterPosition.y = Target.GetPosition().y + _enemy.CharacterColliderHeight * 0.5f;
                        }

                        FxScale = Vector3.one;

                        PlayAttackFx(FxId, CharacterPosition, FxRotation, FxScale);

                        WeaponHitBox.FXshowed = true;
                    }

                    int SFXId = WeaponHitBox.SlashSFX();

                    // Either the effect or the sound sets FXshowed, so a later call with the same
                    // hitbox skips both while the flag stays set.
                    if (SFXId > 0)
                    {
                        WeaponHitBox.FXshowed = true;

                        SFXManager.PlaySfx(SFXManager.SfxType.Slash, SFXId, WeaponHitBox.transform, 0f);
                    }
                }
            }
        }
        public void PlayAttackFx(int FxId, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            FXManager.PlayAttackHitFx(FxId, FxPosition, FxRotation, FxScale);
        }
        public float FinisherHealthPerKill()
        {
            return 0;
        }
        public float RagePerDamageMultiplier()
        {
            return 1;
        }
        public virtual void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {

        }

        /// <summary>
        /// Compares z only: a point with a larger z than this shield counts as the right side. For
        /// example, z 3 against a shield at z 1 is true, while equal z is false.
        /// </summary>
        public bool IsOnRightSide(Vector3 _position)
        {
            return _position.z > GetPosition().z;
        }
        public bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
        {
            return _position.z > _targetPosition.z;
        }

        //---------------------
        //      Services
        //---------------------

        public BuffComponent buffComponent
        {
            get
            {
                if (!initializedComponents)
                    InitializeComponents();

                return buffComponent_;
            }
        }
        public NetworkChild NetworkChild
        {
            get
            {
                if (!initializedComponents)
                    InitializeComponents();

                return networkChild_;
            }
        }

        /// <summary>
        /// Caches the three sibling components, looking each one up only while its cached value is
        /// null.
        /// </summary>
        public void InitializeComponents()
        {
            if (buffComponent_ == null)
                buffComponent_ = GetComponent<BuffComponent>();
            if (networkObject_ == null)
                networkObject_ = GetComponent<NetworkObject>();
            if (networkChild_ == null)
                networkChild_ = GetComponent<NetworkChild>();

            initializedComponents = true;
        }

        //---------------------
        //      Buffs
        //---------------------

        public virtual void InitBuffs()
        {
            // OnRestart(true) restarts buffs; DestroyBuffs calls it with false.
            var buffComponent = this.buffComponent;
            if (buffComponent != null)
                buffComponent.OnRestart(true);
        }

        public void DoUpdateBuffs(float _time)
        {
            var buffComponent = this.buffComponent;
            if (buffComponent != null)
            {
                buffComponent.DoUpdate(_time);
            }
        }

        public void DoFixedUpdateBuffs(float _fixedTime)
        {
            var buffComponent = this.buffComponent;
            if (buffComponent != null)
            {
                buffComponent.DoFixedUpdate(_fixedTime);
            }
        }

        public void DestroyBuffs()
        {
            var buffComponent = this.buffComponent;
            if (buffComponent != null)
                buffComponent.OnRestart(false);
        }

        /// <summary>
        /// Passes the value through the buff component; without one, the input comes back
        /// unchanged.
        /// </summary>
        public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target,
            IBuffTarget owner)
        {
            float result = parameter;

            var buffComponent = this.buffComponent;
            if (buffComponent != null)
            {
                result = buffComponent.ModifyFloatParameter(parameterId, result, target, owner);
            }

            return result;
        }

        public void StartBuff(int buffId)
        {
        }
        public void StopBuff(int buffId)
        {
        }


        //---------------------
        //      Buff Fx
        //---------------------

        [Header("Buff")]
        public Transform BuffPivot;

        public float BuffParticleSize = 1;
        /// <summary>
        /// Returns -1 because shields show no buff effects; the remove and count methods below do
        /// nothing.
        /// </summary>
        public int AddBuffEffect(FXManager.BuffEffectConfig EffectData, SFXManager.BuffSoundConfig SoundData)
        {
            return -1;
        }

        public void RemoveBuffEffect(int ID, bool IsFinish = true)
        {

        }

        public void SetCountBuffFx(int ID, int Value)
        {

        }

        public void RemoveAllBuffEffects(FXManager.BuffEffectConfig EffectData)
        {

        }

        //-------------------------------
        //      Hit Effect Data.
        //-------------------------------

        [Header("Hit effect")]
        public HitEffect HitEffectConfig = null;

        public void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
        {
            // Each lookup delegates to HitEffect with this shield's config, which may be null.
            // Priority and Value are passed by ref for the callee to update.
            HitEffect.GetHitEffect_SlashFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public void GetHitEffect_HitFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_HitFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_GuardFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_ParryFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        public void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_SlashSFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_HitSFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_GuardSFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_ParrySFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        // Networking on Child.

        public FX.CharacterFxManager CFM;

        /// <summary>
        /// Sync type codes shared by CheckHit as sender and SynchronizeCheckHit as receiver.
        /// </summary>
        public const byte CheckHitSyncTypeStandard = 0;
        public const byte CheckHitSyncTypeParryStandard = 1;
        public const byte CheckHitSyncTypeParryFinisher = 2;

        /// <summary>
        /// Set by the child network callbacks, and a host sets both. With neither set the shield is
        /// offline, so every sync call uses Local.
        /// </summary>
        private bool netServer = false;
        private bool netClient = false;
        public bool IsOffline()
        {
            return !netServer && !netClient;
        }
        public void OnChildNetworkDestroy()
        {
            // Returns the shield to offline mode, so later changes apply locally.
            netServer = false;
            netClient = false;
        }
        public void OnChildStartServer()
        {
            netServer = true;
        }
        public void OnChildStartClient()
        {
            netClient = true;
        }
        public void OnChildStartLocalPlayer()
        {

        }
        public void OnChildStartAuthority()
        {

        }
        public void OnChildStopAuthority()
        {

        }
        public virtual bool IsChildDirty()
        {
            return false;
        }
        public virtual void ClearChildDirty()
        {

        }
        public virtual void SetChildDirty()
        {
        }
        public virtual void OnChildSerializeAll(NetworkWriter writer)
        {
            // The full snapshot is HP as a float, followed by whatever the subclass writes.
            // Nothing is written while the GameObject is inactive in the hierarchy, and the reader
            // skips the same way, so both ends must agree on activation for the stream to line up.
            if (!gameObject.activeInHierarchy)
                return;

            writer.WriteSingle(HP);
            OnChildSerializeAllShield(writer);
        }
        public virtual void OnChildSerializeAllShield(NetworkWriter writer)
        {

        }
        /// <summary>
        /// Delta serialization writes and reads nothing for shields.
        /// </summary>
        public void OnChildSerializeDelta(NetworkWriter writer)
        {

        }
        public void OnChildDeserializeAll(NetworkReader reader)
        {
            if (!gameObject.activeInHierarchy)
                return;

            // Received HP goes through the clamp and notifies listeners with the Reset change
            // type.
            SynchronizeHp(reader.ReadSingle(), HpChangeTypes.Reset);
            OnChildDeserializeAllShield(reader);
        }
        public virtual void OnChildDeserializeAllShield(NetworkReader reader)
        {

        }
        public void OnChildDeserializeDelta(NetworkReader reader)
        {

        }
    }
}
