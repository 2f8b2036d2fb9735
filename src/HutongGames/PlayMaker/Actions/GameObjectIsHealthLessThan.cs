/*
 * Compares a target's hit points with a threshold in one of three modes and sends TrueEvent when
 * they are at or below it, FalseEvent otherwise. OnEnter finds the IHpOwner component on the
 * chosen object and tests once. With everyFrame set and a false result the action stays active,
 * and OnUpdate tests again each frame until the result turns true. IsTrue holds the comparison for
 * every mode, and both of its divisions are skipped when the divisor is not above zero.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Zwraca czy health jest mniejsze czy równe niż dane")]
    public class GameObjectIsHealthLessThan : FsmStateAction
    {
        public enum HealthType
        {
            Percent,
            Absolute,
            ParryFinisherPercent
        }

        /// <summary>
        /// Holds the IHpOwner component found in OnEnter; OnUpdate reuses it without searching
        /// again.
        /// </summary>
        IHpOwner ITargetable;
        
        [Tooltip("Target z health")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Typ do sprawdzenia health")]
        public HealthType healthType;
        
        [Tooltip("Zależne od typu: percent - ilość procentowa życia (0, 1), absolute - ilość życia (0, maxhp), parryfinisherpercent - zależne od procentu parry finisher hp")]
        public FsmFloat health;
        
        [RequiredField]
        [Tooltip("Event: jest mniejsze lub równe")]
        public FsmEvent TrueEvent;

        [RequiredField]
        [Tooltip("Event: nie jest mniejsze")]
        public FsmEvent FalseEvent;
        
        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        public override void Reset()
        {
            ITargetable = null;
            health = 1f;
        }

        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            GameObject ownerTargetInstance = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (ownerTargetInstance != null) {
                this.ITargetable = ownerTargetInstance.GetComponent<IHpOwner>();
            }
            if (this.ITargetable != null) {
                if (IsTrue()) {
                    StartFsm(this.TrueEvent);
                    Finish();
                } else if (!this.everyFrame) {
                    StartFsm(FalseEvent);
                    Finish();
                }
            } else {
                StartFsm(FalseEvent);
                Finish();
            }
        }
        
        /// <summary>
        /// A false result here sends nothing; only a true result or a missing component ends the
        /// action from OnUpdate.
        /// </summary>
        public override void OnUpdate()
        {
            if (this.ITargetable != null) { 
                if (IsTrue()) {
                    StartFsm(this.TrueEvent);
                    Finish();
                }
            } else {
                StartFsm(FalseEvent);
                Finish();
            }
        }

        /// <summary>
        /// Sprawdzanie czy to true/false w zależności od typu sprawdzania
        /// </summary>
        /// <returns></returns>
        private bool IsTrue()
        {
            float hp = this.ITargetable.GetHp();
            switch(this.healthType)
            {
                case HealthType.Percent:
                    float maxhp = this.ITargetable.GetMaxHp();
                    // Example: hp 30 and maxhp 120 give 0.25, so a threshold of 0.3 is true; a max
                    // of 0 returns false instead of dividing by zero.
                    return maxhp > 0 && (hp / maxhp <= health.Value);
                case HealthType.Absolute:
                    // Absolute compares raw hit points; for example, hp 50 against a threshold of
                    // 50 is true, since the test includes equality.
                    return hp <= health.Value;
                case HealthType.ParryFinisherPercent:
                    // Only a GameCharacter supplies ParryFinisherHP; any other IHpOwner falls
                    // through to false.
                    GameCharacter player = this.ITargetable as GameCharacter;
                    if (player != null)
                    {
                        float parryhp = player.ParryFinisherHP;
                        // Example: hp 20 with ParryFinisherHP 80 gives 0.25; a ParryFinisherHP of
                        // 0 or below returns false.
                        return parryhp > 0 && (hp / parryhp <= health.Value);
                    }

                    break;
            }

            return false;
        }
    }
}
