/*
 * Describes one hit on a character, a base class for the hittable child parts of a GameCharacter,
 * and an abstract contract for placing AI attackers around a target. A RecordHit is filled step by
 * step through its Record/Set methods. OnSerialize then writes it for the network, and
 * OnDeserialize reads it back in the same field order. GameCharacterPart takes trigger contacts
 * with weapon hitboxes and registers them with WeaponHitboxOwnerHitSystem. Its CheckHit picks an
 * outcome by sync type and broadcasts it through FreeBladesNetworkPlayer, and SynchronizeCheckHit
 * replays that outcome as parries, staggers and hit effects. Offline state comes from the network
 * child callbacks, and buff access lazily caches sibling components.
 */
using SolvaVo.Networking;
using Mirror;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem.HID;



namespace SolvaVo.FreeBlades
{
    public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser , ITalkTarget, ICollectableSpawner
    {

        public partial struct RecordHit
        {
            /// <summary>
            /// Set only by RecordStopFrame. OnSerialize and OnDeserialize skip this field, so a
            /// record read from the network always has it at 0.
            /// </summary>
            public float stopframeSetMultiply;

            /// <summary>
            /// The write order is the wire format. OnDeserialize must read the same types in
            /// exactly this order, so any field added, removed or retyped here must be changed at
            /// the matching position there too.
            /// </summary>
            public void OnSerialize(NetworkWriter networkWriter)
            {
                networkWriter.WriteSingle(hitDirection);
                networkWriter.WriteInt32(bloodId);
                networkWriter.WriteInt32(bloodGroup);
                networkWriter.WriteVector3(bloodPosition);
                networkWriter.WriteQuaternion(bloodRotation);
                networkWriter.WriteBoolean(bloodIsForward);

                // Written as a single byte, so only hit states 0 to 255 can be sent.
                networkWriter.WriteByte(hitState);
                networkWriter.WriteSingle(stopframe);
                networkWriter.WriteSingle(stopframeKnockdown);
                networkWriter.WriteSingle(stopframeWait);
                networkWriter.WriteSingle(stopframeWaitKnockdown);
                networkWriter.WriteBoolean(stopframeIgnorePhysics);

                networkWriter.WriteSingle(Force);
                networkWriter.WriteSingle(ForceUp);
                networkWriter.WriteSingle(ForceMax);
                networkWriter.WriteBoolean(ForcePositive);
                networkWriter.WriteBoolean(KnockdownPositiveDir);
                networkWriter.WriteBoolean(KnockdownLaunch);
                networkWriter.WriteBoolean(KnockdownTwirl);
                networkWriter.WriteSingle(Stagger_Move);
                networkWriter.WriteVector3(position);
                networkWriter.WriteInt32(HitSFXid_hit);
                networkWriter.WriteSingle(KnockdownStayTime);
                networkWriter.WriteBoolean(startFsmStagger);
            }



            /// <summary>
            /// Object initializer members are evaluated in the order they are written, so each
            /// reader call consumes the value that OnSerialize wrote at that position.
            /// </summary>
            public static RecordHit OnDeserialize(NetworkReader networkReader)
            {
                return new RecordHit
                {
                    hitDirection = networkReader.ReadSingle(),
                    bloodId = networkReader.ReadInt32(),
                    bloodGroup = networkReader.ReadInt32(),
                    bloodPosition = networkReader.ReadVector3(),
                    bloodRotation = networkReader.ReadQuaternion(),
                    bloodIsForward = networkReader.ReadBoolean(),

                    hitState = networkReader.ReadByte(),
                    stopframe = networkReader.ReadSingle(),
                    stopframeKnockdown = networkReader.ReadSingle(),
                    stopframeWait = networkReader.ReadSingle(),
                    stopframeWaitKnockdown = networkReader.ReadSingle(),
                    stopframeIgnorePhysics = networkReader.ReadBoolean(),

                    Force = networkReader.ReadSingle(),
                    ForceUp = networkReader.ReadSingle(),
                    ForceMax = networkReader.ReadSingle(),
                    ForcePositive = networkReader.ReadBoolean(),
                    KnockdownPositiveDir = networkReader.ReadBoolean(),
                    KnockdownLaunch = networkReader.ReadBoolean(),
                    KnockdownTwirl = networkReader.ReadBoolean(),
                    Stagger_Move = networkReader.ReadSingle(),
                    position = networkReader.ReadVector3(),
                    HitSFXid_hit = networkReader.ReadInt32(),
                    KnockdownStayTime = networkReader.ReadSingle(),
                    startFsmStagger = networkReader.ReadBoolean()

                };
            }

            public void UpdateHitDirection(float _hitDirection)
            {
                hitDirection = _hitDirection;
            }

            /// <summary>
            /// Sets the blood effect placement and the hit sound id together. A caller that only
            /// wants sound still overwrites the blood fields.
            /// </summary>
            public void ShowHitFxBlood(int _bloodId, int _bloodGroup, Vector3 _bloodPosition, Quaternion _bloodRotation, bool _bloodIsForward, int _HitSFXid_hit)
            {
                bloodId = _bloodId;
                bloodGroup = _bloodGroup;
                bloodPosition = _bloodPosition;
                bloodRotation = _bloodRotation;
                bloodIsForward = _bloodIsForward;
                HitSFXid_hit = _HitSFXid_hit;
            }

            public void RecordHitState(byte _hitState)
            {
                hitState = _hitState;
            }

            /// <summary>
            /// Stores all stop-frame timings at once. The last argument goes into
            /// stopframeSetMultiply, which is kept locally and never sent.
            /// </summary>
            public void RecordStopFrame(float _stopframe, float _stopframeKnockdown, float _stopframeWait, float _stopframeWaitKnockdown, bool _stopframeIgnorePhysics, float _stopframeSetMultiply)
            {
                this.stopframe = _stopframe;
                this.stopframeKnockdown = _stopframeKnockdown;
                this.stopframeWait = _stopframeWait;
                this.stopframeWaitKnockdown = _stopframeWaitKnockdown;
                stopframeIgnorePhysics = _stopframeIgnorePhysics;
                stopframeSetMultiply = _stopframeSetMultiply;
            }
            /// <summary>
            /// Takes a snapshot of the character's knockback values and current position when
            /// called. Later changes to the character do not reach this record, so call it after
            /// those values are set for the current hit.
            /// </summary>
            public void SetHitData(GameCharacter gameCharacter)
            {
                Force = gameCharacter.Force;
                ForceUp = gameCharacter.ForceUp;
                ForceMax = gameCharacter.ForceMax;
                ForcePositive = gameCharacter.ForcePositive;
                KnockdownPositiveDir = gameCharacter.KnockdownPositiveDir;
                KnockdownLaunch = gameCharacter.KnockdownLaunch;
                KnockdownTwirl = gameCharacter.KnockdownTwirl;
                Stagger_Move = gameCharacter.Stagger_Move;
                position = gameCharacter.GetPosition();
                KnockdownStayTime = gameCharacter.KnockdownStayTime;
            }
            /// <summary>
            /// Puts the ids back to -1 and the other listed values to 0 or false. bloodGroup,
            /// bloodPosition, bloodRotation, bloodIsForward, position and stopframeSetMultiply are
            /// not touched, so they keep whatever was last written until overwritten.
            /// </summary>
            public void Reset()
            {
                hitDirection = 0;

                Force = 0;
                ForceUp = 0;
                ForceMax = 0;
                ForcePositive = false;
                KnockdownPositiveDir = false;
                KnockdownLaunch = false;
                KnockdownTwirl = false;
                Stagger_Move = 0;
                KnockdownStayTime = 0;
                bloodId = -1;
                hitState = 0;
                stopframe = 0;
                stopframeKnockdown = 0;
                stopframeWait = 0;
                stopframeWaitKnockdown = 0;
                stopframeIgnorePhysics = false;
                HitSFXid_hit = -1;
                startFsmStagger = false;
            }
           /// <summary>
           /// The parameter has the same name as the field, so the assignment needs this to target
           /// the field.
           /// </summary>
           public void RecordStartFsmStateStagger(bool startFsmStagger)
            {
                this.startFsmStagger = startFsmStagger;
            }

            /// <summary>
            /// Sends only when the character reports IsNetworkGameCharacter. An offline character
            /// does nothing here, and the record is passed to networkGameCharacter as it stands.
            /// </summary>
            public void NetworkSendRecordHit(GameCharacter gameCharacter, IWeaponHitboxOwner Attacker)
            {
                if (gameCharacter.IsNetworkGameCharacter())
                {
                    gameCharacter.networkGameCharacter.NetworkGameCharacterSendRecordHit(this);
                }
            }
        }

        /// <summary>
        /// Serializable, so Unity shows and stores it as a nested block in the inspector of the
        /// owning component.
        /// </summary>
        [Serializable]
        public class HudOffset
        {
            [Tooltip("Offset transform nadpisuje położenie gracza jak nie jest null")]
            public Transform offsetPivot;

            [Tooltip("Offset względem położenia postaci")]
            public Vector3 offset;
        }
        /// <summary>
        /// A value type, so assigning or returning it copies every field. Changing a copy does not
        /// change the stored attack.
        /// </summary>
        public struct ActiveAttack
        {
            public int AttackId;
            public int HitId;
            public int ProjectileId;
            public int HitForceId;
            public float HitTime;

            public float Angle;

            public float ComboHitTime;

            public float MoveTime;

            public float JumpTime;

            public float NewComboTime;

            public float EvadeTime;
            public float GuardTime;

            public bool ExitCrossfade;
        }

        /// <summary>
        /// Values are explicit and spaced by ten, so numbers already stored or sent stay valid if
        /// members are reordered or new phases are added between them.
        /// </summary>
        public enum KnockdownPhase
        {
            Start = 0,
            Land = 10,
            GetUp = 20,
            None = 30,
        }

        /// <summary>
        /// The first four members take the implicit values 0 to 3, in declaration order.
        /// </summary>
        public enum PlayerMood
        {
            Player,
            Neutral,
            Ally,
            Enemy,
            // The heroes' side as the style listeners name it; same value as Player, so the
            // 4x4 IsEnemyArray still covers every mood.
            Friendly = Player,
        }
    }

    /// <summary>
    /// Base for a component that belongs to a GameCharacter and can both carry weapon hitboxes and
    /// be hit. Most virtual members refuse or do nothing by default. Because IsActive returns
    /// false, a part that does not override it ignores trigger contacts, fails CanStartHit and
    /// never counts anyone as an enemy.
    /// </summary>
    public abstract class GameCharacterPart<T> : MonoBehaviour, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour where T : GameCharacter
    {
        /// <summary>
        /// Must be assigned through SetOwner before Faction or GetNetworkObject is used, because
        /// both call straight into it.
        /// </summary>
        [Tooltip("Owner danej części GameCharacter")]
        protected T Owner;

        /// <summary>
        /// Sync type bytes shared by CheckHit, SynchronizeCheckHit and the network call that
        /// carries the chosen outcome to other peers.
        /// </summary>
        public const byte CheckHitSyncTypeStandard = 0;
        public const byte CheckHitSyncTypeParryStandard = 1;
        public const byte CheckHitSyncTypeParryFinisher = 2;
        public void SetOwner(T Owner)
        {
            this.Owner = Owner;
        }

        /// <summary>
        /// Unity messages stay private and forward to virtual hooks, so subclasses can extend them
        /// without redeclaring the Unity methods.
        /// </summary>
        private void OnEnable()
        {
            DoOnEnable();
        }

        private void OnDisable()
        {
            DoOnDisable();
        }

        private void OnDestroy()
        {
            DoOnDestroy();
        }


        protected virtual void DoOnEnable() { }
        protected virtual void DoOnDisable() { }
        protected virtual void DoOnDestroy() { }

        public virtual bool IsActive()
        {
            return false;
        }

        public virtual bool IsAlive()
        {
            return false;
        }
        /// <summary>
        /// Refuses a hit in four cases: the hitbox or its owner is missing, the hitbox belongs to
        /// this part's own character, the attacker's CanBeHitByWeaponHitbox rejects this part, or
        /// this part is inactive. The attacker check passes this part as the target, so faction and
        /// HitEnemy/HitAlly rules are applied from the attacker's side.
        /// </summary>
        public virtual bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            if (LastDamageHitbox == null || LastDamageHitbox.Owner == null)
            {
                return false;
            }

            // Owner is cast to the interface so the comparison is a reference check against the
            // hitbox's owner.
            if (LastDamageHitbox.Owner == (IWeaponHitboxOwner)Owner)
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

        public virtual void AddDamage(WeaponHitbox LastDamageHitbox)
        {

        }

        /// <summary>
        /// Unity also sends trigger messages to disabled components, so the enabled check keeps a
        /// disabled part from registering hits.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (enabled == false)
            {
                return;
            }
            DoTriggerEnter(other);
        }

        /// <summary>
        /// Returns true when the part is inactive or a hitbox was registered, and false when the
        /// collider is not tagged HitCollider or carries no WeaponHitbox. OnTriggerEnter ignores
        /// the result, so it only matters to overriding or external callers.
        /// </summary>
        public virtual bool DoTriggerEnter(Collider other)
        {

            if (IsActive() == false)
            {
                return true;
            }
            if (other.gameObject.CompareTag("HitCollider"))
            {
                WeaponHitbox weaponHitBox = other.gameObject.GetComponent<WeaponHitbox>();

                if (weaponHitBox == null)
                {
                    return false;
                }

                WeaponHitboxOwnerHitSystem.Register(this, weaponHitBox);
                return true;

            }

            return false;
        }

        /// <summary>
        /// Here this part is the attacker and Target is the one being hit. Target must implement
        /// IFactionMember, or the cast throws. Example: for an enemy target with HitEnemy false and
        /// HitAlly true, the first test fails and the second needs a non-enemy, so the result is
        /// false.
        /// </summary>
        public virtual bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox)
        {
            if (IsActive() == false)
            {
                return false;
            }

            if ((GameCharacter.IsEnemy(Faction(), (IFactionMember)Target) && WeaponHitBox.HitEnemy) ||
                (!GameCharacter.IsEnemy(Faction(), (IFactionMember)Target) && WeaponHitBox.HitAlly))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// An inactive part never counts anyone as an enemy, whatever the factions are.
        /// </summary>
        public virtual bool IsEnemy(IFactionMember _factionMember)
        {
            if (IsActive() == false)
            {
                return false;
            }

            return GameCharacter.IsEnemy(Faction(), _factionMember);
        }

        public GameCharacter.PlayerMood Faction()
        {
            return Owner.Faction();
        }

        /// <summary>
        /// Handles one check step chosen by checkNumber; numbers not listed return false. Case 0
        /// returns false only when this call newly adds the part to the hitbox's hit list. Case 4
        /// applies damage locally and broadcasts a standard hit when CanStartHit passes, and
        /// returns true either way. Case 3 always returns false.
        /// </summary>
        public virtual bool CheckHit(WeaponHitbox LastDamageHitbox, int checkNumber)
        {
            switch (checkNumber)
            {
                case CheckHitSyncTypeStandard:
                    // WasHited/AddToHited keep one hitbox from counting the same part twice during
                    // its swing.
                    if (LastDamageHitbox.WasHited(gameObject) == false)
                    {
                        if (CanStartHit(LastDamageHitbox))
                        {
                            LastDamageHitbox.AddToHited(gameObject);
                            return false;
                        }
                        return true;
                    }
                    return true;
                // Returns false whenever the hitbox and its owner are both present, and true only
                // when one of them is missing.
                case CheckHitSyncTypeParryStandard:
                    if (LastDamageHitbox != null && LastDamageHitbox.Owner != null)
                    {
                        return false;
                    }

                    return true;
                // A finisher parry is tried before a standard one. Each one needs this part to be
                // able to start it and the attacker to be able to take the matching stagger. If
                // neither applies, the result is false.
                case CheckHitSyncTypeParryFinisher:
                    if (CanParryHit(LastDamageHitbox))
                    {

                        if (CanStartParryFinisher() && LastDamageHitbox.Owner.CanStartParryFinisherStagger(this))
                        {
                            // When offline the outcome is sent with IgnoreSynchronization;
                            // otherwise it goes to server and clients.
                            FreeBladesNetworkPlayer.GameCharacterPartCheckHit(IsOffline() ? SynchronizationType.IgnoreSynchronization : SynchronizationType.TargetServerAndClients, CheckHitSyncTypeParryFinisher, this, LastDamageHitbox);
                            return true;
                        }
                        else if (CanStartParryStandard() && LastDamageHitbox.Owner.CanStartParryStandardStagger(this))
                        {
                            FreeBladesNetworkPlayer.GameCharacterPartCheckHit(IsOffline() ? SynchronizationType.IgnoreSynchronization : SynchronizationType.TargetServerAndClients, CheckHitSyncTypeParryStandard, this, LastDamageHitbox);
                            return true;
                        }
                    }

                    return false;
                case 3:
                    {
                        return false;
                    }
                case 4:
                    {

                        if (CanStartHit(LastDamageHitbox))
                        {
                            AddDamage(LastDamageHitbox);
                            FreeBladesNetworkPlayer.GameCharacterPartCheckHit(IsOffline() ? SynchronizationType.IgnoreSynchronization : SynchronizationType.TargetServerAndClients, CheckHitSyncTypeStandard, this, LastDamageHitbox);
                            return true;
                        }

                        return true;
                    }
            }
            return false;
        }


        /// <summary>
        /// Applies a broadcast outcome. A standard hit only shows the hit effect. A parry first
        /// starts this part's parry, then staggers the attacking owner, then shows the effect.
        /// Unknown sync types are ignored.
        /// </summary>
        public void SynchronizeCheckHit(byte syncType, WeaponHitbox LastDamageHitbox)
        {
            switch (syncType)
            {
                case CheckHitSyncTypeStandard:
                    {
                        LastDamageHitbox?.ShowFxHit(gameObject);
                        break;
                    }
                case CheckHitSyncTypeParryStandard:
                    {
                        StartParryStandard();
                        LastDamageHitbox.Owner.StartParryStandardStagger(this);
                        LastDamageHitbox?.ShowFxHit(gameObject);
                        break;
                    }
                case CheckHitSyncTypeParryFinisher:
                    {
                        StartParryFinisher();
                        LastDamageHitbox.Owner.StartParryFinisherStagger(this);
                        LastDamageHitbox?.ShowFxHit(gameObject);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        public NetworkObject GetNetworkObject()
        {
            return Owner.GetNetworkObject();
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
            return 0;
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

        /// <summary>
        /// Runs only for positive damage, when the hitbox has not shown its effect yet and has hit
        /// something. The effect direction runs on the ground plane from the closest point of the
        /// hitbox collider to the target. Example: hit point z 1 and target z 3 give direction z 2,
        /// so PositiveDir becomes true.
        /// </summary>
        public void EventHitTargetWithShield(IWeaponHitboxOwner Target, float damage, WeaponHitbox WeaponHitBox)
        {
            if (damage > 0 && !WeaponHitBox.FXshowed && WeaponHitBox.AnyHitted())
            {
                Vector3 HitPosition = WeaponHitBox.HitBox.ClosestPoint(Target.GetPosition());
                Vector3 targetCharacterPos = Target.GetPosition();
                Vector3 hitFxDirection = targetCharacterPos - HitPosition;
                hitFxDirection.y = 0;
                WeaponHitBox.PositiveDir = hitFxDirection.z > 0;
                // HitFX returns a priority that is also used as the effect id. Zero or less means
                // no visual effect, though the slash sound below is still tried.
                int priority = WeaponHitBox.HitFX(this);

                if (priority > 0)
                {
                    Quaternion rotation = Quaternion.identity;
                    Vector3 scale = new Vector3(1, 1, 1);

                    hitFxDirection = hitFxDirection.normalized;
                    rotation = Quaternion.LookRotation(hitFxDirection, Vector3.up);

                    Vector3 hitPosition = HitPosition;

                    GameCharacter gameCharacter = Target as GameCharacter;

                    if (gameCharacter != null)
                    {
                        // For a GameCharacter target the effect is raised to half its collider
                        // height above its position, whatever height the collider contact point
                        // had.
                        hitPosition.y = targetCharacterPos.y + gameCharacter.CharacterColliderHeight * 0.5f;// rysuj na wysokości postaci 
                    }

                    scale = Vector3.one;

                    PlayAttackFx(priority, hitPosition, rotation, scale);

                    // Marking the hitbox as shown stops later calls for the same hitbox from
                    // spawning a second effect.
                    WeaponHitBox.FXshowed = true;
                }

                int soundId = WeaponHitBox.SlashSFX();

                if (soundId > 0)
                {
                    // The sound also sets FXshowed, so the effect guard above holds even when only
                    // a sound was played.
                    WeaponHitBox.FXshowed = true;
                    SFXManager.PlaySfx(SFXManager.SfxType.Slash, soundId, WeaponHitBox.transform, 0f);
                }
            }

        }
        public void PlayAttackFx(int FxId, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            FXManager.PlayAttackHitFx(FxId, FxPosition, FxRotation, FxScale);

        }



        /// <summary>
        /// Fixed values for parts: no health per finisher kill, and a rage multiplier of 1, which
        /// leaves damage-based rage unscaled.
        /// </summary>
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
        /// Only the z axis is compared, so right means greater z. Example: a position at z 5
        /// against this part at z 2 gives true.
        /// </summary>
        public virtual bool IsOnRightSide(Vector3 _position)
        {
            return _position.z > GetPosition().z;
        }

        public virtual bool IsOnRightSide(Vector3 _position, Vector3 _targetPosition)
        {
            return _position.z > _targetPosition.z;
        }

        [Header("Hit effect")]
        public HitEffect HitEffectConfig;


        private NetworkObject networkObject_;

        private BuffComponent buffComponent_;

        private NetworkChild networkChild_;


        /// <summary>
        /// The first access runs InitializeComponents, which caches the sibling lookups. After that
        /// the flag stays set, so a component added later is only picked up by calling
        /// InitializeComponents directly.
        /// </summary>
        public BuffComponent buffComponent
        {
            get
            {
                if (initializedComponents == false)
                {
                    InitializeComponents();
                }
                return buffComponent_;
            }
        }

        public NetworkChild NetworkChild
        {
            get
            {
                if (initializedComponents == false)
                {
                    InitializeComponents();
                }
                return networkChild_;
            }
        }



        private bool initializedComponents = false;
        /// <summary>
        /// Each lookup runs only while its cache is null, so calling this again keeps existing
        /// references and only retries the missing ones.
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
            initializedComponents = true;
        }

        /// <summary>
        /// InitBuffs and DestroyBuffs both restart the buff component and differ only in the flag
        /// passed, true here and false when destroying.
        /// </summary>
        public virtual void InitBuffs()
        {
            BuffComponent buff = buffComponent;
            if (buff != null)
            {
                buff.OnRestart(true);
            }
        }

        /// <summary>
        /// With no BuffComponent on the object the per-frame buff update is skipped.
        /// </summary>
        public void DoUpdateBuffs(float _time)
        {
            buffComponent?.DoUpdate(_time);
        }

        public void DoFixedUpdateBuffs(float _fixedTime)
        {
            buffComponent?.DoFixedUpdate(_fixedTime);
        }

        public void DestroyBuffs()
        {
            BuffComponent buff = buffComponent;
            if (buff != null)
            {
                buff.OnRestart(false);
            }
        }

        /// <summary>
        /// Returns the parameter unchanged when there is no BuffComponent. Otherwise the
        /// component's ModifyFloatParameter decides the result, with target and owner passed
        /// through.
        /// </summary>
        public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner)
        {
            float returnValue = parameter;
            BuffComponent buff = buffComponent;
            if (buff != null)
            {
                returnValue = buff.ModifyFloatParameter(parameterId, returnValue, target, owner);
            }
            return returnValue;
        }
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
        /// <summary>
        /// Virtual so a subclass can supply a different config. All eight effect lookups below read
        /// through it.
        /// </summary>
        protected virtual HitEffect GetHitEffectConfig()
        {
            return HitEffectConfig;
        }

        /// <summary>
        /// Priority and Value are passed by ref so the HitEffect helper can update the caller's
        /// values in place for the given key.
        /// </summary>
        public void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_SlashFX(GetHitEffectConfig(), key, ref Priority, ref Value);
        }

        public void GetHitEffect_HitFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_HitFX(GetHitEffectConfig(), key, ref Priority, ref Value);
        }

        public void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_GuardFX(GetHitEffectConfig(), key, ref Priority, ref Value);
        }

        public void GetHitEffect_ParryFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_ParryFX(GetHitEffectConfig(), key, ref Priority, ref Value);
        }

        public void GetHitEffect_SlashSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_SlashSFX(GetHitEffectConfig(), key, ref Priority, ref Value);
        }

        public void GetHitEffect_HitSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_HitSFX(GetHitEffectConfig(), key, ref Priority, ref Value);
        }

        public void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_GuardSFX(GetHitEffectConfig(), key, ref Priority, ref Value);
        }

        public void GetHitEffect_ParrySFX(string key, ref int Priority, ref int Value)
        {
            HitEffect.GetHitEffect_ParrySFX(GetHitEffectConfig(), key, ref Priority, ref Value);
        }

        /// <summary>
        /// Set by the network child callbacks. Both false means IsOffline is true, and CheckHit
        /// then broadcasts with IgnoreSynchronization.
        /// </summary>
        private bool netServer = false;
        private bool netClient = false;

        public bool IsOffline()
        {
            return netServer == false && netClient == false;
        }

       

        /// <summary>
        /// Clears both flags, so the part counts as offline again after its network object is
        /// destroyed.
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
        /// By default a part reports no dirty state and its full-serialize hooks write and read
        /// nothing, so it adds no data to its owner's network sync.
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
            bool netServer = this.netServer;
        }

        public virtual void OnChildSerializeAll(NetworkWriter writer)
        {
        }

        public void OnChildSerializeDelta(NetworkWriter writer)
        {
        }

        public virtual void OnChildDeserializeAll(NetworkReader reader)
        {
        }

        public void OnChildDeserializeDelta(NetworkReader reader)
        {
        }
    }

    /// <summary>
    /// Abstract contract an AI controller uses to reserve attack and wait slots around a target and
    /// to get positions for them. The left/right flags returned by the CanAdd methods have the same
    /// meaning as the _canSetLeft/_canSetRight inputs of the CanSet position methods.
    /// </summary>
    public abstract class CommitmentBuffer : MonoBehaviour
    {
        public abstract bool CanAddAttackEnemy(ITargetable newEnemy, out bool _canSetLeft, out bool _canSetRight);
        public abstract void AddAttackEnemy(ITargetable newEnemy);

        public abstract void RemoveAttackEnemy(ITargetable _gameCharacter);

        public abstract bool CanAddWaitEnemy(ITargetable newEnemy, out bool _canSetLeft, out bool _canSetRight);
        public abstract void AddWaitEnemy(ITargetable newEnemy);

        public abstract void RemoveWaitEnemy(ITargetable _gameCharacter);

        public abstract bool IsInAttackArea(AiController gameEnemyAiController, Vector3 _targetPosition, Vector3 _targetGroundPosition, float _border);

        public abstract bool CanSetAttackPosition(AiController gameEnemyAiController, ITargetable _gameCharacter, List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight);

        public abstract bool IsInWaitArea(AiController gameEnemyAiController, Vector3 _targetPosition, Vector3 _targetGroundPosition, float _border);

        public abstract bool CanSetWaitPosition(AiController gameEnemyAiController, ITargetable _gameCharacter, List<ITargetable> _collisionCharacters, float _distance, bool _forceNewPosition, bool _randomTargetWaitPosition, bool _preferFarPosition, out Vector3 _targetPosition, out Vector3 _targetRelativePosition, bool _canSetLeft, bool _canSetRight);

        public abstract Vector3 GetPosition();
        public abstract Vector3 GetCenterPosition();

        public abstract Vector3 GetGroundPosition();

        public abstract bool IsEnemy(IFactionMember _factionMember);

        public abstract Vector3 CharacterColliderCenter();

        public abstract Vector3 GetVelocity();

        /// <summary>
        /// Start calls Reset once when the object starts. Unity also calls a component's Reset in
        /// the editor when it is added or reset from the inspector, so an override runs in both
        /// cases.
        /// </summary>
        void Start()
        {
            Reset();
        }

        public virtual void Reset()
        {

        }
    }

}
