/*
 * Keeps one player's running score, combo counter, damage taken, continue count, rage and personal
 * style for a level, fed by events from the character that player controls. ChangeGameCharacter
 * moves the character-event listeners from one character to the next. The handlers turn hits,
 * parries, evasions and kills into combo steps, rage, style multiplier boosts, style points and
 * voice barks, while DoUpdate decays the combo, rage and multiplier over elapsed time. Each value
 * change goes through an Action* method that sends the new value over the network for local inputs
 * and then calls the registered handlers; the Network* setters apply values received for remote
 * copies. Level and checkpoint events from GameConfig reset the values or restore them from the
 * checkpoint snapshot fields.
 */
using SolvaVo.Collections;
using Mirror;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Serializable, so the fields in the DATA region can be saved; the config, input and character
    /// references, the kill-time array and the handler delegates are excluded with NonSerialized.
    /// </summary>
    [Serializable]
    public class GamePlayerScore
    {
        /// <summary>
        /// Set in Constructor from the GameInputManager; most methods read tuning values from it,
        /// so Constructor must run before any other member is used.
        /// </summary>
        [NonSerialized]
        [DontSaveField]
        GamePlayerScoreConfig gamePlayerScoreConfig = null;

        /// <summary>
        /// Set by AddListeners to the controlled character when it is a GamePlayer, and to null by
        /// RemoveListeners or when the character is not a GamePlayer; barks and rage gained from
        /// dealing damage do nothing while it is null.
        /// </summary>
        [NonSerialized]
        [DontSaveField]
        GamePlayer currentGamePlayer = null;

        [NonSerialized]
        [DontSaveField]
        GameInputManager.PlayerInput playerInput = null;

        [NonSerialized]
        [DontSaveField]
        PersonalStyleConfig personalStyleConfig = null;

        /// <summary>
        /// Static, so these hit-target and parry notifications are shared by every GamePlayerScore
        /// instance; outside code subscribes through the static Register and Unregister pairs
        /// below.
        /// </summary>
        static System.Action<GameCharacter, IWeaponHitboxOwner, float> gamePlayerActionHitTarget_ = null;
        static System.Action<GameCharacter, IWeaponHitboxOwner, int> gamePlayerActionParry_ = null;

        /// <summary>
        /// Static time of the last handled character switch, shared by all instances, so that
        /// switches reported in the same frame play the switch bark at most once; Constructor
        /// resets it to 0.
        /// </summary>
        static float previousActionSwitchTime = 0.0f;

        /// <summary>
        /// A class rather than a struct, so the element returned by GetNext is written in place.
        /// </summary>
        public class FloatElement
        {
            public float value = 0.0f;
        }

        /// <summary>
        /// Holds the times of recent kills; its capacity is the fastKillCount from the config,
        /// passed in by Constructor.
        /// </summary>
        public class FixedFloatArray : ListArray<FloatElement>
        {
            public FixedFloatArray(int _size) : base(_size)
            {
                size = _size;
            }

            public void Reset()
            {
                Clear();
            }

            public void AddValue(float value)
            {
                // GetNext comes from the ListArray base and supplies the element that receives the
                // value.
                FloatElement floatElement = GetNext();
                floatElement.value = value;
            }

            /// <summary>
            /// Returns the span between the last stored value and the one count - 1 entries before
            /// it, or 0 when fewer than count values are stored. With times 10, 11.5 and 12 at
            /// indices 0 to 2 and count 3, it returns 12 - 10 = 2.
            /// </summary>
            public float GetTimeDifference(int count)
            {
                if (Count() < count)
                {
                    return 0.0f;
                }

                return Get(Count() - 1).value - Get(Count() - count).value;
            }
        }

        /// <summary>
        /// Created in Constructor and filled by ActionKillTarget with Time.time at each kill.
        /// </summary>
        [NonSerialized]
        [DontSaveField]
        FixedFloatArray attackKillTimeFixedArray = null;

        #region DATA

        /// <summary>
        /// Hit counter stored by the finisher and heavy attack kill handlers, used so the finisher
        /// bark plays once when the counter first reaches finisherKillCount.
        /// </summary>
        int previousHitCounter = 0;

        int score = 0;
        /// <summary>
        /// Snapshot of score taken by ActionSaveCheckpoint or LoadCheckpointScore and restored by
        /// ActionRestartCheckpoint; zeroed on level restart or exit, like the other checkpoint
        /// fields.
        /// </summary>
        int checkpointScore = 0;

        int comboCounter = 0;
        /// <summary>
        /// Counts down from comboTimerMax after each combo addition; DoUpdateCombo resets the
        /// counter once it reaches zero.
        /// </summary>
        float comboTimer = 0.0f;

        float damageTaken = 0.0f;
        float checkpointDamageTaken = 0.0f;

        /// <summary>
        /// Raised by one on each checkpoint restart and cleared on level restart or exit.
        /// </summary>
        int continueCount = 0;

        float rage = 0.0f;
        /// <summary>
        /// Time since the last rage gain from dealing damage; DoUpdateRage starts draining rage
        /// once it reaches rageDecreaseStartTime.
        /// </summary>
        float rageTime = 0.0f;

        /// <summary>
        /// Maps an attack id to the styleTimer value of that attack's last hit, so
        /// AddStyleHitTarget can tell a first or spaced-out hit from a rapid repeat; cleared only
        /// by InitStyle.
        /// </summary>
        Dictionary<int, float> attackLastHitTime = new Dictionary<int, float>();

        /// <summary>
        /// Id of the attack in progress between ActionStartAttack and ActionStopAttack, or -1 when
        /// none; style hit boosts are skipped while it is negative.
        /// </summary>
        int currentAttackId = -1;

        /// <summary>
        /// Kept between 1 and multiplierMax by the local paths; the paired timer counts down the
        /// wait before the multiplier starts decaying.
        /// </summary>
        float personalStyleMultiplier = 0.0f;
        float personalStyleMultiplierTime = 0.0f;

        /// <summary>
        /// Clock advanced by every DoUpdateStyle, used only as the time base for attackLastHitTime.
        /// </summary>
        float styleTimer = 0.0f;

        /// <summary>
        /// Style points held below pointsMax; each full pointsMax is converted into one score
        /// point.
        /// </summary>
        float stylePoints = 0.0f;
        float checkpointStylePoints = 0.0f;

        #endregion

        [NonSerialized]
        System.Action<float, int> actionSetPersonalStylePoints_ = null;
        [NonSerialized]
        System.Action<float> actionSetPersonalStyleMultiplier_ = null;

        [NonSerialized]
        System.Action<int> actionSetScore_ = null;
        [NonSerialized]
        System.Action<int, float, float> actionSetComboCounter_ = null;
        [NonSerialized]
        System.Action<float, float, float> actionSetRage_ = null;

        /// <summary>
        /// Takes the input that owns this score and the manager whose configs it reads; all setup
        /// is in Constructor, which is public and can also be run on an existing instance.
        /// </summary>
        public GamePlayerScore(GameInputManager.PlayerInput playerInput, GameInputManager gameInputManager)
        {
            Constructor(playerInput, gameInputManager);
        }

        public void Constructor(GameInputManager.PlayerInput playerInput, GameInputManager gameInputManager)
        {
            // Resetting the shared switch time means the next switch compares against 0 rather
            // than a time left from an earlier instance.
            GamePlayerScore.previousActionSwitchTime = 0.0f;

            this.playerInput = playerInput;

            // The configs must be assigned before the Init calls, because the combo, rage and
            // style resets read tuning values from them.
            gamePlayerScoreConfig = gameInputManager.gamePlayerScoreConfig;
            personalStyleConfig = gameInputManager.personalStyleConfig;

            // Each Init also broadcasts its reset value; because playerInput is already stored,
            // those broadcasts are sent over the network only for local inputs.
            InitScore();
            InitDamageTaken();
            InitContinueCount();
            InitComboCounter();
            InitRage();

            attackKillTimeFixedArray = new FixedFloatArray(gamePlayerScoreConfig.fastKillCount);

            InitStyle();
            // GameConfig listeners are added only if the GameConfig singleton exists at this
            // point; otherwise level and checkpoint events are not received.
            AddGameListeners();
        }

        public void Destructor()
        {
            // Needed before the instance is dropped, because GameConfig and the controlled
            // character hold delegates to its methods and would keep calling them.
            RemoveGameListeners();

            if (currentGamePlayer != null)
            {
                RemoveListeners(currentGamePlayer);
            }
        }

        void AddGameListeners()
        {
            GameConfig gameConfig = Singleton<GameConfig>.Instance;

            if (gameConfig != null)
            {
                gameConfig.RegisterActionRestartLevel(ActionRestartLevel);
                gameConfig.RegisterActionRestartCheckpoint(ActionRestartCheckpoint);
                gameConfig.RegisterActionSaveCheckpoint(ActionSaveCheckpoint);
                gameConfig.RegisterActionExitLevel(ActionExitLevel);
            }
        }

        void RemoveGameListeners()
        {
            GameConfig gameConfig = Singleton<GameConfig>.Instance;

            if (gameConfig != null)
            {
                gameConfig.UnregisterActionRestartLevel(ActionRestartLevel);
                gameConfig.UnregisterActionRestartCheckpoint(ActionRestartCheckpoint);
                gameConfig.UnregisterActionSaveCheckpoint(ActionSaveCheckpoint);
                gameConfig.UnregisterActionExitLevel(ActionExitLevel);
            }
        }

        /// <summary>
        /// Removing from the previous character first and adding to the new one second leaves
        /// currentGamePlayer set to the new character, since RemoveListeners clears it.
        /// </summary>
        public void ChangeGameCharacter(GameCharacter previousControlledCharacter, GameCharacter controlledCharacter)
        {
            if(previousControlledCharacter != null)
            {
                RemoveListeners(previousControlledCharacter);
            }

            if (controlledCharacter != null)
            {
                AddListeners(controlledCharacter);
            }

            // Re-broadcasts the current score and rage for the new character; passing rage as both
            // previous and current notifies the rage handlers without sending a network update.
            ActionSetScore(score);
            ActionSetRage(rage, rage, gamePlayerScoreConfig.rageMax);

            // The switch bark is considered only when both characters exist and differ, so the
            // first assignment of control or its clearing plays nothing.
            if (previousControlledCharacter != null && controlledCharacter != null && previousControlledCharacter != controlledCharacter)
            {
                ActionSwitchCharacter(previousControlledCharacter, controlledCharacter);
            }
        }

        void AddListeners(GameCharacter gameCharacter)
        {
            // The cast yields null for a character that is not a GamePlayer; the listeners are
            // still registered, but barks and rage gain from dealing damage then do nothing.
            currentGamePlayer = gameCharacter as GamePlayer;

            gameCharacter.RegisterActionHitTarget(ActionHitTarget);
            gameCharacter.RegisterActionHitTargetWithProjectile(ActionHitTargetWithProjectile);
            gameCharacter.RegisterActionGuardHitTarget(ActionGuardHitTarget);
            gameCharacter.RegisterActionHit(ActionHit);
            gameCharacter.RegisterActionParry(ActionParry);
            gameCharacter.RegisterActionProvocation(ActionProvocation);
            gameCharacter.RegisterActionGuardHit(ActionGuardHit);
            gameCharacter.RegisterActionEvade(ActionEvade);
            gameCharacter.RegisterActionFightEnd(ActionFightEnd);
            gameCharacter.RegisterActionKillTarget(ActionKillTarget);
            gameCharacter.RegisterActionFinisherKillTarget(ActionFinisherKillTarget);
            gameCharacter.RegisterActionHeavyAttackKillTarget(ActionHeavyAttackKillTarget);
            gameCharacter.RegisterActionEvadeAttack(ActionEvadeAttack);
            gameCharacter.RegisterActionHitDamage(ActionHitDamage);
            gameCharacter.RegisterActionStartAttack(ActionStartAttack);
            gameCharacter.RegisterActionStopAttack(ActionStopAttack);
            gameCharacter.RegisterActionKnockdown(ActionKnockdown);

            GroupStyleListenerSystem.instance.AddListeners(gameCharacter);
            GroupStyleListenerSystem.instance.OnCharacterSwitch(gameCharacter);
        }

        void RemoveListeners(GameCharacter gameCharacter)
        {
            currentGamePlayer = null;

            gameCharacter.UnregisterActionHitTarget(ActionHitTarget);
            gameCharacter.UnregisterActionHitTargetWithProjectile(ActionHitTargetWithProjectile);
            gameCharacter.UnregisterActionGuardHitTarget(ActionGuardHitTarget);
            gameCharacter.UnregisterActionHit(ActionHit);
            gameCharacter.UnregisterActionParry(ActionParry);
            gameCharacter.UnregisterActionProvocation(ActionProvocation);
            gameCharacter.UnregisterActionGuardHit(ActionGuardHit);
            gameCharacter.UnregisterActionEvade(ActionEvade);
            gameCharacter.UnregisterActionFightEnd(ActionFightEnd);
            gameCharacter.UnregisterActionKillTarget(ActionKillTarget);
            gameCharacter.UnregisterActionFinisherKillTarget(ActionFinisherKillTarget);
            gameCharacter.UnregisterActionHeavyAttackKillTarget(ActionHeavyAttackKillTarget);
            gameCharacter.UnregisterActionEvadeAttack(ActionEvadeAttack);
            gameCharacter.UnregisterActionHitDamage(ActionHitDamage);
            gameCharacter.UnregisterActionStartAttack(ActionStartAttack);
            gameCharacter.UnregisterActionStopAttack(ActionStopAttack);
            gameCharacter.UnregisterActionKnockdown(ActionKnockdown);

            GroupStyleListenerSystem.instance.RemoveListeners(gameCharacter);
        }

        /// <summary>
        /// Being hit by anything ends the current combo.
        /// </summary>
        void ActionHit(int hitType)
        {
            ResetComboCounter();
        }

        /// <summary>
        /// Forwards to the shared static subscribers, if any; callers pass the current GamePlayer
        /// rather than the character that reported the hit.
        /// </summary>
        static void GamePlayerActionHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
        {
            if (GamePlayerScore.gamePlayerActionHitTarget_ != null)
                GamePlayerScore.gamePlayerActionHitTarget_(gameCharacter, Target, damage);
        }

        /// <summary>
        /// Use Unregister function after usage.
        /// </summary>
        /// <param name="_event"></param>
        public static void RegisterGamePlayerActionHitTarget(System.Action<GameCharacter, IWeaponHitboxOwner, float> _event)
        {
            // Removing before adding keeps a handler from being subscribed twice when Register is
            // called repeatedly; removing a handler that is absent does nothing.
            GamePlayerScore.gamePlayerActionHitTarget_ -= _event;
            GamePlayerScore.gamePlayerActionHitTarget_ += _event;
        }

        /// <summary>
        /// Unregister your eventhandler earlier with the Register function.
        /// </summary>
        /// <param name="_event"></param>
        public static void UnregisterGamePlayerActionHitTarget(System.Action<GameCharacter, IWeaponHitboxOwner, float> _event)
        {
            GamePlayerScore.gamePlayerActionHitTarget_ -= _event;
        }

        static void GamePlayerActionParry(GameCharacter gameCharacter, IWeaponHitboxOwner Target, int parryType)
        {
            if (GamePlayerScore.gamePlayerActionParry_ != null)
                GamePlayerScore.gamePlayerActionParry_(gameCharacter, Target, parryType);
        }

        /// <summary>
        /// Use Unregister function after usage.
        /// </summary>
        /// <param name="_event"></param>
        public static void RegisterGamePlayerActionParry(System.Action<GameCharacter, IWeaponHitboxOwner, int> _event)
        {
            GamePlayerScore.gamePlayerActionParry_ -= _event;
            GamePlayerScore.gamePlayerActionParry_ += _event;
        }

        /// <summary>
        /// Unregister your eventhandler earlier with the Register function.
        /// </summary>
        /// <param name="_event"></param>
        public static void UnregisterGamePlayerActionParry(System.Action<GameCharacter, IWeaponHitboxOwner, int> _event)
        {
            GamePlayerScore.gamePlayerActionParry_ -= _event;
        }

        /// <summary>
        /// A melee hit adds comboPerHit, then style points from the damage, rage, and a possible
        /// unique-hit multiplier boost. The style points use the multiplier after any combo-tier
        /// boost from this hit but before its unique-hit boost.
        /// </summary>
        void ActionHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
        {
            GamePlayerActionHitTarget(currentGamePlayer, Target, damage);

            AddComboCounter(gamePlayerScoreConfig.comboPerHit);

            AddScoreHitTarget(Target, damage);
            AddRageDamage(Target, damage);

            AddStyleHitTarget(currentGamePlayer, Target, damage);
        }

        /// <summary>
        /// Same as a melee hit but without AddStyleHitTarget, so projectile hits never give the
        /// unique-hit multiplier boost.
        /// </summary>
        void ActionHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner Target, float damage)
        {
            GamePlayerActionHitTarget(currentGamePlayer, Target, damage);

            AddComboCounter(gamePlayerScoreConfig.comboPerHit);

            AddScoreHitTarget(Target, damage);
            AddRageDamage(Target, damage);
        }

        /// <summary>
        /// A hit on a guarding target gives combo and rage from the guard damage and can boost the
        /// multiplier, but adds no style points.
        /// </summary>
        void ActionGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
        {
            AddComboCounter(gamePlayerScoreConfig.comboPerHit);

            AddRageDamage(Target, guardDamage);

            AddStyleHitTarget(currentGamePlayer, Target, guardDamage);
        }

        /// <summary>
        /// A parry notifies the shared subscribers, adds comboPerParry, and plays the
        /// projectile-parry bark only when the parried target is a Projectile.
        /// </summary>
        void ActionParry(int parryType, IWeaponHitboxOwner Target, bool Inverted)
        {
            GamePlayerActionParry(currentGamePlayer, Target, parryType);

            AddComboCounter(gamePlayerScoreConfig.comboPerParry);

            if(Target is Projectile)
            {
                PlayParryProjectileBark();
            }
        }

        void ActionProvocation(int addedCount, int addedCountUnique)
        {
            AddComboCounter(gamePlayerScoreConfig.comboPerProvocation);

            AddStyleProvocation();
        }

        void ActionGuardHit(bool successful)
        {
            AddComboCounter(gamePlayerScoreConfig.comboPerGuardHit);
        }

        public void ActionEvade()
        {
            AddComboCounter(gamePlayerScoreConfig.comboPerEvade);
        }

        void ActionFightEnd()
        {
            ResetComboCounter();
        }

        void ActionSwitchCharacter(GameCharacter previousControlledCharacter, GameCharacter controlledCharacter)
        {
            // Time.time stays the same for every call within one frame, so comparing it to the
            // shared static time lets only the first switch of a frame through; the bark then also
            // needs an active enemy and a living new character.
            if(GamePlayerScore.previousActionSwitchTime != Time.time)
            {
                GamePlayerScore.previousActionSwitchTime = Time.time;

                if (GameManager.GetActiveEnemyCount() > 0 && controlledCharacter.IsAlive())
                {
                    PlayComboBark(gamePlayerScoreConfig.switchCharacterInFightBark);
                }
            }
        }

        void ActionKillTarget(IWeaponHitboxOwner Target)
        {
            PlayKillEnemyBark();

            // Records this kill's time before the check, so the span covers this kill. With
            // fastKillCount 3 and fastKillTime 2, kills at 10, 11 and 11.8 give 1.8, which is
            // within 2, so the fast-kill bark follows the kill bark.
            attackKillTimeFixedArray.AddValue(Time.time);

            if (attackKillTimeFixedArray.GetTimeDifference(gamePlayerScoreConfig.fastKillCount) <= gamePlayerScoreConfig.fastKillTime)
            {
                PlayFastKillBark();
            }
        }

        void ActionFinisherKillTarget(IWeaponHitboxOwner Target, int hitCounter)
        {
            // The finisher bark plays only when hitCounter reaches finisherKillCount while the
            // stored counter is below it. With finisherKillCount 3, counters 1 and 2 are stored, 3
            // plays the bark and is stored, 4 plays nothing and leaves 3 stored, and a later 1 is
            // stored and re-arms the bark.
            if(hitCounter >= gamePlayerScoreConfig.finisherKillCount)
            {
                if (previousHitCounter < gamePlayerScoreConfig.finisherKillCount)
                {
                    previousHitCounter = hitCounter;

                    PlayFinisherKillEnemyBark();
                }
            }
            else
            {
                previousHitCounter = hitCounter;
            }
        }

        void ActionHeavyAttackKillTarget(IWeaponHitboxOwner Target, int hitCounter)
        {
            // Same rule and same previousHitCounter as finisher kills, so a run counted across
            // both kinds of kill plays the bark once.
            if (hitCounter >= gamePlayerScoreConfig.finisherKillCount)
            {
                if (previousHitCounter < gamePlayerScoreConfig.finisherKillCount)
                {
                    previousHitCounter = hitCounter;

                    PlayFinisherKillEnemyBark();
                }
            }
            else
            {
                previousHitCounter = hitCounter;
            }
        }

        void ActionEvadeAttack(GameCharacter gameCharacter)
        {
            PlayEvadeAttackBark();
        }

        void ActionHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
        {
            // Damage taken and its rage are counted only for local inputs; remote copies receive
            // damage taken through NetworkSetDamageTaken.
            if(CanUpdateFromGameplay())
            {
                AddDamageTaken(damage);
                AddRageDamageTaken(damage);
            }
        }

        /// <summary>
        /// time is the time elapsed since the previous call; the combo timer, rage timer and style
        /// timers all advance by it.
        /// </summary>
        public void DoUpdate(float time)
        {
            DoUpdateCombo(time);
            DoUpdateScore(time);
            DoUpdateRage(time);
            DoUpdateStyle(time);
        }

        #region SCORE

        void InitScore()
        {
            ResetScore();
        }

        public int GetScore()
        {
            return score;
        }

        public void ResetScore()
        {
            score = 0;

            ActionSetScore(score);
        }

        void AddScore(int _score)
        {
            // Score and the handlers receive the new total, while the group total receives only
            // the increment. AddScore is reached only when style points overflow pointsMax.
            score += _score;

            ActionSetScore(score);

            GameInputManager.AddGroupScore(_score); 
        }

        public void LoadCheckpointScore(int _score)
        {
            // Sets both the checkpoint snapshot and the live score, so a later checkpoint restart
            // returns to this value.
            checkpointScore = _score;
            SetScore(checkpointScore);
        }

        void SetScore(int _score)
        {
            score = _score;

            ActionSetScore(score);
        }

        void AddScoreResetCombo(int _comboCounter)
        {
        }

        public void NetworkSendScore(int score)
        {
            // Sends only for local inputs, so when NetworkSetScore runs on a remote copy, its call
            // back through ActionSetScore sends nothing.
            if (CanUpdateFromGameplay())
            {
                FreeBladesNetworkPlayer.NetworkGamePlayerSetScore(SynchronizationType.FromLocalPlayer, playerInput.id, score);
            }
        }

        public void NetworkSetScore(int _score)
        {
            score = _score;

            ActionSetScore(score);
        }

        float GetComboScoreMultiplier(int comboCounter)
        {
            return gamePlayerScoreConfig.GetComboScoreMultiplier(comboCounter);
        }

        /// <summary>
        /// Returns provocationScoreMultiplier for a provoked GameCharacter target, and 1 for a
        /// target that is not a GameCharacter or is not provoked.
        /// </summary>
        float GetProvocationScoreMultiplier(GameCharacter targetGameCharacter)
        {
            if (targetGameCharacter != null && targetGameCharacter.IsProvoked())
            {
                return gamePlayerScoreConfig.provocationScoreMultiplier;
            }

            return 1.0f;
        }

        /// <summary>
        /// Style points for a hit are the fraction of the target's max HP dealt, times its
        /// ScorePerHealth: 20 damage on a 100 HP target worth 50 per health gives 0.2 × 50 = 10
        /// points before the style multiplier. Only targets that implement IHPOwnerScore count, and
        /// only for local inputs.
        /// </summary>
        void AddScoreHitTarget(IWeaponHitboxOwner Target, float damage)
        {
            IHPOwnerScore hPOwnerScore = Target as IHPOwnerScore;

            if (hPOwnerScore != null)
            {
                if (CanUpdateFromGameplay())
                {
                    int scorePerHealth = hPOwnerScore.ScorePerHealth();

                    float damageToHealthRatio = damage / hPOwnerScore.GetMaxHp();

                    float comboScoreMultiplier = GetComboScoreMultiplier(comboCounter);
                    float provocationScoreMultiplier = GetProvocationScoreMultiplier(hPOwnerScore as GameCharacter);

                    AddPersonalStylePoints((damageToHealthRatio * scorePerHealth));
                }
            }
        }

        void DoUpdateScore(float time)
        {
        }

        #endregion SCORE

        #region COMBO

        void InitComboCounter()
        {
            ResetComboCounter();
        }

        void DoUpdateCombo(float time)
        {
            // The timer keeps falling on every call; the counter resets once the timer is at or
            // below 0 while a combo is running. With comboTimerMax 3 and steps of 0.5, the sixth
            // call after the last combo addition resets it.
            comboTimer -= time;

            if (comboCounter > 0 && comboTimer <= 0.0f)
            {
                ResetComboCounter();
            }
        }

        void ResetComboCounter()
        {
            AddScoreResetCombo(comboCounter);

            comboTimer = 0.0f;

            comboCounter = 0;

            // Handlers receive the zero counter and timer along with comboTimerMax.
            ActionSetComboCounter(comboCounter, comboTimer, gamePlayerScoreConfig.comboTimerMax);
        }

        void AddComboCounter(int comboCount)
        {
            // Barks and the combo-tier style boost are checked with the old and new counts before
            // the counter changes; every addition then refills the timer to comboTimerMax, even an
            // addition of zero.
            ComboBarksAddComboCounter(this.comboCounter, this.comboCounter + comboCount);

            comboTimer = gamePlayerScoreConfig.comboTimerMax;

            comboCounter += comboCount;

            ActionSetComboCounter(comboCounter, comboTimer, gamePlayerScoreConfig.comboTimerMax);
        }

        public void NetworkSendComboCounter(int comboCounter)
        {
            if(CanUpdateFromGameplay())
            {
                FreeBladesNetworkPlayer.NetworkGamePlayerComboCounter(SynchronizationType.FromLocalPlayer, playerInput.id, comboCounter);
            }
        }

        public void NetworkSetComboCounter(int _comboCounter)
        {
            // A positive received counter runs the same tier check against this copy's previous
            // value and refills the timer, so this copy's DoUpdateCombo does not reset it; zero or
            // less clears the timer.
            if(_comboCounter > 0)
            {
                ComboBarksAddComboCounter(this.comboCounter, _comboCounter);
                comboTimer = gamePlayerScoreConfig.comboTimerMax;
            }
            else
            {
                comboTimer = 0.0f;
            }

            comboCounter = _comboCounter;

            ActionSetComboCounter(comboCounter, comboTimer, gamePlayerScoreConfig.comboTimerMax);
        }

        void ComboBarksAddComboCounter(int previousComboCounter, int comboCounter)
        {
            // Barks and boosts happen only on an increase that changes the tier id from
            // GetComboCounterId; jumping over several tiers in one step still plays one bark and
            // gives one boost, chosen for the new count.
            if(previousComboCounter < comboCounter)
            {
                int id0 = gamePlayerScoreConfig.GetComboCounterId(previousComboCounter);
                int id1 = gamePlayerScoreConfig.GetComboCounterId(comboCounter);

                if (id0 != id1)
                {
                    PlayComboBark(gamePlayerScoreConfig.GetComboBark(comboCounter));
                    AddStyleComboCounter(id1);
                }
            }
        }

        #endregion COMBO

        #region BARKS

        void PlayKillEnemyBark()
        {
            PlayComboBark(gamePlayerScoreConfig.killEnemyBark);
        }

        void PlayFastKillBark()
        {
            PlayComboBark(gamePlayerScoreConfig.fastKillBark);
        }

        void PlayFinisherKillEnemyBark()
        {
            PlayComboBark(gamePlayerScoreConfig.finisherKillBark);
        }

        void PlayEvadeAttackBark()
        {
            PlayComboBark(gamePlayerScoreConfig.evadeAttackBark);
        }

        void PlayParryProjectileBark()
        {
            PlayComboBark(gamePlayerScoreConfig.parryProjectileBark);
        }

        string GetComboBarkName(string comboBarkName)
        {
            // Bark names are the player's prefix, a slash and the bark id; currentGamePlayer must
            // be non-null here, which PlayComboBark checks first.
            return currentGamePlayer.GetPlayerPrefix() + "/" + comboBarkName;
        }

        void PlayComboBark(GamePlayerScoreConfig.BarkConfig barkConfig)
        {
            if (currentGamePlayer == null)
            {
                return;
            }

            // probability is a percentage: 100 or more always plays, and otherwise a roll in [0,
            // 100] must fall below it, so 25 plays about a quarter of the time and 0 never plays.
            float probability = barkConfig.probability;

            if(probability < 100.0f)
            {
                float random = UnityEngine.Random.Range(0.0f, 100.0f);

                if (random >= probability)
                {
                    return;
                }
            }

            SceneTalkManager.Play(GetComboBarkName(barkConfig.id), currentGamePlayer, barkConfig.priority);
        }

        #endregion BARKS

        #region DAMAGE_TAKEN

        void InitDamageTaken()
        {
            ResetDamageTaken();
        }

        public void ResetDamageTaken()
        {
            SetDamageTaken(0.0f);
        }

        public int GetDamageTaken()
        {
            // Truncates the stored float toward zero.
            return (int)damageTaken;
        }

        void AddDamageTaken(float _damageTaken)
        {
            // The running total keeps fractions, but the game-wide total receives each increment
            // truncated to an int, so a 0.6 hit adds nothing there.
            damageTaken += _damageTaken;

            ActionDamageTaken(damageTaken);

            GameInputManager.AddDamageTaken((int)_damageTaken);
        }

        public void LoadCheckpointDamageTaken(float _damageTaken)
        {
            checkpointDamageTaken = _damageTaken;
            SetDamageTaken(checkpointDamageTaken);
        }

        void SetDamageTaken(float _damageTaken)
        {
            damageTaken = _damageTaken;

            ActionDamageTaken(damageTaken);
        }

        void ActionDamageTaken(float damageTaken)
        {
            // Damage taken has no local handler list; a change is only sent over the network.
            NetworkSendDamageTaken(damageTaken);
        }

        public void NetworkSendDamageTaken(float damageTaken)
        {
            if(CanUpdateFromGameplay())
            {
                FreeBladesNetworkPlayer.NetworkGamePlayerSetDamageTaken(SynchronizationType.FromLocalPlayer, playerInput.id, damageTaken);
            }
        }

        public void NetworkSetDamageTaken(float _damageTaken)
        {
            damageTaken = _damageTaken;

            ActionDamageTaken(damageTaken);
        }
        #endregion DAMAGE_TAKEN

        #region CONTINUE_COUNT

        void InitContinueCount()
        {
            ResetContinueCount();
        }

        public void ResetContinueCount()
        {
            continueCount = 0;

            ActionSetContinueCount(continueCount);
        }

        public int GetContinueCount()
        {
            return continueCount;
        }

        void AddContinueCount(int _continueCount)
        {
            // Called with 1 by ActionRestartCheckpoint.
            continueCount += _continueCount;

            ActionSetContinueCount(continueCount);
        }

        void SetContinueCount(int _continueCount)
        {
            continueCount = _continueCount;

            ActionSetContinueCount(continueCount);
        }

        void ActionSetContinueCount(int _continueCount)
        {
            NetworkSendContinueCount(_continueCount);
        }

        public void NetworkSendContinueCount(int _continueCount)
        {
            if(CanUpdateFromGameplay())
            {
                FreeBladesNetworkPlayer.NetworkGamePlayerSetContinueCount(SynchronizationType.FromLocalPlayer, playerInput.id, _continueCount);
            }
        }

        public void NetworkSetContinueCount(int _continueCount)
        {
            continueCount = _continueCount;

            ActionSetContinueCount(continueCount);
        }

        #endregion CONTINUE_COUNT

        #region RAGE

        void InitRage()
        {
            ResetRage();
        }

        void ResetRageTimer()
        {
            // The send comes before the reset because NetworkSendResetRageTime sends only while
            // rageTime is non-zero; in the other order no reset would ever go out. Resets while
            // the timer is already at 0 send nothing.
            NetworkSendResetRageTime();

            rageTime = 0.0f;
        }

        public void ResetRage()
        {
            ResetRageTimer();

            SetRage(0.0f);
        }

        public float GetRage()
        {
            return rage;
        }

        public float GetRageMax()
        {
            return gamePlayerScoreConfig.rageMax;
        }

        public bool IsRaged()
        {
            // True only when rage has reached the clamp ceiling rageMax.
            return rage >= gamePlayerScoreConfig.rageMax;
        }

        public void AddRageDamage(IWeaponHitboxOwner Target, float damage)
        {
            if(currentGamePlayer != null)
            {
                // Each hit that deals damage restarts the drain delay; during a Finisher or
                // HeavyAttack the delay still restarts but no rage is added.
                ResetRageTimer();

                if (currentGamePlayer.IsAttackType(AttackType.Finisher) || currentGamePlayer.IsAttackType(AttackType.HeavyAttack))
                {

                }
                else
                {
                    // Gained rage is damage scaled by the config, target and player multipliers:
                    // 10 damage with multipliers 2, 1.5 and 1 adds 30.
                    AddRage(damage * gamePlayerScoreConfig.ragePerDamageMultiplier * Target.RagePerDamageMultiplier() * currentGamePlayer.RagePerDamageMultiplier());
                }
            }
        }

        public void AddRageDamageConstant(IWeaponHitboxOwner Target, float damage)
        {
            if(currentGamePlayer != null)
            {
                ResetRageTimer();

                if (currentGamePlayer.IsAttackType(AttackType.Finisher) || currentGamePlayer.IsAttackType(AttackType.HeavyAttack))
                {

                }
                else
                {
                    // Like AddRageDamage, but the damage is added unscaled.
                    AddRage(damage);
                }
            }
        }

        public void AddRageDamagePercent(IWeaponHitboxOwner Target, float ragePercent)
        {
            if (currentGamePlayer != null)
            {
                ResetRageTimer();

                if (currentGamePlayer.IsAttackType(AttackType.Finisher) || currentGamePlayer.IsAttackType(AttackType.HeavyAttack))
                {

                }
                else
                {
                    // ragePercent is a fraction of the full bar: 0.25 with rageMax 100 adds 25.
                    AddRage(ragePercent * gamePlayerScoreConfig.rageMax);
                }
            }
        }

        public void AddRageDamageTaken(float damage)
        {
            // Taking damage adds rage without restarting the drain delay and without the
            // attack-type check.
            AddRage(damage * gamePlayerScoreConfig.ragePerDamageTakenMultiplier);
        }

        void AddRage(float _rage)
        {
            float previousRage = rage;

            rage += _rage;
            // The clamp stops negative amounts from DoUpdateRage at 0 and drops any amount above
            // rageMax.
            rage = Mathf.Clamp(rage, 0.0f, gamePlayerScoreConfig.rageMax);

            ActionSetRage(previousRage, rage, gamePlayerScoreConfig.rageMax);
        }

        public void NetworkSendRage(float rage)
        {
            if(CanUpdateFromGameplay())
            {
                FreeBladesNetworkPlayer.NetworkGamePlayerSetRage(SynchronizationType.FromLocalPlayer, playerInput.id, rage);
            }
        }

        public void NetworkSetRage(float _rage)
        {
            float previousRage = rage;

            // Clamped the same way as local changes; handlers get the previous and new values.
            rage = Mathf.Clamp(_rage, 0.0f, gamePlayerScoreConfig.rageMax);

            ActionSetRage(previousRage, rage, gamePlayerScoreConfig.rageMax);
        }

        public void NetworkSendResetRageTime()
        {
            if (rageTime != 0.0f && CanUpdateFromGameplay())
            {
                FreeBladesNetworkPlayer.NetworkGamePlayerResetRageTime(SynchronizationType.FromLocalPlayer, playerInput.id);
            }
        }

        public void NetworkResetRageTime()
        {
            rageTime = 0.0f;
        }

        void SetRage(float _rage)
        {
            float previousRage = rage;

            rage = _rage;
            rage = Mathf.Clamp(rage, 0.0f, gamePlayerScoreConfig.rageMax);

            ActionSetRage(previousRage, rage, gamePlayerScoreConfig.rageMax);
        }

        void DoUpdateRage(float time)
        {
            rageTime += time;

            // After rageDecreaseStartTime without a rage gain from dealing damage, rage drains at
            // rageMax / rageDecreaseTime per second, so a full bar empties in rageDecreaseTime.
            // With rageMax 100, rageDecreaseTime 5 and a step of 0.1, each call removes 2; at 0
            // rage the handlers are still called each step with unchanged values.
            if(rageTime >= gamePlayerScoreConfig.rageDecreaseStartTime)
            {
                AddRage(-gamePlayerScoreConfig.rageMax * time / gamePlayerScoreConfig.rageDecreaseTime);
            }
        }

        #endregion RAGE

        #region STYLE

        public float PersonalStyleMultiplier()
        {
            return personalStyleMultiplier;
        }

        public float PersonalStyleMultiplierMin()
        {
            return 1.0f;
        }

        public float PersonalStyleMultiplierMax()
        {
            return personalStyleConfig.multiplierMax;
        }

        public float PersonalStylePoints()
        {
            return stylePoints;
        }

        public float PersonalStylePointsMax()
        {
            return personalStyleConfig.pointsMax;
        }

        void DoUpdateStyle(float time)
        {
            styleTimer += time;
            personalStyleMultiplierTime -= time;

            // After the wait set by the last boost, the multiplier falls at
            // multiplierDecreasePerSecond per second down to the floor of 1, and handlers hear
            // only of actual changes. From 3 at a rate of 0.5, it reaches 1 four seconds after the
            // wait ends.
            if (personalStyleMultiplierTime <= 0.0f)
            {
                float previousPersonalStyleMultiplier = personalStyleMultiplier;

                personalStyleMultiplier -= personalStyleConfig.multiplierDecreasePerSecond * time;

                if(personalStyleMultiplier < 1.0f)
                {
                    personalStyleMultiplier = 1.0f;
                }

                if(previousPersonalStyleMultiplier != personalStyleMultiplier)
                {
                    ActionSetPersonalStyleMultiplier(personalStyleMultiplier);
                }
            }
        }

        public void NetworkSetPersonalStyleMultiplier(float _personalStyleMultiplier)
        {
            // Applied as received, without the clamps used by the local paths.
            personalStyleMultiplier = _personalStyleMultiplier;
            ActionSetPersonalStyleMultiplier(personalStyleMultiplier);
        }

        /// <summary>
        /// Puts the multiplier at its floor, clears the per-attack hit times and zeroes style
        /// points, broadcasting both values; checkpointStylePoints is left as it is.
        /// </summary>
        public void InitStyle()
        {
            this.personalStyleMultiplier = 1.0f;
            this.personalStyleMultiplierTime = 0.0f;

            this.styleTimer = 0.0f;
            this.attackLastHitTime.Clear();

            ResetPersonalStylePoints();

            ActionSetPersonalStyleMultiplier(personalStyleMultiplier);
        }

        /// <summary>
        /// _scorePoints is the number of score points awarded by the change that produced
        /// _stylePoints, and 0 for plain resets.
        /// </summary>
        void ActionSetPersonalStylePoints(float _stylePoints, int _scorePoints)
        {
            NetworkSendPersonalStylePoints(_stylePoints, _scorePoints);

            if (actionSetPersonalStylePoints_ != null)
                actionSetPersonalStylePoints_(_stylePoints, _scorePoints);
        }

        void NetworkSendPersonalStylePoints(float _stylePoints, int _scorePoints)
        {
            if (CanUpdateFromGameplay())
            {
                FreeBladesNetworkPlayer.NetworkGamePlayerSetPersonalStylePoints(SynchronizationType.FromLocalPlayer, playerInput.id, _stylePoints, _scorePoints);
            }
        }

        public void RegisterActionSetPersonalStylePoints(System.Action<float, int> _event)
        {
            actionSetPersonalStylePoints_ -= _event;
            actionSetPersonalStylePoints_ += _event;
        }

        public void UnregisterActionSetPersonalStylePoints(System.Action<float, int> _event)
        {
            actionSetPersonalStylePoints_ -= _event;
        }

        void ResetPersonalStylePoints()
        {
            stylePoints = 0.0f;

            ActionSetPersonalStylePoints(stylePoints, 0);
        }

        float GetCurrentPersonalStyleMultiplier()
        {
            return personalStyleMultiplier;
        }

        public void LoadPersonalStylePoints(float _stylePoints)
        {
            checkpointStylePoints = _stylePoints;

            SetPersonalStylePoints(checkpointStylePoints);
        }

        void AddPersonalStylePoints(float _stylePoints)
        {
            // Non-positive amounts are ignored. The amount is scaled by the current multiplier,
            // then each full pointsMax becomes one score point and the remainder is kept: with
            // pointsMax 100, 90 points held and 40 added at multiplier 2, the total 170 gives 1
            // score point and leaves 70.
            if(_stylePoints <= 0.0f)
            {
                return;
            }

            float personalStyleMultiplier = GetCurrentPersonalStyleMultiplier();

            stylePoints += _stylePoints * personalStyleMultiplier;

            int addScorePoints = 0;

            if (stylePoints >= personalStyleConfig.pointsMax)
            {
                while (stylePoints >= personalStyleConfig.pointsMax)
                {
                    stylePoints -= personalStyleConfig.pointsMax;
                    addScorePoints++;
                }

                AddScore(addScorePoints);
            }

            ActionSetPersonalStylePoints(stylePoints, addScorePoints);
        }

        void SetPersonalStylePoints(float _stylePoints)
        {
            // Sets the points without the multiplier but still converts any full pointsMax into
            // score, so loading 250 with pointsMax 100 adds 2 to score and keeps 50.
            this.stylePoints = _stylePoints;

            int addScorePoints = 0;

            if (stylePoints >= personalStyleConfig.pointsMax)
            {
                while (stylePoints >= personalStyleConfig.pointsMax)
                {
                    stylePoints -= personalStyleConfig.pointsMax;
                    addScorePoints++;
                }

                AddScore(addScorePoints);
            }

            ActionSetPersonalStylePoints(stylePoints, addScorePoints);
        }

        public void NetworkSetPersonalStylePoints(float _stylePoints, int _scorePoints)
        {
            // Applies the received points and score count as given, without conversion;
            // deserialization passes 0 for the score count.
            this.stylePoints = _stylePoints;

            ActionSetPersonalStylePoints(stylePoints, _scorePoints);
        }

        void ActionSetPersonalStyleMultiplier(float _styleMultiplier)
        {
            NetworkSendPersonalStyleMultiplier(_styleMultiplier);

            if (actionSetPersonalStyleMultiplier_ != null)
                actionSetPersonalStyleMultiplier_(_styleMultiplier);
        }

        void NetworkSendPersonalStyleMultiplier(float _styleMultiplier)
        {
            if (CanUpdateFromGameplay())
            {
                FreeBladesNetworkPlayer.NetworkGamePlayerSendPersonalStyleMultiplier(SynchronizationType.FromLocalPlayer, playerInput.id, _styleMultiplier);
            }
        }

        public void RegisterActionSetPersonalStyleMultiplier(System.Action<float> _event)
        {
            actionSetPersonalStyleMultiplier_ -= _event;
            actionSetPersonalStyleMultiplier_ += _event;
        }

        public void UnregisterActionSetPersonalStyleMultiplier(System.Action<float> _event)
        {
            actionSetPersonalStyleMultiplier_ -= _event;
        }

        void AddPersonalStyleMultiplayer(float value)
        {
            // Adds to the multiplier, capped at multiplierMax, and restarts the decay wait even
            // when the cap left the value unchanged, so repeated boosts at the cap keep it from
            // decaying.
            float previousPersonalStyleMultiplier = personalStyleMultiplier;

            personalStyleMultiplier += value;

            if(personalStyleMultiplier > personalStyleConfig.multiplierMax)
            {
                personalStyleMultiplier = personalStyleConfig.multiplierMax;
            }

            if (previousPersonalStyleMultiplier != personalStyleMultiplier)
            {
                ActionSetPersonalStyleMultiplier(personalStyleMultiplier);
            }

            personalStyleMultiplierTime = personalStyleConfig.multiplierDecreaseWaitTime;
        }

        void AddStyleProvocation()
        {
            AddPersonalStyleMultiplayer(personalStyleConfig.provocationMultiplier);
        }

        void AddStyleComboCounter(int comboCounter)
        {
            // Every combo tier change gives the same comboMultiplier boost, whatever the tier.
            AddPersonalStyleMultiplayer(personalStyleConfig.comboMultiplier);
        }

        void AddStyleHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
        {
            // Only hits during a tracked attack count. The first hit of an attack id, or a hit at
            // least uniqueHitTime after that id's previous hit, boosts the multiplier, and every
            // hit updates the stored time. With uniqueHitTime 1 and hits at styleTimer 5.0, 5.4
            // and 6.6, the first and third hits boost and the second does not.
            if(currentAttackId < 0)
            {
                return;
            }

            float lastHitTime = 0.0f;

            if(attackLastHitTime.TryGetValue(currentAttackId, out lastHitTime))
            {
                if(styleTimer - lastHitTime >= personalStyleConfig.uniqueHitTime)
                {
                    AddPersonalStyleMultiplayer(personalStyleConfig.uniqueHitMultiplier);
                }

                attackLastHitTime[currentAttackId] = this.styleTimer;
            }
            else
            {
                attackLastHitTime[currentAttackId] = this.styleTimer;

                AddPersonalStyleMultiplayer(personalStyleConfig.uniqueHitMultiplier);
            }
        }

        void ActionStartAttack(GameCharacter gameCharacter, int _attackId, float _attackAngle, bool continuedAttack)
        {
            // Records the attack id for AddStyleHitTarget; a continued attack overwrites it the
            // same way.
            currentAttackId = _attackId;
        }

        void ActionStopAttack(GameCharacter gameCharacter, int _attackId)
        {
            currentAttackId = -1;
        }

        void ActionKnockdown(GameCharacter gameCharacter)
        {
        }

        #endregion STYLE

        #region ACTION

        void ActionSetScore(int score)
        {
            // Sends before notifying; for local inputs each score change goes out as the full
            // total.
            NetworkSendScore(score);

            if (actionSetScore_ != null)
                actionSetScore_(score);
        }

        /// <summary>
        /// Use Unregister function after usage.
        /// </summary>
        /// <param name="_event"></param>
        public void RegisterActionSetScore(System.Action<int> _event)
        {
            actionSetScore_ -= _event;
            actionSetScore_ += _event;
        }

        /// <summary>
        /// Unregister your eventhandler earlier with the Register function.
        /// </summary>
        /// <param name="_event"></param>
        public void UnregisterActionSetScore(System.Action<int> _event)
        {
            actionSetScore_ -= _event;
        }

        void ActionSetComboCounter(int comboCounter, float comboTimer, float comboTimerMax)
        {
            NetworkSendComboCounter(comboCounter);

            if (actionSetComboCounter_ != null)
                actionSetComboCounter_(comboCounter, comboTimer, comboTimerMax);
        }

        /// <summary>
        /// Use Unregister function after usage.
        /// </summary>
        /// <param name="_event"></param>
        public void RegisterActionSetComboCounter(System.Action<int, float, float> _event)
        {
            actionSetComboCounter_ -= _event;
            actionSetComboCounter_ += _event;
        }

        /// <summary>
        /// Unregister your eventhandler earlier with the Register function.
        /// </summary>
        /// <param name="_event"></param>
        public void UnregisterActionSetComboCounter(System.Action<int, float, float> _event)
        {
            actionSetComboCounter_ -= _event;
        }

        void ActionSetRage(float previousRage, float rage, float rageMax)
        {
            // The network send happens only when the value changed, but handlers are called every
            // time, including the unchanged re-broadcast from ChangeGameCharacter and each
            // DoUpdateRage step.
            if(rage != previousRage)
            {
                NetworkSendRage(rage);
            }

            if (actionSetRage_ != null)
                actionSetRage_(previousRage, rage, rageMax);
        }

        /// <summary>
        /// Use Unregister function after usage.
        /// </summary>
        /// <param name="_event"></param>
        public void RegisterActionSetRage(System.Action<float, float, float> _event)
        {
            actionSetRage_ -= _event;
            actionSetRage_ += _event;
        }

        /// <summary>
        /// Unregister your eventhandler earlier with the Register function.
        /// </summary>
        /// <param name="_event"></param>
        public void UnregisterActionSetRage(System.Action<float, float, float> _event)
        {
            actionSetRage_ -= _event;
        }

        void ActionRestartLevel()
        {
            // Zeroes the checkpoint snapshots first, then resets every tracked value and
            // broadcasts the resets; the style multiplier and per-attack hit times are left as
            // they are.
            checkpointScore = 0;
            checkpointDamageTaken = 0.0f;
            checkpointStylePoints = 0.0f;

            ResetComboCounter();
            ResetScore();
            ResetDamageTaken();
            ResetContinueCount();
            ResetRage();

            ResetPersonalStylePoints();
        }

        void ActionRestartCheckpoint()
        {
            // Returns score, damage taken and style points to the last snapshot and counts one
            // continue; rage and the style multiplier are not touched.
            ResetComboCounter();
            SetScore(checkpointScore);
            SetDamageTaken(checkpointDamageTaken);
            AddContinueCount(1);

            SetPersonalStylePoints(checkpointStylePoints);
        }

        void ActionSaveCheckpoint()
        {
            checkpointScore = GetScore();
            // Stored through GetDamageTaken, so the snapshot is truncated to a whole number;
            // continue count and rage are not snapshotted.
            checkpointDamageTaken = GetDamageTaken();

            checkpointStylePoints = PersonalStylePoints();
        }

        void ActionExitLevel()
        {
            // Performs the same resets as ActionRestartLevel.
            checkpointScore = 0;
            checkpointDamageTaken = 0.0f;
            checkpointStylePoints = 0.0f;

            ResetComboCounter();
            ResetScore();
            ResetDamageTaken();
            ResetContinueCount();
            ResetRage();

            ResetPersonalStylePoints();
        }
        #endregion ACTION

        public bool CanUpdateFromGameplay()
        {
            // True for any input type other than Network and None. It gates every network send, as
            // well as damage taken and style points from hits; combo and rage changes from events
            // are not gated.
            return playerInput.type != GameInputManager.PlayerInputType.Network && playerInput.type != GameInputManager.PlayerInputType.None;
        }

        public void OnChildSerializeAll(NetworkWriter writer)
        {
            // Writes twelve values in a fixed order that OnChildDeserializeAll must read back in
            // the same order and types; combo state, per-attack hit times and the current attack
            // id are not included.
            writer.WriteInt32(checkpointScore);
            writer.WriteInt32(score);

            writer.WriteSingle(checkpointDamageTaken);
            writer.WriteSingle(damageTaken);

            writer.WriteInt32(continueCount);

            writer.WriteSingle(rage);
            writer.WriteSingle(rageTime);

            writer.WriteSingle(personalStyleMultiplier);
            writer.WriteSingle(personalStyleMultiplierTime);

            writer.WriteSingle(styleTimer);

            writer.WriteSingle(stylePoints);
            writer.WriteSingle(checkpointStylePoints);
        }

        public void OnChildDeserializeAll(NetworkReader reader)
        {
            // Reads in write order. Values with handlers go through the Network* setters so
            // handlers are notified, with rage clamped and style points applied without score
            // conversion; for a local input, the setters' Action* calls also send the new values
            // out.
            checkpointScore = reader.ReadInt32();
            NetworkSetScore(reader.ReadInt32());

            checkpointDamageTaken = reader.ReadSingle();
            NetworkSetDamageTaken(reader.ReadSingle());

            NetworkSetContinueCount(reader.ReadInt32());

            NetworkSetRage(reader.ReadSingle());
            rageTime = reader.ReadSingle();

            NetworkSetPersonalStyleMultiplier(reader.ReadSingle());
            personalStyleMultiplierTime = reader.ReadSingle();

            styleTimer = reader.ReadSingle();

            NetworkSetPersonalStylePoints(reader.ReadSingle(), 0);
            checkpointStylePoints = reader.ReadSingle();
        }
    }
}
