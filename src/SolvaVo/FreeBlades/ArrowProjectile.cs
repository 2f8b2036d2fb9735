/*
 * Drives an arrow-like projectile through a small state machine. It is launched with a velocity
 * built from speed and angle, flies while its weapon hitbox is live, and then either sticks in
 * ground or a character, bounces off a guard, or times out; each ending removes the object after
 * its own timer. DoUpdate advances per-state timers and picks transitions, LateUpdate watches the
 * stuck-in target, and hit events and physics collisions push the arrow into the ending states. A
 * parry during HIT reverses the flight, flips the faction mood once and returns to RUN. Network
 * sync sends velocity, kinematic flag and state, and the receiver rebuilds the rest of its local
 * flight data from them.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ArrowProjectile: Projectile
    {
        /// <summary>
        /// NONE is set by Initialize and has no update branch, so nothing advances until
        /// StartProjectile. START lasts startTimer and then moves to RUN. HIT is a short parryable
        /// window entered from RUN. DESTROY removes the object as soon as it is entered.
        /// </summary>
        public enum State
        {
            NONE,

            START,
            RUN,

            HIT,

            GROUND_PENETRATION,
            GAME_CHARACTER_PENETRATION,
            GUARD,

            DEATH,
            DESTROY
        }

        /// <summary>
        /// Total seconds of flight, counted by flyTimer across START, RUN and HIT; reaching it in
        /// RUN or HIT starts DEATH.
        /// </summary>
        [Tooltip("po tym czasie konczy sie")]
        public float flyTime = 10.0f;
        /// <summary>
        /// Seconds spent in GUARD before DESTROY.
        /// </summary>
        [Tooltip("czas ile jest po odbiciu guardem pokazany")]
        public float guardTimer = 2.0f;
        /// <summary>
        /// Seconds spent stuck in ground or in a character before DESTROY.
        /// </summary>
        [Tooltip("czas ile jest wbita strzałą")]
        public float penertationTimer = 2.0f;
        /// <summary>
        /// Path length the arrow must travel before it can hit non-enemies; compared with
        /// lifeTimeDistance in CanBeHitByWeaponHitbox.
        /// </summary>
        [Tooltip("po tym czasie może uderzać swoich")]
        public float lifeTimeAllyHitDistance = 0.05f;
        /// <summary>
        /// When true, GroundCollider is registered with WallColliderManager to ignore walls, both
        /// at launch and after deserialization.
        /// </summary>
        [SerializeField][Tooltip("czy ma przechodzić przez ściany")]
        private bool ignoreWallColliders = true;

        protected ArrowProjectile.State state;
        /// <summary>
        /// Seconds since the last StartState, reset to zero on every state change; each state
        /// compares it with its own limit.
        /// </summary>
        protected float timer;
        protected float startTimer;
        protected float runTimer;
        protected float hitTimer;
        protected float deathTimer;
        /// <summary>
        /// In DEATH, IsActive and CanBeHitByWeaponHitbox stay true until timer exceeds this many
        /// seconds.
        /// </summary>
        public float damageTimeAfterDeath;

        /// <summary>
        /// Only StartProjectile and deserialization reset this, not state changes, so HIT-to-RUN
        /// round trips do not extend the total flight time.
        /// </summary>
        protected float flyTimer;
        [Tooltip("Objekt pokazywany podczas lotu")]
        public GameObject runObject;
        [Tooltip("Objekt pokazywany po zniszczeniu (np. za daleko leci etc)")]
        public GameObject deathObject;
        [Tooltip("Objekt pokazywany po guard")]
        public GameObject guardObject;
        [Tooltip("Fx po trafieniu w guarda przeciwnika")]
        public GameObject hitGuardFx;
        [Tooltip("Objekt pokazywany po penetracji")]
        public GameObject penetrationObject;
        [Tooltip("Fx po przeleceniu przez przeciwnika")]
        public GameObject collisionWithGroundFx;
        [Tooltip("Fx po odbiciu z ziemi")]
        public GameObject collisionWithEnemyFx;
        [Tooltip("Fx po trafieniu ziemi")]
        public GameObject hitGroundFx;
        [Tooltip("Fx po trafieniu przeciwnika")]
        public GameObject hitEnemyFx;
        public GameObject parriedFx;

        public Rigidbody Rigidbody;
        public Collider GroundCollider;
        public Collider HitCollider;

        public WeaponHitbox WeaponHitBox;

        /// <summary>
        /// previousPosition and lifeTimeDistance sum the distance moved per update; width is the
        /// collider's z extent, used to push the arrow clear after a parry.
        /// </summary>
        private Vector3 previousPosition;
        private float lifeTimeDistance;
        private float width;

        /// <summary>
        /// Last velocity sampled in flight; GROUND_PENETRATION aims along it instead of the
        /// velocity left after the physics contact.
        /// </summary>
        private Vector3 flyVelocity;

        /// <summary>
        /// Filled by SetTargetPenetrated and cleared at launch; a null penetrationTargetTransform
        /// in GAME_CHARACTER_PENETRATION destroys the arrow.
        /// </summary>
        private IWeaponHitboxOwner TargetPenetrated;
        private Transform penetrationTargetTransform;
        private Vector3 penetrationPosition;
        private Quaternion penetrationRotation;

        protected bool parryHit_;
        public GameObject parryFx;

        /// <summary>
        /// Caches the rigidbody velocity into flyVelocity and turns the arrow to point along it on
        /// every flight update.
        /// </summary>
        private void UpdateRotation()
        {
            flyVelocity = Rigidbody.velocity;
            Projectile.MatchRotationToSpeed(transform, flyVelocity);
        }

        /// <summary>
        /// Detaches from any parent so the arrow flies in world space. hitTimer is set before
        /// WeaponHitBox.Show, which receives it as a duration. The method ends with
        /// StartState(START), which sets the launch velocity.
        /// </summary>
        public override void StartProjectile(AttacksConfig.Projectile _projectileConfig, IWeaponHitboxOwner _parent)
        {
            transform.SetParent((Transform)null);
            this.hitTimer = 0.1f;
            ClearTargetPenetrated();
            // Bounds are world axis-aligned, so this is the collider's extent along world z, the
            // flight axis.
            width = GroundCollider.bounds.size.z;
            base.StartProjectile(_projectileConfig, _parent);
            MassUtils.SetActive(parriedFx, false);
            // Resetting this makes HitAllTargets use DestroyOnTarget rather than the after-parry
            // rule.
            changedToParry = false;
            WeaponHitBox.Clean();
            WeaponHitBox.Show(_projectileConfig, this.hitTimer);
            WeaponHitBox.HitFxType = FXManager.FxTypes.Blood;
            WeaponHitBox.GuardHitFxType = FXManager.FxTypes.None;
            // startTimer of 0.01 s makes START last about one update. runTimer caps each RUN stint
            // at 10 s, and deathTimer keeps the death object shown for 2 s.
            startTimer = 0.01f;
            runTimer = 10.0f;
            deathTimer = 2.0f;
            flyTimer = 0.0f;
            // Seeding the previous position makes the first update measure only movement since
            // launch.
            previousPosition = GetPosition();
            lifeTimeDistance = 0.0f;
            if (this.ignoreWallColliders && GroundCollider != null)
            {
                WallColliderManager.IgnoreWallColliders(GroundCollider, true);
            }
            StartState(State.START);
        }

        /// <summary>
        /// Values are read back in OnChildDeserializeAllProjectile in this exact order: velocity,
        /// kinematic flag, state byte.
        /// </summary>
        public override void OnChildSerializeAllProjectile(NetworkWriter writer)
        {
            writer.WriteVector3(Rigidbody.velocity);
            writer.WriteBoolean(Rigidbody.isKinematic);
            writer.WriteByte((byte)state);
        }

        /// <summary>
        /// Restores the sent physics and state, then repeats the launch setup but does not call
        /// StartState, so entry actions such as object visibility are not run. Facing is derived
        /// from the received velocity.
        /// </summary>
        public override void OnChildDeserializeAllProjectile(NetworkReader reader)
        {
            base.OnChildDeserializeAllProjectile(reader);
            Rigidbody.velocity = reader.ReadVector3();
            Rigidbody.isKinematic = reader.ReadBoolean();
            state = (State)reader.ReadByte();

            // Passing true keeps the current world position while detaching.
            transform.SetParent((Transform)null, true);

            hitTimer = 0.1f;
            ClearTargetPenetrated();
            width = GroundCollider.bounds.size.z;
            WeaponHitBox.Clean();
            WeaponHitBox.Show(projectileConfig_, hitTimer);
            WeaponHitBox.HitFxType = FXManager.FxTypes.Blood;
            WeaponHitBox.GuardHitFxType = FXManager.FxTypes.None;
            startTimer = 0.01f;
            runTimer = 10.0f;
            deathTimer = 2.0f;
            flyTimer = 0.0f;

            previousPosition = GetPosition();
            lifeTimeDistance = 0.0f;
            if (this.ignoreWallColliders && GroundCollider != null)
            {
                WallColliderManager.IgnoreWallColliders(GroundCollider, true);
            }
            UpdateFacing();
        }

        /// <summary>
        /// Stores the new speed and angle and rebuilds the velocity from them through StartSpeed.
        /// </summary>
        public override void ChangeSpeed(float speed, float angle)
        {
            Speed = speed;
            HorizontalAngle = angle;
            StartSpeed();
        }

        /// <summary>
        /// Unlike StartSpeed, this uses the current transform forward and ignores HorizontalAngle
        /// and facing.
        /// </summary>
        public override void SetSpeedForward(float speed)
        {
            Speed = speed;
            Rigidbody.velocity = transform.forward * Speed;
        }

        /// <summary>
        /// Rotates world forward (0,0,1) about x by -HorizontalAngle, so a positive angle tilts the
        /// velocity upward. For example, angle 30 and Speed 10 give (0,0.5,0.866)*10 = (0,5,8.66);
        /// when facing left, z is negated to give (0,5,-8.66).
        /// </summary>
        protected void StartSpeed()
        {
            Vector3 _speed = Vector3.zero;
            _speed = Quaternion.Euler(-HorizontalAngle, 0, 0) * Vector3.forward;
            if (!FacingRight)
            {
                _speed.x = -_speed.x;
                _speed.z = -_speed.z;
            }
            _speed *= Speed;
            Rigidbody.velocity = _speed;
        }

        public override Vector3 GetVelocity()
        {
            return Rigidbody.velocity;
        }

        /// <summary>
        /// The caller supplies the time step; the state logic does not run from a Unity Update.
        /// </summary>
        public override void DoUpdate(float _time)
        {
            DoUpdateState(_time);
        }

        /// <summary>
        /// Uses the frame delta; only the two penetration states have late-update work.
        /// </summary>
        private void LateUpdate()
        {
            DoLateUpdate(Time.deltaTime);
        }

        public void DoLateUpdate(float _time)
        {
            DoLateUpdateState(_time);
        }

        /// <summary>
        /// A velocity with zero z, such as purely vertical flight, leaves FacingRight and the
        /// hitbox direction unchanged.
        /// </summary>
        private void UpdateFacing()
        {
            Vector3 _velocity = Rigidbody.velocity;
            if (_velocity.z != 0.0f)
            {
                FacingRight = (_velocity.z > 0.0f);

                if(WeaponHitBox != null)
                {
                    WeaponHitBox.PositiveDir = (_velocity.z > 0.0f);
                }

            }
        }

        /// <summary>
        /// Resets timer, stores the state and runs its entry actions. NONE and any state without a
        /// case only get the timer reset and the stored state.
        /// </summary>
        protected void StartState(ArrowProjectile.State _state)
        {
            timer = 0.0f;
            state = _state;
            switch(state)
            {
                // Makes the rigidbody non-kinematic so physics moves the arrow with the velocity
                // from StartSpeed.
                case ArrowProjectile.State.START:
                {
                    Rigidbody.isKinematic = false;
                    StartSpeed();
                    MassUtils.SetActive(runObject, true);
                    MassUtils.SetActive(penetrationObject, false);
                    MassUtils.SetActive(guardObject, false);
                    MassUtils.SetActive(deathObject, false);
                    MassUtils.SetActive(parriedFx, false);
                        break;
                }
                case ArrowProjectile.State.RUN:
                {
                    UpdateFacing();
                    MassUtils.SetActive(runObject, true);
                    MassUtils.SetActive(penetrationObject, false);
                    MassUtils.SetActive(guardObject, false);
                    MassUtils.SetActive(deathObject, false);
                    break;
                }
                case ArrowProjectile.State.HIT:
                {
                    UpdateFacing();
                    break;
                }
                // Cleaning the hitbox and making the rigidbody kinematic stops damage and freezes
                // the arrow in place.
                case ArrowProjectile.State.GROUND_PENETRATION:
                {
                    Projectile.MatchRotationToSpeed(transform, flyVelocity);
                    
                    ShowFx(hitGroundFx);

                    WeaponHitBox.Clean();
                    Rigidbody.isKinematic = true;
                    MassUtils.SetActive(runObject, false);
                    MassUtils.SetActive(penetrationObject, true);
                    MassUtils.SetActive(guardObject, false);
                    MassUtils.SetActive(deathObject, false);
                    MassUtils.SetActive(parriedFx, false);
                    break;
                }
                // HitAllTargets calls SetTargetPenetrated before this, so the arrow is already
                // parented to and placed on the target anchor.
                case ArrowProjectile.State.GAME_CHARACTER_PENETRATION:
                {
                    ShowFx(hitEnemyFx);

                    WeaponHitBox.Clean();
                    Rigidbody.isKinematic = true;
                    MassUtils.SetActive(runObject, false);
                    MassUtils.SetActive(penetrationObject, true);
                    MassUtils.SetActive(guardObject, false);
                    MassUtils.SetActive(deathObject, false);
                    MassUtils.SetActive(parriedFx, false);
                    break;
                }
                case ArrowProjectile.State.GUARD:
                {
                    ShowFx(hitGuardFx);

                    WeaponHitBox.Clean();
                    Rigidbody.isKinematic = true;
                    MassUtils.SetActive(runObject, false);
                    MassUtils.SetActive(penetrationObject, false);
                    MassUtils.SetActive(guardObject, true);
                    MassUtils.SetActive(deathObject, false);
                    MassUtils.SetActive(parriedFx, false);
                    break;
                }
                case ArrowProjectile.State.DEATH:
                {
                    // Detaches so the death object stays where the arrow ended rather than
                    // following a former parent.
                    transform.SetParent((Transform)null);
                    WeaponHitBox.Clean();
                    Rigidbody.isKinematic = true;
                    MassUtils.SetActive(runObject, false);
                    MassUtils.SetActive(penetrationObject, false);
                    MassUtils.SetActive(deathObject, true);
                    MassUtils.SetActive(parriedFx, false);
                    break;
                }
                case ArrowProjectile.State.DESTROY:
                {
                    // Detaching first keeps the removal from affecting the transform the arrow was
                    // stuck to.
                    transform.SetParent((Transform)null);
                    InitializerUtils.Destroy(gameObject, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Distance accumulates in every state. A stuck arrow parented to a moving character keeps
        /// adding distance too.
        /// </summary>
        protected void DoUpdateState(float _time)
        {
            Vector3 _pos = GetPosition();
            lifeTimeDistance += (_pos - previousPosition).magnitude;
            previousPosition = _pos;

            // NONE and DESTROY have no branch, so an update in them does nothing beyond the
            // distance tracking.
            switch(state)
            {
                case ArrowProjectile.State.START:
                {
                    DoUpdateStateStart(_time);
                    break;
                }
                case ArrowProjectile.State.RUN:
                {
                    DoUpdateStateRun(_time);
                    break;
                }
                case ArrowProjectile.State.HIT:
                {
                    DoUpdateStateHit(_time);
                    break;
                }
                case ArrowProjectile.State.GUARD:
                {
                    DoUpdateStateGuard(_time);
                    break;
                }
                case ArrowProjectile.State.GROUND_PENETRATION:
                {
                    DoUpdateStateGroundPenetration(_time);
                    break;
                }
                case ArrowProjectile.State.GAME_CHARACTER_PENETRATION:
                {
                    DoUpdateStateGameCharacterPenetration(_time);
                    break;
                }
                case ArrowProjectile.State.DEATH:
                {
                    DoUpdateStateDeath(_time);
                    break;
                }
            }
        }

        private void DoLateUpdateState(float _time)
        {
            switch(state)
            {
                case ArrowProjectile.State.GROUND_PENETRATION:
                {
                    DoLateUpdateStateGroundPenetration(_time);
                    break;
                }
                case ArrowProjectile.State.GAME_CHARACTER_PENETRATION:
                {
                    DoLateUpdateStateGameCharacterPenetration(_time);
                    break;
                }
            }
        }

        protected void DoUpdateStateStart(float _time)
        {
            flyTimer += _time;
            timer += _time;
            UpdateRotation();
            if(timer >= startTimer)
            {
                StartState(ArrowProjectile.State.RUN);
            }
        }

        /// <summary>
        /// Both limits lead to DEATH; runTimer counts this RUN stint only, while flyTimer counts
        /// the whole flight.
        /// </summary>
        protected void DoUpdateStateRun(float _time)
        {
            flyTimer += _time;
            timer += _time;
            UpdateRotation();
            if(timer >= runTimer)
            {
                StartState(ArrowProjectile.State.DEATH);
            }
            else 
            if(flyTimer >= flyTime)
            {
                StartState(ArrowProjectile.State.DEATH);
            }
        }

        /// <summary>
        /// Returns to RUN after hitTimer unless total flight time runs out first. For example,
        /// entering HIT at flyTimer 9.95 with flyTime 10 reaches DEATH after 0.05 s, before the 0.1
        /// s hitTimer elapses.
        /// </summary>
        protected void DoUpdateStateHit(float _time)
        {
            timer += _time;
            flyTimer += _time;
            UpdateRotation();
            if(timer >= hitTimer)
            {
                StartState(ArrowProjectile.State.RUN);
            }
            else 
            if(flyTimer >= flyTime)
            {
                StartState(ArrowProjectile.State.DEATH);
            }
        }

        private void ClearTargetPenetrated()
        {
            TargetPenetrated = null;
            penetrationTargetTransform = null;
        }

        /// <summary>
        /// When the target is a GameCharacter with an fx manager, picks the reflection anchor
        /// nearest to the arrow in the y-z plane, with x zeroed on both sides. It then parents the
        /// arrow to that anchor and snaps the arrow onto it. The starting best distance of 10000 is
        /// squared, so anchors 100 or more units away are never chosen. If none is found, the arrow
        /// stays unparented and the late update destroys it.
        /// </summary>
        private void SetTargetPenetrated(IWeaponHitboxOwner Target)
        {
            TargetPenetrated = Target;
            GameCharacter _character = Target as GameCharacter;
            if(_character != null)
            {
                FX.CharacterFxManager _characterFxManager = _character.GetCharacterFxManager();
                if(_characterFxManager != null)
                {
                    Vector3 _pos = transform.position;
                    _pos.x = 0;
                    float _closestDist = 10000.0f;
                    int _closestIndex = -1;
                    {
                        int i = 0, n = _characterFxManager.Reflections.Length;
                        for(; i < n; i++)
                        {
                            Vector3 _nPos = _characterFxManager.Reflections[i].From.transform.position;
                            _nPos.x = 0;
                            float _nDist = (_nPos - _pos).sqrMagnitude;
                            if(_closestDist > _nDist)
                            {
                                _closestDist = _nDist;
                                _closestIndex = i;
                            }
                        }
                    }

                    if(_closestIndex >= 0)
                    {
                        penetrationTargetTransform = _characterFxManager.Reflections[_closestIndex].From.transform;
                        transform.SetParent(penetrationTargetTransform);
                        transform.position = penetrationTargetTransform.position;
                    }
                }
            }
        }

        /// <summary>
        /// Before a parry DestroyOnTarget decides, after a parry DestroyOnTargetAfterParry. The
        /// pass-through branch shows fx and re-enters RUN, which resets timer but not flyTimer.
        /// </summary>
        protected void HitAllTargets(IWeaponHitboxOwner Target)
        {
            if(
                (DestroyOnTarget && !changedToParry)
                ||
                (DestroyOnTargetAfterParry && changedToParry)
            )
            {
                SetTargetPenetrated(Target);
                StartState(ArrowProjectile.State.GAME_CHARACTER_PENETRATION);
            }
            else
            {
                CollisionWithEnemy();
                StartState(ArrowProjectile.State.RUN);
            }
        }

        /// <summary>
        /// Uses the same sticking rule as HitAllTargets, but the stopping branch ends in GUARD with
        /// no parenting.
        /// </summary>
        protected void HitAllTargetsGuard()
        {
            if(
                (DestroyOnTarget && !changedToParry)
                ||
                (DestroyOnTargetAfterParry && changedToParry)
            )
            {
                StartState(ArrowProjectile.State.GUARD);
            }
            else
            {
                CollisionWithEnemy();
                StartState(ArrowProjectile.State.RUN);
            }
        }

        protected void DoUpdateStateDeath(float _time)
        {
            timer += _time;
            if(timer >= deathTimer)
            {
                StartState(ArrowProjectile.State.DESTROY);
            }
        }

        protected void DoUpdateStateGroundPenetration(float _time)
        {
            timer += _time;
            if(timer >= penertationTimer)
            {
                StartState(ArrowProjectile.State.DESTROY);
            }
        }

        protected void DoLateUpdateStateGroundPenetration(float _time)
        {
        }

        protected void DoUpdateStateGameCharacterPenetration(float _time)
        {
            timer += _time;
            if(timer >= penertationTimer)
            {
                StartState(ArrowProjectile.State.DESTROY);
                return;
            }
        }

        /// <summary>
        /// A target transform that was destroyed, or was never found, ends the stuck arrow at once.
        /// </summary>
        protected void DoLateUpdateStateGameCharacterPenetration(float _time)
        {
            if(penetrationTargetTransform == null)
            {
                StartState(ArrowProjectile.State.DESTROY);
                return;
            }
        }

        protected void DoUpdateStateGuard(float _time)
        {
            timer += _time;
            if(timer >= guardTimer)
            {
                StartState(ArrowProjectile.State.DESTROY);
            }
        }

        /// <summary>
        /// Trigger contacts are ignored; hits arrive through the hit events and solid collisions.
        /// </summary>
        protected override void DoTriggerEnter(Collider other)
        {
        }

        /// <summary>
        /// With DestroyOnWall the arrow sticks, but only while flying in RUN or HIT. Otherwise it
        /// only shows wall fx and keeps flying.
        /// </summary>
        protected override void DoCollisionEnter(Collision other)
        {
            if(DestroyOnWall)
            {
                if(state == State.RUN || state == State.HIT)
                {
                    StartState(ArrowProjectile.State.GROUND_PENETRATION);
                }
            }
            else
            {
                CollisionWithWall(other);
            }
        }

        public void CollisionWithWall(Collision other)
        {
            if(state == State.RUN || state == State.HIT)
            {
                ShowCollisionWithWallFx(other);
            }
        }

        public void CollisionWithEnemy()
        {
            if(state == State.RUN || state == State.HIT)
            {
                ShowCollisionWithEnemyFx();
            }
        }

        public void ShowCollisionWithWallFx(Collision other)
        {
            ShowFx(collisionWithGroundFx);
        }

        public void ShowCollisionWithEnemyFx()
        {
            ShowFx(collisionWithEnemyFx);
        }

        /// <summary>
        /// Spawns the effect detached at the arrow's current pose, so it does not follow the arrow.
        /// A null prefab is skipped.
        /// </summary>
        public void ShowFx(GameObject prefab)
        {
            if(prefab == null)
            {
                return;
            }

            GameObject impact = PreloadManager.Spawn(prefab);
            impact.transform.SetParent(null);
            impact.transform.SetPositionAndRotation(transform.position, transform.rotation);
            MassUtils.SetActive(impact, true);
            Projectile.PlayFx(impact);
        }

        public override void SetWeaponHitboxOwner()
        {
            if(WeaponHitBox)
            {
                WeaponHitBox.Owner = this;
                WeaponHitBox.PositiveDir = FacingRight;
            }
        }

        /// <summary>
        /// Only RUN can enter HIT. The change is sent to all peers, or only to the local client
        /// when offline.
        /// </summary>
        public override void EnablePlayerComboStateHit()
        {
            if(state == ArrowProjectile.State.RUN)
            {
                StartState(ArrowProjectile.State.HIT);
                FreeBladesNetworkPlayer.SynchronizeEnablePlayerComboStateHit(IsOffline() ? SynchronizationType.LocalClient : SynchronizationType.All, gameObject);
            }
        }

        /// <summary>
        /// Receiving side of the sync above; it applies the same RUN-to-HIT change without sending
        /// it again.
        /// </summary>
        public override void SynchronizeEnablePlayerComboStateHit()
        {
            if(state == ArrowProjectile.State.RUN)
            {
                StartState(ArrowProjectile.State.HIT);
            }
        }

        public override float GetAttackTimerFromAttackStart()
        {
            return 0.0f;
        }

        /// <summary>
        /// The arrow can be parried only during the HIT window.
        /// </summary>
        public override bool CanStartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
        {
            return state == State.HIT;
        }
        
        public override bool FaceTarget(IWeaponHitboxOwner Target)
        {
            // specjalnie false
            return false;
        }

        /// <summary>
        /// Zero or negative damage is ignored: no state change and no owner hit event.
        /// </summary>
        public override void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
            if(damage <= 0.0f)
            {
                return;
            }
            HitAllTargets(Target);

            GameCharacterOwnerEventHitTarget(Target, damage);
        }

        public override void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
            HitAllTargetsGuard();
        }

        /// <summary>
        /// Flying states count as active; DEATH stays active only until damageTimeAfterDeath has
        /// passed.
        /// </summary>
        public override bool IsActive()
        {
            if(
                (state == State.DEATH && timer > damageTimeAfterDeath)
                ||
                (state == State.DESTROY
                || state == State.GROUND_PENETRATION
                || state == State.GAME_CHARACTER_PENETRATION
                || state == State.GUARD)
            )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the IsActive rule first. It then refuses non-enemies of the current Mood while
        /// the arrow has moved no more than lifeTimeAllyHitDistance, and finally defers to the base
        /// rule.
        /// </summary>
        public override bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox)
        {
            if(
                (state == State.DEATH && timer > damageTimeAfterDeath)
                ||
                (state == State.DESTROY
                || state == State.GROUND_PENETRATION
                || state == State.GAME_CHARACTER_PENETRATION
                || state == State.GUARD)
            )
            {
                return false;
            }

            if(
                lifeTimeDistance <= lifeTimeAllyHitDistance
                &&
                !GameCharacter.IsEnemy(Mood, (IFactionMember)Target)
            )
            {
                return false;
            }

            return base.CanBeHitByWeaponHitbox(Target, WeaponHitBox);
        }

        public override void Initialize()
        {
            StartState(State.NONE);
        }

        /// <summary>
        /// Negating y and z reverses flight in the y-z plane; for example (0,2,-10) becomes
        /// (0,-2,10). The arrow is re-aimed, pushed forward by its own width to clear the contact,
        /// and gets a freshly shown hitbox facing the new direction before returning to RUN.
        /// </summary>
        public override bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
        {
            if(state == State.HIT)
            {
                ShowParryFx(DamageDealer);
                parryHit_ = true;
                Vector3 _velocity = Rigidbody.velocity;
                _velocity.z = -_velocity.z;
                _velocity.y = -_velocity.y;
                Rigidbody.velocity = _velocity;
                Projectile.MatchRotationToSpeed(transform, _velocity);
                transform.position += transform.forward * width;
                WeaponHitBox.Clean();
                WeaponHitBox.PositiveDir = (_velocity.z > 0.0f);
                WeaponHitBox.Show(projectileConfig_, hitTimer);

                ChangeOnParry();

                StartState(State.RUN);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first parry inverts Mood and shows the parried effect. Later parries still reverse
        /// the flight but leave Mood unchanged.
        /// </summary>
        private void ChangeOnParry()
        {
            if(!changedToParry)
            {
                changedToParry = true;
                Mood = GameCharacter.InvertMood(Mood);
                MassUtils.SetActive(parriedFx, true);
            }
        }

        /// <summary>
        /// Spawns the parry effect at the arrow's pose; unlike ShowFx, it does not call
        /// Projectile.PlayFx.
        /// </summary>
        public void ShowParryFx(IWeaponHitboxOwner DamageDealer)
        {
            if(parryFx == null)
            {
                return;
            }

            GameObject impact = PreloadManager.Spawn(parryFx);
            impact.transform.SetParent(null);
            impact.transform.SetPositionAndRotation(transform.position, transform.rotation);
            MassUtils.SetActive(impact, true);
        }
    }
}
