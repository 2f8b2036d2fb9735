/*
 * A stationary, destructible gate that other fighters can target, hit with weapons and damage,
 * while its health is kept consistent across networked peers. Hits enter through the trigger
 * callback, which registers a tagged WeaponHitbox with WeaponHitboxOwnerHitSystem. CheckHit then
 * exposes numbered stages, and its final stage applies damage. Damage becomes a new absolute HP
 * that is passed to FreeBladesNetworkPlayer, while SynchronizeHp clamps, stores and announces HP
 * to registered listeners. The server and client flags, set by the child-network callbacks, choose
 * between local execution and network routing. Full snapshots carry only HP, which also stops
 * Initialize from resetting it.
 */
using Mirror;
using System;
using System.CodeDom;
using UnityEngine;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public class SiegeGate : MonoBehaviour,
        ITargetable,
        IWeaponHitboxOwner,
        IWeaponHitTarget,
        IFactionMember,
        IBuffTarget,
        INetworkChildBehaviour,
        IInitializer,
        IHudOffset,
        IInitializedFaction,
        IHpOwnerListener,
        IHPOwnerScore,
        IHpOwner{

        /// <summary>
        /// Once true, the lazy getters stop calling InitializeComponents; it is set even when some
        /// lookups found nothing, so those references stay null until InitializeComponents is
        /// called again.
        /// </summary>
        bool initializedComponents = false;
        [Tooltip("id game charactera do użycia jako id np. w PreloadManagerze")]
        public string id;
        /// <summary>
        /// Set only in OnDestroy; the destroy methods check it so they return early for a gate
        /// Unity is already tearing down.
        /// </summary>
        bool isDestroyed = false;
        protected bool initialized = false;
        /// <summary>
        /// Set only when a full network snapshot is read and never cleared, so a snapshot that
        /// arrives before Start keeps its HP through Initialize.
        /// </summary>
        bool hpSynchronized = false;

        protected BuffComponent buffComponent_;
        /// <summary>
        /// Lazily resolved and possibly null when the object has no BuffComponent, which is why
        /// every buff method below checks the local copy for null first.
        /// </summary>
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

        protected NetworkChild networkChild_;
        public NetworkChild NetworkChild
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

        [Header("Hit effect")]
        public HitEffect HitEffectConfig;

        public GameCharacter.PlayerMood Mood;
        /// <summary>
        /// Runtime health, kept between 0 and MaxHP by SynchronizeHp; IsAlive and IsActive both
        /// reduce to HP &gt; 0, so a gate at 0 stops accepting hits and stops counting as an enemy.
        /// </summary>
        public float HP;
        public float MaxHP;
        [Tooltip("Score Per Health - tyle score za maksymalną ilość życia")]
        public int scorePerHealth;

        GameObject ITargetable.gameObject
        {
            get
            {
                return gameObject;
            }
        }

        /// <summary>
        /// Each reference is fetched only while it is still null, so a repeated call keeps
        /// references already found and retries only the missing ones.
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
                networkChild_ = GetComponent<NetworkChild>();
            }
            if (CommitmentBuffer_ == null)
            {
                CommitmentBuffer_ = GetComponent<CommitmentBuffer>();
            }
            if (AiController_ == null)
            {
                AiController_ = GetComponent<AiController>();
            }
            if (Commitment_ == null)
            {
                Commitment_ = GetComponent<Commitment>();
            }

            initializedComponents = true;
        }

        public virtual string DisplayCategory()
        {
            return displayCategory;
        }

        /// <summary>
        /// Offline, the destroy runs as local execution; otherwise it is sent to all players. When
        /// FreeBladesNetworkPlayer reports false, the gate releases itself directly through
        /// SynchronizeDestroyGameObject.
        /// </summary>
        public void DestroyGameObject(bool immediate)
        {   
            // Unity overloads == for destroyed objects, so `this == null` also catches calls made
            // on a component that has already been destroyed.
            if (isDestroyed || this == null || gameObject == null)
                return; 
            if (!FreeBladesNetworkPlayer.NetworkDestroyGameObject(IsOffline() ? SynchronizationType.LocalExecution : SynchronizationType.AllPlayers, gameObject, immediate, false))
            {
                SynchronizeDestroyGameObject(immediate);
            }
        }

        public bool IsReleasedOnce { get; set; }

        /// <summary>
        /// The gate is taken out of the targetable and faction lists, and its buffs are reset,
        /// before the object goes back to the preload manager. Pooled reuse therefore starts from a
        /// gate that is not registered anywhere.
        /// </summary>
        public void SynchronizeDestroyGameObject(bool immediate)
        {
            if (isDestroyed || this == null || gameObject == null)
                return;
            RemoveCharacter();
            InitializerUtils.PreloadManagerRelease(this, gameObject, immediate);
        }


        /// <summary>
        /// The flag is raised before RemoveCharacter so that any destroy call made during teardown
        /// returns early. RemoveCharacter runs here too, which covers destruction that bypasses
        /// SynchronizeDestroyGameObject.
        /// </summary>
        void OnDestroy()
        {
            isDestroyed = true;
            RemoveCharacter();
            PreloadManager.DestroyReference(gameObject);
        }

        /// <summary>
        /// Initialize guards itself with `initialized`, so this is a no-op if other code already
        /// initialized the gate.
        /// </summary>
        void Start()
        {
            Initialize();
        }

        /// <summary>
        /// GameManager.Init runs before the gate is added to the shared targetable and
        /// initialized-faction lists; RemoveCharacter undoes both registrations.
        /// </summary>
        void AddCharacter()
        {
            GameManager.Init();
            GameCharacter.ActionAddTargetable(this);
            GameCharacter.ActionAddInitializedFaction(this);
        }

        public void RemoveCharacter()
        {
            DestroyBuffs();
            GameCharacter.ActionRemoveTargetable(this);
            GameCharacter.ActionRemoveInitializedFaction(this);
        }

        public string Id()
        {
            return id;
        }

        public virtual int Lod()
        {
            return 0;
        }

        public bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// Runs only once. HP is reset to MaxHP here unless a network snapshot already set it, so
        /// an HP set in the inspector is overwritten at start.
        /// </summary>
        public void Initialize()
        {
            if (!initialized)
            {
                AddCharacter();
                if (!hpSynchronized)
                    HP = MaxHP;
                initialized = true;
            }
        }

        public void Preload()
        {

        }

        /// <summary>
        /// Creates no effect and returns -1; the other buff-effect hooks below are empty, so buffs
        /// act on this gate only through BuffComponent parameter modification.
        /// </summary>
        public int AddBuffEffect(FXManager.BuffEffectConfig EffectData, SFXManager.BuffSoundConfig SoundData)
        {
            return -1;
        }

        /// <summary>
        /// Makes the same OnRestart call as InitBuffs but passes false; both do nothing when no
        /// BuffComponent is attached.
        /// </summary>
        public void DestroyBuffs()
        {
            BuffComponent _buffComponent = buffComponent;
            if (_buffComponent != null)
            {
                _buffComponent.OnRestart(false);
            }
        }

        public void DoFixedUpdateBuffs(float _fixedTime)
        {
            BuffComponent _buffComponent = buffComponent;
            if (_buffComponent != null)
            {
                _buffComponent.DoFixedUpdate(_fixedTime);
            }
        }

        public void DoUpdateBuffs(float _time)
        {
            BuffComponent _buffComponent = buffComponent;
            if (_buffComponent != null)
            {
                _buffComponent.DoUpdate(_time);
            }
        }

        /// <summary>
        /// Starts from the given value and lets the BuffComponent transform it; without a component
        /// the input comes back unchanged, as in ScorePerHealth's 1.0 multiplier.
        /// </summary>
        public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner)
        {
            float newParameter = parameter;
            BuffComponent _buffComponent = buffComponent;
            if (_buffComponent != null)
            {
                newParameter = _buffComponent.ModifyFloatParameter(parameterId, newParameter, target, owner);
            }
            return newParameter;
        }


        /// <summary>
        /// Each of these hit-effect lookups forwards to the matching static HitEffect helper with
        /// this gate's HitEffectConfig; Priority and Value are passed by ref so the helper can
        /// update the caller's current choice in place.
        /// </summary>
        public void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_GuardFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        public void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_GuardSFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        public void GetHitEffect_HitFX(string key, ref int Priority, ref int Value)
        {

            HitEffect.GetHitEffect_HitFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        public void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value)
        {

            HitEffect.GetHitEffect_HitSFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        public void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_ParryFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        public void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_ParrySFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        public void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_SlashFX(HitEffectConfig, key, ref Priority, ref Value);
        }

        public void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_SlashSFX(HitEffectConfig, key, ref Priority, ref Value);
        }


        public void InitBuffs()
        {
            BuffComponent _buffComponent = buffComponent;
            if (_buffComponent != null)
            {
                _buffComponent.OnRestart(true);
            }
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

        public void StartBuff(int buffId)
        {
        }

        public void StopBuff(int buffId)
        {
        }

        public float GetHp()
        {
            return HP;
        }

        /// <summary>
        /// IsActive is defined as IsAlive, so this is effectively HP &gt; 0.
        /// </summary>
        public bool CanShowHp()
        {
            return IsAlive() && IsActive();
        }

        /// <summary>
        /// The argument is the new absolute HP, not an amount to subtract; AddDamage passes HP -
        /// damage. Offline it runs as local execution, otherwise it is routed with the Server sync
        /// type.
        /// </summary>
        public void SetHpDamage(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            FreeBladesNetworkPlayer.SiegeGateSyncHp(IsOffline() ? SynchronizationType.LocalExecution : SynchronizationType.Server, this, hp, HpChangeType);
        }

        /// <summary>
        /// Clamping example with MaxHP 1000: hp 1200 stores 1000, hp 400 stores 400, and hp -50
        /// stores 0. A NaN fails both comparisons and also stores 0. Listeners always receive the
        /// clamped value.
        /// </summary>
        public void SynchronizeHp(float hp, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            if (hp > MaxHP)
                HP = MaxHP;
            else if (hp > 0.0f)
                HP = hp;
            else
                HP = 0.0f;
            ActionSetHealth(HP, HpChangeType);
        }

        public float GetMaxHp()
        {
            return MaxHP;
        }

        /// <summary>
        /// The base score is multiplied by the buff multiplier and truncated toward zero. For
        /// example, 150 × 1.33 = 199.5 gives 199, and with no BuffComponent 150 stays 150.
        /// </summary>
        public int ScorePerHealth()
        {
            return (int)(scorePerHealth * GetBuffModifyFloatParameter(BuffParameter.ScorePerHealth, 1.0f, this, this));
        }

        /// <summary>
        /// Invoked only from SynchronizeHp, after HP has been clamped and stored.
        /// </summary>
        private Action<float, HpChangeTypes> actionSetHealth_;
        private void ActionSetHealth(float health, HpChangeTypes HpChangeType = HpChangeTypes.Standard)
        {
            if (actionSetHealth_ != null)
            {
                actionSetHealth_(health, HpChangeType);
            }
        }
        /// <summary>
        /// Removing the delegate before adding it means a delegate registered twice is still
        /// invoked once per HP change.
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
        /// Uses the same remove-then-add registration as the health listeners, so a handler runs at
        /// most once per invocation.
        /// </summary>
        private Action actionRemoveCurrentTargetable_;
        public void ActionRemoveCurrentTargetable()
        {
            if (actionRemoveCurrentTargetable_ != null)
            {
                actionRemoveCurrentTargetable_();
            }
        }
        public void RegisterActionRemoveCurrentTargetable(Action _event)
        {
            actionRemoveCurrentTargetable_ -= _event;
            actionRemoveCurrentTargetable_ += _event;
        }
        public void UnregisterActionRemoveCurrentTargetable(Action _event)
        {
            actionRemoveCurrentTargetable_ -= _event;
        }

        /// <summary>
        /// A gate at 0 HP is never an enemy of anyone, whatever its Mood.
        /// </summary>
        public bool IsEnemy(IFactionMember _factionMember)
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
        /// This is the only sync type SynchronizeCheckHit acts on; any other byte value is ignored
        /// there.
        /// </summary>
        public const byte CheckHitSyncTypeStandard = 0;
        /// <summary>
        /// A missing hitbox or owner rejects the hit. The attacking owner then decides through
        /// CanBeHitByWeaponHitbox with this gate as target, and finally the gate must still be
        /// alive.
        /// </summary>
        public virtual bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            if (LastDamageHitbox == null || LastDamageHitbox.Owner == null)
                return false;
            if (!LastDamageHitbox.Owner.CanBeHitByWeaponHitbox(this, LastDamageHitbox))
                return false;
            return IsActive();
        }

        /// <summary>
        /// Damage comes from BuffComponent.GetHealthDamage. HP is only changed for nonzero damage
        /// on a living gate, but the hit-target event is sent even for zero damage. Example: HP 500
        /// and damage 600 requests HP -100, which SynchronizeHp clamps to 0.
        /// </summary>
        public float AddDamage(WeaponHitbox LastDamageHitbox)
        {
            float damage = BuffComponent.GetHealthDamage(this, LastDamageHitbox);
            if (damage != 0)
            {

                if (HP > 0.0f)
                    SetHpDamage(HP - damage, HpChangeTypes.Standard);

            }

            FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget(IsOffline() ? SynchronizationType.LocalExecution : SynchronizationType.Server, this, damage, LastDamageHitbox);
            return damage;
        }

        /// <summary>
        /// Stages are selected by checkNumber, and unknown numbers return false.
        /// </summary>
        public bool CheckHit(WeaponHitbox LastDamageHitbox, int checkNumber)
        {
            switch (checkNumber)
            {
                // On the first contact with this hitbox that CanStartHit allows, the gate is
                // recorded on the hitbox and false is returned; a repeat contact or a disallowed
                // one returns true.
                case 0:
                    {
                        if (!LastDamageHitbox.WasHited(gameObject))
                        {
                            if (CanStartHit(LastDamageHitbox))
                            {
                                LastDamageHitbox.AddToHited(gameObject);
                                return false;
                            }
                            else
                                return true;
                        }
                        return true;
                    }
                // Returns false when both the hitbox and its owner exist, and true otherwise.
                case 1:
                    {
                        if (LastDamageHitbox != null && LastDamageHitbox.Owner != null)
                            return false;
                        return true;
                    }
                case 2:
                    {
                        return false;
                    }
                case 3:
                    {

                        return false;
                    }
                // Applies damage locally and then sends the standard check-hit sync, which leads
                // to SynchronizeCheckHit showing the hit effect.
                case 4:
                    {

                        AddDamage(LastDamageHitbox);
                        FreeBladesNetworkPlayer.SiegeGateCheckHit(IsOffline() ? SynchronizationType.LocalExecution : SynchronizationType.Server, CheckHitSyncTypeStandard, this, LastDamageHitbox);
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Only the standard sync type shows the hit effect on this gate, and a null hitbox is
        /// skipped.
        /// </summary>
        public void SynchronizeCheckHit(byte syncType, WeaponHitbox LastDamageHitbox)
        {
            switch (syncType)
            {
                case CheckHitSyncTypeStandard:
                    {
                        if (LastDamageHitbox != null)
                            LastDamageHitbox.ShowFxHit(gameObject);
                        break;
                    }
            }
        }

        public void SetWeaponHitboxOwner()
        {
        }

        /// <summary>
        /// Requests a non-immediate, network-routed destroy and reports success without waiting for
        /// the result.
        /// </summary>
        public bool DestroyOwner()
        {
            DestroyGameObject(false);
            return true;
        }

        public void EnablePlayerComboStateHit()
        {
        }

        public void SynchronizeEnablePlayerComboStateHit()
        {

        }

        /// <summary>
        /// Resolved lazily by InitializeComponents, like the public component properties.
        /// </summary>
        private NetworkObject networkObject_;
        public NetworkObject GetNetworkObject()
        {
            if (!initializedComponents)
            {
                InitializeComponents();
            }
            return networkObject_;
        }

        public float GetAttackTimerFromAttackStart()
        {
            return 0.0f;
        }

        public bool CanStartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
        {
            return false;
        }

        public bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
        {
            return false;
        }

        public bool CanStartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
        {
            return false;
        }

        public bool StartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
        {
            return false;
        }

        /// <summary>
        /// Here the gate is the attacker, judging its own hitbox against Target. An enemy target is
        /// hit only if HitEnemy is set, and a non-enemy only if HitAlly is set; a dead gate hits
        /// nothing.
        /// </summary>
        public bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox)
        {
            if (!IsActive())
                return false;
            bool isEnemy = GameCharacter.IsEnemy(Mood, Target);
            if ((isEnemy && WeaponHitBox.HitEnemy) || (!isEnemy && WeaponHitBox.HitAlly))
                return true;
            return false;
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        public Vector3 GetForward()
        {
            return transform.forward;
        }

        public Vector3 GetRight()
        {
            return transform.right;
        }

        public virtual Vector3 GetHitNormal()
        {
            return transform.up;
        }

        public bool FaceTarget(IWeaponHitboxOwner Target)
        {
            return false;
        }

        public void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
        }

        public float FinisherHealthPerKill()
        {
            return 0.0f;
        }

        public float RagePerDamageMultiplier()
        {
            return 1.0f;
        }

        public void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
        }

        /// <summary>
        /// Exactly 0 HP counts as dead, and SynchronizeHp maps every non-positive value to 0.
        /// </summary>
        public bool IsAlive()
        {
            return HP > 0.0f;
        }

        public bool IsActive()
        {
            return IsAlive();
        }

        public Hud.GcHudTypes GcHudType;
        [Tooltip("Override paska zycia")]
        public GameObject GcHudOverride;
        [Tooltip("Nazwa wyświetlana podczas mówienia")]
        public MassTextId talkName;
        public Sprite UiAvatar;
        public Sprite UiAvatarInactive;

        public Hud.GcHudTypes HudType()
        {
            return GcHudType;
        }

        public GameObject GameCharacterHudOverride()
        {
            return GcHudOverride;
        }

        /// <summary>
        /// The text id is initialized on every call before its text is read.
        /// </summary>
        public string GetName()
        {
            talkName.Init();
            return talkName.Text();
        }

        public Sprite GetUiAvatar()
        {
            return UiAvatar;
        }

        public Sprite GetUiAvatarInactive()
        {
            return UiAvatarInactive;
        }

        public bool CanShowParryFinisherStagger()
        {
            return false;
        }

        private CommitmentBuffer CommitmentBuffer_;
        private AiController AiController_;
        private Commitment Commitment_;

        public CommitmentBuffer CommitmentBuffer
        {
            get
            {
                if (!initializedComponents)
                {
                    InitializeComponents();
                }
                return CommitmentBuffer_;
            }
        }

        public AiController AiController
        {
            get
            {
                if (!initializedComponents)
                {
                    InitializeComponents();
                }
                return AiController_;
            }
        }

        public Commitment Commitment
        {
            get
            {
                if (!initializedComponents)
                {
                    InitializeComponents();
                }
                return Commitment_;
            }
        }

        /// <summary>
        /// These commitment values fall back to 0 when no Commitment component is attached.
        /// </summary>
        public int CommitmentWait
        {
            get
            {
                Commitment _commitment = Commitment;
                if (_commitment != null)
                {
                    return _commitment.GetCommitmentWait();
                }
                return 0;
            }
        }

        public int CommitmentAttack
        {
            get
            {
                Commitment _commitment = Commitment;
                if (_commitment != null)
                {
                    return _commitment.GetCommitmentAttack();
                }
                return 0;
            }
        }

        public int CommitmentAttackSupport
        {
            get
            {
                Commitment _commitment = Commitment;
                if (_commitment != null)
                {
                    return _commitment.GetCommitmentAttackSupport();
                }
                return 0;
            }
        }

        public Vector3 GetCenterPosition()
        {
            return transform.position;
        }

        public Vector3 GetGroundPosition()
        {
            return transform.position;
        }

        public Vector3 GetGroundNormal()
        {
            return Vector3.up;
        }

        private Vector3 cachedGroundPosition;
        private int lastCachedGroundPositionFrame;
        /// <summary>
        /// The ground position is recomputed at most once per Time.frameCount, and every other call
        /// in the same frame returns the stored vector.
        /// </summary>
        public Vector3 GetCachedGroundPosition()
        {
            if (lastCachedGroundPositionFrame != Time.frameCount)
            {
                lastCachedGroundPositionFrame = Time.frameCount;
                cachedGroundPosition = GetGroundPosition();
            }
            return cachedGroundPosition;
        }

        private Vector3 cachedPosition;
        private int lastCachedPositionFrame;
        /// <summary>
        /// Same caching as above, but keyed on a frame counter supplied by the caller instead of
        /// Time.frameCount.
        /// </summary>
        public Vector3 GetCachedPosition(int timeFrameCount)
        {
            if (lastCachedPositionFrame != timeFrameCount)
            {
                lastCachedPositionFrame = timeFrameCount;
                cachedPosition = GetPosition();
            }
            return cachedPosition;
        }

        public Vector3 GetCharacterColliderCenter()
        {
            return Vector3.zero;
        }

        public float GetCharacterColliderRadius()
        {
            return 0.0f;
        }

        public float GetCharacterColliderHeight()
        {
            return 0.0f;
        }

        public Vector3 GetCharacterColliderPosition()
        {
            return Vector3.zero;
        }

        public Vector3 GetVelocity()
        {
            return Vector3.zero;
        }

        public bool IsFacingRight()
        {
            return true;
        }

        public void EnableControl(bool reset = false)
        {
        }

        public void DisableControl()
        {
        }

        public bool IsAiEnabled()
        {
            return false;
        }

        public bool IsAlwaysAttacking()
        {
            return false;
        }

        /// <summary>
        /// The ground position here is the transform position, so a gate at y = 2 with offset 1.5
        /// gives a camera point at y = 3.5.
        /// </summary>
        public Vector3 GetCameraPosition(float _cameraOffsetY)
        {
            Vector3 position = GetGroundPosition();
            position.y += _cameraOffsetY;
            return position;
        }

        public bool CanBeControlled()
        {
            return false;
        }

        public bool CanBeMovedByController()
        {
            return false;
        }

        public float GetHeight()
        {
            return 0.0f;
        }

        [Tooltip("Priorytet - przeciwnicy go używają do wyszukiwania")]
        public int priority;
        public virtual int GetPriority()
        {
            return priority;
        }
        public bool IgnorePriority()
        {
            return false;
        }

        [Tooltip("collider dla uderzeń")]
        public Collider bodyCollider;
        /// <summary>
        /// The offset is measured from the nearest point on bodyCollider, which must be assigned.
        /// It is turned into gate-local axes, which applies rotation and scale, and each absolute
        /// component is compared with area. Example: a local offset (0.5, 0, 2) against area (1, 1,
        /// 1) fails on z. A point inside the collider gives a zero offset and passes.
        /// </summary>
        public bool IsInArea(Vector3 _position, Vector3 area)
        {
            Vector3 localTargetPosition = transform.InverseTransformVector(_position - bodyCollider.ClosestPoint(_position));
            if (Mathf.Abs(localTargetPosition.x) > area.x)
                return false;
            if (Mathf.Abs(localTargetPosition.y) > area.y)
                return false;
            if (Mathf.Abs(localTargetPosition.z) > area.z)
                return false;
            return true;
        }

        /// <summary>
        /// The test is whether the offset lies along the gate's local +z (forward) axis; a point
        /// exactly on the plane returns false.
        /// </summary>
        public bool IsOnRightSide(Vector3 _position)
        {
            return transform.InverseTransformVector(_position - GetPosition()).z > 0.0f;
        }

        public bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
        {
            return transform.InverseTransformVector(_position - _targetPosition).z > 0.0f;
        }

        /// <summary>
        /// Unity still delivers trigger messages to disabled behaviours, so the enabled check is
        /// what stops a disabled gate from registering hits.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (!enabled)
                return;
            DoTriggerEnter(other);
        }

        /// <summary>
        /// Only colliders tagged HitCollider that carry a WeaponHitbox are registered, and dead
        /// gates ignore them. From there the hit system drives the rest of the hit.
        /// </summary>
        public virtual void DoTriggerEnter(Collider other)
        {
            if (!IsActive())
                return;
            if (other.gameObject.CompareTag("HitCollider"))
            {
                WeaponHitbox _hitbox = other.gameObject.GetComponent<WeaponHitbox>();

                if (!_hitbox) return;

                WeaponHitboxOwnerHitSystem.Register(this, _hitbox);
            }
        }

        [Tooltip("Offsety dla Huda do podpinania np. dynamic hud elements")]
        public HudOffset[] hudOffsets;
        /// <summary>
        /// An id that is negative, too large or without an array returns Vector3.zero. For example,
        /// id 1 with a one-element array gives zero. Otherwise the offset is added to the pivot's
        /// world position, or to the gate position when no pivot is set.
        /// </summary>
        public Vector3 GetHudOffset(int offsetId)
        {
            if (hudOffsets == null || offsetId < 0 || offsetId >= hudOffsets.Length)
                return Vector3.zero;
            if (hudOffsets[offsetId].offsetPivot == null)
                return GetPosition() + hudOffsets[offsetId].offset;
            return hudOffsets[offsetId].offsetPivot.transform.position + hudOffsets[offsetId].offset;
        }

        /// <summary>
        /// IsActive already implies IsAlive, so this is an enemy-faction gate with HP above 0.
        /// </summary>
        public bool IsEnemyCounted()
        {
            return Faction() == GameCharacter.PlayerMood.Enemy && IsActive() && IsAlive();
        }

        [System.Serializable]
        public class HudOffset
        {
            [Tooltip("Offset transform nadpisuje położenie gracza jak nie jest null")]
            public Transform offsetPivot;
            [Tooltip("Offset względem położenia postaci")]
            public Vector3 offset;
        }

        /// <summary>
        /// caotegory id, kateroria do której wrzucić dany id podczas wyświetlania: przykładowo: "Oni_pawns/", można wrzucić kilka / do zagłębień
        /// </summary>
        [Tooltip("caotegory id, kateroria do której wrzucić dany id podczas wyświetlania: przykładowo: 'Oni_pawns/', można wrzucić kilka / do zagłębień")]
        public string displayCategory = "Boss/";

        /// <summary>
        /// Set by the child-network start callbacks; IsOffline is true only while both are false,
        /// and in that case every sync call runs as local execution.
        /// </summary>
        private bool netServer = false;
        private bool netClient = false;
        public bool IsOffline()
        {
            return !netServer && !netClient;
        }


        #region child network behaviour
        /// <summary>
        /// Resetting both flags makes later HP changes and destroys run locally instead of being
        /// routed over the network.
        /// </summary>
        public void OnChildNetworkDestroy()
        {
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

        /// <summary>
        /// Always false, so no delta data is produced, which matches the empty delta serialize and
        /// deserialize methods.
        /// </summary>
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

        /// <summary>
        /// The full snapshot is one float of HP, and OnChildDeserializeAll must read exactly that
        /// and nothing more to keep the reader aligned.
        /// </summary>
        public void OnChildSerializeAll(NetworkWriter writer)
        {
            writer.WriteSingle(HP);
        }

        public void OnChildSerializeDelta(NetworkWriter writer)
        {
        }

        /// <summary>
        /// The flag is set before applying HP so that a later Initialize keeps the received value.
        /// The value is clamped like any other HP, and listeners get HpChangeTypes.Reset.
        /// </summary>
        public void OnChildDeserializeAll(NetworkReader reader)
        {
            hpSynchronized = true;
            SynchronizeHp(reader.ReadSingle(), HpChangeTypes.Reset);
        }

        public void OnChildDeserializeDelta(NetworkReader reader)
        {
        }

		#endregion
	}
}
