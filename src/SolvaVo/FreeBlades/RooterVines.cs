/*
 * Implements a hazard that grabs one local player, holds them in place and hits them at intervals
 * until it is destroyed or shaken off. A trigger calls StartCatchGamePlayer, which places the
 * vines at the player, resets them through ResetHazard and broadcasts the catch; remote copies run
 * SynchronizeStartCatchGamePlayer instead. On each update RunState moves from Waiting to
 * Vulnerable, then to Attacking once the start cutscene ends. It moves to Dying whenever ShouldDie
 * holds, and to Dead after the end cutscene. Meanwhile the caught player's directional input
 * arrives through StartExternalActionUsingInput as struggle states, and each new direction counts
 * toward release. Two static events report catches and struggle releases to listeners.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{

    public class RooterVines : Hazard, IExternalAction
    {
        /// <summary>
        /// Rejects a player who is dead, inactive, evading, airborne, already showing a revive
        /// collider, ignoring hits, or not in a controllable on-screen state. It returns false in
        /// that case, so the trigger keeps retrying. On success the player's height is refreshed,
        /// the vines move to the player's ground position, and the player becomes the target. The
        /// catch event fires before the reset, and afterwards the catch is sent to other peers.
        /// </summary>
        public bool StartCatchGamePlayer(GamePlayer gamePlayer)
        {
            if (gamePlayer.IsAlive() == false ||
                gamePlayer.IsActive() == false ||
                gamePlayer.Evade() ||
                gamePlayer.Air() ||
                gamePlayer.CanHideAndShowOnScreen() == false ||
                gamePlayer.CanBeControlled() == false ||
                gamePlayer.IsUsedByController() == false ||
                gamePlayer.ReviveCollider.gameObject.activeInHierarchy ||
                gamePlayer.IgnoreTakeHit)
            {
                return false;
            }

            gamePlayer.UpdateHeight();
            transform.position = gamePlayer.GetGroundPosition();
            target = gamePlayer;

            CatchGamePlayerAction(target);

            // Initialize runs only on the first catch; later catches reuse the object through
            // ResetHazard.
            if (!initialized)
                Initialize();
            else
                ResetHazard();


            FreeBladesNetworkPlayer.RooterVinesStartCatchGamePlayer(SynchronizationType.FromLocalPlayer, this, gamePlayer);

            return true;
        }

        /// <summary>
        /// Remote counterpart of StartCatchGamePlayer. It does the same placement and reset but
        /// skips the eligibility checks and does not rebroadcast, so each catch is sent only by the
        /// peer that detected it.
        /// </summary>
        public void SynchronizeStartCatchGamePlayer(GamePlayer gamePlayer)
        {
            gamePlayer.UpdateHeight();
            transform.position = gamePlayer.GetGroundPosition();
            target = gamePlayer;

            CatchGamePlayerAction(target);

            if (!initialized)
                Initialize();
            else
                ResetHazard();
        }

        [Tooltip("Cutscenka na starcie rooter vines")]
        public CutsceneBase startCutscene;
        [Tooltip("Cutscenka na końcu rooter vines")]
        public CutsceneBase endCutscene;

        [Tooltip("Maksymalny czas trwania rootera")]
        public float rooterTimerMax;
        /// <summary>
        /// Seconds spent in Attacking; time in Vulnerable does not count. ShouldDie compares it
        /// with rooterTimerMax.
        /// </summary>
        float rooterTimer;

        [Tooltip("Maksymalne damage zadane przez rootera")]
        public float damageMax;
        /// <summary>
        /// Running total of positive damage reported for the target by
        /// GameCharacterActionHitDamage, compared with damageMax.
        /// </summary>
        float damage;

        [Tooltip("Co ile czasu hit rooter vines jest odpalany")]
        public float hitPulseTimerMax;
        /// <summary>
        /// Time since the last pulse; it is reset when Attacking starts and again at each pulse.
        /// </summary>
        float hitPulseTimer;
        [Tooltip("Cutscenki zadawania obrażeń przez rooter vine graczowi")]
        public CutsceneBase[] HitCutscenes = new CutsceneBase[0];
        [Tooltip("Dame hita zadane przez rootera")]
        public AttacksConfig.Hit HitData;

        /// <summary>
        /// True from the choice of a hit cutscene until the hitbox is shown; while it is set, the
        /// pulse timer is paused.
        /// </summary>
        bool startRooterHit = false;
        /// <summary>
        /// Counts down from HitData.HitTime, so the hitbox appears that long after the hit cutscene
        /// starts.
        /// </summary>
        float startRooterHitTimer;

        public WeaponHitbox WeaponHitBox;
        [Tooltip("Cutscenki zadawania obrażeń rooter vine przez gracza")]
        public CutsceneBase[] HittedCutscenes = new CutsceneBase[0];
        [Tooltip("Cutscenki wyrywania się gracza z vines (up, down, horizontal, horizontal inverted)")]
        public CutsceneBase[] StrugleCutscenes = new CutsceneBase[0];

        public enum StrugleState
        {
            None,
            Left, //up
            Right, //down
            Forward, //horizontal
            Backward, //horizontal inverted
        }
        /// <summary>
        /// The last struggle direction; a new state counts only when it differs from this one.
        /// </summary>
        StrugleState strugleState;


        /// <summary>
        /// Number of accepted struggle directions since the last reset. Reaching strugleCounterMax
        /// ends the hold and fires the killed event.
        /// </summary>
        int strugleCounter;
        [Tooltip("Strugle ile razy musi sie wyrywać aby się wyrwać")]
        public int strugleCounterMax;

        /// <summary>
        /// The caught player. It is null before a catch and after Dead or disable, and ShouldDie
        /// treats a null target as a reason to die.
        /// </summary>
        GamePlayer target;

        /// <summary>
        /// Static, so every RooterVines instance shares one listener list.
        /// </summary>
        static System.Action<GameCharacter> rooterVinesKilled;
        static System.Action<GameCharacter> catchGamePlayer;

        #region cutscenes
        /// <summary>
        /// Plays the cutscene locally and passes the target as a second object when one is caught.
        /// </summary>
        public bool StartCutscene(CutsceneBase cutsceneBase)
        {
            if (target == null)
            {
                return CutsceneBase.StartCutscene(cutsceneBase, gameObject);
            }
            else
            {
                return CutsceneBase.StartCutscene(cutsceneBase, gameObject, target.gameObject);
            }
        }

        /// <summary>
        /// Makes the same choice as StartCutscene but routes the call through the network player,
        /// so other peers play the cutscene too.
        /// </summary>
        public bool SynchronizeStartCutscene(CutsceneBase cutsceneBase)
        {
            if (target == null)
            {
                return FreeBladesNetworkPlayer.StartCutsceneSynchronized(SynchronizationType.FromLocalPlayer, cutsceneBase, gameObject);
            }
            else
            {
                return FreeBladesNetworkPlayer.StartCutsceneSynchronized(SynchronizationType.FromLocalPlayer, cutsceneBase, gameObject, target.gameObject);
            }
        }
        #endregion

        #region worldActions
        static void RooterVinesKilledAction(GameCharacter gameCharacter)
        {
            rooterVinesKilled?.Invoke(gameCharacter);
        }

        /// <summary>
        /// Removing before adding keeps a handler from being registered twice; removing a handler
        /// that is absent has no effect.
        /// </summary>
        public static void RegisterRooterVinesKilledAction(System.Action<GameCharacter> _event)
        {
            rooterVinesKilled -= _event;
            rooterVinesKilled += _event;
        }

        public static void UnregisterRooterVinesKilledAction(System.Action<GameCharacter> _event)
        {
            rooterVinesKilled -= _event;
        }


        static void CatchGamePlayerAction(GameCharacter gameCharacter)
        {
            catchGamePlayer?.Invoke(gameCharacter);
        }

        public static void RegisterCatchGamePlayerAction(System.Action<GameCharacter> _event)
        {
            catchGamePlayer -= _event;
            catchGamePlayer += _event;
        }

        public static void UnregisterCatchGamePlayerAction(System.Action<GameCharacter> _event)
        {
            catchGamePlayer -= _event;
        }
        #endregion
        /// <summary>
        /// Sets the state and zeroes stateTimer without any network call, then runs that state's
        /// entry actions.
        /// </summary>
        public override void SynchronizeStartState(State state)
        {
            this.state = state;
            stateTimer = 0.0f;

            switch (state)
            {
                // Waiting turns the vines to face the same way as the target, so a target is
                // required here. It reactivates the object and stops cutscenes left over from a
                // previous catch, then moves on to Vulnerable within this same call.
                case State.Waiting:
                    if (target.IsFacingLeft())
                        transform.eulerAngles = new Vector3(0.0f, 180, 0.0f);
                    else
                        transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

                    MassUtils.SetActive(gameObject, true);

                    CutsceneBase.StopCutscene(startCutscene);
                    CutsceneBase.StopCutscene(endCutscene);

                    SynchronizeStartState(State.Vulnerable);
                    break;

                case State.Vulnerable:
                    // Registers the vines as an external action, which is how the caught player's
                    // input reaches StartExternalActionUsingInput.
                    OnEnableAction();
                    StartCutscene(startCutscene);
                    break;

                case State.Attacking:
                    // The first pulse interval starts from zero, so the first hit lands
                    // hitPulseTimerMax plus HitData.HitTime after Attacking begins.
                    hitPulseTimer = 0.0f;
                    break;
                    
                case State.Dying:
                    OnDisableAction();
                    StartCutscene(endCutscene);
                    
                    // The killed event fires only for a struggle release, not for a timeout, a
                    // damage cap, lost HP or a dead target. For example, with strugleCounterMax 3,
                    // three accepted directions fire it.
                    if(strugleCounter >= strugleCounterMax && target != null)
                    {
                        RooterVinesKilledAction(target);
                    }
                    break;

                case State.Dead:
                    OnDisableAction();
                    // Dropping the target makes IsOccupant false before the object is deactivated.
                    target = null;
                    MassUtils.SetActive(gameObject, false);
                    break;
            }
        }
        /// <summary>
        /// Damage, time, HP, struggle count and struggle state start fresh on each catch, so
        /// ShouldDie never sees the previous hold's totals. This method also registers the
        /// hit-damage listener that DoOnDisable removes.
        /// </summary>
        protected override void ResetHazard()
        {
            base.ResetHazard();

            damage = 0.0f;
            rooterTimer = 0.0f;
            SetHp(MaxHP, HpChangeTypes.Reset);
            strugleCounter = 0;
            SetWeaponHitboxOwner();
            // Resetting to None also lets the player's first struggle direction count, even if it
            // matches the last one from the previous hold.
            StartStrugleState(StrugleState.None);
            SynchronizeStartState(State.Waiting);

            GameCharacter.RegisterGameCharacterActionHitDamage(GameCharacterActionHitDamage);
        }
        protected override void DoUpdate(float _time)
        {
            base.DoUpdate(_time);
            RunState(_time);
        }
        protected override void DoOnDisable()
        {
            base.DoOnDisable();
            target = null;
            GameCharacter.UnregisterGameCharacterActionHitDamage(GameCharacterActionHitDamage);
        }

        /// <summary>
        /// Any one condition ends the hold: HP spent, time in Attacking reaching rooterTimerMax,
        /// tallied damage reaching damageMax, enough struggles, or a missing or dead target.
        /// </summary>
        bool ShouldDie()
        {
            return HP <= 0.0f || rooterTimer >= rooterTimerMax || damage >= damageMax || strugleCounter >= strugleCounterMax
                || target == null || target.IsAlive() == false;
        }

        protected override void RunState(float time)
        {
            stateTimer += time;
            switch (state)
            {
                // Entering Waiting already jumps to Vulnerable; this case moves on if Waiting is
                // ever seen here.
                case State.Waiting:
                    StartState(State.Vulnerable, false);
                    break;

                case State.Vulnerable:
                    if (ShouldDie())
                    {
                        StartState(State.Dying, true);
                    }
                    else
                    {
                        // The vines stay Vulnerable until the start cutscene finishes, and they
                        // can still die during it.
                        if (CutsceneBase.IsCutsceneFinished(startCutscene))
                        {
                            StartState(State.Attacking, false);
                        }
                    }
                    break;

                case State.Attacking:
                    rooterTimer += time;

                    if (ShouldDie())
                    {
                        StartState(State.Dying, true);
                    }
                    else
                    {
                        UpdateRooterHit(time);
                    }
                    break;

                case State.Dying:
                    // After the end cutscene, Dead is applied directly through
                    // SynchronizeStartState.
                    if (CutsceneBase.IsCutsceneFinished(endCutscene))
                    {
                        SynchronizeStartState(State.Dead);
                    }
                    break;
            }
        }

        /// <summary>
        /// Dying, Dead and NONE report inactive whatever the base says, which also blocks new hits
        /// through CanStartRooterHit.
        /// </summary>
        public override bool IsActive()
        {
            if (state == State.Dying)
                return false;

            if (state == State.Dead)
                return false;

            if (state == State.NONE)
                return false;

            return base.IsActive();
        }

        /// <summary>
        /// Receives every character's hit-damage event and keeps only positive damage for the
        /// caught target. Only Attacking ends early here; in Vulnerable, the next RunState check
        /// picks up the new total.
        /// </summary>
        void GameCharacterActionHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner Target, WeaponHitbox lastDamageHitbox, float damage)
        {
            if (gameCharacter == target)
            {
                if (damage > 0.0f)
                {
                    this.damage += damage;

                    if(state == State.Attacking && ShouldDie())
                    {
                        StartState(State.Dying, true);
                    }
                }
            }
        }

        /// <summary>
        /// Ignores out-of-range ids and returns when the vines cannot hit. With an empty
        /// HitCutscenes the random id is 0, which fails the range check, so that pulse produces no
        /// hit.
        /// </summary>
        void StartRooterHitAttack(int id)
        {
            if (id < 0 || id >= HitCutscenes.Length || CanStartRooterHit() == false)
                return;

            StartCutscene(HitCutscenes[id]);
            startRooterHit = true;
            startRooterHitTimer = HitData.HitTime;
        }

        /// <summary>
        /// Works in two phases. While startRooterHit is false, the pulse timer fills; when it
        /// reaches hitPulseTimerMax, a hit cutscene is chosen. The wind-up then counts down
        /// HitData.HitTime before the hitbox appears. For example, hitPulseTimerMax 2 and HitTime
        /// 0.5 give a hitbox about 2.5 seconds into Attacking, and again every 2.5 seconds.
        /// </summary>
        void UpdateRooterHit(float time)
        {
            if(startRooterHit == false)
            {
                hitPulseTimer += time;
                if(hitPulseTimer >= hitPulseTimerMax)
                {
                    // The timer is reset before the attempt, so even a rejected attempt waits a
                    // full interval before the next one.
                    hitPulseTimer = 0.0f;
                    StartRooterHitAttack(Random.Range(0, HitCutscenes.Length));
                }
            }
            else
            {
                startRooterHitTimer -= time;
                if(startRooterHitTimer <= 0.0f)
                {
                    startRooterHit = false;
                    // StartRooterHit checks again, because the target may have died during the
                    // wind-up.
                    StartRooterHit();
                }
            }
        }

        bool CanStartRooterHit()
        {
            return target != null && target.IsAlive() && IsActive();
        }
        void StartRooterHit()
        {
            if (CanStartRooterHit() == false)
                return;

            // Cleaning first lets the same hitbox register a fresh hit on each pulse.
            WeaponHitBox.Clean();
            WeaponHitBox.Show(GetGameTime(), HitData, null);



            // Registers only the caught player as the target of this hitbox.
            WeaponHitboxOwnerHitSystem.Register(target, WeaponHitBox);
        }
        /// <summary>
        /// Plays a random reaction cutscene on every peer when the vines take damage in a hittable
        /// state.
        /// </summary>
        void StartRooterHittedAnimation()
        {
            if (CanBeHitted() == false)
                return;

            SynchronizeStartCutscene(HittedCutscenes[Random.Range(0, HittedCutscenes.Length)]);
        }

        /// <summary>
        /// The vines are hittable only in Vulnerable, Hitted or Attacking, so CanStartHit refuses
        /// weapon hits in Waiting, Dying and Dead.
        /// </summary>
        bool CanBeHitted()
        {
            if(state == State.Vulnerable || state == State.Hitted || state == State.Attacking)
            {
                return true;
            }

            return false;
        }

        public override bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            if (CanBeHitted() == false)
                return false;

            return base.CanStartHit(LastDamageHitbox);
        }

        /// <summary>
        /// Damage is scaled through BuffComponent.GetHealthDamage and applied only when it is
        /// positive and HP is still above zero. The hit event is sent in every case: from the
        /// server role when offline, otherwise from the local player. Once HP reaches zero, the
        /// next ShouldDie check ends the hold.
        /// </summary>
        public override void AddDamage(WeaponHitbox LastDamageHitbox)
        {
            float value = BuffComponent.GetHealthDamage(this, LastDamageHitbox);

            if(value > 0.0f && HP > 0.0f)
            {
                SetHpDamage(HP - value, HpChangeTypes.Standard);

                StartRooterHittedAnimation();
            }

            FreeBladesNetworkPlayer.WeaponHitboxOwnerEventHitTarget(IsOffline() ? SynchronizationType.FromServer : SynchronizationType.FromLocalPlayer, this, value, LastDamageHitbox);
        }

        public override void SetWeaponHitboxOwner()
        {
            // Makes the vines the owner of the hitbox and sets PositiveDir; this is skipped when
            // no hitbox is assigned.
            if (WeaponHitBox)
            {
                WeaponHitBox.Owner = this;
                WeaponHitBox.PositiveDir = true;
            }
        }

        public override void EnablePlayerComboStateHit()
        { }
        public override void SynchronizeEnablePlayerComboStateHit()
        { }

        public override float GetAttackTimerFromAttackStart()
        {
            return 0.0f;
        }
        /// <summary>
        /// Reports the hit through the shield-aware handler, then cleans the hitbox through
        /// HitAllTargets.
        /// </summary>
        public override void EventHitTarget(IWeaponHitboxOwner Target, float damage)
        {
            EventHitTargetWithShield(Target, damage, WeaponHitBox);
            HitAllTargets();
        }
        public void ResetWeaponHitBox()
        {
            WeaponHitBox.Clean();
        }
        private void HitAllTargets()
        {
            ResetWeaponHitBox();
        }
        protected void OnFirstHitAction()
        {

        }
        /// <summary>
        /// Enabling and disabling both clean the hitbox as well as toggling it.
        /// </summary>
        protected void EnableWeaponHitBox()
        {
            if (WeaponHitBox != null)
            {
                WeaponHitBox.enabled = true;
                WeaponHitBox.Clean();
            }
        }
        protected void DisableWeaponHitBox()
        {
            if (WeaponHitBox != null)
            {
                WeaponHitBox.enabled = false;
                WeaponHitBox.Clean();
            }
        }
        
        /// <summary>
        /// The vines count as an enemy only while they have the Enemy faction and are active and
        /// alive.
        /// </summary>
        public override bool IsEnemyCounted()
        {
            return Faction() == GameCharacter.PlayerMood.Enemy && IsActive() && IsAlive();
        }

        /// <summary>
        /// Repeated states are ignored, so holding one direction counts once; None records a
        /// release, so the same direction can count again. Each direction increments
        /// strugleCounter, stops every struggle cutscene and plays its own from indexes 0 to 3 in
        /// enum order, so StrugleCutscenes needs four entries. For example, Up, Down, Up give Left,
        /// Right, Left and raise the count to 3.
        /// </summary>
        public void StartStrugleState(StrugleState strugleState)
        {
            if (this.strugleState == strugleState)
                return;

            this.strugleState = strugleState;

            switch (strugleState)
            {
                case StrugleState.Left:
                    strugleCounter++;

                    for (int i = 0, cnt = StrugleCutscenes.Length; i < cnt; i++)
                    {
                        CutsceneBase.StopCutscene(StrugleCutscenes[i]);
                    }
                    StartCutscene(StrugleCutscenes[0]);
                    break;
                case StrugleState.Right:
                    strugleCounter++;

                    for (int i = 0, cnt = StrugleCutscenes.Length; i < cnt; i++)
                    {
                        CutsceneBase.StopCutscene(StrugleCutscenes[i]);
                    }
                    StartCutscene(StrugleCutscenes[1]);
                    break;

                case StrugleState.Forward:
                    strugleCounter++;

                    for (int i = 0, cnt = StrugleCutscenes.Length; i < cnt; i++)
                    {
                        CutsceneBase.StopCutscene(StrugleCutscenes[i]);
                    }
                    StartCutscene(StrugleCutscenes[2]);
                    break;
                case StrugleState.Backward:
                    strugleCounter++;

                    for (int i = 0, cnt = StrugleCutscenes.Length; i < cnt; i++)
                    {
                        CutsceneBase.StopCutscene(StrugleCutscenes[i]);
                    }
                    StartCutscene(StrugleCutscenes[3]);
                    break;
                case StrugleState.None:
                    break;
            }
        }

        /// <summary>
        /// Calls the static hook only when one is set; OnDisableAction does the same for
        /// deactivation.
        /// </summary>
        void OnEnableAction()
        {
            if (ExternalAction.ActivateExternalAction != null)
            {
                ExternalAction.ActivateExternalAction(this);
            }
        }

        void OnDisableAction()
        {
            if (ExternalAction.DeactivateExternalAction != null)
            {
                ExternalAction.DeactivateExternalAction(this);
            }
        }

        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        bool CanStartRooterStrugle()
        {
            return CanStartRooterHit();
        }

        /// <summary>
        /// Accepts input only from the caught player, and only while the vines can still hit.
        /// Horizontal and HorizontalInverted map directly to Forward and Backward, while Up and
        /// Down swap Left and Right when the target faces left; any other input sends None. Every
        /// state goes through the network player rather than StartStrugleState, and the method
        /// returns false in every branch.
        /// </summary>
        public bool StartExternalActionUsingInput(GameInput gameInput, ExternalActionUser externalActionUser)
        {
            if (gameInput.Player != target)
                return false;

            if (CanStartRooterStrugle() == false)
                return false;

            if (gameInput.IsActionInput(GameInput.ActionInput.Horizontal))
            {
                FreeBladesNetworkPlayer.RooterVinesStartStrugleState(SynchronizationType.FromLocalPlayer, this, StrugleState.Forward);
            }
            else if (gameInput.IsActionInput(GameInput.ActionInput.HorizontalInverted))
            {
                FreeBladesNetworkPlayer.RooterVinesStartStrugleState(SynchronizationType.FromLocalPlayer, this, StrugleState.Backward);
            }
            else if (gameInput.IsActionInput(GameInput.ActionInput.Up))
            {
                FreeBladesNetworkPlayer.RooterVinesStartStrugleState(SynchronizationType.FromLocalPlayer, this, target.IsFacingLeft() ? StrugleState.Right : StrugleState.Left);
            }
            else if (gameInput.IsActionInput(GameInput.ActionInput.Down))
            {
                FreeBladesNetworkPlayer.RooterVinesStartStrugleState(SynchronizationType.FromLocalPlayer, this, target.IsFacingLeft() ? StrugleState.Left : StrugleState.Right);
            }   
            else
            {
                FreeBladesNetworkPlayer.RooterVinesStartStrugleState(SynchronizationType.FromLocalPlayer, this, StrugleState.None);
            }

            return false;
        }
        public void RegisterActionExternal(System.Action<int, ExternalActionUser> _event)
        { }
        public void UnregisterActionExternal(System.Action<int, ExternalActionUser> _event)
        { }

        /// <summary>
        /// Counts as occupied while a target is held.
        /// </summary>
        public bool IsOccupant()
        {
            return target != null;
        }

        #region networkFunctions
        /// <summary>
        /// The hazard-specific snapshot carries no vine data in either direction.
        /// </summary>
        public override void OnChildSerializeAllHazard(NetworkWriter writer)
        {
            
        }

        public override void OnChildDeserializeAllHazard(NetworkReader reader)
        {
           
        }
        #endregion
    }

}
