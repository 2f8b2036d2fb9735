/*
 * Fencer enemy that reacts to blocked hits. Each guard block goes through ActionGuardBlock, which
 * switches the FSM to the GuardHit state, stamps the hit time and records tagged attacks in a
 * fixed-size history. That history is trimmed whenever the attack changes, so it counts
 * uninterrupted repeats of the same attack inside a time window. The count then selects the guard
 * FX and SFX from the list for the current difficulty. Guard stamina refill waits a per-difficulty
 * delay, measured from the moment guarding stops. On every reset the difficulty values are loaded
 * before the base reset runs, and the hit history is cleared after it.
 */
using System;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    //Logika fencera (better key smashing), Alwaysu uderzający z guardhitu jak zostanie dotknięty atakiem, bardziej widoczny i bronić się przed atakami
    public class GameEnemyFencer : GameEnemy, IFencer
    {
        /// <summary>
        /// Seconds that must pass with the guard down before CanAddGuardStamina lets the base
        /// refill logic run; loaded from difficultyConfig on every reset.
        /// </summary>
        [Tooltip("Opóźnienie odnawiania staminy")]
        private float GuardStamina_RefillDelay;
        /// <summary>
        /// Seconds accumulated since the guard was last active; OnUpdateStateMachine zeroes it
        /// while guarding and adds the frame time otherwise.
        /// </summary>
        private float GuardStamina_RefillTime;

        /// <summary>
        /// FSM state name entered by StartFsmStateUniqueGuardHit.
        /// </summary>
        public const string FSM_STATE_GUARD_HIT = "GuardHit";

        /// <summary>
        /// Index into the difficulty's guardHitEffectConfig. ActionGuardBlock sets it to 0 on every
        /// block and raises it to the repeat count only when a listened tag matched.
        /// </summary>
        [Tooltip("Licznik unikalnych hitów ostatniego uderzenia")]
        private int lastGuardHitUniqueCounter;
        /// <summary>
        /// When set by a block whose attack carries an ignore-FX tag, both GetHitEffect_GuardFX and
        /// GetHitEffect_GuardSFX return a suppressing result instead of looking up effects.
        /// </summary>
        [Tooltip("Czy ma ignorować fxy dla ostatniego guard attack")]
        private bool lastGuardHitIgnoreFx;
        /// <summary>
        /// Length in seconds of the window, counted back from Time.time, in which repeated hits are
        /// counted for lastGuardHitUniqueCounter.
        /// </summary>
        [Tooltip("Licznik z jakiego okresu liczyć unikalne ciosy")]
        public float uniqueGuardHitTimer;
        /// <summary>
        /// Time.time of the latest block that passed CanGuardHit, whether or not it carried a tag;
        /// WasGuardHit measures from it.
        /// </summary>
        [System.NonSerialized]
        private float lastGuardHitTime;

        /// <summary>
        /// Index into difficultyConfig. It is reassigned from StoryData on every reset, so
        /// difficultyConfig needs an entry at every index this can take.
        /// </summary>
        private int difficultyLevel = StoryData.LevelDifficultyNormal;

        [Tooltip("Lista fxów nadpisujących efekty dla kolejnych unikalnych ciosów (mogą być null); 0 - brak ciosu (nie ma tagu), 1 - pierwszy cios etc")]
        [HideInInspector]
        public HitEffect[] guardHitEffectConfig = new HitEffect[0];
        /// <summary>
        /// Must hold an element at each difficulty index, because ResetDifficutyParameters and the
        /// FX lookups index it directly.
        /// </summary>
        [Tooltip("Difficulty Config dla różnych poziomów trudności")]
        public DifficultyConfig[] difficultyConfig = new DifficultyConfig[0];

        /// <summary>
        /// Every tag in this list that the hitbox's buff array reports true is appended to the hit
        /// history. One block can therefore add several entries.
        /// </summary>
        [AttackTagId(AttackTagManager.ATTACK_TAG_CATEGORY)]
        [Tooltip("Id ataków jakie nasłuchuje Fencer jak zostaje uderzony w guardhit")]
        public int[] guardHitAttackTags = new int[0];
        [Tooltip("Combosy tagów po których liczniki sie zresetują")]
        public GuardHitComboConfig[] guardHitComboConfig = new GuardHitComboConfig[0];
        [Tooltip("Czy podczas sprawdzania combosów użyć hitboxId czy je ignorować")]
        public bool guardHitComboUseHitBoxId = true;

        /// <summary>
        /// The first tag here that matches on a block turns lastGuardHitIgnoreFx on for that block.
        /// </summary>
        [AttackTagId(AttackTagManager.ATTACK_TAG_CATEGORY)]
        [Tooltip("Id ataków jakie Fencer jak zostaje uderzony w guardhit to nie odpali Fxa żadnego")]
        public int[] guardHitAttackIgnoreFxTags = new int[0];

        /// <summary>
        /// Ring buffer of the 30 most recent tagged guard hits; runtime-only, so it is neither
        /// serialized nor saved.
        /// </summary>
        [System.NonSerialized]
        [DontSaveField]
        private FixedGuardHitAttackArray fixedGuardHitAttackArray = new FixedGuardHitAttackArray(30);
        
        [System.Serializable]
        public class DifficultyConfig
        {
            [Tooltip("Nadpisuje parametr GuardStamina_Refill dla danego difficulty")]
            public float GuardStamina_Refill;
            [Tooltip("Nadpisuje parametr GuardStamina_Stagger dla danego difficulty")]
            public float GuardStamina_Stagger;
            [Tooltip("Opóźnienie odnawiania staminy dla danego difficulty")]
            public float GuardStamina_RefillDelay;
            [Tooltip("Lista fxów nadpisujących efekty dla kolejnych unikalnych ciosów (mogą być null); 0 - brak ciosu (nie ma tagu), 1 - pierwszy cios etc")]
            public HitEffect[] guardHitEffectConfig = new HitEffect[0];
            
            /// <summary>
            /// A null argument keeps the current array. Otherwise the references are copied slot by
            /// slot into a new array, so later reassignment of slots in the source array does not
            /// affect this config.
            /// </summary>
            public void CopyGuardHit(HitEffect[] _guardHitEffectConfig)
            {
                if(_guardHitEffectConfig == null)
                {
                    return;
                }

                guardHitEffectConfig = new HitEffect[_guardHitEffectConfig.Length];
                for(int i = 0; i < guardHitEffectConfig.Length; ++i)
                {
                    guardHitEffectConfig[i] = _guardHitEffectConfig[i];
                }
            }
        };

        [System.Serializable]
        public class GuardHitConfig
        {
            [AttackTagId(AttackTagManager.ATTACK_TAG_CATEGORY)]
            [Tooltip("Id ataku jakim guard")]
            public int attackTag;
            [Tooltip("Id hitboxa ataku")]
            public int hitBoxId;
        }

        [System.Serializable]
        public class GuardHitComboConfig
        {
            public GuardHitConfig[] guardHitConfig = new GuardHitConfig[0];
        }

        /// <summary>
        /// One recorded guard hit. The code treats index Count()-1 of the history as the newest
        /// entry and 0 as the oldest.
        /// </summary>
        public class GuardHitAttackElement
        {
            public int tag;
            public int hitBoxId;
            public float time;

            //do pomocniczych sprawdzania
            public bool chack;
        }

        /// <summary>
        /// History of tagged guard hits stored in a ListArray. The modulo arithmetic on
        /// currentBegin shows that storage wraps around at size.
        /// </summary>
        public class FixedGuardHitAttackArray : ListArray<GuardHitAttackElement>
        {
            public FixedGuardHitAttackArray(int _size) : base(_size)
            {
                // Stores the capacity in size, which RemoveAllExceptLast uses as the wrap-around
                // modulus.
                size = _size;
            }

            public void Reset()
            {
                Clear();
            }

            public void AddValue(int tag, int hitBoxId, float time)
            {
                // Takes the next slot from the base storage and overwrites its fields in place; it
                // does not allocate a new element.
                GuardHitAttackElement element = GetNext();
                element.tag = tag;
                element.hitBoxId = hitBoxId;
                element.time = time;
            }

            /// <summary>
            /// Moves the start to the newest slot, keeping only that one entry. Example with size
            /// 30, currentBegin 28 and currentSize 5: the newest slot is (28+5-1)%30 = 2, which
            /// becomes the new begin with size 1.
            /// </summary>
            public void RemoveAllExceptLast()
            {
                if (currentSize > 1)
                {
                    currentBegin = (currentBegin + currentSize - 1) % size;
                    currentSize = 1;
                }
            }

            /// <summary>
            /// True when the two newest entries differ, by tag alone or by tag plus hitbox. With
            /// fewer than two entries there is nothing to compare, so it returns false.
            /// </summary>
            public bool DifferentComboExists(bool guardHitComboUseHitBoxId)
            {
                int count = Count();
                if(count < 2)
                {
                    return false;
                }

                GuardHitAttackElement el0 = Get(count - 1);
                GuardHitAttackElement el1 = Get(count - 2);
                if (guardHitComboUseHitBoxId)
                {
                    return el0.tag != el1.tag || el0.hitBoxId != el1.hitBoxId;
                }
                else
                {
                    return el0.tag != el1.tag;
                }
            }

            /// <summary>
            /// Checks that the newest gLength entries equal the config element by element, walking
            /// both backwards: the config's last element must match the newest hit. A config longer
            /// than the history cannot match. An empty config matches trivially.
            /// </summary>
            public bool ComboExists(GuardHitConfig[] guardHitConfig, bool guardHitComboUseHitBoxId)
            {
                int gLength = guardHitConfig.Length;
                int aLength = Count();

                if(gLength > aLength)
                {
                    return false;
                }

		        GuardHitAttackElement el;
                int gCounter;
                if (guardHitComboUseHitBoxId)
                {
                    gCounter = gLength - 1;
                    // The loop runs exactly gLength times, from the newest index down, while
                    // gCounter walks the config from its end.
                    for (int aCounter = aLength - 1; aCounter > aLength - 1 - gLength; --aCounter)
                    {
                        el = Get(aCounter);
                        if (el.tag != guardHitConfig[gCounter].attackTag ||
                            el.hitBoxId != guardHitConfig[gCounter].hitBoxId)
                        {
                            return false;
                        }
                        --gCounter;
                    }
                }
                else
                {
                    gCounter = gLength - 1;
                    for (int aCounter = aLength - 1; aCounter > aLength - 1 - gLength; --aCounter)
                    {
                        el = Get(aCounter);
                        if (el.tag != guardHitConfig[gCounter].attackTag)
                        {
                            return false;
                        }
                        --gCounter;
                    }
                }
                return true;
            }

            public int GetGuardHitCount(float time, bool guardHitComboUseHitBoxId)
            {
                int size = Count();


                if (size <= 0)
                {
                    return 0;
                }

                GuardHitAttackElement el = Get(size-1);
                if(el.time < time)
                {
                    return 0;
                }

                int tag = el.tag;
                int hitBoxId = el.hitBoxId;
                int result = 1;
                // Entries inside the window that differ from the newest are skipped rather than
                // ending the count. In practice CheckGuardHitComboConfig has already trimmed the
                // history whenever the attack changed.
                for(int i = size - 2; i >= 0; --i)
                {
                    el = Get(i);
                    if(el.time >= time)
                    {
                        if (guardHitComboUseHitBoxId)
                        {
                            if (el.tag == tag && el.hitBoxId == hitBoxId)
                            {
                                ++result;
                            }
                        }
                        else
                        {
                            if (el.tag == tag)
                            {
                                ++result;
                            }
                        }
                    }
                    else
                    {
                        return result;
                    }
                }

                return result;
            }

            /// <summary>
            /// True if some group of identical hits (same tag, or same tag and hitbox) inside the
            /// window has at least uniqueCount members. Example: A, B, A inside the window form
            /// group A with 2 and group B with 1, so uniqueCount 2 gives true and 3 gives false.
            /// </summary>
            public bool WasUniqueGuardHitMoreThan(float time, int uniqueCount, bool guardHitComboUseHitBoxId)
            {
                int i;

                int beginI = -1;

                int size = Count();

                GuardHitAttackElement el;
                // Scans from newest to oldest and leaves beginI at the oldest index still inside
                // the window. If even the newest entry is older, beginI stays at -1.
                for (int index = size - 1; index >= 0; --index)
                {
                    el = Get(index);

                    if (el.time >= time)
                    {
                        beginI = index;
                    }
                    else
                    {
                        break;
                    }
                }

                if(beginI < 0)
                {
                    return false;
                }

                int tCount = 0;

                //first, mark all guard hits after time
                for(i = beginI; i < size; ++i)
                {
                    el = Get(i);
                    el.chack = false;
                    ++tCount;
                }

                //sort guard hits where all equal unique are grouped next to each other
                //sort only in place of 'i'
                while(tCount > 0)
                {
                    //uCounter - unike count
                    int uCounter = 0;
                    int iTag = -1;
                    int iHitBoxId = -1;
                    for(int j = beginI; j < size; ++j)
                    {
                        el = Get(j);

                        if(el.chack)
                        {
                            continue;
                        }

                        if(iHitBoxId < 0)
                        {
                            iTag = el.tag;
                            iHitBoxId = el.hitBoxId;
                            el.chack = true;
                            ++uCounter;
                            --tCount;
                            continue;
                        }

                        if (guardHitComboUseHitBoxId)
                        {
                            if (iTag == el.tag && iHitBoxId == el.hitBoxId)
                            {
                                el.chack = true;
                                ++uCounter;
                                --tCount;
                                continue;
                            }
                        }
                        else
                        {
                            if (iTag == el.tag)
                            {
                                el.chack = true;
                                ++uCounter;
                                --tCount;
                                continue;
                            }
                        }
                    }

                    //check if count was enough
                    if (uCounter >= uniqueCount)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Only the newest entry is inspected, because both branches return on the first
            /// iteration. The result is true when that entry's time is at or after the given time,
            /// and false for an empty history.
            /// </summary>
            public bool WasGuardHit(float time)
            {
                for (int i = Count()-1; i >= 0; --i)
                {
                    if (Get(i).time < time)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

        }

        /// <summary>
        /// Builds this enemy's locomotion states directly instead of calling the base setup. The
        /// list covers walk, jump, fight, all knockdown variants, death, parry staggers, evade,
        /// guard break and parry states. The previous references are cleared first.
        /// </summary>
        protected override void InitLocomotionStates()
        {
            locomotionState = null;
            previousLocomotionState = null;

            //------------ Walk-----------
            InitLocomotionStateWalk(isRunStopAvailable,
                isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);

            //-----------Jump--------
            InitLocomotionStateJump();
            InitLocomotionStateFlyUp();
            InitLocomotionStateFall();
            InitLocomotionStateGhostJump();
            InitLocomotionStateLand();

            //-----------Other-------
            InitLocomotionStateNone();

            //---------- Fight-------
            InitLocomotionStateFight(isAttackSnapAvailable);

            //---------- KnockDown
            //Upjack --> Up |on stamina or impact
            InitLocomotionStateKnockdownUpLaunchFront();

            //Upjack --> On back |on stamina or impact 
            InitLocomotionStateKnockdownUpLaunchBack();

            //End of Upjack --> Up |on stamina or impact
            InitLocomotionStateKnockdownUpFront();

            //End of Upjack --> On back |on stamina or impact
            InitLocomotionStateKnockdownUpBack();

            //Downjack --> Up |on stamina or impact
            InitLocomotionStateKnockdownDownLaunchFront();

            //Downjack --> On back |on stamina or impact
            InitLocomotionStateKnockdownDownLaunchBack();

            //End of Downjack --> Up |on stamina or impact
            InitLocomotionStateKnockdownDownFront();

            //End of Downjack --> On back |on stamina or impact
            InitLocomotionStateKnockdownDownBack();

            //Spin attack --> Up - forward |on stamina or impact
            InitLocomotionStateKnockdownTwirlLaunchFront();

            //Spin attack --> Up - back |on stamina or impact
            InitLocomotionStateKnockdownTwirlLaunchBack();

            //End of Spin attack --> On back
            InitLocomotionStateKnockdownTwirlBack();

            //End of Spin attack --> Up - forward
            InitLocomotionStateKnockdownTwirlFront();
            //Impact/Dull hit air --> Up - forward |on impact
            InitLocomotionStateKnockdownLandLaunchFront();
            
            //Impact/Dull hit air --> Up - back |on impact
            InitLocomotionStateKnockdownLandLaunchBack();

            //Impact/Dull hit air --> Up - forward |on stamina
            InitLocomotionStateKnockdownLandFront();

            //Impact/Dull hit air --> Up - back |on stamina
            InitLocomotionStateKnockdownLandBack();

            //Upjack/Spin Attack --> Up - forward
            InitLocomotionStateKnockdownGetUpLaunchFront();

            //Upjack/Spin Attack --> Up - back
            InitLocomotionStateKnockdownGetUpLaunchBack();

            //Downjack --> Up - forward
            InitLocomotionStateKnockdownGetUpFront();

            //Downjack --> Up - back
            InitLocomotionStateKnockdownGetUpBack();

            //Knockdown on death --> Nothing
            InitLocomotionStateKnockdownDeath();

            //Knockdown on death --> End state (death)
            InitLocomotionStateIdleDeath();

            //Forms: 
            InitLocomotionStateParryStandardStagger(false);
            InitLocomotionStateParryFinisherStagger(false);

            //evade
            InitLocomotionStateEvade();
            InitLocomotionStateGuardBreak(false);

            //new
            InitLocomotionStateParryStandard();
            InitLocomotionStateParryFinisher();
        }

        /// <summary>
        /// A guard hit reacts only while guard stamina remains and the fencer is not in guard
        /// break, a parry stagger or knockdown. If this returns false, ActionGuardBlock records
        /// nothing after the base call.
        /// </summary>
        public override bool CanGuardHit(WeaponHitbox LastDamageHitbox)
        {
            return IsGuardStamina() && !IsGuardBreakActive() && 
                    !IsParryStandardStaggerActive() && !IsParryFinisherStaggerActive() &&
                    !Knockdown();
        }
		
        /// <summary>
        /// Runs the base update first, then keeps the refill timer at zero while the guard is up,
        /// so the refill delay always counts from the moment guarding stops.
        /// </summary>
        protected override void OnUpdateStateMachine(float time)
        {
            base.OnUpdateStateMachine(time);

            
            if (IsGuardActive())
            {
                GuardStamina_RefillTime = 0.0f;
            }
            else
            {
                GuardStamina_RefillTime += time;
            }
        }


        public override bool CanAddGuardStamina()
        {
            // Example with a delay of 1.5: after lowering the guard, refill stays blocked until
            // RefillTime has gathered 1.5 seconds of frame time, and only then is the base rule
            // asked.
            if(IsGuardActive() || GuardStamina_RefillTime < GuardStamina_RefillDelay)
            {
                return false;
            }
            return base.CanAddGuardStamina();
        }

        /// <summary>
        /// Copies the refill, stagger and delay values for the current difficulty into the
        /// inherited guard-stamina fields.
        /// </summary>
        private void ResetDifficutyParameters()
        {
            GuardStamina_Refill = difficultyConfig[difficultyLevel].GuardStamina_Refill;
            GuardStamina_Stagger = difficultyConfig[difficultyLevel].GuardStamina_Stagger;
            GuardStamina_RefillDelay = difficultyConfig[difficultyLevel].GuardStamina_RefillDelay;

            //Instant parry restore
            GuardStamina_RefillTime = GuardStamina_RefillDelay;
        }

        public override void ResetPlayer()
        {
            //Don't use difficultyProfile.singlePlayerDifficultyLevel
            difficultyLevel = StoryData.GetLevelDiffculty();
            ResetDifficutyParameters();

            base.ResetPlayer();
            ResetUniqueGuardHits();
        }

        public override void ResetPlayerParameters()
        {
            //Don't use difficultyProfile.singlePlayerDifficultyLevel
            difficultyLevel = StoryData.GetLevelDiffculty();
            ResetDifficutyParameters();

            base.ResetPlayerParameters();
            ResetUniqueGuardHits();
        }

        public void StartFsmStateUnique(string state)
        {
            // Does nothing when the FSM is missing or disabled, and does not re-enter a state that
            // is already active.
            if (FSM && FSM.enabled && FSM.ActiveStateName != state)
            {
                FSM.SetState(state);
            }
        }

        /// <summary>
        /// Decides whether a guard hit may cut off an attack in progress. It starts from false,
        /// lets the buff component modify that value, then passes the result through the attack-hit
        /// buff parameter of the same type.
        /// </summary>
        private bool InterruptAttackWithGuard()
        {
            bool canInterrupt = false;

            BuffComponent buffComponent = this.buffComponent;
            if(buffComponent != null)
            {
                canInterrupt = buffComponent.ModifyBoolParameter(BuffParameterType.FENCER_INTERRUPT_ATTACK_WITH_GUARD, canInterrupt);
            }

            canInterrupt = GetAttackHitBuffBoolParameter(BuffParameterType.FENCER_INTERRUPT_ATTACK_WITH_GUARD, canInterrupt);

            return canInterrupt;
        }

        /// <summary>
        /// Dead fencers ignore guard hits. While attacking, the GuardHit state is entered only if
        /// InterruptAttackWithGuard allows it. Otherwise the attack continues, although
        /// ActionGuardBlock still records the hit.
        /// </summary>
        public void StartFsmStateUniqueGuardHit()
        {
            if(!IsDeathState())
            {
                if(IsAttackActive())
                {
                    if(InterruptAttackWithGuard() == false)
                    {
                        return;
                    }
                }
                StartFsmStateUnique(FSM_STATE_GUARD_HIT);
            }
        }

        /// <summary>
        /// Suppression returns priority 100000 with value -1 and skips the base lookup entirely.
        /// Otherwise the base result is taken first, and then the effect for the current repeat
        /// count is asked to override it.
        /// </summary>
        public override void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
        {
            if (lastGuardHitIgnoreFx)
            {
                Priority = 100000;
                Value = -1;
                return;
            }
            
            base.GetHitEffect_GuardFX(key, ref Priority, ref Value);
            int basePriority = Priority;
            int baseValue = Value;

            // Counter 0 means the block carried no listened tag. Counts past the end of the list
            // reuse the last entry: with 3 effects, a counter of 5 uses index 2. An empty list
            // leaves the base result unchanged.
            if (lastGuardHitUniqueCounter >= 0 && lastGuardHitUniqueCounter < difficultyConfig[difficultyLevel].guardHitEffectConfig.Length)
            {
                HitEffect.GetHitEffect_GuardFX(difficultyConfig[difficultyLevel].guardHitEffectConfig[lastGuardHitUniqueCounter], key, 
                    ref Priority, ref Value);
            }
            else if (lastGuardHitUniqueCounter >= difficultyConfig[difficultyLevel].guardHitEffectConfig.Length && difficultyConfig[difficultyLevel].guardHitEffectConfig.Length > 0)
            {
                HitEffect.GetHitEffect_GuardFX(difficultyConfig[difficultyLevel].guardHitEffectConfig[difficultyConfig[difficultyLevel].guardHitEffectConfig.Length - 1], key, 
                    ref Priority, ref Value);
            }

            // An override can only raise the priority. If the per-count effect returned a lower
            // priority, the base priority and value are restored.
            if(Priority < basePriority)
            {
                Priority = basePriority;
                Value = baseValue;
            }
        }

        /// <summary>
        /// Same selection as GetHitEffect_GuardFX, applied to guard sound effects through
        /// HitEffect.GetHitEffect_GuardSFX.
        /// </summary>
        public override void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
        {
            if (lastGuardHitIgnoreFx)
            {
                Priority = 100000;
                Value = -1;
                return;
            }

            base.GetHitEffect_GuardSFX(key, ref Priority, ref Value);
            int basePriority = Priority;
            int baseValue = Value;

            if (lastGuardHitUniqueCounter >= 0 && lastGuardHitUniqueCounter < difficultyConfig[difficultyLevel].guardHitEffectConfig.Length)
            {
                HitEffect.GetHitEffect_GuardSFX(difficultyConfig[difficultyLevel].guardHitEffectConfig[lastGuardHitUniqueCounter], key, 
                    ref Priority, ref Value);
            }
            else if (lastGuardHitUniqueCounter >= difficultyConfig[difficultyLevel].guardHitEffectConfig.Length && difficultyConfig[difficultyLevel].guardHitEffectConfig.Length > 0)
            {
                HitEffect.GetHitEffect_GuardSFX(difficultyConfig[difficultyLevel].guardHitEffectConfig[difficultyConfig[difficultyLevel].guardHitEffectConfig.Length - 1], key, 
                    ref Priority, ref Value);
            }

            if (Priority < basePriority)
            {
                Priority = basePriority;
                Value = baseValue;
            }
        }

        //called on action on guard (parry hit) from guard effect controller
        public override void ActionGuardBlock(WeaponHitbox LastDamageHitbox, IWeaponHitboxOwner Target, float guardDamage)
        {
            // The base block handling always runs; everything after it applies only when
            // CanGuardHit allows a guard-hit reaction.
            base.ActionGuardBlock(LastDamageHitbox, Target, guardDamage);

            if (CanGuardHit(LastDamageHitbox) == false)
            {
                return;
            }

            ITargetable targetable = Target as ITargetable;
            if(targetable != null)
            {
                AiController.SetSeeTarget(targetable);
            }
            
            StartFsmStateUniqueGuardHit();

            // A single Time.time sample is used for lastGuardHitTime, for every history entry
            // added by this block and for the window start, so they all compare consistently.
            float time = Time.time;
            lastGuardHitTime = time;
            // Resetting these per block means the FX lookups always describe the latest block. An
            // untagged block falls back to effect index 0 with no suppression.
            lastGuardHitUniqueCounter = 0;
            lastGuardHitIgnoreFx = false;

            // Remains -1 unless a listened tag matches. If several match, it holds the last
            // matching tag in list order.
            int tag = -1;
            BuffElementArray array = LastDamageHitbox.BuffArray;
            if (array != null)
            {
                IBuffTarget target = LastDamageHitbox.Owner;
                int counter = 0;
                int length = guardHitAttackTags.Length;
                while(counter < length)
                {
                    if(array.ModifyBoolParameter(target, TagManager.GetBuffParameterTypeFromTagId(guardHitAttackTags[counter]), false))
                    {
                        fixedGuardHitAttackArray.AddValue(guardHitAttackTags[counter], LastDamageHitbox.HitBoxId, time);
                        tag = guardHitAttackTags[counter];
                    }
                    ++counter;
                }

                counter = 0;
                length = guardHitAttackIgnoreFxTags.Length;
                while (counter < length)
                {
                    if (array.ModifyBoolParameter(target, TagManager.GetBuffParameterTypeFromTagId(guardHitAttackIgnoreFxTags[counter]), false))
                    {
                        lastGuardHitIgnoreFx = true;
                        break;
                    }
                    ++counter;
                }
            }

            // The history is trimmed first, so the count that follows covers only the current
            // unbroken run of the same attack inside the uniqueGuardHitTimer window.
            if(tag >= 0)
            {
                CheckGuardHitComboConfig(tag);
                lastGuardHitUniqueCounter = fixedGuardHitAttackArray.GetGuardHitCount(time - uniqueGuardHitTimer, guardHitComboUseHitBoxId);
            }
        }

        /// <summary>
        /// Clears the hit history and the last-hit time. Afterwards WasGuardHit(t) is true only
        /// while Time.time &lt;= t.
        /// </summary>
        public void ResetUniqueGuardHits()
        {
            fixedGuardHitAttackArray.Reset();
            lastGuardHitTime = 0.0f;
        }

        /// <summary>
        /// The time argument is a window length counted back from now. The result comes from
        /// WasUniqueGuardHitMoreThan, so it is true when some identical hit repeated at least count
        /// times in that window.
        /// </summary>
        public bool WasUniqueGuardHit(float time, int count)
        {
            return fixedGuardHitAttackArray.WasUniqueGuardHitMoreThan(Time.time - time, count, guardHitComboUseHitBoxId);
        }
        
        /// <summary>
        /// Measures from the latest block that passed CanGuardHit, tagged or not, rather than from
        /// the tagged hit history.
        /// </summary>
        public bool WasGuardHit(float time)
        {
            return Time.time - lastGuardHitTime <= time;
        }

        /// <summary>
        /// When the newest hit differs from the one before it, only the newest is kept, so every
        /// count restarts at 1. Example: A, A, B becomes B.
        /// </summary>
        private void CheckGuardHitComboConfig(int _attackHitTagId)
        {
            if(fixedGuardHitAttackArray.DifferentComboExists(guardHitComboUseHitBoxId))
            {
                fixedGuardHitAttackArray.RemoveAllExceptLast();
            }
        }
    }
}
