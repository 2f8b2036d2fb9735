/*
 * Makes a GameCharacter evade toward another GameObject's position at a given speed and reports
 * how the evade ended. OnEnter resolves the character and the target and starts the evade; any
 * failure there sends FailedEvent and finishes. On a successful start the state stays active and
 * OnUpdate polls the character each frame. Once the evade is over, the distance to the target
 * chooses between FinishedFarEvent and FinishedEvent.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Evade GameCharacter to position with speed")]
    public class GameCharacterEvadeToPositionWithSpeed : FsmStateAction
    {
        /// <summary>
        /// Set in OnEnter and read by CheckEvadeProgress every frame.
        /// </summary>
        GameCharacter GameCharacter;
        
        [RequiredField]
        [Tooltip("GameObject z komponentem GameCharacter, który wykona evade")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("odpala się gdy evade zostaje ukończony,\nw dowolny sposób, też np. po jego przerwaniu")]
        public FsmEvent FinishedEvent;

        [RequiredField]
        [Tooltip("odpala się gdy nie można zacząć evade, ze standardowych powodów")]
        public FsmEvent FailedEvent;

        [RequiredField]
        [Tooltip("docelowa pozycja do evade")]
        public FsmGameObject target;

        [Tooltip("prędkość evade")]
        public FsmFloat speed;
        
        [RequiredField]
        [Tooltip("odpala się gdy evade zostaje ukończony,\ni jak po skończeniu jest w odległości farRadius od targetu (np. brak miejsca do zrobienia tam evade)")]
        public FsmEvent FinishedFarEvent;

        [Tooltip("promień do którega ma skończyć evade mówiący, jak poza nim to odpala FinishedFar")]
        public FsmFloat farRadius;

        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        public override void Reset()
        {
            this.FinishedEvent = null;
            this.FailedEvent = null;
            // The default far radius is 1 unit; Reset leaves speed, target and synchronization
            // unchanged.
            this.farRadius = 1f;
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
            if (ownerTargetInstance != null)
            {
                this.GameCharacter = ownerTargetInstance.GetComponent<GameCharacter>();
                GameObject targetInstance = this.target.Value;
                if (this.GameCharacter && targetInstance != null)
                {
                    // The target position is read once here, so a target that moves afterwards
                    // does not redirect the evade. The end-of-evade distance check does use the
                    // target's new position.
                    bool success = this.GameCharacter.EvadeToPositionWithSpeed(targetInstance.transform.position, this.speed.Value);
                    // A refused start ends the action with FailedEvent; on success nothing
                    // finishes here and OnUpdate takes over.
                    if (!success)
                    {
                        StartFsm(this.FailedEvent);
                        this.Finish();
                        return;
                    }
                }
                else
                {
                    // A missing GameCharacter component or an unset target also counts as a failed
                    // start.
                    StartFsm(this.FailedEvent);
                    this.Finish();
                    return;
                }
            }
            else
            {
                StartFsm(this.FailedEvent);
                this.Finish();
                return;
            }
        }

        void CheckEvadeProgress()
        {
            // Only a false result from Evade() ends the action; while it returns true the state
            // keeps waiting.
            bool evade = this.GameCharacter.Evade();
            if (!evade)
            {
                GameObject target = this.target.Value;
                if (target != null)
                {
                    // Example: with farRadius 1, a character that stops 1.5 units from the target
                    // sends FinishedFarEvent. At exactly 1 unit FinishedEvent is sent, because the
                    // test is strictly greater.
                    if ((this.GameCharacter.GetPosition() - target.transform.position).magnitude > this.farRadius.Value)
                    {
                        StartFsm(this.FinishedFarEvent);
                        this.Finish();
                    }
                    else
                    {
                        StartFsm(this.FinishedEvent);
                        this.Finish();
                    }
                }
                else
                {
                    // If the target object is gone when the evade ends, there is nothing to
                    // measure and FinishedEvent is sent.
                    StartFsm(this.FinishedEvent);
                    this.Finish();
                }
                return;
            }
        }

        public override void OnUpdate()
        {
            CheckEvadeProgress();
        }
    }
}
