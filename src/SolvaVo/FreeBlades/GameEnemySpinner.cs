/*
 * Drives a spinning enemy through four states (Standard, Spinning, Dizzy and Dying) on top of the
 * base enemy update. Each tick OnUpdateStateMachine runs the base logic and then RunState. While
 * Spinning, dizzyResistance drains over time and on blocked hits, and a hitbox pulse fires at
 * intervals. Resistance reaching zero leads to Dizzy, and losing all health leads to Dying.
 * RunState does not switch state itself: it sends a custom action id through
 * SynchronizeStartState, and CustomAction maps the same ids back to StartState. Resistance is
 * exposed through the custom-value getters and a listener callback, and full network serialization
 * carries the state and the resistance.
 */
using Mirror;
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GameEnemySpinner : GameEnemy, ICustomValueOwner
    {
        /// <summary>
        /// Per-difficulty settings. difficultyConfig is indexed directly by difficultyLevel, so it
        /// needs an entry at every level StoryData can return.
        /// </summary>
        [System.Serializable]
        public class DifficultyConfig
        {
            public void CopyDizzyResistance(float _dizzyResistanceMax)
            {
                dizzyResistanceMax = _dizzyResistanceMax;
            }
            [Tooltip("Wartość dla Spinnera Dizzy Resistance, przez tyle może się kręcić dopóki nie spadnie do 0")]
            public float dizzyResistanceMax = 100f;
        }

        /// <summary>
        /// Values that SpinBlock applies when a Spinning spinner is parried or guard-blocked:
        /// dizzyResistance is subtracted, force goes to SetForce and stagger goes to
        /// SetStaggerMove.
        /// </summary>
        [System.Serializable]
        public class BlockSpinConfig
        {
            [Tooltip("Ile dizzyResistance zabiera")]
            public float dizzyResistance;
            [Tooltip("Ile odrzuca spinnera")]
            public float force;
            [Tooltip("jaki jest stagger spinnera")]
            public float stagger;
        }

        public const string ANIMATION_SPIN_LAYER_NAME = "Spin";
        /// <summary>
        /// Stays -1 until InitAnimationParametersHash resolves the layer, and every weight change
        /// checks for a value of 0 or more first.
        /// </summary>
        [HideInInspector]
        public int ANIMATION_SPIN_LAYER = -1;
        /// <summary>
        /// Refreshed from StoryData at the start of both reset methods.
        /// </summary>
        int difficultyLevel = 1;
        [Tooltip("Difficulty Config dla różnych poziomów trudności")]
        public DifficultyConfig[] difficultyConfig = new DifficultyConfig[0];
        [Tooltip("Wartość maksymalna Dizzy Resistance")][HideInInspector]
        public float dizzyResistanceMax = 100f;
        /// <summary>
        /// Drained per second while Spinning. For example, with a maximum of 100 and 10 per second,
        /// a spin with no blocks lasts 10 seconds.
        /// </summary>
        [Tooltip("Wartość Dizzy Resistance na sekundę zmniejszana w trakcie Spinning State")]
        public float dizzySpinningDecrease = 10f;
        

        /// <summary>
        /// Listeners receive the new dizzyResistance whenever this class changes or refills it.
        /// </summary>
        private Action<float> actionSetCustomValue_;
        public const string FSM_STATE_DIZZY = "Dizzy";
        public const string ANIMATION_FLOAT_DIZZY = "dizzy";
        public static readonly int ANIMATION_FLOAT_DIZZY_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_DIZZY);
        /// <summary>
        /// Easing rate for the dizzy animator float, in units per second, so a full change from 0
        /// to 1 takes 0.25 s.
        /// </summary>
        const float dizzySpeed = 4f;
        /// <summary>
        /// activeDizzy is the value sent to the animator, and it moves toward targetDizzy each tick
        /// unless a change is made immediate.
        /// </summary>
        float activeDizzy = 0f;
        float targetDizzy = 0f;
        /// <summary>
        /// Records whether the dizzy effects are running, so they start and stop only once per
        /// threshold crossing.
        /// </summary>
        bool playedDizzy;
        [Tooltip("Wartość dla Spinnera Dizzy Resistance, przez tyle może się kręcić dopóki nie spadnie do 0")]
        public float dizzyResistance;
        public BlendshapeActivate hairBlendshapeController;

        /// <summary>
        /// Serialized over the network as a single byte, so the order of the members is part of the
        /// wire format.
        /// </summary>
        public enum State { Standard, Spinning, Dizzy, Dying }

        State state;

        /// <summary>
        /// Ids carried by GameCharacterCustomAction; CustomAction maps each one back to the
        /// matching StartState call.
        /// </summary>
        public const int CUSTOM_ACTION_START_STATE_STANDARD = 1100;
        public const int CUSTOM_ACTION_START_STATE_SPINNING = 1101;
        public const int CUSTOM_ACTION_START_STATE_DIZZY = 1102;
        public const int CUSTOM_ACTION_START_STATE_DYING = 1103;

        [Tooltip("Id ataku podczas spinningu")]
        public int spinAttackId = 0;
        [Tooltip("Co ile ma wykonywać atak podczas spiningu")]
        public float spinAttackPulseTime;
        /// <summary>
        /// -1 means the attack index is not resolved yet; both resets clear it so it is looked up
        /// again.
        /// </summary>
        int spinAttackIdCached = -1;
        /// <summary>
        /// Counts down while Spinning, and a hit fires once it reaches 0 or less.
        /// </summary>
        float spinAttackPulseTimer;

        /// <summary>
        /// Static, so every registered handler is called for each Spinning spinner on each tick it
        /// stays in that state.
        /// </summary>
        static Action<GameCharacter> spinnAction_;

        [Tooltip("Konfig dla parowania spinnowania")]
        public BlockSpinConfig spinParryConfig = new BlockSpinConfig();
        [Tooltip("Konfig dla parowania spinnowania")]
        public BlockSpinConfig spinGuardBlockConfig = new BlockSpinConfig();


        /// <summary>
        /// Builds the same set of locomotion states as the base class, except that the walk state
        /// is the spinning variant whose parry hooks go to this class.
        /// </summary>
        protected override void InitLocomotionStates()
        {
            locomotionState = null;
            previousLocomotionState = null;

            // The spinning walk state makes standard parries depend on the Spinning state.
            InitLocomotionStateWalkSpinning(
                isRunStopAvailable, 
                isGuardAvailable,
                isIdleWaitAvailable,
                isIdleTurnAvailable);
            
            InitLocomotionStateFall();
            InitLocomotionStateGhostJump();
            InitLocomotionStateLand();
            InitLocomotionStateNone();
            InitLocomotionStateFight(isAttackSnapAvailable);

            InitLocomotionStateKnockdownUpLaunchFront();
            InitLocomotionStateKnockdownUpLaunchBack();
            InitLocomotionStateKnockdownUpFront();
            InitLocomotionStateKnockdownUpBack();

            InitLocomotionStateKnockdownDownLaunchFront();
            InitLocomotionStateKnockdownDownLaunchBack();
            InitLocomotionStateKnockdownDownFront();
            InitLocomotionStateKnockdownDownBack();

            InitLocomotionStateKnockdownTwirlLaunchFront();
            InitLocomotionStateKnockdownTwirlLaunchBack();
            InitLocomotionStateKnockdownTwirlBack();
            InitLocomotionStateKnockdownTwirlFront();

            InitLocomotionStateKnockdownLandLaunchFront();
            InitLocomotionStateKnockdownLandLaunchBack();
            InitLocomotionStateKnockdownLandFront();
            InitLocomotionStateKnockdownLandBack();

            InitLocomotionStateKnockdownGetUpLaunchFront();
            InitLocomotionStateKnockdownGetUpLaunchBack();
            InitLocomotionStateKnockdownGetUpFront();
            InitLocomotionStateKnockdownGetUpBack();

            InitLocomotionStateKnockdownDeath();
            InitLocomotionStateIdleDeathNoHit();

            InitLocomotionStateParryStandardStagger(true);
            InitLocomotionStateParryFinisherStagger(true);
        }

        public override void InitAnimationParametersHash()
        {
            base.InitAnimationParametersHash();
            // Resolves the layer index used for the spin weight, which stays -1 if the layer
            // cannot be found.
            ANIMATION_SPIN_LAYER = GetAnimatorLayerHash(ANIMATION_SPIN_LAYER_NAME);
        }

        public override void ResetPlayer()
        {
            // Set before anything else so that the later StartState(Standard) refills resistance
            // from the correct config entry.
            difficultyLevel = (int)StoryData.GetLevelDiffculty();
            base.ResetPlayer();
            spinAttackIdCached = -1;
            if (ANIMATION_SPIN_LAYER >= 0)
            {
                SetAnimationLayerWeight(ANIMATION_SPIN_LAYER, 0f);
            }
            // Immediate, so the dizzy float snaps to 0 instead of easing down from the previous
            // life.
            SetTargetDizzyAnimationParameter(0f, true);
            if (hairBlendshapeController != null)
            {
                // Turns the hair controller back on after Dying switched it off.
                hairBlendshapeController.enabled = true;
            }
            StopFxDizzy();
            // Entering Standard refills dizzyResistance and removes the spin buffs.
            StartState(State.Standard);
        }

        /// <summary>
        /// Same reset as ResetPlayer, but the hair controller and the dizzy effects are left as
        /// they are.
        /// </summary>
        public override void ResetPlayerParameters()
        {
            difficultyLevel = (int)StoryData.GetLevelDiffculty();
            base.ResetPlayerParameters();
            spinAttackIdCached = -1;
            if (ANIMATION_SPIN_LAYER >= 0)
            {
                SetAnimationLayerWeight(ANIMATION_SPIN_LAYER, 0f);
            }
            SetTargetDizzyAnimationParameter(0f, true);
            StartState(State.Standard);
        }

        protected override void OnUpdateStateMachine(float time)
        {
            base.OnUpdateStateMachine(time);
            RunState(time);
        }

        #region Dizzy

        public float GetCustomValue()
        {
            return dizzyResistance;
        }

        public float GetCustomValueMax()
        {
            // Reads the maximum from difficultyConfig, not from the dizzyResistanceMax field.
            return difficultyConfig[difficultyLevel].dizzyResistanceMax;
        }
        public void ActionSetCustomValue(float customValue)
        {
            actionSetCustomValue_?.Invoke(customValue);
        }

        public void RegisterActionSetCustomValue(Action<float> _event)
        {
            // Removing the handler before adding it keeps the same delegate from being registered
            // twice.
            actionSetCustomValue_ -= _event;
            actionSetCustomValue_ += _event;
        }
        public void UnregisterActionSetCustomValue(Action<float> _event)
        {
            actionSetCustomValue_ -= _event;
        }

        /// <summary>
        /// Applies hysteresis to the dizzy effects: they start at 0.99 or more when not already
        /// playing and stop at 0.01 or less when playing. For example, easing down from 1, the
        /// effects stop only on the tick where the value reaches 0.01.
        /// </summary>
        void SetDizzyAnimatorParamater (float dizzy)
        {
            if (playedDizzy == true)
            {
                if (dizzy <= 0.01f)
                {
                    StopFxDizzy();
                }
            }
            else
            {
                if (dizzy >= 0.99f)
                {
                    StartFxDizzy();
                }
            }
            AnimationSetFloat(ANIMATION_FLOAT_DIZZY_HASH, dizzy);
        }

        /// <summary>
        /// With immediate set, easing is skipped and the animator is updated at once; otherwise
        /// UpdateDizzyAnimatorParameter moves toward the target over the following ticks.
        /// </summary>
        void SetTargetDizzyAnimationParameter(float dizzy, bool immediate)
        {
            targetDizzy = dizzy;

            if (immediate == true)
            {
                activeDizzy = targetDizzy;
                SetDizzyAnimatorParamater(activeDizzy);
            }
        }

        void UpdateDizzyAnimatorParameter (float time)
        {
            if (activeDizzy != targetDizzy)
            {
                // For example, a tick of 0.1 s moves the value by 0.4 toward the target, without
                // overshooting it.
                activeDizzy = Mathf.MoveTowards(activeDizzy, targetDizzy, dizzySpeed * time);
                SetDizzyAnimatorParamater(activeDizzy);
            }
        }

        public void StartFsmStateDizzy()
        {
            // Prevent death animation reset.
            if (IsDeathState() == true)
                return;

            StartFsmState(FSM_STATE_DIZZY);
        }

        public void StartFxDizzy()
        {
            playedDizzy = true;
            CharacterFx.PlayAtPivot(5, 3);
            // Loop sounds are stopped before the dizzy sound starts.
            CharacterFx.KillAllLoopsSfx();
            CharacterFx.PlaySfx("Idle_Dizzy");
        }
        public void StopFxDizzy()
        {
            playedDizzy = false;
            CharacterFx.StopPlayedParticle (3, ParticleSystemStopBehavior.StopEmittingAndClear);
            CharacterFx.StopSfx("Idle_Dizzy");
        }

        void ResetDizzyResistance()
        {
            // Refills from the current difficulty entry and notifies listeners right away.
            dizzyResistance = difficultyConfig[difficultyLevel].dizzyResistanceMax;
            ActionSetCustomValue(dizzyResistance);
        }
        #endregion // Dizzy

        public State GetState()
        {
            return state;
        }

        /// <summary>
        /// Ids not listed here are ignored.
        /// </summary>
        public override void CustomAction(GameObject target, int actionID)
        {
            switch (actionID)
            {
                case CUSTOM_ACTION_START_STATE_STANDARD:
                    {
                        StartState(State.Standard);
                    }
                    break;
                case CUSTOM_ACTION_START_STATE_SPINNING:
                    {
                        StartState(State.Spinning);
                    }
                    break;
                case CUSTOM_ACTION_START_STATE_DIZZY:
                    {
                        StartState(State.Dizzy);
                    }
                    break;
                case CUSTOM_ACTION_START_STATE_DYING:
                    {
                        StartState(State.Dying);
                    }
                    break;
            }
        }

        public void SynchronizeStartState(State state)
        {
            // Standard is the default, but every enum member is mapped below.
            int customActionId = CUSTOM_ACTION_START_STATE_STANDARD;
            switch (state) {
                case State.Standard:
                    {
                        customActionId = CUSTOM_ACTION_START_STATE_STANDARD;
                    }
                    break;
                case State.Spinning:
                    {
                        customActionId = CUSTOM_ACTION_START_STATE_SPINNING;
                    }
                    break;
                case State.Dizzy:
                    {
                        customActionId = CUSTOM_ACTION_START_STATE_DIZZY;
                    }
                    break;
                case State.Dying:
                    {
                        customActionId = CUSTOM_ACTION_START_STATE_DYING;
                    }
                    break;
            }
            // Only sends the id, with FromServerOnly; this method does not change the state
            // itself.
            FreeBladesNetworkPlayer.GameCharacterCustomAction(SynchronizationType.FromServerOnly, this, null, customActionId);
        }

        public void StartState(State state)
        {
            // State is assigned before the entry actions run. Spinning adds the four buff ids, and
            // each of the other states removes the same four ids.
            this.state = state;
            switch (state)
            {
                case State.Standard:
                    {
                        // Clears any spin hitbox, refills resistance and lets the dizzy float ease
                        // out.
                        SpinAttackHitStop();
                        ResetDizzyResistance();
                        SetTargetDizzyAnimationParameter(0f, false);
                        BuffComponent _buffComponent = buffComponent;
                        _buffComponent.RemoveBuffCached(2);
                        _buffComponent.RemoveBuffCached(121);
                        _buffComponent.RemoveBuffCached(36);
                        _buffComponent.RemoveBuffCached(23);
                    }
                    break;
                case State.Spinning:
                    {
                        SetTargetDizzyAnimationParameter(0f, false);
                        // Set to zero so the first pulse fires on the first Spinning tick, unless
                        // the spinner is staggered on that tick.
                        spinAttackPulseTimer = 0f;
                        ResetDizzyResistance();
                        BuffComponent _buffComponent = buffComponent;
                        _buffComponent.AddUniqueBuffCached(2, out _);
                        _buffComponent.AddUniqueBuffCached(121, out _);
                        _buffComponent.AddUniqueBuffCached(36, out _);
                        _buffComponent.AddUniqueBuffCached(23, out _);
                    }
                    break;
                case State.Dizzy:
                    {
                        // Immediate, so the float reaches 1 at once and SetDizzyAnimatorParamater
                        // starts the dizzy effects in the same call.
                        SetTargetDizzyAnimationParameter(1f, true);
                        SpinAttackHitStop();
                        StartFsmStateDizzy();
                        BuffComponent _buffComponent = buffComponent;
                        _buffComponent.RemoveBuffCached(2);
                        _buffComponent.RemoveBuffCached(121);
                        _buffComponent.RemoveBuffCached(36);
                        _buffComponent.RemoveBuffCached(23);
                    }
                    break;
                case State.Dying:
                    {
                        if (hairBlendshapeController != null)
                        {
                            hairBlendshapeController.enabled = false;
                        }
                        // Removes the spin layer so the death animation plays without it.
                        if (ANIMATION_SPIN_LAYER >= 0)
                        {
                            SetAnimationLayerWeight(ANIMATION_SPIN_LAYER, 0f);
                        }
                        SpinAttackHitStop();
                        SetTargetDizzyAnimationParameter(0f, false);
                        BuffComponent _buffComponent = buffComponent;
                        _buffComponent.RemoveBuffCached(2);
                        _buffComponent.RemoveBuffCached(121);
                        _buffComponent.RemoveBuffCached(36);
                        _buffComponent.RemoveBuffCached(23);
                    }
                    break;
            }
        }

        private void RunState (float time)
        {
            // Runs before the state switch, so dizzy easing continues in every state, Dying
            // included.
            UpdateDizzyAnimatorParameter(time);
            switch (state)
            {
                case State.Standard:
                    {
                        if (IsAlive() == false)
                        {
                            SynchronizeStartState(State.Dying);
                            return;
                        }
                    }
                    break;
                case State.Spinning:
                    {
                        // For example, at 60 fps and 10 per second, this removes about 0.167 per
                        // frame.
                        dizzyResistance -= dizzySpinningDecrease * time;
                        ActionSetCustomValue(dizzyResistance);
                        // While staggered, the hitbox is cleared and the pulse timer is held at
                        // its full value, so no spin hit lands until the stagger ends.
                        if(Stagger == true)
                        {
                            SpinAttackHitStop();
                        }
                        else 
                        {
                            spinAttackPulseTimer -= time;
                        }
                        // Last frame death check
                        if (IsAlive() == false)
                        {
                            SynchronizeStartState(State.Dying);
                            return;
                        }
                        else if (dizzyResistance <= 0f && Stagger == false)
                        {
                            SynchronizeStartState(State.Dizzy);
                            return;
                        }

                        if (spinAttackPulseTimer <= 0f)
                        {
                            SpinAttackHit();
                        }
                        
                        // Reached only on ticks that stay in Spinning.
                        DoSpinAction();
                    }
                    break;
                case State.Dizzy:
                    {
                        // Last frame death check
                        if (IsAlive() == false)
                        {
                            SynchronizeStartState(State.Dying);
                            return;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Virtual, so subclasses can replace the broadcast of the static spin handlers.
        /// </summary>
        public virtual void DoSpinAction()
        {
            spinnAction_?.Invoke(this);
        }

        public static void RegisterSpinnAction(Action<GameCharacter> _event)
        {
            spinnAction_ -= _event;
            spinnAction_ += _event;
        }

        /// <summary>
        /// Removes a handler from spinnAction_, the same list that RegisterSpinnAction adds to.
        /// </summary>
        public static void UnregisterUpdateAction(Action<GameCharacter> _event)
        {
            spinnAction_ -= _event;
        }

        public void SpinAttackHit ()
        {
            // The timer restarts before the lookup, so an attack id that fails to resolve is
            // simply retried on the next pulse.
            spinAttackPulseTimer = spinAttackPulseTime;
            if (spinAttackIdCached < 0)
            {
                spinAttackIdCached = AttacksKonfig.GetAttackId(spinAttackId);
            }
            // Only the first hit of the attack is shown, and any earlier hitbox is cleaned first.
            if (spinAttackIdCached >= 0 && AttacksKonfig.Attacks[spinAttackIdCached].Hits.Length > 0)
            {
                SpinAttackHitStop();
                WeaponHitBox.Show(GetGameTime(), AttacksKonfig.Attacks[spinAttackIdCached].Hits[0], OnFirstHitedAction);
            }
        }

        public void SpinAttackHitStop()
        {
            // Also restarts the timer, so each stop delays the next pulse by a full
            // spinAttackPulseTime.
            spinAttackPulseTimer = spinAttackPulseTime;
            WeaponHitBox.Clean();
        }

        /// <summary>
        /// Only has an effect while Spinning, and returns whether it applied. The resistance cost
        /// can push dizzyResistance below zero; listeners see the new value on the next Spinning
        /// tick. The push direction depends on z: for example, with the owner at z 5 and the dealer
        /// at z 3, ForcePositive is true, and facing left flips it to false.
        /// </summary>
        bool SpinBlock(IWeaponHitboxOwner DamageDealer, BlockSpinConfig spinBlockConfig)
        {
            if (state != State.Spinning)
            {
                return false;
            }
            dizzyResistance -= spinBlockConfig.dizzyResistance;

            Vector3 ownerPos = GetPosition();
            Vector3 damageDealerPos = DamageDealer.GetPosition();

            ForceMax = spinBlockConfig.force;
            ForcePositive = ownerPos.z > damageDealerPos.z;
            if (IsFacingLeft() == true)
            {
                ForcePositive = !ForcePositive;
            }
            SetForce(ForceMax);
            SetStaggerMove(spinBlockConfig.stagger);
            return true;
        }

        /// <summary>
        /// Returns false outside Spinning, so the parry has no spin effect then.
        /// </summary>
        public bool StartLocomotionStateParryStandardStaggerSpinning(IWeaponHitboxOwner DamageDealer)
        {
            if (SpinBlock(DamageDealer, spinParryConfig))
            {
                return true;
            }
            return false;
        }

        public override void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
            base.EventGuardHitTarget(Target, guardDamage);
            // The result is ignored; outside Spinning a guard hit only runs the base behaviour.
            SpinBlock(Target, spinGuardBlockConfig);
        }

        #region Network

        // Serialize full entire object
        public override void OnChildSerializeAll(NetworkWriter writer)
        {
            base.OnChildSerializeAll(writer);
            // Writes the state as one byte and then the resistance; the read order below must
            // match.
            writer.WriteByte((byte)state);
            writer.WriteSingle(dizzyResistance);
        }

        // Deserialize full entire object
        public override void OnChildDeserializeAll(NetworkReader reader)
        {
            base.OnChildDeserializeAll(reader);
            State newState = (State)reader.ReadByte();
            // The new state is entered only when it differs, so receiving the same state again
            // does not rerun its entry actions.
            if (state != newState)
            {
                StartState(newState);
            }
            // Read after StartState, so the sent value replaces the refill that entering Standard
            // or Spinning performs.
            dizzyResistance = reader.ReadSingle();
            ActionSetCustomValue(dizzyResistance);
        }
        #endregion // Network
    }
}
