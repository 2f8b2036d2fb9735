/*
 * Abstract base component for hazards. It holds HP, which is kept between 0 and MaxHP, along with
 * an AI state, a faction mood and lazily cached sibling components (buffs, network object, network
 * child). Unity callbacks drive it: OnEnable registers the faction and initializes, Update
 * advances game time and buffs, and OnDisable or OnDestroy undo those registrations. Weapon
 * hitboxes reach it through OnTriggerEnter and numbered CheckHit steps, and the results are
 * broadcast through FreeBladesNetworkPlayer and applied in SynchronizeCheckHit. HP and state
 * changes follow the same broadcast-then-Synchronize path. Full network snapshots write and read
 * HP, a state byte and the state timer in one fixed order.
 */
using UnityEngine;
using UnityEngine.AI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Abstract class used as the base for the hazards
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class Hazard : MonoBehaviour, IWeaponHitboxOwner,
        IWeaponHitTarget, IFactionMember, IBuffTarget, SolvaVo.Networking.INetworkChildBehaviour, IInitializer, IInitializedFaction, IHPOwnerScore, IHpOwner
    {
        /// <summary>
        /// Current AI state. GoToState and SynchronizeGoToState compare against it, so asking for
        /// the state already held does nothing. OnChildSerializeAll sends it as a single byte.
        /// </summary>
        protected State state = State.Waiting;
        /// <summary>
        /// Timer used to regulate the state the AI is in, and what actions they should do
        /// </summary>
        protected float stateTimer = 0.0f;

        // Stores if the enemy is initialized, when enemy dies it clears this flag
        protected bool initialized = false;

        /// <summary>
        /// lod hazardu do użycia jako lod np. w PreloadManagerze
        /// </summary>
        [SerializeField]
        [Tooltip("lod hazardu do użycia jako lod np. w PreloadManagerze")]
        private int lod;

        /// <summary>
        /// id hazardu do użycia jako id np. w PreloadManagerze
        /// </summary>
        [Tooltip("id hazardu do użycia jako id np. w PreloadManagerze")]
        public string id;

        /// <summary>
        /// caotegory id, kateroria do której wrzucić dany id podczas wyświetlania: przykładowo: 'Oni_pawns/', można wrzucić kilka / do zagłębień
        /// </summary>
        [Tooltip("caotegory id, kateroria do której wrzucić dany id podczas wyświetlania: przykładowo: 'Oni_pawns/', można wrzucić kilka / do zagłębień")]
        public string displayCategory = "Hazards/";

        /// <summary>
        /// Faction of this hazard. IsEnemy, CanBeHitByWeaponHitbox and Faction() all pass it to
        /// GameCharacter.IsEnemy or return it.
        /// </summary>
        public GameCharacter.PlayerMood Mood;

        // the health of the character
        public float HP;

        // how much health does the character have at maximum
        public float MaxHP;

        /// <summary>
        /// Score Per Health - tyle score za maksymalną ilość życia
        /// </summary>
        [Tooltip("Score Per Health - tyle score za maksymalną ilość życia")]
        public int scorePerHealth;

        /// <summary>
        /// Listeners called from SynchronizeHp with the already clamped HP and the change type, so
        /// they never see a value outside 0..MaxHP.
        /// </summary>
        private System.Action<float, HpChangeTypes> actionSetHealth_;

        // can the character hit enemy faction
        public bool HitEnemy = false;

        // can the character hit ally faction
        public bool HitAlly = false;

        /// <summary>
        /// Time, for which characters lives
        /// </summary>
        private float gameTime = 0.0f;

        /// <summary>
        /// Init shares value 0 with Waiting, so the two compare equal and serialize to the same
        /// byte. States travel over the network as their byte value, so reordering members changes
        /// what peers read.
        /// </summary>
        public enum State { Waiting, Anticipation, Vulnerable, Attacking, Hitted, Dying, Dead, NONE, Init = Waiting }

        /// <summary>
        /// Applies a state on this peer. GoToState calls it directly, and OnChildDeserializeAll
        /// calls it only when the received state differs from the current one.
        /// </summary>
        public abstract void SynchronizeStartState(Hazard.State state);
        protected void StartState(Hazard.State state, bool useLocalPlayer = false)
        {
            // With useLocalPlayer the request goes FromClientOnly, otherwise FromServerAndClient.
            // The hazard itself is passed so the network player can route the state back to it.
            FreeBladesNetworkPlayer.HazardSynchronizeStartState(useLocalPlayer ? SynchronizationType.FromClientOnly : SynchronizationType.FromServerAndClient, this, state);
        }
        protected abstract void RunState(float time);

        /// <summary>
        /// Get the HP of the enemy
        /// </summary>
        /// <returns>Actual HP of th enemy</returns>
        public float GetHp()
        {
            return HP;
        }

        /// <summary>
        /// Gets the max HP of the enemy
        /// </summary>
        /// <returns>Max HP of the enemy</returns>
        public float GetMaxHp()
        {
            return MaxHP;
        }

        public int ScorePerHealth()
        {
            // The base score is multiplied by the buff multiplier, which defaults to 1.0 when no
            // BuffComponent exists, and then truncated. For example, 10 with multiplier 1.25 gives
            // 12.5, which becomes 12.
            return (int)(scorePerHealth * GetBuffModifyFloatParameter(BuffElement.PARAMETER_FLOAT_SCORE_PER_HEALTH_MULTIPLIER, 1.0f, this, this));
        }

        public void SetHp(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            // The HP is applied locally first and then sent FromServerOnly. SetHpDamage differs
            // only in using FromClientOnly when a server or client is active.
            SynchronizeHp(hp, HpChangeType);
            FreeBladesNetworkPlayer.HazardSynchronizeHp(SynchronizationType.FromServerOnly, this, hp, HpChangeType);
        }

        public void SetHpDamage(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            SynchronizeHp(hp, HpChangeType);
            // Offline play uses FromServerOnly, so the local peer acts as the server. Online, the
            // damage HP is sent FromClientOnly.
            FreeBladesNetworkPlayer.HazardSynchronizeHp(IsOffline() ? SynchronizationType.FromServerOnly : SynchronizationType.FromClientOnly, this, hp, HpChangeType);
        }

        public void SynchronizeHp(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            // Clamps into 0..MaxHP. With MaxHP 100, a value of 150 becomes 100, 40 stays 40, and
            // -5 becomes 0. A NaN fails both comparisons and also becomes 0.
            if (hp>MaxHP)
            {
                HP = MaxHP;
            }
            else if(hp>0.0f)
            {
                HP = hp;
            }
            else
            {
                HP = 0.0f;
            }

            ActionSetHealth(HP, HpChangeType);
        }

        protected void ActionSetHealth(float health, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            actionSetHealth_?.Invoke(health, HpChangeType);
        }

        public void RegisterActionSetHealth(System.Action<float, HpChangeTypes> _event)
        {
            // The delegate is removed before it is added, so registering the same delegate twice
            // still yields a single call per HP change.
            actionSetHealth_ -= _event;
            actionSetHealth_ += _event;
        }

        public void UnregisterActionSetHealth(System.Action<float, HpChangeTypes> _event)
        {
            actionSetHealth_ -= _event;
        }

        public void ResetGameTime()
        {
            gameTime = 0.0f;
        }

        public float GetGameTime()
        {
            return gameTime;
        }

        private void OnEnable()
        {
            DoOnEnable();
        }

        protected virtual void DoOnEnable()
        {
            // GameManager.Init runs before the faction is registered and before Initialize, so
            // both steps find the manager ready.
            GameManager.Init();

            // Paired with ActionRemoveInitializedFaction in OnDisable and DoOnDestroy.
            GameCharacter.ActionAddInitializedFaction(this);

            // On the first enable, or after a disable cleared the initialized flag, this performs
            // a full ResetHazard.
            Initialize();
        }

        private void Update()
        {
            float timeDelta = Time.deltaTime;

            // Game time grows before DoUpdate runs, so subclasses see the time including this
            // frame. ResetGameTime sets it back to 0 on each reset.
            gameTime += timeDelta;

            DoUpdate(timeDelta);
        }

        private void LateUpdate()
        {
            DoLateUpdate(Time.deltaTime);
        }

        /// <summary>
        /// Resets the enemy's paramaters to be reused
        /// </summary>
        protected virtual void ResetHazard()
        {
            // Re-registers the game-flow callbacks that RemoveHazard drops on disable or destroy.
            AddHazard();

            ResetGameTime();

            // Refills HP to MaxHP with the Reset change type, so health listeners can tell a reset
            // from damage.
            SynchronizeHp(MaxHP, HpChangeTypes.Reset);

            InitBuffs();
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        protected virtual void DoUpdate(float _time)
        {
            // Subclasses that override DoUpdate must call the base method, or buffs stop ticking.
            DoUpdateBuffs(_time);
        }

        protected virtual void DoLateUpdate(float _time)
        {
        }

        private void OnTriggerEnter(Collider other)
        {
            // Unity sends trigger events to disabled MonoBehaviours too, so this check keeps a
            // disabled hazard from reacting.
            if (enabled == false) return;

            DoTriggerEnter(other);
        }

        public virtual bool DoTriggerEnter(Collider other)
        {
            // An inactive hazard reports the trigger as handled without registering anything.
            if (IsActive() == false)
            {
                return true;
            }

            // Only colliders tagged "HitCollider" that also carry a WeaponHitbox are registered
            // with the hit system. Any other collider returns false.
            if (other.gameObject.CompareTag("HitCollider"))
            {
                WeaponHitbox CheckedWeaponHitbox = other.gameObject.GetComponent<WeaponHitbox>();

                if (!CheckedWeaponHitbox)
                {
                    return false;
                }

                WeaponHitboxOwnerHitSystem.Register(this, CheckedWeaponHitbox);

                return true;
            }

            return false;
        }

        public virtual void AddDamage(WeaponHitbox LastDamageHitbox)
        {

        }

        public virtual bool IsActive()
        {
            return true;
        }

        public virtual bool IsAlive()
        {
            return HP > 0.0f;
        }

        //--------------------------------------------------------------------------

        //------------------------IWeaponHitboxOwner--------------------------------
        public virtual bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            // A missing hitbox or owner blocks the hit. The attacker's own CanBeHitByWeaponHitbox
            // then decides whether this hazard is a valid target, and finally the hazard must be
            // active.
            if (LastDamageHitbox == null || LastDamageHitbox.Owner == null)
            {
                return false;
            }

            if (!LastDamageHitbox.Owner.CanBeHitByWeaponHitbox(this, LastDamageHitbox))
            {
                return false;
            }

            return IsActive();
        }

        public virtual bool CanParryHit(WeaponHitbox LastDamageHitbox)
        {
            return false;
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

        public virtual bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox)
        {
            if (IsActive() == false)
            {
                return false;
            }

            // The hit is allowed when the target is an enemy and the hitbox may hit enemies, or
            // when it is not an enemy and the hitbox may hit allies. For example, an enemy target
            // with a hitbox that has only HitAlly set is refused.
            bool rcIsEnemy = GameCharacter.IsEnemy(Mood, Target);
            if ((rcIsEnemy && WeaponHitBox.HitEnemy) || (!rcIsEnemy && WeaponHitBox.HitAlly))
            {
                return true;
            }

            return false;
        }

        public virtual bool IsEnemy(IFactionMember _factionMember)
        {
            if (IsActive() == false)
            {
                return false;
            }

            return GameCharacter.IsEnemy(Mood, _factionMember);
        }

        public GameCharacter.PlayerMood Faction()
        {
            return Mood;
        }
        //--------------------------------------------------------------------------

        //------------------------IWeaponHitTarget----------------------------------
        public bool CheckHit(WeaponHitbox LastDamageHitbox, int checkNumber)
        {
            // Each check number runs a separate step, and numbers outside 0 to 4 return false.
            // Step 0 records the first valid contact, step 1 tests for a missing hitbox or owner,
            // step 2 handles parries, step 3 always returns false, and step 4 applies damage.
            switch(checkNumber)
            {
                default:
                    {
                        return false;
                    }
                case 0:
                    {
                        // On the first contact that CanStartHit allows, this object is added to
                        // the hitbox's hit list and false is returned. A repeat contact or a
                        // refused hit returns true.
                        if (!LastDamageHitbox.WasHited(gameObject))
                        {
                            if (CanStartHit(LastDamageHitbox))
                            {
                                LastDamageHitbox.AddToHited(gameObject);

                                return false;
                            }
                        }

                        return true;
                    }
                case 1:
                    {
                        // Returns true when either the hitbox or its owner is missing, and false
                        // when both exist.
                        return LastDamageHitbox != null && LastDamageHitbox.Owner != null ? false : true;
                    }
                case 2:
                    {
                        if (CanParryHit(LastDamageHitbox))
                        {
                            // The finisher parry is tested before the standard one, so when both
                            // are possible only the finisher is broadcast, with sync type 2. The
                            // standard parry is broadcast with sync type 1.
                            if (CanStartParryFinisher() && LastDamageHitbox.Owner.CanStartParryFinisherStagger(this))
                            {
                                FreeBladesNetworkPlayer.HazardCheckHit(IsOffline() ? SynchronizationType.FromServerOnly : SynchronizationType.FromClientOnly, 2, this, LastDamageHitbox);

                                return true;
                            }
                            else if (CanStartParryStandard() && LastDamageHitbox.Owner.CanStartParryStandardStagger(this))
                            {
                                FreeBladesNetworkPlayer.HazardCheckHit(IsOffline() ? SynchronizationType.FromServerOnly : SynchronizationType.FromClientOnly, 1, this, LastDamageHitbox);

                                return true;
                            }
                        }
                        return false;
                    }
                case 3:
                    {
                        return false;
                    }
                case 4:
                    {
                        // Damage is applied on this peer first, then sync type 0 is broadcast so
                        // peers show the hit effect. Step 4 returns true whether or not the hit
                        // was allowed.
                        if (CanStartHit(LastDamageHitbox))
                        {
                            AddDamage(LastDamageHitbox);
                            FreeBladesNetworkPlayer.HazardCheckHit(IsOffline() ? SynchronizationType.FromServerOnly : SynchronizationType.FromClientOnly, 0, this, LastDamageHitbox);

                            return true;
                        }
                        return true;
                    }
            }
        }

        /// <summary>
        /// These bytes are passed to HazardCheckHit in CheckHit and switched on in
        /// SynchronizeCheckHit, so the two places must keep the same values.
        /// </summary>
        public const byte CheckHitSyncTypeStandard = 0;
        public const byte CheckHitSyncTypeParryStandard = 1;
        public const byte CheckHitSyncTypeParryFinisher = 2;
        public void SynchronizeCheckHit(byte syncType, WeaponHitbox LastDamageHitbox)
        {
            // Applies a broadcast hit result. Standard shows the hit effect, and the parry types
            // start this hazard's parry, stagger the attacker and show the effect. Unknown bytes
            // are ignored.
            switch(syncType)
            {
                default:
                    {
                        return;
                    }
                case CheckHitSyncTypeStandard:
                    {
                        if (LastDamageHitbox != null)
                        {
                            LastDamageHitbox.ShowFxHit(gameObject);
                        }
                    }
                    break;
                case CheckHitSyncTypeParryStandard:
                    {
                        StartParryStandard();
                        LastDamageHitbox.Owner.StartParryStandardStagger(this);
                        if (LastDamageHitbox != null)
                        {
                            LastDamageHitbox.ShowFxHit(gameObject);
                        }
                    }
                    break;
                case CheckHitSyncTypeParryFinisher:
                    {
                        StartParryFinisher();
                        LastDamageHitbox.Owner.StartParryFinisherStagger(this);
                        LastDamageHitbox?.ShowFxHit(gameObject);
                    }
                    break;
            }
        }
        //--------------------------------------------------------------------------

        //------------------------INetworkChildBehaviour----------------------------
        public NetworkObject GetNetworkObject()
        {
            // Components are looked up on the first access and cached from then on.
            if(!initializedComponents)
            {
                InitializeComponents();
            }

            return networkObject_;
        }
        //--------------------------------------------------------------------------


        //------------------------IWeaponHitboxOwner--------------------------------

        // Used for projectiles to set weaponHitbox owner
        public virtual void SetWeaponHitboxOwner()
        {
            return;
        }

        /// <summary>
        /// Removes game object
        /// </summary>
        /// <returns>Return true if enemy has been removed</returns>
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

        public virtual float GetAttackTimerFromAttackStart()
        {
            return 0.0f;
        }
        //--------------------------------------------------------------------------

        //------------------------IWeaponHitTarget----------------------------------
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
        //--------------------------------------------------------------------------

        public virtual Vector3 GetPosition() { return transform.position; }
        public virtual Vector3 GetForward() { return transform.forward; }
        public virtual Vector3 GetRight() { return transform.right; }
        public virtual Vector3 GetHitNormal() { return transform.up; }

        public virtual bool FaceTarget(IWeaponHitboxOwner Target)
        {
            return false;
        }

        public virtual void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
        }

        public void EventHitTargetWithShield(IWeaponHitboxOwner Target, float damage, WeaponHitbox WeaponHitBox)
        {
            // Nothing happens for zero or negative damage, when effects were already shown for
            // this hitbox, or when the hitbox has hit nothing.
            if (damage <= 0 || WeaponHitBox.FXshowed || WeaponHitBox.AnyHitted() == false)
            {
                return;
            }

            // The hit point is the spot on the hitbox collider closest to the target's position.
            // The direction from that point to the target is flattened to the horizontal plane.
            Vector3 HitPosition = WeaponHitBox.HitBox.ClosestPoint(Target.GetPosition());

            Vector3 toTarget = Target.GetPosition() - HitPosition;
            toTarget.y = 0.0f;

            // The sign of the z component decides the hitbox direction before the hit effect is
            // chosen. For example, a target at z 5 hit from z 3 gives a positive direction.
            WeaponHitBox.PositiveDir = toTarget.z > 0.0f;
            // Only positive effect ids play an effect.
            int FxDirection = WeaponHitBox.HitFX(this);
            if (FxDirection > 0)
            {
                Quaternion AttackRot = Quaternion.identity;
                Vector3 AttackScale = new Vector3(1, 1, 1);

                toTarget = toTarget.normalized;
                // The effect faces along the flattened direction toward the target, with world up
                // as its up vector.
                AttackRot = Quaternion.LookRotation(toTarget, Vector3.up);
                Vector3 AttackPos = HitPosition;

                GameCharacter gameCharacter = Target as GameCharacter;
                if (gameCharacter != null)
                {
                    // For GameCharacter targets the effect is raised to half the character's
                    // collider height above its position. Other targets keep the hit point's
                    // height.
                    AttackPos.y = Target.GetPosition().y + gameCharacter.CharacterColliderHeight * 0.5f;
                }

                AttackScale = Vector3.one;

                PlayAttackFx(FxDirection, AttackPos, AttackRot, AttackScale);

                WeaponHitBox.FXshowed = true;
            }

            // A positive slash sound index plays at the hitbox. Setting FXshowed here as well
            // makes later calls for the same hitbox return early.
            int SlashSfxIndex = WeaponHitBox.SlashSFX();
            if (SlashSfxIndex > 0)
            {
                WeaponHitBox.FXshowed = true;
                SFXManager.PlaySfx(SFXManager.SfxType.Slash, SlashSfxIndex, WeaponHitBox.transform);
            }
        }

        public void PlayAttackFx(int FxId, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            FXManager.PlayAttackHitFx(FxId, FxPosition, FxRotation, FxScale);
        }

        public float FinisherHealthPerKill()
        {
            return 0.0f;
        }

        public float RagePerDamageMultiplier()
        {
            return 1.0f;
        }

        public virtual void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
        }

        public virtual bool IsOnRightSide(Vector3 _position)
        {
            // Only z is compared. A position at z 3 against a hazard at z 2 is on the right side,
            // and equal z is not.
            return _position.z > GetPosition().z;
        }

        public virtual bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
        {
            return _position.z > _targetPosition.z;
        }
        //--------------------------------------------------------------------------
        public BuffComponent buffComponent
        {
            // Resolved through InitializeComponents on first use. The result may be null when the
            // object has no BuffComponent, which is why every caller checks for null.
            get
            {
                if (!initializedComponents)
                {
                    InitializeComponents();
                }

                return buffComponent_;
            }
        }

        public SolvaVo.Networking.NetworkChild NetworkChild
        {
            get
            {
                if (!initializedComponents)
                {
                    InitializeComponents();
                }

                return networkChild_;
            }
        }

        /// <summary>
        /// Only references that are still null are fetched. The flag is set even when a component
        /// is missing, so the getters do not search again and a component added later is not picked
        /// up unless this is called directly.
        /// </summary>
        public void InitializeComponents()
        {
            if (buffComponent_ == null)
            {
                buffComponent_ = GetComponent<BuffComponent>();
            }

            if (networkObject_ == null)
            {
                networkObject_ = GetComponent<NetworkObject>();
            }

            if (networkChild_ == null)
            {
                networkChild_ = GetComponent<SolvaVo.Networking.NetworkChild>();
            }

            initializedComponents = true;
        }

        private NetworkObject networkObject_ = null;
        private BuffComponent buffComponent_ = null;
        private SolvaVo.Networking.NetworkChild networkChild_ = null;

        private bool initializedComponents = false;
        //--------------------------------------------------------------------------

        virtual public void InitBuffs()
        {
            // OnRestart(true) restarts buffs on each reset. DestroyBuffs passes false when the
            // hazard is released.
            BuffComponent BuffComponent = buffComponent;
            if (BuffComponent != null)
            {
                BuffComponent.OnRestart(true);
            }
        }

        public void DoUpdateBuffs(float _time)
        {
            if (buffComponent != null)
            {
                buffComponent.DoUpdate(_time);
            }
        }

        public void DoFixedUpdateBuffs(float _fixedTime)
        {
            if (buffComponent != null)
            {
                buffComponent.DoFixedUpdate(_fixedTime);
            }
        }

        public void DestroyBuffs()
        {
            BuffComponent BuffComponent = buffComponent;
            if (BuffComponent != null)
            {
                BuffComponent.OnRestart(false);
            }
        }

        public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner)
        {
            // Without a buff component the incoming value is returned unchanged, which is how
            // ScorePerHealth falls back to a multiplier of 1.
            float retParameter = parameter;

            BuffComponent BuffComponent = buffComponent;
            if (BuffComponent != null)
            {
                retParameter = BuffComponent.ModifyFloatParameter(parameterId, retParameter, target, owner);
            }

            return retParameter;
        }

        public void StartBuff(int buffId)
        {
        }

        public void StopBuff(int buffId)
        {
        }

        public int AddBuffEffect(FXManager.BuffEffectConfig EffectData, SFXManager.BuffSoundConfig SoundData)
        {
            // Always -1, as no buff effects are tracked on a hazard.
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

        //------------------------IWeaponHitboxHitTarget----------------------------
        [Header("Hit effect")] public HitEffect HitEffectConfig;

        public virtual void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
        {
            // Every HitEffect getter passes this hazard's configured HitEffect to the matching
            // static lookup, which updates Priority and Value by reference.
            HitEffect.GetHitEffect_SlashFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public virtual void GetHitEffect_HitFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_HitFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public virtual void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_GuardFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public virtual void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_ParryFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        public virtual void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_SlashSFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public virtual void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_HitSFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public virtual void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_GuardSFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        public virtual void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_ParrySFX(HitEffectConfig, key, ref Priority, ref Value);
        }
        //--------------------------------------------------------------------------
        //------------------------IInitializer--------------------------------------
        public void Preload()
        {
        }
        /// <summary>
        /// The first call after enable or destroy performs a full ResetHazard, which also registers
        /// the game-flow callbacks. Later calls only register the callbacks again. DoOnDisable and
        /// DoOnDestroy clear the flag, so the next enable or snapshot resets the hazard again.
        /// </summary>
        public virtual void Initialize()
        {
            if (!initialized)
            {
                initialized = true;

                ResetHazard();
            }
            else
            {
                AddHazard();
            }
        }

        private void AddHazard()
        {
            // Subscribes to menu start, game load and loading start. RemoveHazard drops the same
            // three callbacks.
            GameFlowFsm.RegisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
        }

        private void RemoveHazard()
        {
            GameFlowFsm.UnregisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
        }

        private void ActionLoadGame(bool restart)
        {
            LocalActionLoadGame(restart);
        }

        protected virtual void LocalActionLoadGame(bool restart)
        {
            // The hazard is released first. The release goes through the preload manager and may
            // destroy the object, so Unity's overloaded null check decides whether it can still be
            // removed from the network.
            SynchronizeDestroyGameObject(true);

            if (this == null || gameObject == null)
            {
                return;
            }

            FreeBladesNetworkPlayer.RemoveFromNetwork(gameObject);
        }

        private void ActionLoadingStarted()
        {
            LocalActionLoadingStarted(false);
        }

        protected virtual void LocalActionLoadingStarted(bool restart)
        {
            // Loading start reuses the load-game cleanup with restart set to false.
            LocalActionLoadGame(restart);
        }

        private void ActionStartMenu()
        {
            LocalActionStartMenu();
        }

        protected virtual void LocalActionStartMenu()
        {                
            // Returning to the menu releases the hazard in the same way as loading a game.
            SynchronizeDestroyGameObject(true);

            if (this == null || gameObject == null)
            {
                return;
            }

            FreeBladesNetworkPlayer.RemoveFromNetwork(gameObject);
        }

        public void DestroyGameObject(bool immediate = false)
        {
            // Offline, the destroy is sent FromServerOnly, and online FromServerAndClient. When
            // the network player returns false, the hazard is released locally instead.
            if(!FreeBladesNetworkPlayer.NetworkDestroyGameObject(IsOffline() ? SynchronizationType.FromServerOnly : SynchronizationType.FromServerAndClient, gameObject, immediate, true))
            {
                SynchronizeDestroyGameObject(immediate);
            }
        }

        public bool IsReleasedOnce
        {
            get;
            set;
        }

        public void SynchronizeDestroyGameObject(bool immediate)
        {
            // Unity reports a destroyed component as null, so a hazard that is already gone does
            // nothing.
            if(this == null)
            {
                return;
            }

            // Unregisters the faction and game-flow callbacks before buffs stop and the object is
            // handed back to the preload manager.
            DoOnDestroy();

            DestroyBuffs();

            if (gameObject == null)
            {
                return;
            }

            InitializerUtils.PreloadManagerRelease(this, gameObject, immediate);
        }

        private void OnDisable()
        {
            // The faction is removed before subclass cleanup, and the game-flow callbacks are
            // dropped last.
            GameCharacter.ActionRemoveInitializedFaction(this);

            DoOnDisable();

            RemoveHazard();
        }

        protected virtual void DoOnDisable()
        {
            // Clearing the flag makes the next Initialize perform a full reset, including full HP.
            initialized = false;
        }

        protected virtual void DoOnDestroy()
        {
            GameCharacter.ActionRemoveInitializedFaction(this);

            initialized = false;

            RemoveHazard();
        }

        private void OnDestroy()
        {
            // DoOnDestroy already removes the faction and clears the flag. The preload manager is
            // then told to drop its reference to this object.
            DoOnDestroy();

            GameCharacter.ActionRemoveInitializedFaction(this);

            initialized = false;

            PreloadManager.DestroyReference(gameObject);
        }

        public virtual string Id()
        {
            return id;
        }

        public virtual int Lod()
        {
            return lod;
        }

        public virtual string DisplayCategory()
        {
            return displayCategory;
        }
        //--------------------------------------------------------------------------

        public virtual State GetState()
        {
            return state;
        }

        public virtual bool GoToState(State state)
        {
            // GoToState applies the state only on this peer. SynchronizeGoToState sends it through
            // the network player instead. Both return false without doing anything when the state
            // is already current.
            if (this.state != state)
            {
                SynchronizeStartState(state);

                return true;
            }

            return false;
        }

        public virtual bool SynchronizeGoToState(State state)
        {            
            if (this.state != state)
            {                
                StartState(state);

                return true;
            }

            return false;
        }

        public virtual bool IsEnemyCounted()
        {
            return false;
        }

        /// <summary>
        /// If client or server is active this method will return false.
        /// </summary>
        /// <returns></returns>
        public bool IsOffline()
        {
            // True only when neither OnChildStartServer nor OnChildStartClient has run since the
            // last network destroy. Either role alone makes the hazard online.
            return !netServer && !netClient;
        }

        private bool netServer = false;
        private bool netClient = false;
        //--------------------------------------------------------------------------

        //------------------------INetworkChildBehaviour----------------------------
        public void OnChildNetworkDestroy()
        {
            // The network object going away returns the hazard to offline mode, which changes the
            // sync type every damage, hit and destroy call picks.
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
            if (netServer)
            {

            }
        }

        //SERVER
        public void OnChildSerializeAll(Mirror.NetworkWriter writer)
        {
            //In some cases when you send game over HP is not passed to synchronize. But sometimes you can
            //encounter this situation that HP is 0 but Hazard is being destroyed after ~20s.
            if (!gameObject.activeSelf)
            {
                // An inactive hazard writes nothing at all, not even HP.
                return;
            }

            // Layout: HP as a float, the state as a byte, the state timer as a float, then the
            // subclass data. OnChildDeserializeAll reads the same fields in the same order, so
            // both sides must change together.
            writer.WriteSingle(HP);
            writer.WriteByte((byte)state);
            writer.WriteSingle(stateTimer);

            OnChildSerializeAllHazard(writer);
        }

        public virtual void OnChildSerializeAllHazard(Mirror.NetworkWriter writer)
        {

        }

        public void OnChildSerializeDelta(Mirror.NetworkWriter writer)
        {

        }

        public void OnChildDeserializeAll(Mirror.NetworkReader reader)
        {
            //In some cases when you send game over HP is not passed to synchronize. But sometimes you can
            //encounter this situation that HP is 0 but Hazard is being destroyed after ~20s.
            if (!gameObject.activeSelf)
            {
                return;
            }

            // Initialize runs before the snapshot is applied. A first-time reset would otherwise
            // refill HP to MaxHP after the received value had been set.
            Initialize();

            // Applied as a Reset change, so listeners treat the received HP as a set value rather
            // than damage.
            SynchronizeHp(reader.ReadSingle(), HpChangeTypes.Reset);

            State newState = (State)reader.ReadByte();
            if (state != newState)
            {
                // The state is started only when it changes. The timer is read afterwards, so
                // whatever SynchronizeStartState leaves in stateTimer is replaced by the sender's
                // value.
                SynchronizeStartState(newState);
            }
            stateTimer = reader.ReadSingle();

            OnChildDeserializeAllHazard(reader);
        }

        public virtual void OnChildDeserializeAllHazard(Mirror.NetworkReader reader)
        {

        }

        public void OnChildDeserializeDelta(Mirror.NetworkReader reader)
        {

        }
        //--------------------------------------------------------------------------
    }
}
