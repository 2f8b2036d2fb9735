/*
 * Watches a GameEnemyKinEater and starts cutscenes when counts of its events reach configured
 * thresholds. OnEnable zeroes every counter and subscribes one handler per event on the target,
 * and OnDisable unsubscribes the same handlers. Each config array is walked in order by its own
 * index. A handler increments its event counter; when the counter reaches the current entry's
 * count, that entry's cutscene starts on the target and the index advances, so each entry fires at
 * most once per enable. Event counters are never reset when an entry fires, and handlers do
 * nothing while the target is null or not alive.
 */
using UnityEngine;
using System;
using SolvaVo.FreeBlades;
using UnityEngine.SceneManagement;


namespace SolvaVo.FreeBlades
{
    public class KinEaterActions : MonoBehaviour
    {
        /// <summary>
        /// A count threshold paired with the cutscene to start when it is reached.
        /// </summary>
        [Serializable]
        public class IntCutsceneConfig
        {
            public int count;
            public CutsceneBase cutscene;
        }
        /// <summary>
        /// When time is above 0, count counts moments when the time left before a poison attack
        /// crosses time. When time is 0 or less, count counts poison attacks themselves.
        /// </summary>
        [Serializable]
        public class FloatIntCutsceneConfig
        {
            public float time;
            public int count;
            public CutsceneBase cutscene;
        }
        public GameEnemyKinEater target;


        //Action: OnHitDamage
        int hitConfigCounter;
        /// <summary>
        /// hitConfigCounter is the index of the next HitConfig entry, and damageHitCounter counts
        /// qualifying hits on the player.
        /// </summary>
        int damageHitCounter;
        [Tooltip("Config: counter po tylu hitach bez zadania obrażenia odpala się cutscenka")]
        public IntCutsceneConfig[] HitConfig;

        //Action: OnNearPosionAttack
        int nearPoisonAttackConfigCounter;
        /// <summary>
        /// nearPoisonAttackCounter counts time-left crossings, poisonAttackCounter counts attacks,
        /// and the second caps the first.
        /// </summary>
        int nearPoisonAttackCounter;
        int poisonAttackCounter;
        [Tooltip("Config: counter tyle razy odpala się poison attack, time - tyle przed atakiem odpala się cutscene")]
        public FloatIntCutsceneConfig[] NearPoisonAttackConfig;

        //Action: OnEatEnemy
        int eatEnemyConfigCounter;
        int eatEnemyCounter;
        [Tooltip("Config: counter po tylu zjedzonych przeciwnikach odpala się cutscenka")]
        public IntCutsceneConfig[] EatEnemyConfig;

        //Action: OnRageStateStart
        int rageStateStartConfigCounter;
        int rageStateStartCounter;
        [Tooltip("Config: counter po tylu startach rage odpala się cutscenka")]
        public IntCutsceneConfig[] RageStateStartConfig;

        //Action: OnPoisonedStateStart
        int poisonedStateStartConfigCounter;
        int poisonedStateStartCounter;
        [Tooltip("Config: counter po tylu startach poisoned odpala się cutscenka")]
        public IntCutsceneConfig[] PoisonedStateStartConfig;

        //Action: OnPoisonedStateEnd
        int poisonedStateEndConfigCounter;
        int poisonedStateEndCounter;
        [Tooltip("Config: counter po tylu endach poisoned odpala się cutscenka")]
        public IntCutsceneConfig[] PoisonedStateEndConfig;


        /// <summary>
        /// The reset runs before the null check, so re-enabling always restarts every sequence from
        /// its first entry even without a target.
        /// </summary>
        void OnEnable()
        {
            ResetActions();
            if (target == null)
            {
                return;
            }
            target.RegisterActionHitDamage(ActionHitDamage);
            target.RegisterActionNearPoisonAttack(ActionNearPoisonAttack);
            target.RegisterActionPoisonAttack(ActionPoisonAttack);
            target.RegisterActionEatEnemy(ActionEatEnemy);
            target.RegisterActionRageStateStart(ActionRageStateStart);
            target.RegisterActionPoisonedStateStart(ActionPoisonedStateStart);
            target.RegisterActionPoisonedStateEnd(ActionPoisonedStateEnd);
        }

        /// <summary>
        /// The same method groups on the same instance are passed back, and C# delegates built that
        /// way compare equal, so unregistering matches the earlier registration.
        /// </summary>
        void OnDisable()
        {
            if (target == null)
            {
                return;
            }
            target.UnregisterActionHitDamage(ActionHitDamage);
            target.UnregisterActionNearPoisonAttack(ActionNearPoisonAttack);
            target.UnregisterActionPoisonAttack(ActionPoisonAttack);
            target.UnregisterActionEatEnemy(ActionEatEnemy);
            target.UnregisterActionRageStateStart(ActionRageStateStart);
            target.UnregisterActionPoisonedStateStart(ActionPoisonedStateStart);
            target.UnregisterActionPoisonedStateEnd(ActionPoisonedStateEnd);
        }

        bool IsValid()
        {
            return (target != null && target.IsAlive());
        }

        void ResetActions()
        {
            hitConfigCounter = 0;
            damageHitCounter = 0;

            nearPoisonAttackConfigCounter = 0;
            nearPoisonAttackCounter = 0;
            poisonAttackCounter = 0;

            eatEnemyConfigCounter = 0;
            eatEnemyCounter = 0;

            rageStateStartConfigCounter = 0;
            rageStateStartCounter = 0;

            poisonedStateStartConfigCounter = 0;
            poisonedStateStartCounter = 0;

            poisonedStateEndConfigCounter = 0;
            poisonedStateEndCounter = 0;
        }


        //Action: OnHitDamage
        void ActionHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
        {
            if (IsValid())
            {
                // A hit counts when damage is zero, or when the target is neither blinded nor
                // poisoned. A damaging hit while it is blinded or poisoned is ignored.
                if (damage == 0.0f || (!target.IsBlinded() && !target.IsPoisoned()))
                {
                    // Only hits whose Target is a GamePlayer count.
                    if (Target as GamePlayer == null)
                    {
                        return;
                    }
                    damageHitCounter++;
                    // The counter keeps rising after all entries are used. The length check only
                    // stops further cutscenes.
                    if (hitConfigCounter < HitConfig.Length)
                    {
                        // Only one entry is checked per event. With counts 2, 4, 3, the second hit
                        // fires entry 0, the fourth fires entry 1, and the fifth fires entry 2,
                        // because 5 >= 3.
                        if (damageHitCounter >= HitConfig[hitConfigCounter].count)
                        {
                            CutsceneBase.StartCutscene(HitConfig[hitConfigCounter].cutscene, target.gameObject);
                            hitConfigCounter++;
                        }
                    }
                }
            }
        }

        //Action: OnNearPosionAttack
        void ActionNearPoisonAttack(float previousTimeLeft, float timeLeft)
        {
            if (IsValid())
            {
                if (nearPoisonAttackConfigCounter < NearPoisonAttackConfig.Length)
                {
                    // Entries with time 0 or less are not counted here. ActionPoisonAttack handles
                    // them, and such an entry stops this path until it fires.
                    if (NearPoisonAttackConfig[nearPoisonAttackConfigCounter].time > 0.0f)
                    {
                        var timeNear = NearPoisonAttackConfig[nearPoisonAttackConfigCounter].time;
                        // Only the call where time left passes from above time to at or below it
                        // counts. With time 2, going from 2.1 to 1.9 counts, while going from 1.9
                        // to 1.7 does not.
                        if (previousTimeLeft > timeNear && timeLeft <= timeNear)
                        {
                            nearPoisonAttackCounter++;
                            if (nearPoisonAttackCounter >= NearPoisonAttackConfig[nearPoisonAttackConfigCounter].count)
                            {
                                CutsceneBase.StartCutscene(NearPoisonAttackConfig[nearPoisonAttackConfigCounter].cutscene, target.gameObject);
                                nearPoisonAttackConfigCounter++;
                            }
                        }
                    }
                }
            }
        }

        void ActionPoisonAttack()
        {
            if (IsValid())
            {
                poisonAttackCounter++;
                // This keeps crossings from running ahead of attacks. Two crossings followed by
                // the first attack leave nearPoisonAttackCounter at 1.
                nearPoisonAttackCounter = Mathf.Min(nearPoisonAttackCounter, poisonAttackCounter);
                if (nearPoisonAttackConfigCounter < NearPoisonAttackConfig.Length)
                {
                    // Only time-0-or-less entries fire here, compared against the total number of
                    // attacks so far.
                    if (poisonAttackCounter >= NearPoisonAttackConfig[nearPoisonAttackConfigCounter].count && NearPoisonAttackConfig[nearPoisonAttackConfigCounter].time <= 0.0f)
                    {
                        CutsceneBase.StartCutscene(NearPoisonAttackConfig[nearPoisonAttackConfigCounter].cutscene, target.gameObject);
                        nearPoisonAttackConfigCounter++;
                    }
                }
            }
        }


        //Action: OnEatEnemy
        void ActionEatEnemy(IWeaponHitboxOwner _target)
        {
            if (IsValid())
            {
                // The same threshold walk is used by the rage and both poisoned handlers below,
                // each with its own counter and index pair.
                eatEnemyCounter++;
                if (eatEnemyConfigCounter < EatEnemyConfig.Length)
                {
                    if (eatEnemyCounter >= EatEnemyConfig[eatEnemyConfigCounter].count)
                    {
                        CutsceneBase.StartCutscene(EatEnemyConfig[eatEnemyConfigCounter].cutscene, target.gameObject);
                        eatEnemyConfigCounter++;
                    }
                }
            }
        }


        //Action: OnRageStateStart
        void ActionRageStateStart()
        {
            if (IsValid())
            {
                rageStateStartCounter++;
                if (rageStateStartConfigCounter < RageStateStartConfig.Length)
                {
                    if (rageStateStartCounter >= RageStateStartConfig[rageStateStartConfigCounter].count)
                    {
                        CutsceneBase.StartCutscene(RageStateStartConfig[rageStateStartConfigCounter].cutscene, target.gameObject);
                        rageStateStartConfigCounter++;
                    }
                }
            }
        }


        //Action: OnPoisonedStateStart
        void ActionPoisonedStateStart()
        {
            if (IsValid())
            {
                // Poisoned starts and ends are counted separately, so their sequences advance
                // independently of each other.
                poisonedStateStartCounter++;
                if (poisonedStateStartConfigCounter < PoisonedStateStartConfig.Length)
                {
                    if (poisonedStateStartCounter >= PoisonedStateStartConfig[poisonedStateStartConfigCounter].count)
                    {
                        CutsceneBase.StartCutscene(PoisonedStateStartConfig[poisonedStateStartConfigCounter].cutscene, target.gameObject);
                        poisonedStateStartConfigCounter++;
                    }
                }
            }
        }


        //Action: OnPoisonedStateEnd
        void ActionPoisonedStateEnd()
        {
            if (IsValid())
            {
                poisonedStateEndCounter++;
                if (poisonedStateEndConfigCounter < PoisonedStateEndConfig.Length)
                {
                    if (poisonedStateEndCounter >= PoisonedStateEndConfig[poisonedStateEndConfigCounter].count)
                    {
                        CutsceneBase.StartCutscene(PoisonedStateEndConfig[poisonedStateEndConfigCounter].cutscene, target.gameObject);
                        poisonedStateEndConfigCounter++;
                    }
                }
            }
        }
    }

}
