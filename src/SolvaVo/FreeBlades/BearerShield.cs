/*
 * Drives the visual state of a character's shield. A small state machine switches every attached
 * visualization between shown, hidden and destroyed, and a timer returns a destroyed shield to
 * hidden. Callers set the owner through ResetShield and then change the shield with EnableShield,
 * DisableShield and DestroyShield. RunState must be called each frame, or the destroyed countdown
 * never ends. Faction, buff, network-object and hit-effect queries are answered by the owner or by
 * HitEffectConfig, so most interface members only forward or do nothing. Only the state is sent
 * over the network, as one byte in the full snapshot.
 */
using UnityEngine;
using Mirror;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public class BearerShield : MonoBehaviour, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour
    {
        public enum State
        {
            NONE,
            ENABLED,
            DISABLED,
            DESTROYED,
        }
        /// <summary>
        /// NONE is only passed through: StartState(NONE) always leaves the shield in DISABLED.
        /// </summary>
        State state;
        /// <summary>
        /// Seconds left before a DESTROYED shield hides itself; RunState is the only place that
        /// counts it down.
        /// </summary>
        float timer;
        public BearerShieldVisualization[] visualizations;
        GameCharacter Owner;

        [Header("Hit effect")]
        public HitEffect HitEffectConfig;

        BuffComponent buffComponent_;
        /// <summary>
        /// Set by the network child callbacks; IsOffline is true only while both flags are false.
        /// </summary>
        bool netServer;
        bool netClient;


        #region internal
        /// <summary>
        /// Sets the owner and puts the shield into a known hidden state. The owner must be set
        /// before IsEnemy, Faction or GetBuffModifyFloatParameter are called, because those read it
        /// without a null check.
        /// </summary>
        public void ResetShield(GameCharacter _Owner)
        {
            SetOwner(_Owner);
            StartState(State.NONE);
        }

        /// <summary>
        /// The timer is zeroed first, so a caller that needs a countdown must set timer after this
        /// call, as DestroyShield(float) does.
        /// </summary>
        void StartState(State state)
        {
            this.state = state;
            timer = 0.0f;

            switch (state)
            {
                // NONE hides the visuals instantly and then rests in DISABLED.
                case State.NONE:
                    HideShield(true);
                    this.state = State.DISABLED;
                    break;
                case State.ENABLED:
                    // ENABLED and DISABLED pass false, so the visualizations can animate instead
                    // of snapping.
                    ShowShield(false);
                    break;
                case State.DISABLED:
                    HideShield(false);
                    break;
                case State.DESTROYED:
                    DestroyShield();
                    break;
            }
        }

        public void RunState(float time)
        {
            switch (state)
            {
                case State.NONE:
                    break;
                case State.ENABLED:
                    break;
                case State.DISABLED:
                    break;
                // Take a timer of 1.5 and steps of 0.5: it reads 1.0, 0.5, 0.0 and then -0.5. The
                // shield hides only on that fourth step, when the value drops below zero.
                case State.DESTROYED:
                    timer -= time;
                    if(timer < 0)
                    {
                        HideShield(true);
                        // The state is set directly instead of through StartState, so the hide
                        // stays immediate and no second, animated HideShield runs.
                        state = State.DISABLED;
                    }
                    break;
            }
        }

        public void ShowShieldHit()
        {
        }

        void ShowShield(bool immediately)
        {
            // Null entries in visualizations are skipped, here and in HideShield and
            // DestroyShield.
            for (int i = 0; i < visualizations.Length; i++)
            {
                if (visualizations[i] != null)
                {
                    visualizations[i].ShowShield(immediately);
                }
            }
        }

        void HideShield(bool immediately)
        {
            for (int i = 0; i < visualizations.Length; i++)
            {
                if (visualizations[i] != null)
                {
                    visualizations[i].HideShield(immediately);
                }
            }
        }

        void DestroyShield()
        {
            for (int i = 0; i < visualizations.Length; i++)
            {
                if (visualizations[i] != null)
                {
                    visualizations[i].DestroyShield();
                }
            }
        }

        /// <summary>
        /// Succeeds only from DISABLED and returns whether the change happened. A DESTROYED shield
        /// must first be brought back to DISABLED by RunState.
        /// </summary>
        public bool EnableShield()
        {
            switch (state)
            {
                case State.DISABLED:
                    StartState(State.ENABLED);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Succeeds only from ENABLED; in any other state nothing changes and false is returned.
        /// </summary>
        public bool DisableShield()
        {
            switch (state)
            {
                case State.ENABLED:
                    StartState(State.DISABLED);
                    return true;
            }

            return false;
        }

        public bool DestroyShield(float destroyTimer)
        {
            switch (state)
            {
                // The timer is assigned after StartState because StartState zeroes it.
                case State.ENABLED:
                    StartState(State.DESTROYED);
                    this.timer = destroyTimer;
                    return true;
                // A shield that is already hidden skips the destroy visuals and only starts the
                // countdown, which ends in an immediate hide.
                case State.DISABLED:
                    this.state = State.DESTROYED;
                    this.timer = destroyTimer;
                    return true;
                // Calling again while destroyed restarts the countdown with the new value instead
                // of adding to it.
                case State.DESTROYED:
                    this.timer = destroyTimer;
                    return true;
            }

            // Reached only from NONE.
            return false;
        }
        #endregion internal

        #region interface
        #region IWeaponHitTarget
        /// <summary>
        /// Only an enabled shield counts as active; DISABLED and DESTROYED both report false.
        /// </summary>
        public bool IsActive()
        {
            return state == State.ENABLED;
        }

        /// <summary>
        /// Both this check and CheckHit always return false, so the shield is never cut and never
        /// takes a weapon hit through them.
        /// </summary>
        public bool IsCuttedBy(WeaponHitbox LastDamageHitbox)
        {
            return false;
        }

        public void SetOwner(GameCharacter Owner)
        {
            this.Owner = Owner;
        }

        public bool CheckHit(WeaponHitbox WeaponHitBox, int checkNumber)
        {
            return false;
        }
        #endregion IWeaponHitTarget

        #region IFactionMember
        /// <summary>
        /// Returns null while no owner is set, otherwise the owner's network object.
        /// </summary>
        public NetworkObject GetNetworkObject()
        {
            if(Owner == null)
                return null;
            return Owner.GetNetworkObject();
        }

        public bool IsEnemy(IFactionMember _factionMember)
        {
            return Owner.IsEnemy(_factionMember);
        }

        public GameCharacter.PlayerMood Faction()
        {
            return Owner.Faction();
        }
        #endregion IFactionMember

        #region IBuffTarget
        /// <summary>
        /// Exposes the owner's buff component instead of one of its own; it is null until an owner
        /// is set.
        /// </summary>
        public BuffComponent buffComponent { 
            get { 
                if(Owner == null)
                    return null;
                return Owner.buffComponent; 
            } 
        }
        public void InitBuffs()
        {
        }

        public void DoUpdateBuffs(float _time)
        {
        }

        public void DoFixedUpdateBuffs(float _time)
        {
        }

        public void DestroyBuffs()
        {
        }

        /// <summary>
        /// Buff parameter changes are left entirely to the owner, so the shield adds no modifiers
        /// of its own.
        /// </summary>
        public float GetBuffModifyFloatParameter(int parameterId, float parameter, IBuffTarget target, IBuffTarget owner)
        {
            return Owner.GetBuffModifyFloatParameter(parameterId, parameter, target, owner);
        }

        public void StartBuff(int buffId)
        {
        }

        public void StopBuff(int buffId)
        { }

        /// <summary>
        /// Returns -1 as the effect id and creates no effect.
        /// </summary>
        public int AddBuffEffect(FXManager.BuffEffectConfig EffectData, SFXManager.BuffSoundConfig SoundData)
        { return -1; }

        public void RemoveBuffEffect(int ID, bool IsFinish = true)
        { }

        public void SetCountBuffFx(int ID, int Value)
        { }

        public void RemoveAllBuffEffects(FXManager.BuffEffectConfig EffectData)
        { }
        #endregion IBuffTarget

        #region IHitEffectOwner
        
        /// <summary>
        /// Each hit-effect getter passes HitEffectConfig, along with the caller's Priority and
        /// Value by reference, to the matching static HitEffect helper, which may change them in
        /// place.
        /// </summary>
        public void GetHitEffect_SlashFX(string key, ref int Priority, ref int Value)
        {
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
        #endregion IHitEffectOwner

        #region INetworkChildBehaviour
        /// <summary>
        /// Like buffComponent, this borrows the owner's network child and is null without an owner.
        /// </summary>
        public NetworkChild NetworkChild { 
            get 
            {
                if (Owner == null)
                    return null;

                return Owner.NetworkChild;
            }
        }

        public void InitializeComponents()
        { }
        /// <summary>
        /// True before either role has started and again after OnChildNetworkDestroy clears both
        /// flags.
        /// </summary>
        public bool IsOffline()
        {
            return netServer == false && netClient == false;
        }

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
        #region module
        public void OnChildStartLocalPlayer()
        { }

        public void OnChildStartAuthority()
        { }

        public void OnChildStopAuthority()
        { }

        public virtual bool IsChildDirty()
        {
            return false;
        }

        public virtual void ClearChildDirty()
        { }

        public virtual void SetChildDirty()
        {
            if (netServer)
            { }
        }

        /// <summary>
        /// The full snapshot holds only the state, as one byte. The delta writes nothing, so
        /// clients learn of state changes only through full serialization.
        /// </summary>
        public void OnChildSerializeAll(NetworkWriter writer)
        {
            writer.WriteByte((byte)state);
        }
        public void OnChildSerializeDelta(NetworkWriter writer)
        {
        }
        /// <summary>
        /// StartState runs only when the received state differs, so visuals are not replayed for
        /// repeated snapshots. A received DESTROYED starts with the timer at zero, so the next
        /// RunState drops it below zero and hides the shield at once. Receiving NONE ends in
        /// DISABLED locally.
        /// </summary>
        public void OnChildDeserializeAll(NetworkReader reader)
        {
            State _state = (State)reader.ReadByte();
            if (state != _state)
                StartState(_state);
        }
        public void OnChildDeserializeDelta(NetworkReader reader)
        {

        }
        #endregion module
        #endregion

        #endregion interface


        #region networkInternal

        #endregion networkInternal
    }
}
