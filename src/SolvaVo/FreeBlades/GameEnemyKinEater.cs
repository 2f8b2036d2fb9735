/*
 * Runs an enemy through five modes (Normal, Rage, Blinded, Poisoned, Dying) on top of the
 * GameEnemy base. Each state-machine update calls RunState. RunState first fades the Ray animation
 * layer and the material colors, then, if the enemy can be controlled or is dead, grows or drains
 * the rage, blind and poison meters and switches mode when a meter is full or a timer runs out.
 * StartState is the single point of change: it clears the meter of the mode being left, zeroes
 * stateTimer, swaps the per-mode buff and raises a static event. Outside code feeds the meters
 * through CustomAction ids, and the mode and timer travel over the network through the serialize
 * overrides.
 */
using UnityEngine;
using Mirror;
using System.Collections.Generic;
using System;

namespace SolvaVo.FreeBlades
{

    /// <summary>
    /// Extends GameEnemy with the meter-driven State machine below; HP, buffComponent,
    /// locomotionState and the attack calls used here come from the base class.
    /// </summary>
    public class GameEnemyKinEater : GameEnemy
    {
        /// <summary>
        /// Mode kept apart from the base class's locomotion and basic states. It is serialized as a
        /// single byte. RunState never leaves Dying.
        /// </summary>
        public enum State
        {
            Normal,
            Rage,
            Blinded,
            Poisoned,
            Dying,
        }

        /// <summary>
        /// Animator layer indices looked up by name in InitAnimationParametersHash; they stay -1
        /// until that runs, so layer calls made before it receive -1.
        /// </summary>
        [HideInInspector] public int ANIMATION_HIT_IMMUNE_LAYER = -1;
        [HideInInspector] public int ANIMATION_RAY_LAYER = -1;

        public const string ANIMATION_HIT_IMMUNE_LAYER_NAME = "HitImmune";
        public const string ANIMATION_RAY_LAYER_NAME = "Ray";


        [Header("Kin Eater")]
        public GameObject CutsceneEatMidgetNormal;
        public GameObject CutsceneDoNotEatMidgetPoisoned;
        public GameObject CutsceneBlindedEatMidgetNormal;
        public GameObject CutsceneBlindedEatMidgetPoisoned;


        [Tooltip("Center position user for AI or facing")]
        public Transform centerTransform;

        /// <summary>
        /// Current mode; change it only through StartState so that meters, timer, buffs and the
        /// event stay in step.
        /// </summary>
        private State state = State.Normal;
        /// <summary>
        /// Seconds since the last StartState; compared with rageTimer, blindTimer and poisonTimer,
        /// and sent to clients.
        /// </summary>
        private float stateTimer;
        /// <summary>
        /// Static, so one subscription hears mode changes from every instance; the instance is
        /// passed as the first argument.
        /// </summary>
        private static Action<GameEnemyKinEater, State> actionStartState_;

        //--Normal-------------------------------------------------
        [Header("Normal State")]        
        [Tooltip("CutDamageResistance dla stanu normal: mnożnik damage otrzymanego, czyli 0: całkowita odporność")]
        public float normalStateCutDamageResistance;

        //--Rage----------------------------------------------------
        [Tooltip("czas trwania rage")]
        public float rageTimer = 1;
        [Header("Rage")] 
        [Tooltip("CutDamageResistance dla stanu rage: mnożnik damage otrzymanego, czyli 0: całkowita odporność")]
        public float rageStateCutDamageResistance;

        /// <summary>
        /// Rage meter, raised by AddRage and capped at rageMax; reaching rageMax makes IsRaged
        /// true, and it is cleared only when the Rage state is left or re-entered.
        /// </summary>
        [Tooltip("aktualna ilość rage")]
        public float rage;
        [Tooltip("maksymalna ilość rage")]
        public float rageMax;
        
        //--Blinded----------------------------------------------------
        [Tooltip("czas trwania blind")]
        public float blindTimer = 1;
        [Header("Blind")] 
        [Tooltip("CutDamageResistance dla stanu blinded: mnożnik damage otrzymanego, czyli 0: całkowita odporność")]
        public float blindedStateCutDamageResistance;

        /// <summary>
        /// Blind meter, filled by seconds of sword-deflected light while Normal and drained by
        /// seconds without it; cleared when Blinded is left.
        /// </summary>
        [Tooltip("aktualna ilość blind")]
        public float blind;
        [Tooltip("maksymalna ilość blind")]
        public float blindMax;

        /// <summary>
        /// One-tick flags set by the light custom actions and cleared by RunState once used, so a
        /// light must report again every tick to keep its effect.
        /// </summary>
        private bool blindDefaultActive = false;
        private bool blindBySwordActive = false;

        /// <summary>
        /// Weight of the Ray animation layer, held between 0 and 1 by AddRay and RemoveRay.
        /// </summary>
        private float ray;
        [Tooltip("Crossfade ustawiania wagi warstwy Ray")]
        public float rayCrossfadeTime = 0.1f;

        /// <summary>
        /// Quest action set each time the ray weight rises from zero; skipped when the name is
        /// empty.
        /// </summary>
        public string RayHitActivationAction;
        public bool RayHitActivationActionEnabled;
        /// <summary>
        /// Ray weight seen by the previous UpdateRayLayer, kept to detect the rise from zero.
        /// </summary>
        private float LastRayValue;


        //--Poison---------------------------------------------------
        [Header("Poison")] 

        [Tooltip("CutDamageResistance dla stanu poisoned: mnożnik damage otrzymanego, czyli 0: całkowita odporność")]
        public float poisonedStateCutDamageResistance;
        
        /// <summary>
        /// Length in seconds of the Poisoned state, and the divisor in PoisonProgress.
        /// </summary>
        [Tooltip("czas trwania poison")]
        public float poisonTimer = 1;

        /// <summary>
        /// Poison meter, filled only through EatEnemy; reaching poisonMax makes IsPoisoned true,
        /// and it is cleared when Poisoned is left.
        /// </summary>
        [Tooltip("aktualna ilość poison")]
        public float poison;
        [Tooltip("maksymalna ilość poison")]
        public float poisonMax;


        //--Locomotion---------------------------------------------------
        protected GameCharacterLocomotionState locomotionStateExecutionAnticipation;
        /// <summary>
        /// The execution states are built with this enemy as Owner by the
        /// InitLocomotionStateExecution methods and entered through the matching Start methods.
        /// </summary>
        protected GameCharacterLocomotionState locomotionStateExecutionHorizontal;
        protected GameCharacterLocomotionState locomotionStateExecutionVertical;

        /// <summary>
        /// Ids handled by CustomAction. The low ids change meters or flags. The 1000-range ids only
        /// forward to the listener lists registered further down.
        /// </summary>
        public const int CUSTOM_ACTION_EAT_ENEMY = 0;
        public const int CUSTOM_ACTION_BLIND = 1;
        public const int CUSTOM_ACTION_BLIND_FROM_DEFAULT_RAY = 2;
        public const int CUSTOM_ACTION_START_RAGE = 10;

        public const int CUSTOM_ACTION_POISONED_ATTACK = 1000;
        public const int CUSTOM_ACTION_POISONED_STATE_START = 1010;
        public const int CUSTOM_ACTION_POISONED_STATE_END = 1020;
        public const int CUSTOM_ACTION_RAGE_STATE_START = 1030;

        [Header("Colors")] 
        [Tooltip("komponent dla zmian kolorów")]
        public KinEaterMaterialColor kinEaterMaterialColor;
        /// <summary>
        /// Endpoints for UpdateColors: normalColor is the base, and rageColor and poisonColor are
        /// what a weight of 1 shows.
        /// </summary>
        [Tooltip("kolory normalnego")]
        public KinEaterMaterialColor.KinEaterShaderParameters normalColor;
        [Tooltip("kolory full rage")]
        public KinEaterMaterialColor.KinEaterShaderParameters rageColor;
        [Tooltip("kolory full poison")]
        public KinEaterMaterialColor.KinEaterShaderParameters poisonColor;

        [Tooltip("jak szybko kolory się zmieniają")]
        public float changeColorSpeed = 5;
        /// <summary>
        /// Written only through SetColors; UpdateColors treats exactly 0 and exactly 1 as special
        /// cases.
        /// </summary>
        [Tooltip("aktualny blend pomiędzy normal i rage; w przedziale między 0 a 1")]
        private float activeRageColor;
        [Tooltip("aktualny blend pomiędzy normal i poison; w przedziale między 0 a 1")]
        private float activePoisonColor;

        /// <summary>
        /// Keys passed to AttacksKonfig.GetAttackId by the attack methods near the end of the
        /// class.
        /// </summary>
        public int blindAttackRightId;
        public int blindAttackLeftId;
        public int stompAttackId;

        /// <summary>
        /// Per-instance listener lists fired through the private Action wrappers; each Register
        /// method removes the delegate before adding it, so registering twice leaves one
        /// subscription.
        /// </summary>
        private Action<float, float> actionNearPoisonAttack_;
        private Action actionPoisonAttack_;
        private Action<IWeaponHitboxOwner> actionEatEnemy_;
        private Action actionRageStateStart_;
        private Action actionPoisonedStateStart_;
        private Action actionPoisonedStateEnd_;


        /// <summary>
        /// Rebuilds the locomotion states. Current and previous are cleared first so neither keeps
        /// pointing at a state from an earlier build. The three execution states are added after
        /// the walk, none and fight states.
        /// </summary>
        protected override void InitLocomotionStates()
        {
            locomotionState = null;
            previousLocomotionState = null;
           
            InitLocomotionStateWalk(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
            InitLocomotionStateNone();
            InitLocomotionStateFight(isAttackSnapAvailable);

            InitLocomotionStateExecutionAnticipation();
            InitLocomotionStateExecutionHorizontal();
            InitLocomotionStateExecutionVertical();
        }

        /// <summary>
        /// Falling is reported as unavailable for this enemy.
        /// </summary>
        public override bool IsFallAvailable()
        {
            return false;
        }

        /// <summary>
        /// Only spawn, run, death without cut and none are built, so no other basic state exists
        /// for this enemy.
        /// </summary>
        protected override void InitBasicStates()
        {
            basicState = null;
            previousBasicState = null;

            InitBasicStateSpawn();
            InitBasicStateRun();
            InitBasicStateDeathNoCut();
            InitBasicStateNone();

        }

        /// <summary>
        /// Base hashes first, then the two extra layer indices resolved by name.
        /// </summary>
        public override void InitAnimationParametersHash()
        {
            base.InitAnimationParametersHash();

            ANIMATION_HIT_IMMUNE_LAYER = GetAnimatorLayerHash(ANIMATION_HIT_IMMUNE_LAYER_NAME);
            ANIMATION_RAY_LAYER = GetAnimatorLayerHash(ANIMATION_RAY_LAYER_NAME);
        }


        /// <summary>
        /// Entering Normal at start applies the normal resistance buff and raises the start event;
        /// leaving the initial Normal clears no meter.
        /// </summary>
        protected override void StartStateMachine()
        {
            base.StartStateMachine();

            StartState(State.Normal);

        }

        /// <summary>
        /// Uses centerTransform rather than the root position; accessing position on an unassigned
        /// transform throws.
        /// </summary>
        public override Vector3 GetCenterPosition()
        {
            return centerTransform.position;
        }

        public State GetState()
        {
            return state;
        }

        /// <summary>
        /// The first switch looks at the old mode and clears only that mode's meter. The meter that
        /// caused a switch (rage on entering Rage) therefore stays full until the mode ends.
        /// Calling this with the current mode still clears its meter, zeroes the timer and
        /// reapplies the buff.
        /// </summary>
        public void StartState(State state)
        {
            switch (this.state)
            {
                case State.Rage:
                    ResetRage();
                    break;
                case State.Blinded:
                    ResetBlind();
                    break;
                case State.Poisoned:
                    ResetPoison();
                    break;
            }
            
            // The timer restarts at zero for the new mode; OnChildDeserializeAll overwrites it
            // afterwards on clients.
            stateTimer = 0;
            this.state = state;
            // Read once into a local; with no buff component only the mode, timer and event
            // change.
            BuffComponent buffComponent = this.buffComponent;
            switch (state)
            {
                case State.Normal:
                    // Every entry branch first removes all five mode buffs (15, 17, 16, 18, 19),
                    // then adds its own, so at most one is left. Each local change is mirrored
                    // with SynchronizationType.Offline when IsOffline() is true, otherwise Server.
                    if (buffComponent != null)
                    {
                        buffComponent.RemoveBuffCached(15);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline()?SynchronizationType.Offline:SynchronizationType.Server, buffComponent, 15);
                        buffComponent.RemoveBuffCached(17);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 17);
                        buffComponent.RemoveBuffCached(16);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 16);
                        
                        buffComponent.RemoveBuffCached(18);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 18);
                        buffComponent.RemoveBuffCached(19);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 19);

                        BuffElement buff = buffComponent.AddBuffCached(15);
                        if (buff != null)
                        {
                            // The buff's first float carries this mode's cut-damage multiplier;
                            // per the field tooltip, 0 means full resistance.
                            buff.f[0] = normalStateCutDamageResistance;
                            // Sent only after f[0] is written, so the network copy carries the
                            // value.
                            FreeBladesNetworkPlayer.NetworkAddBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, buff, this);
                        }
                    }
                    break;
                case State.Rage:
                    if (buffComponent != null)
                    {
                        buffComponent.RemoveBuffCached(15);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 15);
                        buffComponent.RemoveBuffCached(17);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 17);
                        buffComponent.RemoveBuffCached(16);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 16);
                        
                        buffComponent.RemoveBuffCached(18);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 18);
                        buffComponent.RemoveBuffCached(19);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 19);

                        // Rage uses buff 17 with rageStateCutDamageResistance in the same pattern.
                        BuffElement buff = buffComponent.AddBuffCached(17);
                        if (buff != null)
                        {
                            buff.f[0] = rageStateCutDamageResistance;
                            FreeBladesNetworkPlayer.NetworkAddBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, buff, this);
                        }
                    }
                    break;
                case State.Blinded:
                    if (buffComponent != null)
                    {
                        buffComponent.RemoveBuffCached(15);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 15);
                        buffComponent.RemoveBuffCached(17);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 17);
                        buffComponent.RemoveBuffCached(16);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 16);
                        
                        buffComponent.RemoveBuffCached(18);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 18);
                        buffComponent.RemoveBuffCached(19);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 19);

                        BuffElement buff = buffComponent.AddBuffCached(16);
                        if (buff != null)
                        {
                            buff.f[0] = blindedStateCutDamageResistance;
                            FreeBladesNetworkPlayer.NetworkAddBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, buff, this);
                        }
                    }
                    // Entering Blinded also cuts off the current locomotion action when it permits
                    // interruption by a hit.
                    if (locomotionState.CanInterruptOnHit())
                    {
                        locomotionState.InterruptOnHit();
                    }
                    break;
                case State.Poisoned:
                    if (buffComponent != null)
                    {
                        buffComponent.RemoveBuffCached(15);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 15);
                        buffComponent.RemoveBuffCached(17);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 17);
                        buffComponent.RemoveBuffCached(16);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 16);
                        
                        buffComponent.RemoveBuffCached(18);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 18);
                        buffComponent.RemoveBuffCached(19);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 19);

                        BuffElement buff = buffComponent.AddBuffCached(18);
                        if (buff != null)
                        {
                            buff.f[0] = poisonedStateCutDamageResistance;
                            FreeBladesNetworkPlayer.NetworkAddBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, buff, this);
                        }
                    }
                    break;
                case State.Dying:
                    if (buffComponent != null)
                    {
                        buffComponent.RemoveBuffCached(15);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 15);
                        buffComponent.RemoveBuffCached(17);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 17);
                        buffComponent.RemoveBuffCached(16);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 16);
                        
                        buffComponent.RemoveBuffCached(18);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 18);
                        buffComponent.RemoveBuffCached(19);
                        FreeBladesNetworkPlayer.NetworkRemoveBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, 19);

                        // Dying adds buff 19 and sends it without writing any float first.
                        BuffElement buff = buffComponent.AddBuffCached(19);
                        if (buff != null)
                        {
                            FreeBladesNetworkPlayer.NetworkAddBuffCached(IsOffline() ? SynchronizationType.Offline : SynchronizationType.Server, buffComponent, buff, this);
                        }
                    }
                    break;
            }

            // Raised after mode, timer and buffs are updated, so a listener calling GetState sees
            // the new mode.
            ActionStartState(this, state);
        }


        /// <summary>
        /// Forwards to every listener registered from any instance.
        /// </summary>
        private static void ActionStartState(GameEnemyKinEater kinEater, State state)
        {
            if (actionStartState_ != null)
                actionStartState_(kinEater, state);
        }

        /// <summary>
        /// Removing before adding keeps one copy of the delegate; the static list holds it until
        /// UnregisterActionStartState is called.
        /// </summary>
        public static void RegisterActionStartState(Action<GameEnemyKinEater, State> _event)
        {
            actionStartState_ -= _event;
            actionStartState_ += _event;
        }
        public static void UnregisterActionStartState(Action<GameEnemyKinEater, State> _event)
        {
            actionStartState_ -= _event;
        }


        /// <summary>
        /// Per-tick driver given elapsed seconds. Ray weight, ray layer and colors update every
        /// tick. Meters and transitions follow only when the enemy can be controlled or is already
        /// dead. At most one transition happens per tick, since each one returns at once.
        /// </summary>
        public void RunState(float time)
        {
            // Kept so the Poisoned branch can report the time left both before and after this
            // tick.
            float previousStateTimer = stateTimer;
            stateTimer += time;
            // The ray ramps up only in Normal after a default light reported this tick, and ramps
            // down otherwise. With rayCrossfadeTime 0.1 and 0.02 s ticks, a light reporting every
            // tick fills the layer in 5 ticks, and one that stops empties it in 5.
            if (state == State.Normal && blindDefaultActive)
            {
                AddRay(time);
                blindDefaultActive = false;
            }
            else
            {
                RemoveRay(time);
            }
            UpdateRayLayer();
            UpdateColors(time);

            // Alive but uncontrollable: meters and transitions pause while the visuals keep
            // fading. A dead enemy gets through so that HP <= 0 can reach Dying.
            if (!CanBeControlled() && IsAlive())
            {
                return;
            }
            switch (state)
            {
                case State.Normal:
                    // With blindMax 1.5, blind needs 1.5 s of uninterrupted sword-light reports,
                    // and each tick without one drains it by that tick's length.
                    if (blindBySwordActive)
                    {
                        AddBlind(time);
                        blindBySwordActive = false;
                    }
                    else
                    {
                        RemoveBlind(time);
                    }
                    // Checked in priority order (death, poison, blindness, rage), and only the
                    // first match is taken this tick.
                    if (HP <= 0)
                    {
                        StartState(State.Dying);
                        return;
                    }
                    if (IsPoisoned())
                    {
                        StartState(State.Poisoned);
                        return;
                    }
                    if (IsBlinded())
                    {
                        StartState(State.Blinded);
                        return;
                    }
                    if (IsRaged())
                    {
                        StartState(State.Rage);
                        return;
                    }
                    break;
                case State.Rage:
                    if (HP <= 0)
                    {
                        StartState(State.Dying);
                        return;
                    }
                    if (IsPoisoned())
                    {
                        StartState(State.Poisoned);
                        return;
                    }
                    // Rage ends by time alone; blindness is not checked here, and leaving clears
                    // the rage meter.
                    if (stateTimer >= rageTimer)
                    {
                        StartState(State.Normal);
                        return;
                    }
                    break;
                case State.Blinded:
                    if (HP <= 0)
                    {
                        StartState(State.Dying);
                        return;
                    }
                    if (IsPoisoned())
                    {
                        StartState(State.Poisoned);
                        return;
                    }
                    // Blinded can escalate to Rage; otherwise it returns to Normal after
                    // blindTimer seconds, and leaving clears the blind meter.
                    if (IsRaged())
                    {
                        StartState(State.Rage);
                        return;
                    }
                    else if (stateTimer >= blindTimer)
                    {
                        StartState(State.Normal);
                        return;
                    }
                    break;
                case State.Poisoned:
                    if (HP <= 0)
                    {
                        StartState(State.Dying);
                        return;
                    }
                    else if (stateTimer >= poisonTimer)
                    {
                        StartState(State.Normal);
                        return;
                    }
                    else
                    {
                        // Sends the seconds left before and after this tick so listeners can spot
                        // a threshold being crossed. With poisonTimer 5, previous timer 3.9 and a
                        // 0.2 tick, it sends (1.1, 0.9). It does not fire on the tick the timer
                        // runs out.
                        ActionNearPoisonAttack(poisonTimer - previousStateTimer, poisonTimer - stateTimer);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Base update first, then this enemy's own mode logic.
        /// </summary>
        protected override void OnUpdateStateMachine(float time)
        {
            base.OnUpdateStateMachine(time);

            RunState(time);
        }

        /// <summary>
        /// Flags sword-deflected light for the next RunState; ignored outside Normal.
        /// </summary>
        private void ActionBlind(LightSource lightSource)
        {
            if (state == State.Normal && lightSource.lightRay.IsRayTypeDeflectedBySword())
            {
                blindBySwordActive = true;
            }
        }

        /// <summary>
        /// Same for the default ray type, which drives the Ray layer instead of the blind meter.
        /// </summary>
        private void ActionDefaultBlind(LightSource lightSource)
        {
            if (state == State.Normal && lightSource.lightRay.IsRayTypeDefault())
            {
                blindDefaultActive = true;
            }
        }
        /// <summary>
        /// Capped at rageMax so IsRaged meets an exact ceiling; rage 0.7 with rageMax 1 plus 0.5
        /// gives 1.
        /// </summary>
        public void AddRage(float _rage)
        {
            rage += _rage;
            if (rage > rageMax)
            {
                rage = rageMax;
            }
        }

        public void ResetRage()
        {
            rage = 0;
        }

        public bool IsRaged()
        {
            return rage >= rageMax;
        }

        /// <summary>
        /// Capped at blindMax, as with rage.
        /// </summary>
        public void AddBlind(float _blind)
        {
            blind += _blind;
            if (blind > blindMax)
            {
                blind = blindMax;
            }
        }
        /// <summary>
        /// Floored at 0, so long spells without light cannot bank negative blind.
        /// </summary>
        public void RemoveBlind(float _blind)
        {
            blind -= _blind;
            if (blind < 0)
            {
                blind = 0;
            }
        }

        public void ResetBlind()
        {
            blind = 0;
        }

        public bool IsBlinded()
        {
            return blind >= blindMax;
        }

        /// <summary>
        /// Converts seconds into layer weight, so a full fade from 0 to 1 takes rayCrossfadeTime
        /// seconds.
        /// </summary>
        public void AddRay(float time)
        {
            ray += time / rayCrossfadeTime;
            if (ray > 1)
            {
                ray = 1;
            }

            
        }
        public void RemoveRay(float time)
        {
            ray -= time / rayCrossfadeTime;
            if (ray < 0)
            {
                ray = 0;
            }
        }

        /// <summary>
        /// Rising-edge check: the quest action fires on the tick ray leaves 0, not while it stays
        /// above 0. This works only because LastRayValue is stored after the check.
        /// </summary>
        private void UpdateRayLayer()
        {
            if(LastRayValue <= 0 && ray > 0)
            {
                if (!string.IsNullOrEmpty(RayHitActivationAction))
                    QuestManager.SetAction(RayHitActivationAction, RayHitActivationActionEnabled);
            }
            SetAnimationLayerWeight(ANIMATION_RAY_LAYER, ray);
            LastRayValue = ray;
        }

        /// <summary>
        /// Capped at poisonMax; poison 2 with poisonMax 3, after eating a target worth 4, gives 3.
        /// </summary>
        public void AddPoison(float _poison)
        {
            poison += _poison;
            if (poison > poisonMax)
            {
                poison = poisonMax;
            }
        }

        public void ResetPoison()
        {
            poison = 0;
        }

        public bool IsPoisoned()
        {
            return poison >= poisonMax;
        }

        /// <summary>
        /// Fraction of the poison duration elapsed, e.g. 2.5 s of a 5 s poisonTimer gives 0.5;
        /// stateTimer also counts in other modes, so the value has this meaning only while
        /// Poisoned.
        /// </summary>
        public float PoisonProgress()
        {
            return stateTimer / poisonTimer;
        }

        //--Locomotion----------------------------------------
        public void InitLocomotionStateExecutionAnticipation()
        {
            // Each execution state is created here and bound to this enemy through Owner; the
            // Start methods return whatever StartLocomotionState reports.
            locomotionStateExecutionAnticipation = new LocomotionStateKinEaterExecutionAnticipation();
            locomotionStateExecutionAnticipation.Owner = this;
        }

        public bool StartLocomotionStateExecutionAnticipation()
        {
            return StartLocomotionState(locomotionStateExecutionAnticipation);
        }

        public void InitLocomotionStateExecutionHorizontal()
        {
            locomotionStateExecutionHorizontal = new LocomotionStateKinEaterExecutionHorizontal();
            locomotionStateExecutionHorizontal.Owner = this;
        }

        public bool StartLocomotionStateExecutionHorizontal()
        {
            return StartLocomotionState(locomotionStateExecutionHorizontal);
        }

        public void InitLocomotionStateExecutionVertical()
        {
            locomotionStateExecutionVertical = new LocomotionStateKinEaterExecutionVertical();
            locomotionStateExecutionVertical.Owner = this;
        }

        public bool StartLocomotionStateExecutionVertical()
        {
            return StartLocomotionState(locomotionStateExecutionVertical);
        }
        //--Animations----------------------------------------
        public void StartAnimationHitImmuneLayer(int animationNameHash, float CrossfadeDuration, float normalizedTime)
        {
            // Plays the given clip on the hit-immune layer.
            StartLayerAnimation(ANIMATION_HIT_IMMUNE_LAYER, animationNameHash, CrossfadeDuration, normalizedTime);
        }

        /// <summary>
        /// Normal, and any mode without its own case (Rage, Blinded), plays a random hit on the
        /// hit-immune layer if the locomotion state allows it. Poisoned uses the base hit
        /// animation, and Dying plays nothing.
        /// </summary>
        public override void StartHitAnimation()
        {
            switch (state)
            {
                case State.Normal:
                default:
                    if (!locomotionState.CanStartHitAnimation())
                    {
                        return;
                    }

                    // ForcePositive picks the back set, otherwise the front set; Random.Range with
                    // int bounds excludes the upper bound, so the index stays inside a non-empty
                    // array.
                    if (ForcePositive)
                    {
                        StartAnimationHitImmuneLayer(HitBackHash[UnityEngine.Random.Range(0, HitBackHash.Length)], 0, 0);
                    }
                    else
                    {
                        StartAnimationHitImmuneLayer(HitFrontHash[UnityEngine.Random.Range(0, HitFrontHash.Length)], 0, 0);
                    }
                    break;
                case State.Poisoned:
                    base.StartHitAnimation();
                    break;
                case State.Dying:
                    break;
            }
        }
        //--Eat-----------------

        public GameCharacter SearchEnemyToEat(Vector3 searchArea)
        {
            // Picks the nearest controllable GameEnemyPmzDeckHand that carries a rage or poison
            // source, lies in the box of half-sizes searchArea around this enemy and is on the
            // facing side along z. Returns null when none qualifies.
            List<ITargetable> gameCharacters = GameManager.GetGameCharacters();
            GameCharacter bestTarget = null;
            float bestTargetSquareDistance = 0;
            float squareDistance;
            Vector3 selfPosition = GetPosition();
            Vector3 targetPosition;
            bool isFacingLeft = IsFacingLeft();

            GameEnemyPmzDeckHand target = null;
            for (int i = gameCharacters.Count - 1; i >= 0; i--)
            {
                target = gameCharacters[i] as GameEnemyPmzDeckHand;
                if (target != null && target.CanBeControlled() && IsEnemyToEat(target))
                {
                    targetPosition = target.GetPosition();
                    // Facing is judged on z: facing left skips targets with greater z, otherwise
                    // targets with equal or lower z are skipped, so a target at the same z counts
                    // only when facing left.
                    if (targetPosition.z > selfPosition.z)
                    {
                        if (isFacingLeft)
                        {
                            continue;
                        }
                    }
                    else if (!isFacingLeft)
                    {
                        continue;
                    }
                    // Per-axis box test; searchArea (2, 1, 3) accepts a target 1.5 away in x, 0.5
                    // in y and 2.9 in z.
                    if (Mathf.Abs(targetPosition.x - selfPosition.x) <= searchArea.x
                        && Mathf.Abs(targetPosition.y - selfPosition.y) <= searchArea.y
                        && Mathf.Abs(targetPosition.z - selfPosition.z) <= searchArea.z)
                    {
                        squareDistance = (targetPosition - selfPosition).sqrMagnitude;
                        // Squared distance avoids a square root; on a tie the first one found is
                        // kept, which is the later list entry since the loop runs backwards.
                        if (bestTarget == null || squareDistance < bestTargetSquareDistance)
                        {
                            bestTargetSquareDistance = squareDistance;
                            bestTarget = target;
                        }
                    }
                }
            }
            return bestTarget;
        }

        /// <summary>
        /// True when either source value is above 0; SearchEnemyToEat uses this, so poison-carrying
        /// targets are picked too.
        /// </summary>
        public bool IsEnemyToEat(GameCharacter target)
        {
            return target.GetBuffModifyFloatParameter(BuffElement.PARAMETER_FLOAT_RAGE_SOURCE, 0, target, this) > 0 || target.GetBuffModifyFloatParameter(BuffElement.PARAMETER_FLOAT_POISON_SOURCE, 0, target, this) > 0;
        }
        /// <summary>
        /// Stricter test: a rage source above 0 and no poison source above 0.
        /// </summary>
        public bool IsEnemyEatable(GameCharacter target)
        {
            return target.GetBuffModifyFloatParameter(BuffElement.PARAMETER_FLOAT_RAGE_SOURCE, 0, target, this) > 0 && target.GetBuffModifyFloatParameter(BuffElement.PARAMETER_FLOAT_POISON_SOURCE, 0, target, this) <= 0;
        }

        /// <summary>
        /// Dispatches integer action ids and ignores unknown ones; the light and eat cases fetch a
        /// component from target and pass it on.
        /// </summary>
        public override void CustomAction(GameObject target, int actionID)
        {
            switch (actionID)
            {
                case CUSTOM_ACTION_EAT_ENEMY:
                    EatEnemy(target.GetComponent<IWeaponHitboxOwner>());
                    break;
                case CUSTOM_ACTION_BLIND:
                    ActionBlind(target.GetComponent<LightSource>());
                    break;
                case CUSTOM_ACTION_BLIND_FROM_DEFAULT_RAY:
                    ActionDefaultBlind(target.GetComponent<LightSource>());
                    break;
                case CUSTOM_ACTION_START_RAGE:
                    // Adds 1 to the rage meter, still capped at rageMax.
                    AddRage(1);
                    break;
                case CUSTOM_ACTION_POISONED_ATTACK:
                    ActionPoisonAttack();
                    break;
                case CUSTOM_ACTION_POISONED_STATE_START:
                    ActionPoisonedStateStart();
                    break;
                case CUSTOM_ACTION_POISONED_STATE_END:
                    ActionPoisonedStateEnd();
                    break;
                case CUSTOM_ACTION_RAGE_STATE_START:
                    ActionRageStateStart();
                    break;
            }
        }

        /// <summary>
        /// Moves the target's rage and poison source values into this enemy's meters (each capped),
        /// notifies eat listeners, then destroys the target's owner. Listeners are called before
        /// destruction, so they still get a live target. A target without a buff component is left
        /// untouched.
        /// </summary>
        public void EatEnemy(IWeaponHitboxOwner target)
        {
            BuffComponent buffComponent = target.buffComponent;
            
            if (buffComponent == null)
            {
                return;
            }

            float rage = buffComponent.ModifyFloatParameter(BuffElement.PARAMETER_FLOAT_RAGE_SOURCE, 0, target, this);
            float poison = buffComponent.ModifyFloatParameter(BuffElement.PARAMETER_FLOAT_POISON_SOURCE, 0, target, this);

            AddRage(rage);
            AddPoison(poison);

            ActionEatEnemy(target);

            target.DestroyOwner();
        }
        
        /// <summary>
        /// Return the weights last stored by SetColors.
        /// </summary>
        public float GetActiveRageColor()
        {
            return activeRageColor;
        }

        public float GetActivePoisonColor()
        {
            return activePoisonColor;
        }

        /// <summary>
        /// Weights read by UpdateColors on the next tick, expected between 0 and 1 per the field
        /// tooltips.
        /// </summary>
        public void SetColors(float _activeRageColor, float _activePoisonColor)
        {
            activeRageColor = _activeRageColor;
            activePoisonColor = _activePoisonColor;
        }
        /// <summary>
        /// Picks the material call for the current weights. Both 0 gives plain normal. One weight
        /// exactly 1 with the other 0 gives that single color. One 0 gives a two-way blend, and
        /// both non-zero gives a three-way blend. Because the comparisons are exact, 0.999 still
        /// takes the blend path.
        /// </summary>
        public void UpdateColors(float time)
        {
            if(kinEaterMaterialColor == null)
            {
                return;
            }

            if (activeRageColor == 0 && activePoisonColor == 0)
            {
                kinEaterMaterialColor.SetMaterial(normalColor);
                return;
            }
            else if (activePoisonColor == 0)
            {
                if (activeRageColor == 1)
                {
                    kinEaterMaterialColor.SetMaterial(rageColor);
                    return;
                }
                else
                {
                    kinEaterMaterialColor.SetMaterial(normalColor, rageColor, activeRageColor, BrinoVel.Utils.MassBlendType.Linear);
                    return;
                }
            }
            else if(activeRageColor == 0)
            {
                if (activePoisonColor == 1)
                {
                    kinEaterMaterialColor.SetMaterial(poisonColor);
                    return;
                }
                else
                {
                    kinEaterMaterialColor.SetMaterial(normalColor, poisonColor, activePoisonColor, BrinoVel.Utils.MassBlendType.Linear);
                    return;
                }
            }
            else
            {
                kinEaterMaterialColor.SetMaterial(normalColor, rageColor, activeRageColor, poisonColor, activePoisonColor, BrinoVel.Utils.MassBlendType.Linear);
                return;
            }
        }

        public void CamShake(int shakeId)
        {
            // Adds a camera shake tied to this transform and the given shakeId.
            SolvaVo.VirtualCamera.MassVirtualCameraTarget.AddVirtualCameraEffect(new VirtualCameraShake(transform, shakeId));
        }

        public void BlindAttackHitRight()
        {
            // A negative result from the config lookup starts nothing.
            int attackId = AttacksKonfig.GetAttackId(blindAttackRightId);
            if (attackId >= 0)
                StartBlindAttack(attackId);
        }

        public void BlindAttackHitLeft()
        {
            int attackId = AttacksKonfig.GetAttackId(blindAttackLeftId);
            if (attackId >= 0)
                StartBlindAttack(attackId);
        }

        /// <summary>
        /// The stomp also goes through StartBlindAttack, so it starts with the same buffered-attack
        /// arguments.
        /// </summary>
        public void StompAttack()
        {
            int attackId = AttacksKonfig.GetAttackId(stompAttackId);
            if (attackId >= 0)
                StartBlindAttack(attackId);
        }

        /// <summary>
        /// Begins the attack with the fixed arguments 0, true and false.
        /// </summary>
        public void StartBlindAttack(int _ActiveAttackId)
        {
            BeginBuferedAttack(_ActiveAttackId, 0, true, false);
        }

        /// <summary>
        /// The null check keeps the wrapper silent when nobody listens.
        /// </summary>
        private void ActionNearPoisonAttack(float previousTimeLeft, float timeLeft)
        {
            if (actionNearPoisonAttack_ != null)
                actionNearPoisonAttack_(previousTimeLeft, timeLeft);
        }

        /// <summary>
        /// Remove-then-add keeps one subscription per delegate.
        /// </summary>
        public void RegisterActionNearPoisonAttack(Action<float, float> _event)
        {
            actionNearPoisonAttack_ -= _event;
            actionNearPoisonAttack_ += _event;
        }
        public void UnregisterActionNearPoisonAttack(Action<float, float> _event)
        {
            actionNearPoisonAttack_ -= _event;
        }

        private void ActionPoisonAttack()
        {
            if (actionPoisonAttack_ != null)
                actionPoisonAttack_();
        }

        public void RegisterActionPoisonAttack(Action _event)
        {
            actionPoisonAttack_ -= _event;
            actionPoisonAttack_ += _event;
        }
        public void UnregisterActionPoisonAttack(Action _event)
        {
            actionPoisonAttack_ -= _event;
        }


        /// <summary>
        /// Raised from EatEnemy before the target is destroyed.
        /// </summary>
        private void ActionEatEnemy(IWeaponHitboxOwner target)
        {
            if (actionEatEnemy_ != null)
                actionEatEnemy_(target);
        }

        public void RegisterActionEatEnemy(Action<IWeaponHitboxOwner> _event)
        {
            actionEatEnemy_ -= _event;
            actionEatEnemy_ += _event;
        }
        public void UnregisterActionEatEnemy(Action<IWeaponHitboxOwner> _event)
        {
            actionEatEnemy_ -= _event;
        }

        /// <summary>
        /// Raised only by the CUSTOM_ACTION_RAGE_STATE_START id, not by StartState(State.Rage).
        /// </summary>
        private void ActionRageStateStart()
        {
            if (actionRageStateStart_ != null)
                actionRageStateStart_();
        }

        public void RegisterActionRageStateStart(Action _event)
        {
            actionRageStateStart_ -= _event;
            actionRageStateStart_ += _event;
        }

        public void UnregisterActionRageStateStart(Action _event)
        {
            actionRageStateStart_ -= _event;
        }


        /// <summary>
        /// Raised only by the CUSTOM_ACTION_POISONED_STATE_START id, independent of StartState.
        /// </summary>
        private void ActionPoisonedStateStart()
        {
            if (actionPoisonedStateStart_ != null)
                actionPoisonedStateStart_();
        }

        public void RegisterActionPoisonedStateStart(Action _event)
        {
            actionPoisonedStateStart_ -= _event;
            actionPoisonedStateStart_ += _event;
        }

        public void UnregisterActionPoisonedStateStart(Action _event)
        {
            actionPoisonedStateStart_ -= _event;
        }

        /// <summary>
        /// Raised only by the CUSTOM_ACTION_POISONED_STATE_END id, independent of StartState.
        /// </summary>
        private void ActionPoisonedStateEnd()
        {
            if (actionPoisonedStateEnd_ != null)
                actionPoisonedStateEnd_();
        }
        public void RegisterActionPoisonedStateEnd(Action _event)
        {
            actionPoisonedStateEnd_ -= _event;
            actionPoisonedStateEnd_ += _event;
        }

        public void UnregisterActionPoisonedStateEnd(Action _event)
        {
            actionPoisonedStateEnd_ -= _event;
        }


        #region serialize
        /// <summary>
        /// Appends the mode as one byte, then stateTimer, after the base data;
        /// OnChildDeserializeAll must read in this same order.
        /// </summary>
        public override void OnChildSerializeAll(NetworkWriter writer)
        {
            base.OnChildSerializeAll(writer);

            writer.WriteByte((byte)state);
            writer.WriteSingle(stateTimer);
        }

        public override void OnChildDeserializeAll(NetworkReader reader)
        {
            base.OnChildDeserializeAll(reader);

            // StartState runs only on an actual change, so an unchanged mode does not clear meters
            // again or resend buffs; the received timer is applied afterwards because StartState
            // zeroes it.
            State clientState = (State)reader.ReadByte();
            if(state != clientState)
            {
                StartState(clientState);
            }
            stateTimer = reader.ReadSingle();
        }

        #endregion
    }

}
