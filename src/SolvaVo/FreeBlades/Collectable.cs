/*
 * A pickup that is launched with a velocity and then runs a timed state machine: NONE, START,
 * RUNNING, and then either COLLECTED or DESTROYING, and finally DESTROYED. When a valid target
 * enters its trigger while RUNNING, its COLLECT buffs are applied to that target and the target's
 * character is notified. Update advances the state timer and the buffs, then checks for network
 * changes, and FixedUpdate caps the velocity at a limit taken from the sphere collider radius. The
 * netServer and netClient flags are set by the OnChildStart callbacks: only a server or offline
 * instance advances timers, accepts collectors, reacts to walls and destroys itself. The server
 * marks state, timer, size, position and velocity for sending, and clients apply what they read.
 * InitCollectable sets the launch data and StartCollectable then activates the object and starts
 * it.
 */
using TMPro;
using UnityEngine;
using SolvaVo.AssetsManager;
using SolvaVo.Networking;
using Mirror;


namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Klasa obiektu ekwipunku
    /// </summary>
    public class Collectable : MonoBehaviour, ICollectable, IBuffTarget, INetworkChildBehaviour, IInitializer
    {
        #region Components variables

        /// <summary>
        /// Filled lazily by InitializeComponents; read it through the buffComponent property, never
        /// directly, so the lookup has run.
        /// </summary>
        private BuffComponent buffComponent_;
        private NetworkChild networkChild_;
        /// <summary>
        /// Set true after the first lookup even if a component was not found, so the properties do
        /// not search again on every access.
        /// </summary>
        private bool initializedComponents = false;

        #endregion //Components variables

        #region Hit effect data

        [Header("Hit effect")]
        public HitEffect HitEffectConfig;

        #endregion

        #region data

        [Tooltip("Rigidbody")]
        public Rigidbody Rigidbody;
        [Tooltip("ten transform będzie skalowany w zależności od ilości w kulce")]
        public Transform sizeTransform;
        /// <summary>
        /// Last value given to SetSize; it is sent to clients and reapplied there through SetSize.
        /// </summary>
        private float size = 0.0f;

        [Tooltip("wyświetlanie obiektu lecącego")]
        public GameObject runObject;
        [Tooltip("zebranie obiektu")]
        public GameObject collectedObject;
        [Tooltip("zniszczenie obiektu")]
        public GameObject deathObject;
        [Tooltip("prefab kolizji z groundem")]
        public GameObject collisionWithGroundFx;
        [Tooltip("Collectable collider")]
        public Collider collectableCollider;
        [Tooltip("Physics collider")]
        public Collider physicsCollider;

        /// <summary>
        /// Both values are computed in SetPhysicsData on each OnEnable and read by
        /// UpdatePhysicsData.
        /// </summary>
        private float physicsRadius;
        private float physicsMaxSpeed;
        /// <summary>
        /// A null or empty array accepts any faction in IsUserValid.
        /// </summary>
        public GameCharacter.PlayerMood[] ValidOccupantTypes;
        /// <summary>
        /// Values are sent over the network as a single byte, so the numeric order of the members
        /// is part of the wire format.
        /// </summary>
        public enum State
        {
            NONE,
            START,
            RUNNING,
            COLLECTED,
            DESTROYING,
            DESTROYED
        }
        /// <summary>
        /// Seconds since the last StartState, which resets it to zero; only RunState advances it.
        /// </summary>
        State state;
        float timer;

        /// <summary>
        /// Both false means offline; IsOffline and IsInteractable are derived from these two flags.
        /// </summary>
        bool netServer = false;
        bool netClient = false;
        #endregion data

        #region Flow

        /// <summary>
        /// Wywołuje się raz w czasie preloadu
        /// </summary>
        public void Preload()
        {

        }
        /// <summary>
        /// Inicjalizuje obiekt. Pozwala ustawić referencje
        /// </summary>
        public virtual void Initialize()
        {

        }

        /// <summary>
        /// jeżeli nie obsłużone to wykonuje się destroy na obiekcie
        /// </summary>
        public void DestroyGameObject(bool immediate)
        {
            // When the network call returns false, the destroy was not handled there and the
            // object is released locally instead; offline instances request OfflineOnly
            // synchronization.
            if (FreeBladesNetworkPlayer.NetworkDestroyGameObject(
                    IsOffline() ? SynchronizationType.OfflineOnly : SynchronizationType.AllAuthoritiesOnly, gameObject, immediate, true) == false)
            {
                SynchronizeDestroyGameObject(immediate);
            }
        }

        public bool IsReleasedOnce { get; set; }

        public void SynchronizeDestroyGameObject(bool immediate)
        {
            // Unity's overloaded equality makes this true for a component that has already been
            // destroyed.
            if (this == null)
            {
                return;
            }

            // Buffs are restarted in their off state before the object goes back to the preload
            // manager.
            DestroyBuffs();

            if (gameObject == null)
            {
                return;
            }
            // Releases to the preload manager rather than calling Destroy; immediate is passed
            // through.
            InitializerUtils.PreloadManagerRelease(this, gameObject, immediate);
        }

        private void OnDestroy()
        {
            // Lets the preload manager drop its reference when Unity really destroys the object.
            PreloadManager.DestroyReference(gameObject);
        }

        #endregion //Flow

        #region IDisplayable

        /// <summary>
        /// Default display data: empty id and category, level of detail 0.
        /// </summary>
        public virtual string Id()
        {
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

        #endregion //IDisplayable

        #region Buff

        /// <summary>
        /// Lazy accessor; the first read runs InitializeComponents, and later reads return the
        /// cached reference, which may be null.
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
        public SolvaVo.Networking.NetworkChild NetworkChild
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

        /// <summary>
        /// Only fills references that are still null, so calling it again keeps existing ones.
        /// </summary>
        public void InitializeComponents()
        {
            if (buffComponent_ == null)
            {
                buffComponent_ = GetComponent<BuffComponent>();
            }
            if (networkChild_ == null)
            {
                networkChild_ = GetComponent<NetworkChild>();
            }

            initializedComponents = true;
        }

        public void InitBuffs()
        {
            // The property is read once into a local so the null check and the call use the same
            // reference.
            BuffComponent buffComponent__ = buffComponent;
            if (buffComponent__ != null)
            {
                // OnRestart(true) starts the buffs here, and DestroyBuffs calls OnRestart(false)
                // to stop them.
                buffComponent__.OnRestart(true);
            }
        }

        public void DoUpdateBuffs(float _time)
        {
            BuffComponent buffComponent__ = buffComponent;
            if (buffComponent__ != null)
            {
                buffComponent__.DoUpdate(_time);
            }
        }

        public void DoFixedUpdateBuffs(float _fixedTime)
        {
            BuffComponent buffComponent__ = buffComponent;
            if (buffComponent__ != null)
            {
                buffComponent__.DoFixedUpdate(_fixedTime);
            }
        }

        public void DestroyBuffs()
        {
            BuffComponent buffComponent__ = buffComponent;
            if (buffComponent__ != null)
            {
                buffComponent__.OnRestart(false);
            }
        }

        /// <summary>
        /// Always returns -1, because a collectable takes no buff visual effects.
        /// </summary>
        public int AddBuffEffect(FXManager.BuffEffectConfig EffectData, SFXManager.BuffSoundConfig SoundData)
        {
            return (-1);//collectable nie może mieć efektów
        }

        /// <summary>
        /// Returns the input unchanged when there is no buff component; otherwise the buff
        /// component may change it.
        /// </summary>
        public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner)
        {
            BuffComponent buffComponent__ = buffComponent;
            if (buffComponent__ != null)
            {
                parameter = buffComponent__.ModifyFloatParameter(parameterId, parameter, target, owner);
            }

            return parameter;
        }

        /// <summary>
        /// The hit effect lookups all forward to the static HitEffect helpers with this object's
        /// HitEffectConfig, which update Priority and Value by reference.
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

        /// <summary>
        /// The buff effect hooks below are required by IBuffTarget and do nothing here.
        /// </summary>
        public void RemoveAllBuffEffects(FXManager.BuffEffectConfig EffectData)
        {

        }
        public void RemoveBuffEffect(int ID, bool IsFinish = true)
        {

        }
        public void SetCountBuffFx(int ID, int Value)
        {

        }
        public void StartBuff(int buffId)
        {

        }
        public void StopBuff(int buffId)
        {

        }

        /// <summary>
        /// The collider starts disabled, so nothing can collect the object before it reaches
        /// RUNNING; flow handlers are registered and physics limits are computed.
        /// </summary>
        private void OnEnable()
        {
            DisableCollider();
            GameFlowFsm.RegisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
            SetPhysicsData();
        }
        /// <summary>
        /// Unregisters exactly the handlers added in OnEnable so a pooled, disabled object ignores
        /// game flow events.
        /// </summary>
        private void OnDisable()
        {
            DisableCollider();
            GameFlowFsm.UnregisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
        }
        void ActionStartMenu()
        {
            RemoveCollectable();
        }
        void ActionLoadGame(bool restart)
        {
            RemoveCollectable();
        }
        void ActionLoadingStarted()
        {
            RemoveCollectable();
        }

        /// <summary>
        /// Releases the object first; it may be gone afterwards, which is why it is checked again
        /// before removing it from the network.
        /// </summary>
        void RemoveCollectable()
        {
            SynchronizeDestroyGameObject(true);

            if (this == null || gameObject == null)
            {
                return;
            }
            FreeBladesNetworkPlayer.RemoveFromNetwork(gameObject);
        }

        public float GetSize()
        {
            return size;
        }
        /// <summary>
        /// inicjalizacja typu ataku i startu
        /// </summary>
        public virtual void InitCollectable(Vector3 position, CollectableInstanceConfig CollectableTypeConfig)
        {
            transform.position = position;
            // GetSpeed is random on each call, so every launch gets a speed between the configured
            // minimum and maximum.
            Rigidbody.velocity = CollectableTypeConfig.GetDirection() * CollectableTypeConfig.GetSpeed();
            startTime = CollectableTypeConfig.startTime;
            runningTime = CollectableTypeConfig.runningTime;
            InitBuffs();
            // NONE turns off the collider and all visuals, and RunState ignores it, so the object
            // waits until StartCollectable.
            StartState(State.NONE);
        }

        public void SetSize(float size)
        {
            this.size = size;

            if (sizeTransform != null)
            {
                // Uniform scale equal to size; for example, size 0.15 gives localScale (0.15,
                // 0.15, 0.15).
                sizeTransform.localScale = size * new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        /// <summary>
        /// start ataku z aktualnej pozycji
        /// </summary>
        public virtual void StartCollectable()
        {
            // Activated before entering START so that the visuals switched on by StartState are
            // shown.
            MassUtils.SetActive(gameObject, true);
            StartState(State.START);
        }

        /// <summary>
        /// SetChildDirty runs after DoUpdate, so a state change made in this frame is flagged in
        /// the same frame.
        /// </summary>
        void Update()
        {
            DoUpdate(Time.deltaTime);
            DoUpdateBuffs(Time.deltaTime);
            SetChildDirty();
        }

        public void FixedUpdate()
        {
            DoFixedUpdate(Time.fixedDeltaTime);
        }

        void SetPhysicsData()
        {
            // Falls back to radius 1 when there is no sphere collider; physicsMaxSpeed then uses
            // that fallback radius.
            physicsRadius = 1.0f;
            // The limit lets the object move at most one diameter per 1/60 s step; radius 1 gives
            // about 120 units per second, and radius 0.25 gives 30.
            physicsMaxSpeed = 2.0f * physicsRadius / 0.016666668f;

            if (physicsCollider != null)
            {
                // The as cast gives null for any collider that is not a sphere, and the fallback
                // radius of 1 is then kept.
                SphereCollider sphereCollider = physicsCollider as SphereCollider;
                if (sphereCollider)
                {
                    physicsRadius = sphereCollider.radius;
                    physicsMaxSpeed = 2.0f * physicsRadius / 0.016666668f;
                }
            }
        }

        void UpdatePhysicsData(float fixedTime)
        {
            //x i z wyliczamy razem w velocity
            Vector3 velocity = Rigidbody.velocity;
            bool velocityModified = false;


            // Horizontal speed is measured over x and z together and scaled as one, which keeps
            // its direction; with a limit of 30, (40, y, 30) has length 50 and becomes (24, y,
            // 18).
            float currVelocity = Mathf.Sqrt(velocity.x * velocity.x + velocity.z * velocity.z);
            if (currVelocity > physicsMaxSpeed)
            {
                velocity.x = velocity.x * physicsMaxSpeed / currVelocity;
                velocity.z = velocity.z * physicsMaxSpeed / currVelocity;
                velocityModified = true;
            }

            // Vertical speed is clamped on its own to the range from -max to +max, separately from
            // the horizontal cap.
            if (velocity.y < -physicsMaxSpeed)
            {
                velocity.y = -physicsMaxSpeed;
                velocityModified = true;
            }
            if (velocity.y > physicsMaxSpeed)
            {
                velocity.y = physicsMaxSpeed;
                velocityModified = true;
            }

            // The rigidbody is written back only when a clamp changed something.
            if (velocityModified) //jeżeli wyskoczyła w któryś warunek wyżej
            {
                Rigidbody.velocity = velocity;
            }
        }

        void DoFixedUpdate(float fixedTime)
        {
            UpdatePhysicsData(fixedTime);
        }
        void EnableCollider()
        {
            if (collectableCollider != null)
            {
                collectableCollider.enabled = true;
            }
        }

        void DisableCollider()
        {
            if (collectableCollider != null)
            {
                collectableCollider.enabled = false;
            }
        }

        /// <summary>
        /// uderzenie w player collider
        /// </summary>
        public void OnTriggerEnter(Collider other)
        {
            // Skips trigger handling while this component is disabled.
            if (enabled == false)
            {
                return;
            }
            DoTriggerEnter(other);
        }

        /// <summary>
        /// collision ze ścianą - zwykle kolider bez trigera
        /// </summary>
        public void OnCollisionEnter(Collision other)
        {
            // Only the server or an offline instance reacts to walls; clients get the wall effect
            // through the network call in ShowCollisionWithWallFx.
            if (enabled == false || IsInteractable() == false)
            {
                return;
            }

            DoCollisionEnter(other);
        }

        protected virtual void DoCollisionEnter(Collision other)
        {
            CollisionWithWall(other);
        }


        /// <summary>
        /// The target must be non-null, active and alive, and this instance must be interactable;
        /// the faction list then filters, with null or empty accepting anyone.
        /// </summary>
        public bool IsUserValid(ITargetable targetable)
        {
            //lootujemy tylko jak gracze
            if (IsInteractable() && (targetable != null) && targetable.IsActive() == true && targetable.IsAlive() == true)
            {
                if (ValidOccupantTypes == null || ValidOccupantTypes.Length == 0)
                {
                    return true;
                }

                for (int i = 0; i < ValidOccupantTypes.Length; i++)
                {
                    if (targetable.Faction() == ValidOccupantTypes[i])
                    {
                        return true;
                    }
                }
                return false;
            }

            return false;
        }

        /// <summary>
        /// Collectors are accepted only in RUNNING, because the START delay and the later states
        /// refuse them.
        /// </summary>
        public bool IsTriggerEnabled()
        {
            return state == State.RUNNING;
        }

        protected virtual void DoTriggerEnter(Collider other)
        {
            // targetable may be null when the other collider has no ITargetable; IsUserValid
            // rejects that case before it is used.
            ITargetable targetable = other.GetComponent<ITargetable>();

            if (IsTriggerEnabled() == true && IsUserValid(targetable))
            {
                // Collection happens only when both sides have a buff component; otherwise the
                // object stays RUNNING and can still be picked up.
                BuffComponent triggerCharacterBuffComponent = buffComponent;
                BuffComponent occupantCharacterBuffComponent = targetable.buffComponent;
                if (triggerCharacterBuffComponent != null && occupantCharacterBuffComponent != null)
                {
                    GameCharacter gameCharacter = occupantCharacterBuffComponent.GetComponent<GameCharacter>();
                    if (gameCharacter != null)
                    {
                        gameCharacter.ActionCollect(gameCharacter, this);
                    }

                    // This collectable's buff array applies its COLLECT buffs to the collector,
                    // and then the state moves to COLLECTED, which disables the collider so the
                    // object is not collected twice.
                    triggerCharacterBuffComponent.buffArray.ApplyBuffs(BuffTypesEnum.COLLECT, occupantCharacterBuffComponent, targetable, 0);
                    StartState(State.COLLECTED);
                }

            }
        }

        public virtual void DoUpdate(float _time)
        {
            RunState(_time);
        }

        public State GetState()
        {
            return state;
        }

        public float GetTimer()
        {
            return timer;
        }

        public void SetTimer(float timer)
        {
            this.timer = timer;
        }

        /// <summary>
        /// zmienia aktualny stan ataku
        /// </summary>
        public void StartState(State state)
        {
            // Each state change resets the timer, then sets physics mode, visuals and collider for
            // the new state.
            this.state = state;
            timer = 0.0f;

            switch (this.state)
            {
                // Not kinematic, so physics still moves the object, but its collider and visuals
                // stay off.
                case State.NONE:
                    {
                        DisableCollider();
                        Rigidbody.isKinematic = false;
                        MassUtils.SetActive(runObject, false);
                        MassUtils.SetActive(deathObject, false);
                        MassUtils.SetActive(collectedObject, false);
                        break;
                    }
                case State.START:
                    {
                        Rigidbody.isKinematic = false;
                        DisableCollider();
                        MassUtils.SetActive(runObject, true);
                        MassUtils.SetActive(deathObject, false);
                        MassUtils.SetActive(collectedObject, false);
                        break;
                    }
                case State.RUNNING:
                    {
                        Rigidbody.isKinematic = false;
                        MassUtils.SetActive(runObject, true);
                        MassUtils.SetActive(deathObject, false);
                        MassUtils.SetActive(collectedObject, false);
                        EnableCollider();
                        break;
                    }
                // COLLECTED and DESTROYING make the body kinematic, which freezes it in place
                // while their effect objects play.
                case State.COLLECTED:
                    {
                        Rigidbody.isKinematic = true;
                        MassUtils.SetActive(runObject, false);
                        MassUtils.SetActive(deathObject, false);
                        MassUtils.SetActive(collectedObject, true);
                        DisableCollider();
                        break;
                    }
                case State.DESTROYING:
                    {
                        Rigidbody.isKinematic = true;
                        MassUtils.SetActive(runObject, false);
                        MassUtils.SetActive(deathObject, true);
                        MassUtils.SetActive(collectedObject, false);
                        DisableCollider();
                        break;
                    }
                // Only an interactable instance destroys itself; a client keeps the object until
                // the destroy comes from the network.
                case State.DESTROYED:
                    {
                        if (IsInteractable())
                        {
                            DestroyGameObject(false);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// wywoływane w updateState dla aktywnych etapów
        /// </summary>
        void RunState(float time)
        {
            // Clients never advance timers or change state here; they take both from the server.
            if (IsInteractable() == false)
            {
                return;
            }

            timer += time;

            // With the default times, an object that is never collected spends 0.5 s in START, 5 s
            // in RUNNING and 1 s in DESTROYING, about 6.5 s in all; NONE and DESTROYED never time
            // out.
            switch (state)
            {
                case State.START:
                    {
                        if (timer >= startTime)
                        {
                            StartState(State.RUNNING);
                        }
                        break;
                    }
                case State.RUNNING:
                    {
                        if (timer >= runningTime)
                        {
                            StartState(State.DESTROYING);
                        }
                        break;
                    }
                case State.COLLECTED:
                    {
                        if (timer >= collectedTime)
                        {
                            StartState(State.DESTROYED);
                        }
                        break;
                    }
                case State.DESTROYING:
                    {
                        if (timer >= destroyingTime)
                        {
                            StartState(State.DESTROYED);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// startTime and runningTime are replaced in InitCollectable from the instance config, and
        /// collectedTime and destroyingTime come from this component.
        /// </summary>
        [Tooltip("Startowy czas - brak kolizji")]
        float startTime = 0.5f;
        [Tooltip("Czas działania")]
        float runningTime = 5.0f;
        [Tooltip("Czas po zebraniu - brak kolizji")]
        public float collectedTime = 1.0f;
        [Tooltip("Czas po zniszczeniu - brak kolizji")]
        public float destroyingTime = 1.0f;

        /// <summary>
        /// The wall effect is shown only while the object is still flying, in START or RUNNING.
        /// </summary>
        public void CollisionWithWall(Collision other)
        {
            //w tej chwili tylko zebrany collectable może lecieć, ale potem może pojawić się check, jaki collectable, co robić itp taka infrastruktura
            if (state == State.START || state == State.RUNNING)
            {
                ShowCollisionWithWallFx(other);
            }
        }

        public void ShowCollisionWithWallFx(Collision other)
        {
            // When the network call returns false, the effect is spawned locally instead.
            if (FreeBladesNetworkPlayer.NetworkCollectableShowCollisionWithWallFx(SynchronizationType.FromServerOnly, this) == false)
            {
                SynchronizeShowCollisionWithWallFx();
            }
        }

        public void SynchronizeShowCollisionWithWallFx()
        {
            if (collisionWithGroundFx == null)
            {
                return;
            }
            // The effect is detached from any parent and placed at the collectable's current
            // position and rotation, so it stays behind when the collectable is released.
            GameObject spawnedCollisionWithGround = PreloadManager.Spawn(collisionWithGroundFx);
            spawnedCollisionWithGround.transform.SetParent(null);
            spawnedCollisionWithGround.transform.SetPositionAndRotation(transform.position, transform.rotation);
            MassUtils.SetActive(spawnedCollisionWithGround, true);
        }

        #endregion //Buff

        #region Internal

        public bool IsOffline()
        {
            return netServer == false && netClient == false;
        }

        /// <summary>
        /// True for a server, including a host that is both server and client, and for an offline
        /// instance; false for a client only.
        /// </summary>
        bool IsInteractable()
        {
            return netServer || (!netServer && !netClient); //server interactable
        }

        /// <summary>
        /// Clearing both flags makes the object behave as offline again.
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
        /// The dirty flags mark which fields the next delta carries, and the previous values hold
        /// the snapshot that is sent and compared against.
        /// </summary>
        bool isStateDirty = false;
        bool isTimerDirty = false;
        bool isSizeDirty = false;
        bool isPositionDirty = false;
        bool isVelocityDirty = false;
        float dirtyTimer = 0.0f;
        State previousState;
        float previousTimer;
        float previousSize;
        Vector3 previousPosition;
        Vector3 previousVelocity;

        public bool IsChildDirty()
        {
            return isStateDirty ||
                isTimerDirty ||
                isSizeDirty ||
                isPositionDirty ||
                isVelocityDirty
                ;
        }
        public void ClearChildDirty()
        {
            isStateDirty = false;
            isTimerDirty = false;
            isSizeDirty = false;
            isPositionDirty = false;
            isVelocityDirty = false;
        }

        /// <summary>
        /// Runs only on the server, and only when the state has changed since the last snapshot;
        /// all fields are then flagged except size, which is flagged only if it changed. As a
        /// result, position and velocity are sent again only when the state changes.
        /// </summary>
        public void SetChildDirty()
        {
            if (!netServer)
            {
                return;
            }

            float deltaTime = Time.deltaTime;

            dirtyTimer += deltaTime;

            if (previousState != state)
            {
                previousState = state; isStateDirty = true;
                previousTimer = GetTimer(); isTimerDirty = true;
                if (previousSize != GetSize()) { previousSize = GetSize(); isSizeDirty = true; }
                isPositionDirty = true; previousPosition = transform.position;
                isVelocityDirty = true; previousVelocity = Rigidbody.velocity;

                // The parent network object is told that it has data to send.
                NetworkChild.SetParentDirty();
            }
        }

        public void OnChildSerializeAll(NetworkWriter writer)
        {
            // An inactive object writes nothing, and OnChildDeserializeAll also skips when
            // inactive, so both ends must agree on activeSelf.
            if (gameObject.activeSelf == false)
            {
                return;
            }

            // Refreshing the snapshot makes later SetChildDirty checks compare against what was
            // just sent.
            previousState = GetState();
            previousTimer = GetTimer();
            previousSize = GetSize();
            previousPosition = transform.position;
            previousVelocity = Rigidbody.velocity;

            // Written in the order state, timer, size, position, velocity; OnChildDeserializeAll
            // reads in the same order.
            writer.WriteByte((byte)previousState);
            writer.WriteSingle(previousTimer);
            writer.WriteSingle(previousSize);
            writer.WriteVector3(previousPosition);
            writer.WriteVector3(previousVelocity);
        }
        public void OnChildSerializeDelta(NetworkWriter writer)
        {
            // The dirty mask is built from the five flags in a fixed order, which
            // OnChildDeserializeDelta follows when reading.
            ulong dirty = 0;
            int index = 0;
            NetworkSerializableUtils.NetworkDirtyBits(isStateDirty, ref dirty, ref index);
            NetworkSerializableUtils.NetworkDirtyBits(isTimerDirty, ref dirty, ref index);
            NetworkSerializableUtils.NetworkDirtyBits(isSizeDirty, ref dirty, ref index);
            NetworkSerializableUtils.NetworkDirtyBits(isPositionDirty, ref dirty, ref index);
            NetworkSerializableUtils.NetworkDirtyBits(isVelocityDirty, ref dirty, ref index);
            writer.WriteUInt64(dirty);

            // Sends the snapshot values captured in SetChildDirty, not the live ones.
            NetworkSerializableUtils.NetworkSerializeByte(writer, ref index, isStateDirty, (byte)previousState);
            NetworkSerializableUtils.NetworkSerializeFloat(writer, ref index, isTimerDirty, previousTimer);
            NetworkSerializableUtils.NetworkSerializeFloat(writer, ref index, isSizeDirty, previousSize);
            NetworkSerializableUtils.NetworkSerializeVector3(writer, ref index, isPositionDirty, previousPosition);
            NetworkSerializableUtils.NetworkSerializeVector3(writer, ref index, isVelocityDirty, previousVelocity);
        }
        public void OnChildDeserializeAll(NetworkReader reader)
        {
            if (gameObject.activeSelf == false)
            {
                return;
            }

            previousState = (State)reader.ReadByte();
            previousTimer = reader.ReadSingle();
            previousSize = reader.ReadSingle();
            previousPosition = reader.ReadVector3();
            previousVelocity = reader.ReadVector3();

            // StartState resets the timer to zero, so SetTimer must follow it to restore the
            // server's timer.
            transform.position = previousPosition;
            Rigidbody.velocity = previousVelocity;
            SetSize(previousSize);
            StartState(previousState);
            SetTimer(previousTimer);
        }
        public void OnChildDeserializeDelta(NetworkReader reader)
        {
            // Always false here, and passed to each of the deserialize helpers.
            bool initialState = false;
            ulong dirty = reader.ReadUInt64();
            int index = 0;
            byte stateByte = 0;

            if (NetworkSerializableUtils.NetworkDeserializeByte(reader, dirty, ref index, initialState, ref stateByte))
            {
                previousState = (State)stateByte;
                // StartState is called only for a real change, so a repeated state does not reset
                // visuals, physics or the timer; the timer is read next and overrides the reset.
                if (previousState != state)
                {
                    StartState(previousState);
                }
            }
            if (NetworkSerializableUtils.NetworkDeserializeFloat(reader, dirty, ref index, initialState, ref previousTimer))
            {
                SetTimer(previousTimer);
            }
            if (NetworkSerializableUtils.NetworkDeserializeFloat(reader, dirty, ref index, initialState, ref previousSize))
            {
                SetSize(previousSize);
            }
            if (NetworkSerializableUtils.NetworkDeserializeVector3(reader, dirty, ref index, initialState, ref previousPosition))
            {
                transform.position = previousPosition;
            }
            if (NetworkSerializableUtils.NetworkDeserializeVector3(reader, dirty, ref index, initialState, ref previousVelocity))
            {
                Rigidbody.velocity = previousVelocity;
            }
        }
        #endregion //Internal
    }
}
