/*
 * Provides the shared base for pooled projectile objects: a static spawn path takes a prefab from
 * the preload pool, lets StartProjectile copy position, facing, faction and flags from the config
 * and the spawning owner, then hands the object to network spawning. Each frame Update runs the
 * derived movement step, the buff step and any globally registered update actions. Hits are
 * credited by walking up the owner chain to the first game character, and buffs and network parts
 * are reached through one lazily cached component lookup. Full serialization writes config, owner,
 * motion and faction in a fixed order that deserialization reads back, and game-flow events
 * registered while enabled return the projectile to the pool.
 */
namespace SolvaVo.FreeBlades
{
    using System;
    using UnityEngine;
    using Mirror;

    using SolvaVo.Networking;

    using static SolvaVo.FreeBlades.FreeBladesNetworkPlayer;

    /// <summary>
    /// Projectile physics object.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class Projectile : MonoBehaviour, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer
    {
        /// <summary>
        /// Serialized with the rest of the full state and reported by IsChangedToParry; apart from
        /// deserialization, nothing in this class sets it.
        /// </summary>
        protected bool changedToParry;
        public bool IsChangedToParry()
        {
            return changedToParry;
        }

        // basic parameters
        protected GameCharacter.PlayerMood Mood;
        /// <summary>
        /// Angle and speed are copied from the config at start and also carried in the serialized
        /// state, while the destroy and hit flags below are rebuilt from the config on
        /// deserialization.
        /// </summary>
        protected float HorizontalAngle;
        protected float Speed;
        protected bool DestroyOnTarget;
        protected bool DestroyOnTargetAfterParry;
        protected bool DestroyOnWall;
        protected bool HitEnemy;
        protected bool HitAlly;
        // Object state
        protected bool FacingRight;
        /// <summary>
        /// The spawner, which may itself be a projectile; it supplies the start position and
        /// faction, is followed up the chain to credit hits, and is cleared in OnDisable.
        /// </summary>
        protected IWeaponHitboxOwner Owner;
        // Config
        protected AttacksConfig.Projectile projectileConfig_;

        // update action
        private static Action<Projectile> updateAction_;

        /// <summary>
        /// IWeaponHitboxOwner interface
        /// </summary>
        /// <returns></returns>
        public IWeaponHitboxOwner GetOwner()
        {
            return Owner;
        }

        #region Registered into GameFlowFsm

        protected void OnEnable()
        {
            // Registration here pairs with unregistration in OnDisable, so only enabled
            // projectiles react to menu, load and loading events.
            GameFlowFsm.RegisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
        }

        protected void OnDisable()
        {
            // Clearing the owner keeps a disabled, pooled instance from holding on to its spawner
            // until it is started again.
            Owner = null;
            GameFlowFsm.UnregisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
        }

        void ActionLoadGame(bool restart)
        {
            // The restart flag is ignored; any game load removes the projectile.
            RemoveProjectile();
        }

        void ActionLoadingStarted()
        {
            RemoveProjectile();
        }

        void ActionStartMenu()
        {
            RemoveProjectile();
        }

        private void RemoveProjectile()
        {
            // The pool release runs first; the Unity null checks that follow skip network removal
            // when the component or its object has already been destroyed.
            SynchronizeDestroyGameObject(true);
            if (this != null && gameObject != null)
            {
                FreeBladesNetworkPlayer.RemoveFromNetwork(gameObject);
            }
        }

        #endregion // FSM

        #region Projectile Spawn

        /// <summary>
        /// Orients the transform forward to the speed vector. 
        /// If speed is zero then we do nothing.
        /// </summary>
        /// <param name="speed"></param>
        public static void MatchRotationToSpeed(Transform transform, Vector3 speed)
        {
            // A near-zero speed leaves the rotation as it was, because Quaternion.LookRotation has
            // no direction to face for a zero vector.
            if (!MassUtils.IsNearZero(speed))
            {
                transform.rotation = Quaternion.LookRotation(speed);
            }
        }

        public static bool CanSpawnProjectile()
        {
            // Spawning is refused when the synchronization action for server-only sync is
            // OnlineNone.
            return FreeBladesNetworkPlayer.GetSynchronizationAction(SynchronizationType.FromServerOnly) != FreeBladesNetworkPlayer.SynchronizationAction.OnlineNone;
        }

        public static bool SpawnProjectile(AttacksConfig.Projectile _projectileConfig, IWeaponHitboxOwner _parent)
        {
            // With no prefab or no permission to spawn, nothing is taken from the pool and false
            // is returned.
            if (_projectileConfig.Prefab == null || !CanSpawnProjectile())
            {
                return false;
            }

            // Spawn a projectile
            var projectilegameObject = PreloadManager.Spawn(_projectileConfig.Prefab);
            // Select the projectile
            var projectile = projectilegameObject.GetComponent<Projectile>();

            if (projectile == null)
            {
                // A pooled object without a Projectile component is discarded at once, so it is
                // neither started nor network-spawned.
                InitializerUtils.Destroy(projectilegameObject, false);
                return false;
            }

            // Initialize the new projectile per this object
            projectile.StartProjectile(_projectileConfig, _parent);

            // Synchronize projectile creation with active sessions.
            FreeBladesNetworkPlayer.SpawnGameObject(projectilegameObject);

            return true;
        }

        public void SetFacingRight(bool _FacingRight)
        {
            FacingRight = _FacingRight;
        }

        public virtual void StartProjectile(AttacksConfig.Projectile _projectileConfig, IWeaponHitboxOwner _parent)
        {
            // Buffs are restarted before anything else, and on first use this also runs the lazy
            // component lookup.
            InitBuffs();

            this.projectileConfig_ = _projectileConfig;
            // Initial side
            FacingRight = (_parent.GetForward().z > 0.0f);
            // Parent is the owner.
            Owner = _parent;

            // The faction is taken from the parent once here and then drives every enemy check and
            // is serialized as Mood.
            Mood = _parent.Faction();

            // Handle initial position and rotation
            var position = _parent.GetPosition();
            // Facing right needs the parent's forward z to be strictly positive, so z equal to 0
            // counts as left. For a left-facing parent the config offset is mirrored in x and z
            // but not y: an offset of (1, 2, 3) becomes (-1, 2, -3) and the transform turns 180
            // degrees about the vertical axis; a right-facing parent keeps the offset and the
            // identity rotation.
            var localPos = _projectileConfig.Position;
            if (!FacingRight)
            {
                localPos.z = -localPos.z;
                localPos.x = -localPos.x;
                // @see GameCharacter.FaceTo()
                transform.rotation = Quaternion.Euler(Vector2.up * 180.0f);
            }
            else
            {
                transform.rotation = Quaternion.identity;
            }
            // The offset is added to the parent's position in world space; it is not rotated by
            // the parent's transform.
            transform.position = position + localPos;

            HorizontalAngle = _projectileConfig.HorizontalAngle;
            Speed = _projectileConfig.Speed;
            DestroyOnTarget = _projectileConfig.DestroyOnTarget;
            DestroyOnTargetAfterParry = _projectileConfig.DestroyOnTargetAfterParry;
            DestroyOnWall = _projectileConfig.DestroyOnWall;
            HitEnemy = _projectileConfig.HitEnemy;
            HitAlly = _projectileConfig.HitAlly;

            // Runs once all flags are copied, so an override sees their final values.
            SetWeaponHitboxOwner();

            // Activation comes last, after position, rotation and flags are in place.
            MassUtils.SetActive(gameObject, true);
        }

        #endregion // Projectile Spawn

        #region Movement

        public virtual void ChangeSpeed(float speed, float angle)
        {
        }

        public virtual void SetSpeedForward(float speed)
        {
        }

        // All instances of classes derived from Projectile call this one.
        public void Update()
        {
            // Order per frame: the derived movement step, then buffs, then the shared update
            // actions, all with the same frame delta.
            DoUpdate(Time.deltaTime);
            DoUpdateBuffs(Time.deltaTime);
            DoUpdateActions();
        }

        // Us collision event (trigger = true in collider config).
        // We use 2 different for differents behaviours.
        public void OnTriggerEnter(Collider other)
        {
            // Unity still delivers trigger and collision messages to disabled components, so this
            // check keeps a disabled projectile from reacting.
            if (!enabled)
            {
                return;
            }
            DoTriggerEnter(other);
        }

        // US collision event (trigger = false in collider config).
        public void OnCollisionEnter(Collision other)
        {
            if (!enabled)
            {
                return;
            }
            DoCollisionEnter(other);
        }

        protected virtual void DoTriggerEnter(Collider other)
        {
        }

        protected virtual void DoCollisionEnter(Collision other)
        {
        }

        public virtual void DoUpdate(float _time)
        {
        }

        public virtual void DoUpdateActions()
        {
            // The delegate is static, so each registered action runs once per projectile per
            // frame, with that projectile passed in.
            updateAction_?.Invoke(this);
        }

        public static void RegisterUpdateAction(Action<Projectile> _event)
        {
            // Removing before adding makes registration idempotent: registering the same delegate
            // twice still invokes it only once per call.
            updateAction_ -= _event;
            updateAction_ += _event;
        }

        public static void UnregisterUpdateAction(Action<Projectile> _event)
        {
            updateAction_ -= _event;
        }

        #endregion Movement

        // virtuals

        public virtual bool CheckHit(WeaponHitbox WeaponHitBox, int checkNumber)
        {
            // The base accepts every hitbox check; derived classes may filter by hitbox or check
            // number.
            return true;
        }

        #region IWeaponHitboxOwner

        NetworkObject networkObject_;
        public NetworkObject GetNetworkObject()
        {
            // The first access to any cached component runs the shared lookup.
            if (!initializedComponents)
            {
                InitializeComponents();
            }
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

        public virtual float GetAttackTimerFromAttackStart()
        {
            return 0.0f;
        }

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

        #region GetInfo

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
            // The hit normal is the transform's up axis.
            return transform.up;
        }

        //! Face to target.
        public virtual bool FaceTarget(IWeaponHitboxOwner Target)
        {
            return false;
        }

        //! Finisher
        public float FinisherHealthPerKill()
        {
            return 0.0f;
        }

        //! Rage
        public float RagePerDamageMultiplier()
        {
            return 1.0f;
        }

        #endregion

        #region Events

        // Common Events

        // Basic HitTarget event if _parent is not a GameCharacter.
        public virtual void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
            // Called from projectiles.
            GameCharacterOwnerEventHitTarget(Target, damage);
        }

        public void GameCharacterOwnerEventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
            // Update owner.
            if (Owner != null)
            {
                // Walks up through projectile owners until a GameCharacter is found: if projectile
                // B was spawned by projectile A, which was spawned by character C, parent moves
                // from A to A's owner C and C is credited. The walk ends without credit when an
                // owner is null or is neither a projectile nor a character.
                IWeaponHitboxOwner parent = Owner;
                GameCharacter owner = parent as GameCharacter;
                while (owner == null)
                {
                    var ownerAsProjectile = parent as Projectile;
                    if (ownerAsProjectile != null)
                    {
                        parent = ownerAsProjectile.Owner;
                        if (parent == null)
                        {
                            break;
                        }
                        owner = parent as GameCharacter;
                        continue;
                    }

                    owner = parent as GameCharacter;
                    break;
                }
                if (owner != null)
                {
                    // The projectile passed on is this one, not any intermediate projectile that
                    // led to the character.
                    owner.EventHitTargetWithProjectile(this, Target, damage);
                }
            }
        }

        public virtual bool IsAlive()
        {
            return true;
        }

        public virtual bool IsActive()
        {
            return true;
        }

        //! Get the velocity.
        public virtual Vector3 GetVelocity()
        {
            // The base reports zero velocity.
            return Vector3.zero;
        }

        public virtual bool CanBeParriedBy(IWeaponHitboxOwner target)
        {
            // Parrying needs all three conditions; the base makes alive and active always true, so
            // faction alone decides unless a derived class overrides them.
            return IsAlive() && IsActive() && IsEnemy(target);
        }

        public virtual void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
        }

        public virtual bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox)
        {
            // The decision uses the incoming hitbox's HitEnemy and HitAlly flags, not this
            // projectile's: when the target is an enemy of this faction the hitbox must allow
            // enemy hits, otherwise it must allow ally hits.
            bool IsEnemy = GameCharacter.IsEnemy(Mood, Target);
            if ((IsEnemy && WeaponHitBox.HitEnemy) ||
                (!IsEnemy && WeaponHitBox.HitAlly))
            {
                return true;
            }
            return false;
        }

        #endregion // Events

        // Is _position on the right side of transform?
        public bool IsOnRightSide(Vector3 _position)
        {
            // Right means greater z, matching how FacingRight comes from a positive forward z; an
            // equal z counts as not right.
            return _position.z > GetPosition().z;
        }

        // Is _position on the right side of _targetPosition?
        public bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
        {
            return _position.z > _targetPosition.z;
        }

        #region Hit and Parry

        public virtual bool IsEnemy(IFactionMember _factionMember)
        {
            // Uses the faction stored at start or read from the network.
            return GameCharacter.IsEnemy(Mood, _factionMember);
        }

        #endregion // Hit and Parry

        #region IFactionMember

        public GameCharacter.PlayerMood Faction()
        {
            return Mood;
        }

        #endregion // IFactionMember

        #endregion // IWeaponHitboxOwner

        #region IBuffTarget

        BuffComponent buffComponent_;
        public BuffComponent buffComponent
        {
            get
            {
                if (!initializedComponents)
                {
                    InitializeComponents();
                }
                return buffComponent_;
            }
        }

        SolvaVo.Networking.NetworkChild networkChild_;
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
        /// Set by the first lookup; after that the accessors trust the cache and never search
        /// again, so a component added after first access is not picked up.
        /// </summary>
        bool initializedComponents = false;

        public void InitializeComponents()
        {
            // Each field is looked up only while still null, so calling this again keeps existing
            // references.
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

        public void InitBuffs()
        {
            var buffcomponent = this.buffComponent;
            if (buffcomponent != null)
            {
                // Buffs restart with true here, while DestroyBuffs passes false on release; with
                // no BuffComponent both do nothing.
                buffcomponent.OnRestart(true);
            }
        }

        public void DoUpdateBuffs(float _time)
        {
            var buffcomponent = this.buffComponent;
            if (buffcomponent != null)
            {
                buffcomponent.DoUpdate(_time);
            }
        }

        public void DoFixedUpdateBuffs(float _fixedTime)
        {
            var buffcomponent = this.buffComponent;
            if (buffcomponent != null)
            {
                buffcomponent.DoFixedUpdate(_fixedTime);
            }
        }

        public void DestroyBuffs()
        {
            var buffcomponent = this.buffComponent;
            if (buffcomponent != null)
            {
                buffcomponent.OnRestart(false);
            }
        }

        // convenience functions

        public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner)
        {
            // Without a buff component the parameter comes back unchanged, so 10 stays 10.
            var value = parameter;
            var buffcomponent = this.buffComponent;
            if (buffcomponent != null)
            {
                value = buffcomponent.ModifyFloatParameter(parameterId, value, target, owner);
            }
            return value;
        }

        /// <summary>
        /// The buff start, stop and effect members do nothing for projectiles, and AddBuffEffect
        /// returns -1 instead of an effect ID.
        /// </summary>
        public void StartBuff(int buffId)
        {
        }

        public void StopBuff(int buffId)
        {
        }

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

        #endregion // IBuffTarget

        #region FX/SFX

        [Header("Hit effect")] public HitEffect HitEffectConfig;

        public virtual void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
        {
            // Each lookup hands this projectile's HitEffectConfig to the matching HitEffect
            // helper; Priority and Value are passed by reference so the helper can update the
            // caller's current choice.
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
        #endregion // FX/SFX

        #region IInitializer

        public void Preload()
        {
        }

        public virtual void Initialize()
        {
        }

        public void DestroyGameObject(bool immediate)
        {
            // Offline objects use server-only sync and networked ones sync from server and client;
            // if the network destroy returns false, the object is released locally instead.
            var syncType = IsOffline() ? SynchronizationType.FromServerOnly : SynchronizationType.FromServerAndClient;
            if (!NetworkDestroyGameObject(syncType, gameObject, immediate, true))
            {
                SynchronizeDestroyGameObject(immediate);
            }
        }

        // Used for Release all PreloadManager
        public bool IsReleasedOnce
        {
            get;
            set;
        }

        #region Destroy

        public void SynchronizeDestroyGameObject(bool immediate)
        {
            // Unity's overloaded null check returns early for an already destroyed component;
            // buffs are reset before the game object check, and the pool release then runs
            // whatever state the buffs were in.
            if (this == null)
            {
                return;
            }
            DestroyBuffs();
            if (gameObject == null)
            {
                return;
            }
            // do it anyway.
            InitializerUtils.PreloadManagerRelease(this, gameObject, immediate);
        }

        #endregion // Destroy

        private void OnDestroy()
        {
            // Runs on real destruction, so the pool drops its reference to this object.
            PreloadManager.DestroyReference(gameObject);
        }

        #region Informations

        public virtual string Id()
        {
            // An empty id, an empty category and LOD 0 are the base defaults.
            return "";
        }

        public virtual int Lod()
        {
            return 0;
        }

        public virtual string DisplayCategory()
        {
            return "";
        }

        #endregion // Informations

        #endregion // IInitializer

        #region FX

        public static void PlayFx(GameObject fxGameObject)
        {
            var particleData = fxGameObject.GetComponent<FX.ParticleData>();
            // Objects without ParticleData are left alone.
            particleData?.Play();
        }

        #endregion // FX


        #region Networking

        bool netServer = false;
        bool netClient = false;

        public bool IsOffline()
        {
            // Offline means neither the server nor the client start callback has run since the
            // last network destroy.
            return !netServer && !netClient;
        }

        public void OnChildNetworkDestroy()
        {
            // Network destroy puts the projectile back into the offline state for its next reuse.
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

        public void OnChildSerializeAll(NetworkWriter writer)
        {
            // this object is inactive, don't serialize. 
            if (!gameObject.activeSelf)
            {
                // Inactive objects write nothing, and the reader skips likewise when its copy is
                // inactive, so both sides must agree on activity for the stream to line up.
                return;
            }

            // Field order here must match OnChildDeserializeAll exactly: config, owner's buff
            // network child, angle, speed, facing, mood, parry flag, then the derived hook.
            AttacksConfig.Projectile.NetworkSerialize(writer, projectileConfig_);
            // The owner is sent as the network child of its buff component; with no owner or no
            // buffs a null child is written.
            var ownerBuffs = Owner != null ? Owner.buffComponent : null;
            NetworkChild.NetworkWrite(writer, ownerBuffs != null ? ownerBuffs.NetworkChild : null);
            writer.WriteSingle(HorizontalAngle);
            writer.WriteSingle(Speed);
            writer.WriteBoolean(FacingRight);
            // Mood travels as one byte, so its enum values must fit in 0 to 255.
            writer.WriteByte((byte)Mood);
            writer.WriteBoolean(changedToParry);

            OnChildSerializeAllProjectile(writer);
        }

        public virtual void OnChildSerializeAllProjectile(NetworkWriter writer)
        {
        }

        public void OnChildSerializeDelta(NetworkWriter writer)
        {
        }

        public void OnChildDeserializeAll(NetworkReader reader)
        {
            // this object is inactive, don't deserialize anything.
            if (!gameObject.activeSelf)
            {
                return;
            }

            projectileConfig_ = AttacksConfig.Projectile.NetworkDeserialize(reader) as AttacksConfig.Projectile;
            // A null owner child leaves the current Owner as it was.
            NetworkChild _owner = NetworkChild.NetworkReadNetworkChild(reader);
            if (_owner != null)
            {
                Owner = _owner.GetComponent<IWeaponHitboxOwner>();
            }
            HorizontalAngle = reader.ReadSingle();
            Speed = reader.ReadSingle();
            FacingRight = reader.ReadBoolean();
            Mood = (GameCharacter.PlayerMood)reader.ReadByte();
            changedToParry = reader.ReadBoolean();

            OnChildDeserializeAllProjectile(reader);
        }

        public virtual void OnChildDeserializeAllProjectile(NetworkReader reader)
        {
            // Only angle, speed, facing, mood and the parry flag travel in the stream, so the base
            // hook restarts buffs and copies the destroy and hit flags from the received config;
            // an override that skips this base call leaves those flags at their previous values.
            InitBuffs();
            DestroyOnTarget = projectileConfig_.DestroyOnTarget;
            DestroyOnTargetAfterParry = projectileConfig_.DestroyOnTargetAfterParry;
            DestroyOnWall = projectileConfig_.DestroyOnWall;
            HitEnemy = projectileConfig_.HitEnemy;
            HitAlly = projectileConfig_.HitAlly;

            // As in StartProjectile, the hitbox owner is set only after the flags are in place.
            SetWeaponHitboxOwner();
        }

        public void OnChildDeserializeDelta(NetworkReader reader)
        {
        }

        #endregion // Networking
    }
}
