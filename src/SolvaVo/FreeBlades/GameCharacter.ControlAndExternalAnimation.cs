/*
 * Runs a character's attack startup, gathers enemies, snaps the character toward the nearest
 * suitable enemy, picks follow-up attacks from configured conditions, refreshes combo state, holds
 * the enable flags for control, jump, attack, evade and guard, and passes external animator calls
 * through to CrossFadeAnimator. StartActiveAttack reads the config entry for ActiveAttackId and
 * resets timers, hit and projectile ids, the hitbox, cut windows and cooldowns, then reports the
 * start through ActionStartAttack. CheckSnap depends on GetEnemyList filling EnemyList and
 * EnemyHeightList in parallel, so the index i in one matches the other. Condition_LastAttackId and
 * Condition_LoopCount carry loop state from one call of CheckFixedAttackConditions to the next.
 * PlayerComboState.Hit is cleared at each attack start, and the Success follow-up condition reads
 * it later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using SolvaVo;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades {
    /// <summary>
    /// This is main character class that has all parts together like locomotion, attack, combo, health, shield, fight
    /// </summary>
    public partial class GameCharacter
        : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer
        , IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
    {
        // ATTACK
        public bool StartActiveAttack(bool continuedAttack) {
            // reset jump force
            ResetJumpForce();

            // gravity ignore
            IgnoreGravity(AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreGravity(this));

            // ignore velocity reset
            if (AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreVelocityReset(this) == false) {
                // Unless the attack keeps velocity, an air attack clears only the vertical part of
                // the rigidbody velocity and keeps x and z. For example, (3, -5, 1) becomes (3, 0,
                // 1), so the attack starts without carrying a fall.
                if (IsAttackAir()) {
                    // reset velocity
                    Vector3 velocity = GetRigidBodyVelocity();
                    SetRigidBodyVelocity(new Vector3(velocity.x, 0, velocity.z));
                }
            }

            // The hit and hit-force indices go back to 0 before the hitbox is handled, so the
            // ShowIgnored branch below always uses the attack's first hit.
            ResetActiveHitId();
            // An enabled hitbox is cleaned unless the attack asks to keep it. If it is kept and
            // the attack has at least one hit, it is shown again with the first hit and the
            // OnFirstHitedActionInvoked callback. A disabled hitbox is always cleaned.
            if (WeaponHitBox.HitBox.enabled == true) {
                if (AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreHitboxReset(this) == false) {
                    WeaponHitBox.Clean();
                }
                // there can be a case where we diable weapon and there is no hit box anymore
                else if (ActiveHitId < AttacksKonfig.Attacks[ActiveAttackId].Hits.Length) {
                    WeaponHitBox.ShowIgnored(GetGameTime(), AttacksKonfig.Attacks[ActiveAttackId].Hits[ActiveHitId], OnFirstHitedActionInvoked);
                }
            }
            else {
                WeaponHitBox.Clean();
            }

            ResetPlayerComboStateHit();
            // The timer starts at the configured Length. The follow-up condition checks treat
            // Length minus ActiveAttackTimer as the time elapsed in the attack.
            ActiveAttackTimer = AttacksKonfig.Attacks[ActiveAttackId].Length;
            LastAttackMoveFrame = 0.0f;

            ResetActiveProjectileId();

            IgnoreTakeHit = false;

            // BuffAttackStart
            BuffAttackStart();

            AnimationSetFloat(ANIMATION_FLOAT_ATTACK_ANGLE_HASH, ActiveAttackAngle);

            // animation speed
            SetAttackSpeedMultiplier();
            // SetAttackSpeedMultiplier runs first so that AttackSpeedMultiplier() returns the
            // refreshed value. The animator speed is the config AnimationSpeed times that
            // multiplier, so 1.2 with a multiplier of 0.5 plays at 0.6.
            AnimationSetAttackSpeed(AttacksKonfig.Attacks[ActiveAttackId].AnimationSpeed * AttackSpeedMultiplier());

            ///
            /// allow cuts
            /// 
            activeAttack.ComboHitTime = ActiveAttackTimer - AttacksKonfig.Attacks[ActiveAttackId].AllowCut.ComboHit;
            // Each cut window is stored as a timer value: Length minus the AllowCut offset,
            // clamped at 0. With Length 1.2 and AllowCut.Move 0.4, MoveTime is 0.8. An offset of
            // 1.5 would give -0.3, which is clamped to 0.
            if (activeAttack.ComboHitTime < 0) activeAttack.ComboHitTime = 0;

            activeAttack.MoveTime = ActiveAttackTimer - AttacksKonfig.Attacks[ActiveAttackId].AllowCut.Move;
            if (activeAttack.MoveTime < 0) activeAttack.MoveTime = 0;

            activeAttack.JumpTime = ActiveAttackTimer - AttacksKonfig.Attacks[ActiveAttackId].AllowCut.Jump;
            if (activeAttack.JumpTime < 0) activeAttack.JumpTime = 0;

            activeAttack.NewComboTime = ActiveAttackTimer - AttacksKonfig.Attacks[ActiveAttackId].AllowCut.NewCombo;
            if (activeAttack.NewComboTime < 0) activeAttack.NewComboTime = 0;

            activeAttack.EvadeTime = ActiveAttackTimer - AttacksKonfig.Attacks[ActiveAttackId].AllowCut.Evade;
            if (activeAttack.EvadeTime < 0) activeAttack.EvadeTime = 0;

            activeAttack.GuardTime = ActiveAttackTimer - AttacksKonfig.Attacks[ActiveAttackId].AllowCut.Guard;
            if (activeAttack.GuardTime < 0) activeAttack.GuardTime = 0;

            // The exit crossfade flag is cleared for each new attack, so it does not carry over
            // from the previous one.
            activeAttack.ExitCrossfade = false;

            // The starting length is kept so that RefreshPlayerComboStateAttack can compute the
            // elapsed time as LastAttackLenght minus ActiveAttackTimer.
            LastAttackLenght = ActiveAttackTimer;

            // Move and attack staggers come from the attack's cooldown values. Its own reuse
            // cooldown is set next as an absolute time: CooldownAgain plus gameTime.
            SetStaggerMove(AttacksKonfig.Attacks[ActiveAttackId].CooldownMove);
            SetStaggerAttack(AttacksKonfig.Attacks[ActiveAttackId].CooldownAttack);

            // set cooldown for itself
            SetActiveAttackCooldown(ActiveAttackId, AttacksKonfig.Attacks[ActiveAttackId].CooldownAgain + gameTime);

            // set ignore
            if (AttacksKonfig.Attacks[ActiveAttackId].Hits.Length > 0) {
                // IgnoreTakeHit comes from the first hit. The collider choice reads
                // Hits[ActiveHitId], and ActiveHitId was reset to 0 above, so both settings come
                // from the first hit here.
                IgnoreTakeHit = AttacksKonfig.Attacks[ActiveAttackId].Hits[0].IgnoreTakeHit;
                if (AttacksKonfig.Attacks[ActiveAttackId].Hits[ActiveHitId].IgnoreBodyCollider == true)
                    HideCharacterCollider();
                else
                    ResetCharacterCollider();
            }
            else {
                // An attack with no hits always leaves the character able to take hits and
                // restores the normal body collider.
                IgnoreTakeHit = false;
                ResetCharacterCollider();
            }

            // send to network
            ActionStartAttack(ActiveAttackId, ActiveAttackAngle, continuedAttack);

            // The method returns true in every case. The network start message has already been
            // sent with the attack id, angle and continued flag.
            return true;

        }

        /// <summary>
        /// A buffered attack is refused when CanStartAttack fails or the id is negative. Because
        /// &amp;&amp; short-circuits, locomotionState.BeginBuferedAttack runs only after
        /// CanBeginBuferedAttack accepts the same id, angle and stagger flag.
        /// </summary>
        public bool BeginBuferedAttack(int _attackId, float _attackAngle, bool IgnoreStaggers, bool continuedAttack) {
            if (CanStartAttack() == false) return false;
            if (_attackId < 0) return false;
            return locomotionState.CanBeginBuferedAttack(_attackId, _attackAngle, IgnoreStaggers) && locomotionState.BeginBuferedAttack(_attackId, _attackAngle, IgnoreStaggers, continuedAttack);
        }

        /// <summary>
        /// Both shared lists are cleared and rebuilt on every call. They keep only characters that
        /// are enemies of this one and can currently be controlled, with heights added in the same
        /// order. The returned list is the shared field, so the next call empties it under any
        /// caller that kept a reference.
        /// </summary>
        public List<ITargetable> GetEnemyList() {
            EnemyList.Clear();
            EnemyHeightList.Clear();
            List<ITargetable> GameCharacters = GameManager.GetGameCharacters();
            ITargetable targetable;
            int count = GameCharacters.Count;
            for (int i = 0; i < count; ++i) {
                targetable = GameCharacters[i];
                if (targetable.IsEnemy(this) == true && targetable.CanBeControlled() == true) {
                    EnemyList.Add(targetable);
                    EnemyHeightList.Add(targetable.GetHeight());
                }
            }

            return EnemyList;
        }

        /// <summary>
        /// Returns the heights filled by the last GetEnemyList call. Calling it without a fresh
        /// GetEnemyList gives heights from an earlier frame.
        /// </summary>
        public List<float> GetEnemyHeightList() {
            return EnemyHeightList;
        }

        public bool IsControlEnabled { get { return isControlEnabled; } }
        /// <summary>
        /// Passing reset as true enables control silently, without notifying listeners. Passing
        /// false notifies every registered listener with true.
        /// </summary>
        public void EnableControl(bool reset = false) {
            isControlEnabled = true;

            if (reset == false && ControlChangedActions != null)
                ControlChangedActions(this, true);
        }
        public void DisableControl() {
            isControlEnabled = false;
            // The guard is released before listeners hear about the change, so a character that
            // loses control does not stay in a held guard.
            GuardHold(false);

            if (ControlChangedActions != null)
                ControlChangedActions(this, false);
        }
        /// <summary>
        /// A null callback is ignored. Registering the same delegate twice adds it twice to the
        /// multicast delegate, so it runs twice and needs two unregister calls.
        /// </summary>
        public void RegisterControlEnableChange(Action<GameCharacter, bool> Action) {
            if (Action == null)
                return;

            ControlChangedActions += Action;
        }
        public void UnregisterControlEnableChange(Action<GameCharacter, bool> Action) {
            if (Action == null)
                return;

            ControlChangedActions -= Action;
        }

        /// <summary>
        /// Requires control enabled, an action state that allows control, and a living character.
        /// The enemy list uses this check, so dead or uncontrollable characters are never snap or
        /// attack candidates.
        /// </summary>
        public bool CanBeControlled() {
            return isControlEnabled && actionState != null && actionState.CanBeControlled() && IsAlive();
        }

        /// <summary>
        /// This is the same as CanBeControlled without the alive check, so a dead character can
        /// still pass here.
        /// </summary>
        public bool CanBeSwitchControlled() {
            return isControlEnabled && actionState != null && actionState.CanBeControlled();
        }

        /// <summary>
        /// Does not look at isControlEnabled. It only checks alive, not knocked down and no physics
        /// force.
        /// </summary>
        public bool CanBeMovedByController() {
            return IsAlive() && !Knockdown() && !IsPhysicsForce();
        }

        public bool ControlExternalActionUsingInput(GameInput gameInput) {
            return actionState != null && actionState.ControlExternalActionUsingInput(gameInput);
        }

        /// <summary>
        /// Both the locomotion state and the action state must accept the action. A null action
        /// returns false before either of them is asked.
        /// </summary>
        public bool CanStartExternalAction(IExternalAction externalAction) {
            return externalAction != null && locomotionState.CanStartExternalAction(externalAction) && actionState.CanStartExternalAction(externalAction);
        }

        public bool StartExternalAction(IExternalAction externalAction) {
            if (externalAction == null)
                return false;

            // player is doing something.. we will se what will be the result
            return StartActionStateExternalAction(externalAction);
        }

        /// <summary>
        /// The action passed in is only checked for null. Any non-null action moves the action
        /// state back to none.
        /// </summary>
        public bool StopExternalAction(IExternalAction externalAction) {
            if (externalAction == null)
                return false;

            return StartActionStateNone();
        }

        /// <summary>
        /// Both external controller calls pass straight through to CrossFadeAnimator and always
        /// return true.
        /// </summary>
        public bool StartExternalAnimatorController(RuntimeAnimatorController animatorController, int externalNumber) {
            CrossFadeAnimator.StartExternal(animatorController, externalNumber);
            return true;
        }

        public bool StopExternalAnimatorController(int externalNumber) {
            CrossFadeAnimator.StopExternal(externalNumber);
            return true;
        }

        public void AnimationSetExternalFloat(int externalNumber, string name, float value) {
            CrossFadeAnimator.SetExternalFloat(externalNumber, name, value);
        }

        public void AnimationSetExternalFloat(int externalNumber, int nameHash, float value) {
            CrossFadeAnimator.SetExternalFloat(externalNumber, nameHash, value);
        }

        /// <summary>
        /// Reads the main animator's float and writes it to the same parameter hash on the external
        /// controller numbered externalNumber.
        /// </summary>
        public void AnimationCopyToExternalFloat(int externalNumber, int nameHash) {
            float value = AnimationGetFloat(nameHash);
            AnimationSetExternalFloat(externalNumber, nameHash, value);
        }

        public float AnimationGetExternalFloat(int externalNumber, string name) {
            return CrossFadeAnimator.GetExternalFloat(externalNumber, name);
        }

        public float AnimationGetExternalFloat(int externalNumber, int nameHash) {
            return CrossFadeAnimator.GetExternalFloat(externalNumber, nameHash);
        }

        public void AnimationSetExternalBool(int externalNumber, string name, bool value) {
            CrossFadeAnimator.SetExternalBool(externalNumber, name, value);
        }

        public bool AnimationGetExternalBool(int externalNumber, string name) {
            return CrossFadeAnimator.GetExternalBool(externalNumber, name);
        }

        public void AnimationSetExternalInteger(int externalNumber, string name, int value) {
            CrossFadeAnimator.SetExternalInteger(externalNumber, name, value);
        }

        public int AnimationGetExternalInteger(int externalNumber, string name) {
            return CrossFadeAnimator.GetExternalInteger(externalNumber, name);
        }

        public bool IsExternalAnimationPlaying(int externalNumber, string animationName) {
            return CrossFadeAnimator.IsExternalAnimationPlaying(externalNumber, animationName);
        }

        /// <summary>
        /// A positive duration crossfades to the state. Zero or a negative duration plays it at
        /// once from normalizedTime.
        /// </summary>
        public void StartExternalAnimation(int externalNumber, int layerNumber, string animationName, float CrossfadeDuration, float normalizedTime) {
            if (CrossfadeDuration > 0)
                CrossFadeAnimator.CrossFadeExternal(externalNumber, animationName, CrossfadeDuration, layerNumber, normalizedTime);
            else
                CrossFadeAnimator.PlayExternal(externalNumber, animationName, layerNumber, normalizedTime);
        }

        public void StartExternalAnimation(int externalNumber, int layerNumber, int animationNameHash, float CrossfadeDuration, float normalizedTime) {
            if (CrossfadeDuration > 0)
                CrossFadeAnimator.CrossFadeExternal(externalNumber, animationNameHash, CrossfadeDuration, layerNumber, normalizedTime);
            else
                CrossFadeAnimator.PlayExternal(externalNumber, animationNameHash, layerNumber, normalizedTime);
        }

        /// <summary>
        /// Starts the external animation at the main animation's normalized time with no crossfade,
        /// so both play in step. A negative time from GetAnimationNormalizedTime skips the sync.
        /// </summary>
        public void AnimationSynchronizeExternalAnimation(int layerNumber, int animationHash, int externalNumber, int externalLayerNumber, int externalAnimationHash) {
            float time = GetAnimationNormalizedTime(animationHash, layerNumber);
            if (time >= 0) {
                StartExternalAnimation(externalNumber, externalLayerNumber, externalAnimationHash, 0, time);
            }
        }

        // SNAP
        private static int LayerSnapCollision {
            // The mask is built once and cached in a static field. A value below 0 means it has
            // not been built yet. It covers the Ground, GameplayCameraBorder and
            // CharacterCollision layers.
            get {
                if (layerSnapCollision_ < 0)
                    layerSnapCollision_ = LayerMask.GetMask("Ground", "GameplayCameraBorder", "CharacterCollision");
                return layerSnapCollision_;
            }
        }

        /// <summary>
        /// Picks the nearest enemy that fits the height and side-distance rules, puts SnapPoint in
        /// front of it at its feet, and rejects the snap if level geometry blocks either ray. On
        /// success it turns the character toward SnapPoint and plays the snap animation, unless the
        /// attack ignores the snap animation.
        /// </summary>
        private bool CheckSnap() {
            bool result = false;

            // The local EnemyHeightList hides the field of the same name but refers to the same
            // list, which was filled in step with Enemys.
            Enemys = GetEnemyList();
            List<float> EnemyHeightList = GetEnemyHeightList();
            result = false;
            int enemyListCount = Enemys.Count;
            // With no enemies nothing is written to SnapPoint and the result is false.
            if (enemyListCount == 0) {
                result = false;
                return result;
            }
            // The angle starts at 400, which is outside the -180 to 180 range of AngleSigned, and
            // is only used after it has been overwritten. The distance starts at UnmovableMass and
            // shrinks to each accepted candidate's distance, so the last candidate accepted is
            // always the nearest.
            float angle = 400f;
            float distance = UnmovableMass;
            int index = -1;
            bool isFacingRight = IsFacingRight();

            Vector3 enemyPosition = Vector3.zero;
            Vector3 position = transform.position;
            for (int i = 0; i < enemyListCount; ++i) {
                enemyPosition = Enemys[i].GetCharacterColliderPosition();
                float enemyDistance = PointsDistance(enemyPosition, position, false);
                float heightDif = Mathf.Abs(enemyPosition.y - position.y);
                // The z offset is negated when facing left, so positive always means ahead of the
                // character. The x offset is used as an absolute sideways gap. Both curves are
                // evaluated at the signed depth.
                float distanceDif = enemyPosition.z - position.z;
                float DistanceDifAbs = Mathf.Abs(enemyPosition.x - position.x);
                if (isFacingRight == false) distanceDif = -distanceDif;
                // If any enemy is closer sideways than the minimum curve allows, the whole snap
                // aborts at once. SnapPoint is still set below that enemy's feet, and the enemies
                // after it are never checked.
                if (DistanceDifAbs < SnapSearchDistanceMin.Evaluate(distanceDif)) {
                    result = false;
                    SnapPoint = enemyPosition - Vector3.up * EnemyHeightList[i];
                    index = -1;
                    return false;
                }
                // A candidate must be closer than the current best and within 0.5 vertically. When
                // airborne, only enemies at or above LandHeight count. On the ground, only enemies
                // below it count.
                if (enemyDistance < distance && heightDif < 0.5f) {
                    if ((Air() == true && EnemyHeightList[i] >= LandHeight)
                        || (Air() == false && EnemyHeightList[i] < LandHeight)) {
                        if (DistanceDifAbs <= SnapSearchDistanceMax.Evaluate(distanceDif)) {
                            float EnemyAngle = 0.0f;
                            if (isFacingRight == true)
                                EnemyAngle = Vector3.Angle(enemyPosition - position, Vector3.forward) / 90f;
                            else
                                EnemyAngle = Vector3.Angle(enemyPosition - position, Vector3.back) / 90f;

                            // The angle between the offset and the facing axis is divided by 90,
                            // so an enemy 45 degrees off-axis gives 0.5. Each accepted candidate
                            // overwrites it, so it ends on the nearest one.
                            SnapAngleLerp = EnemyAngle;
                            distance = enemyDistance;
                            index = i;
                        }
                    }
                }
            }
            if (index >= 0) {
                result = true;
                ITargetable target = Enemys[index];
                enemyPosition = target.GetCharacterColliderPosition();
                // SnapPoint is the chosen enemy's collider position lowered by its height, then
                // moved along z toward this character by Snap_EnemyDistance plus the enemy's
                // radius. With the enemy at z 10, the character at z 7, distance 1 and radius 0.5,
                // SnapPoint z is 8.5.
                SnapPoint = enemyPosition - Vector3.up * target.GetHeight();

                float enemyRadius = target.GetCharacterColliderRadius();

                if (enemyPosition.z > position.z)
                    SnapPoint += Vector3.back * (Snap_EnemyDistance + enemyRadius);
                else
                    SnapPoint += Vector3.forward * (Snap_EnemyDistance + enemyRadius);

                // environment test
                int layerMask = LayerSnapCollision;
                // from character position to enemy position. Because of curvature ceiling. And because of cross it with level borders - bottom borders for platform support
                Vector3 or = GetPosition();
                // The first ray starts at the character's position raised to snap height plus 0.1
                // and runs toward SnapPoint. It is lengthened by 0.9 of the character's collider
                // radius, and any hit on the mask cancels the snap.
                or.y = SnapPoint.y;
                Vector3 dir = SnapPoint - or;
                or.y += 0.1f;
                float dist = dir.magnitude + CharacterColliderRadius * 0.9f;
                dir = dir.normalized;
                if (Physics.Raycast(or, dir, dist, layerMask, QueryTriggerInteraction.Ignore))
                    result = false;
                // The second ray starts 0.1 above SnapPoint and runs level toward the enemy for
                // 0.9 of Snap_EnemyDistance. A hit means something lies between the snap spot and
                // the enemy.
                or = SnapPoint;
                or.y += 0.1f;
                dir = Enemys[index].GetPosition() - SnapPoint;
                dir.y = 0;
                dir = dir.normalized;
                dist = Snap_EnemyDistance * 0.9f;
                if (Physics.Raycast(or, dir, dist, layerMask, QueryTriggerInteraction.Ignore))
                    result = false;
            }

            // LookRotation uses the full offset to SnapPoint, so a height difference tilts the
            // facing as well as turning it.
            if (result == true && AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreSnapAnimation(this) == false) {
                transform.rotation = Quaternion.LookRotation(SnapPoint - transform.position, Vector3.up);

                // enemyPosition holds the chosen target from the assignment above, and position is
                // the transform position captured before the rotation. The signed angle divided by
                // 90 drives walk direction, so -45 degrees gives -0.5.
                if (enemyPosition.z > position.z)
                    angle = AngleSigned(Vector3.forward, SnapPoint - transform.position, Vector3.up);
                else
                    angle = AngleSigned(Vector3.back, SnapPoint - transform.position, Vector3.up);

                AnimationSetFloat(ANIMATION_FLOAT_WALK_DIRECTION_HASH, angle / 90f);
                StartSnapAnimation(ToSnapCrossfade, 0f);
            }

            return result;
        }

        /// <summary>
        /// Returns the signed angle in degrees, in the range -180 to 180, from v1 to v2 about the
        /// axis n. It is positive when the cross of v1 and v2 points along n. In Unity's
        /// left-handed space, forward to right about up gives +90.
        /// </summary>
        public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) {
            return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// This is the same signed angle as AngleSigned, but in radians.
        /// </summary>
        public static float AngleSignedRad(Vector3 v1, Vector3 v2, Vector3 n) {
            return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2));
        }

        // set null active hit
        public void ResetActiveHitId() {
            // The hit-force index is reset together with the hit index, so both start from the
            // first entry.
            ActiveHitId = 0;
            ActiveHitForceId = 0;
        }

        // set active hit
        private void SetActiveHitId(int id) {
            ActiveHitId = id;
        }

        public void ResetActiveProjectileId() {
            ActiveProjectileId = 0;
        }
        private void SetActiveProjectileId(int id) {
            ActiveProjectileId = id;
        }

        /// <summary>
        /// Stores the holding flag so that GetInputHolded and the InputHolded condition see it,
        /// then checks the follow-ups of the current attack.
        /// </summary>
        public int CheckFixedActiveAttackConditions(bool isInputHolded)
        {
            this.isInputHolded = isInputHolded;
            return CheckFixedAttackConditions(ActiveAttackId, isInputHolded);
        }

        public bool GetInputHolded()
        {
            // A held input only counts while the character can be controlled.
            return CanBeControlled() && isInputHolded;
        }

        // next attack
        private int CheckFixedAttackConditions(int id, bool isInputHolded) {
            // Loop counting belongs to one attack id. If the id differs from the one recorded at
            // the last Time match, the count and the recorded id are cleared before evaluating.
            if (Condition_LoopCount > 0)
            {
                // attack changed -> loop fail
                if (Condition_LastAttackId != id)
                {
                    Condition_LastAttackId = -1;
                    Condition_LoopCount = 0;
                }
            }
            // Entries are checked in config order and the first condition that holds wins,
            // returning the next attack's resolved id. The order of entries in the config
            // therefore decides priority.
            if (AttacksKonfig.Attacks[id].NextAttacks.Length > 0)
            {
                for (int i = 0; i < AttacksKonfig.Attacks[id].NextAttacks.Length; i++)
                {
                    switch (AttacksKonfig.Attacks[id].NextAttacks[i].NextAttack_Conditions)
                    {
                        // The Land condition fires once the character is no longer over land
                        // height. It has no time threshold.
                        case AttacksConfig.AttackConditionTypes.Land:
                            if (IsOverLandHeight() == false)
                            {
                                return AttacksKonfig.GetAttackId(AttacksKonfig.Attacks[id].NextAttacks[i].NextAttack_Id);
                            }
                            break;
                        case AttacksConfig.AttackConditionTypes.Time:
                            // The Time condition fires when the elapsed time reaches FloatValue.
                            // With Length 1.0 and a timer of 0.3, 0.7 has elapsed, so a FloatValue
                            // of 0.5 passes. An IntValue of 0 or less allows unlimited loops. An
                            // IntValue of 2 allows counts 0 and 1, then fails at 2.
                            if (AttacksKonfig.Attacks[id].Length - ActiveAttackTimer >= AttacksKonfig.Attacks[id].NextAttacks[i].FloatValue)
                            {
                                if (Condition_LastAttackId < 0)
                                    Condition_LastAttackId = id;

                                // loopchance
                                if (AttacksKonfig.Attacks[id].NextAttacks[i].IntValue <= 0 || Condition_LoopCount < AttacksKonfig.Attacks[id].NextAttacks[i].IntValue)
                                {
                                    Condition_LoopCount++;
                                    return AttacksKonfig.GetAttackId(AttacksKonfig.Attacks[id].NextAttacks[i].NextAttack_Id);
                                }
                            }
                            break;
                        case AttacksConfig.AttackConditionTypes.Success:
                            // The Success condition needs the same elapsed threshold plus a landed
                            // hit in PlayerComboState.Hit, which StartActiveAttack clears.
                            if (AttacksKonfig.Attacks[id].Length - ActiveAttackTimer >= AttacksKonfig.Attacks[id].NextAttacks[i].FloatValue)
                            {
                                if (PlayerComboState.Hit == true)
                                {
                                    return AttacksKonfig.GetAttackId(AttacksKonfig.Attacks[id].NextAttacks[i].NextAttack_Id);
                                }
                            }
                            break;
                        case AttacksConfig.AttackConditionTypes.InputHolded:
                            // The InputHolded condition uses the parameter passed in, not the
                            // stored field, combined with the elapsed threshold.
                            if (isInputHolded && AttacksKonfig.Attacks[id].Length - ActiveAttackTimer >= AttacksKonfig.Attacks[id].NextAttacks[i].FloatValue)
                            {
                                return AttacksKonfig.GetAttackId(AttacksKonfig.Attacks[id].NextAttacks[i].NextAttack_Id);
                            }
                            break;
                        case AttacksConfig.AttackConditionTypes.Anticipation:
                            // The Anticipation condition fires once Anticipation is at or below 0,
                            // with no time threshold.
                            if (Anticipation <= 0f)
                            {
                                return AttacksKonfig.GetAttackId(AttacksKonfig.Attacks[id].NextAttacks[i].NextAttack_Id);
                            }
                            break;
                    }
                }
            }
			// Returns -1 when the attack has no follow-ups or none of their conditions hold.
			return -1;
        }

        //parry
        public int CheckParryConditions() {
            // Negative attack ids mean no active attack, so they never lead into a parry
            // follow-up.
            if (ActiveAttackId < 0) {
                return -1;
            }
            int a = ActiveAttackId;

            // Only Parried entries count, and the first one in config order is returned. Entries
            // of any other condition type are skipped.
            if (AttacksKonfig.Attacks[a].NextAttacks.Length > 0) {
                for (int i = 0; i < AttacksKonfig.Attacks[a].NextAttacks.Length; i++) {
                    switch (AttacksKonfig.Attacks[a].NextAttacks[i].NextAttack_Conditions) {
                        case AttacksConfig.AttackConditionTypes.Parried:
                            return (AttacksKonfig.GetAttackId(AttacksKonfig.Attacks[a].NextAttacks[i].NextAttack_Id));
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A reset refresh records a pause time of 0. The attack variant records the time elapsed
        /// since the last attack started.
        /// </summary>
        public void RefreshPlayerComboStateReset() {
            RefreshPlayerComboState(0);
        }
		
		public void RefreshPlayerComboStateAttack()
		{
			RefreshPlayerComboState(LastAttackLenght - ActiveAttackTimer);
		}

        public bool CanResetWalkLerp() {
            return locomotionState.CanResetWalkLerp();
        }
		
		private void RefreshPlayerComboState(float time)
		{
            // The walk lerp is zeroed before it is read, so a reset while moving classifies the
            // character as Stand. Air takes precedence over all other states. Stand, Move and Run
            // split the lerp at the Walk and Run thresholds: with 0.3 and 0.7, a lerp of 0.5 sets
            // Move. All three require locomotion Move.
            PlayerComboState.timePause = time;

            if (CanResetWalkLerp())
                AnimationSetFloat(ANIMATION_FLOAT_WALK_LERP_HASH, 0);

            PlayerComboState.Air = locomotionState.Move() && IsAttackAir();
            PlayerComboState.Stand = locomotionState.Move() && AnimationGetFloat(ANIMATION_FLOAT_WALK_LERP_HASH) < RefreshPlayerComboState_Walk && (PlayerComboState.Air == false);
            PlayerComboState.Move = locomotionState.Move() && AnimationGetFloat(ANIMATION_FLOAT_WALK_LERP_HASH) >= RefreshPlayerComboState_Walk && AnimationGetFloat(ANIMATION_FLOAT_WALK_LERP_HASH) < RefreshPlayerComboState_Run && (PlayerComboState.Air == false);
            PlayerComboState.Run = locomotionState.Move() && AnimationGetFloat(ANIMATION_FLOAT_WALK_LERP_HASH) >= RefreshPlayerComboState_Run && (PlayerComboState.Air == false);
            PlayerComboState.Guard = locomotionState.Guard() && (PlayerComboState.Air == false);
            PlayerComboState.ParryFinisher = locomotionState.ParryFinisher();
            PlayerComboState.NoWeapon = WeaponActive() == false;
        }

        // returns true if character use air attacks
        public bool IsAttackAir() {
            // An air attack needs the character to be airborne and either rising, or falling while
            // still above attack height. Being on the ground is never an air attack.
            bool air = locomotionState.Air();
            bool up = IsMovingUp();

            return (air && up == true) || (air && up == false && IsOverAttackHeight());
        }

        /// <summary>
        /// Refreshes only the Air flag. The other combo flags keep the values from the last full
        /// refresh.
        /// </summary>
        public void RefreshLocalPlayerComboState() {
            PlayerComboState.Air = IsAttackAir();
        }

        public void ResetPlayerComboStateHit() {
            PlayerComboState.Hit = false;
        }

        public bool IsOverJumpVelocity() {
            // True when either the stored velocity or the rigidbody velocity is falling no faster
            // than 0.8 per second.
            return Velocity.y >= -0.8f || RigBody.velocity.y >= -0.8f;
        }

        public bool IsFallingVelocity() {
            // Counts as falling below 0.01 upward speed. While the jump force is active, below 0.2
            // already counts.
            return Velocity.y < 0.01f || (Velocity.y < 0.2f && IsJumpForce()); 
        }

        public void SetMaxMoveSpeed(float _maxMoveSpeed)
        {
            maxMoveSpeed = _maxMoveSpeed;
        }

        public void SetMaxMoveBackSpeed(float _maxMoveBackSpeed)
        {
            maxMoveBackSpeed = _maxMoveBackSpeed;
        }

        // Can JUMP?
        public void EnableJump() {
            isJumpEnabled = true;
        }
        public void DisableJump() {
            isJumpEnabled = false;
        }
        public virtual bool CanStartJump() {
            return isJumpEnabled;
        }

        // Can ATTACK?
        public void EnableAttack() {
            isAttackEnabled = true;
        }
        public void DisableAttack() {
            isAttackEnabled = false;
        }
        /// <summary>
        /// Attack requires its own flag plus an active, living character. The jump, evade and guard
        /// checks only read their own flag. All of them are virtual.
        /// </summary>
        public virtual bool CanStartAttack() {
            return isAttackEnabled && IsActive() && IsAlive();
        }

        // Can EVADE?
        public void EnableEvade() {
            isEvadeEnabled = true;
        }
        public void DisableEvade() {
            isEvadeEnabled = false;
        }
        public virtual bool CanStartEvade() {
            return isEvadeEnabled;
        }

        // Can GUARD?
        public void EnableGuard() {
            isGuardEnabled = true;
        }
        public void DisableGuard() {
            isGuardEnabled = false;
        }
        public virtual bool CanStartGuard() {
            return isGuardEnabled;
        }

        // Can RUNSTOP?
        public void EnableRunStop() {
            isRunStopEnabled = true;
        }
        public void DisableRunStop() {
            isRunStopEnabled = false;
        }

        // Can FACE?
        public void EnableFacing() {
            isFacingEnabled = true;
        }
        public void DisableFacing() {
            isFacingEnabled = false;
        }

        public void EnableIdleWait()
        {
            isIdleWaitEnabled = true;
        }

        public void DisableIdleWait()
        {
            isIdleWaitEnabled = false;
        }

        public virtual bool CanGuardHit(WeaponHitbox LastDamageHitbox) {
            // A guarded hit needs the guard state and a hitbox that does not ignore guard.
            return locomotionState.Guard() && !LastDamageHitbox.IgnoreGuard;
        }

        public bool StartJumping() {
            // Because && short-circuits, locomotion only starts a jump when CanStartJump allows
            // it.
            return CanStartJump() && locomotionState.StartJumping();
        }

        public bool HoldJumping() {
            return locomotionState.HoldJumping();
        }

        public bool StopJumping() {
            // The network is told only when the local stop succeeded and this is a network
            // character.
            if (locomotionState.StopJumping()) {
                if (IsNetworkGameCharacter()) {
                    networkGameCharacter.NetworkSynchronizeStopJumping();
                }
                return true;
            }
            return false;
        }

        public void SynchronizeStopJumping() {
            // Stops the jump locally without sending NetworkSynchronizeStopJumping.
            locomotionState.StopJumping();
        }

        /// <summary>
        /// Both helpers use Animator.StringToHash, so a parameter name and a state name with the
        /// same text give the same hash.
        /// </summary>
        public static int GetAnimatorParameterHash(String name) {
            return Animator.StringToHash(name);
        }

        public static int GetAnimatorAnimationNameHash(String name) {
            return Animator.StringToHash(name);
        }

        public string GetAnimatorAnimationNameFromHash(int nameHash) {
            // Maps known state hashes back to names, with the first match winning. Unknown hashes
            // give "UnknownAnimation".
            if (nameHash == ANIMATION_NEW_STATE_HASH) return "New State";
            if (nameHash == ANIMATION_WALK_HASH) return ANIMATION_WALK;
            
            if (nameHash == ANIMATION_SNAP_HASH) return ANIMATION_SNAP;
            
            if (nameHash == ANIMATION_RUN_STOP_HASH) return ANIMATION_RUN_STOP;
            if (nameHash == ANIMATION_JUMP_UP_HASH) return ANIMATION_JUMP_UP;
            if (nameHash == ANIMATION_JUMP_FLY_DOWN_HASH) return ANIMATION_JUMP_FLY_DOWN;
            if (nameHash == ANIMATION_JUMP_LAND_HASH) return ANIMATION_JUMP_LAND;

            if (nameHash == ANIMATION_EVADE_START_HASH) return ANIMATION_EVADE_START;
            if (nameHash == ANIMATION_EVADE_END_HASH) return ANIMATION_EVADE_END;

            if (nameHash == ANIMATION_EVADE_AIR_START_HASH) return ANIMATION_EVADE_AIR_START;
            if (nameHash == ANIMATION_EVADE_AIR_END_HASH) return ANIMATION_EVADE_AIR_END;

            if (nameHash == ANIMATION_EVADE_FORWARD_HASH) return ANIMATION_EVADE_FORWARD;
            if (nameHash == ANIMATION_EVADE_BACK_HASH) return ANIMATION_EVADE_BACK;


            if (nameHash == ANIMATION_DIE_IDLE_HASH) return ANIMATION_DIE_IDLE;

            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_FRONT_UP;
            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_BACK_UP;
            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_FRONT_DOWN;
            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_BACK_DOWN;

            if (nameHash == ANIMATION_KNOCKDOWN_BACK_FLY_UP_HASH) return ANIMATION_KNOCKDOWN_BACK_FLY_UP;
            if (nameHash == ANIMATION_KNOCKDOWN_FRONT_FLY_UP_HASH) return ANIMATION_KNOCKDOWN_FRONT_FLY_UP;
            if (nameHash == ANIMATION_KNOCKDOWN_BACK_FLY_DOWN_HASH) return ANIMATION_KNOCKDOWN_BACK_FLY_DOWN;
            if (nameHash == ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN_HASH) return ANIMATION_KNOCKDOWN_FRONT_FLY_DOWN;

            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_FRONT_TWIRL;
            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_BACK_TWIRL;
            if (nameHash == ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL_HASH) return ANIMATION_KNOCKDOWN_BACK_FLY_TWIRL;
            if (nameHash == ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL_HASH) return ANIMATION_KNOCKDOWN_FRONT_FLY_TWIRL;

            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_FRONT_LAND;
            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_BACK_LAND;
            if (nameHash == ANIMATION_KNOCKDOWN_BACK_LAND_HASH) return ANIMATION_KNOCKDOWN_BACK_LAND;
            if (nameHash == ANIMATION_KNOCKDOWN_FRONT_LAND_HASH) return ANIMATION_KNOCKDOWN_FRONT_LAND;

            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_FRONT_GETUP_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_FRONT_GETUP;
            if (nameHash == ANIMATION_KNOCKDOWN_LAUNCH_BACK_GETUP_HASH) return ANIMATION_KNOCKDOWN_LAUNCH_BACK_GETUP;
            if (nameHash == ANIMATION_KNOCKDOWN_BACK_GETUP_HASH) return ANIMATION_KNOCKDOWN_BACK_GETUP;
            if (nameHash == ANIMATION_KNOCKDOWN_FRONT_GETUP_HASH) return ANIMATION_KNOCKDOWN_FRONT_GETUP;

            // The empty hit state also reports "New State", so that name does not identify a
            // single hash.
            if (nameHash == ANIMATION_HIT_EMPTY_HASH) return "New State";

            if (nameHash == ANIMATION_PARRY_STAGGER_START_HASH) return ANIMATION_PARRY_STAGGER_START;
            if (nameHash == ANIMATION_PARRY_STAGGER_END_HASH) return ANIMATION_PARRY_STAGGER_END;
            if (nameHash == ANIMATION_PARRY_STANDARD_START_HASH) return ANIMATION_PARRY_STANDARD_START;
            if (nameHash == ANIMATION_PARRY_STANDARD_END_HASH) return ANIMATION_PARRY_STANDARD_END;
            if (nameHash == ANIMATION_PARRY_FINISHER_START_HASH) return ANIMATION_PARRY_FINISHER_START;
            if (nameHash == ANIMATION_PARRY_FINISHER_LOOP_HASH) return ANIMATION_PARRY_FINISHER_LOOP;
            if (nameHash == ANIMATION_PARRY_FINISHER_END_HASH) return ANIMATION_PARRY_FINISHER_END;

            if (nameHash == ANIMATION_IDLE_WAIT_START_HASH) return ANIMATION_IDLE_WAIT_START;
            
            return "UnknownAnimation";

        }

        public int GetAnimatorLayerHash(string name) {
            // Returns -1 until the crossfade animator is initialized. The external variant below
            // has no such check.
            if (crossfadeAnimatorInitialized == false) return -1;
            return CrossFadeAnimator.GetLayerIndex(name);
        }

        public int GetExternalAnimatorLayerHash(int externalNumber, string name) {
            return CrossFadeAnimator.GetExternalLayerIndex(externalNumber, name);
        }
    }
}
