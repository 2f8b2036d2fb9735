/*
 * Base for level objectives. Each is a component with a string id and a state that moves between
 * NONE, RUNNING, SUCCESS, FAILURE, CANCELED and FINISH. Enabling registers it with
 * ObjectiveManager, and disabling unregisters it. Every change goes through StartState, which
 * stores the state, raises the static start-state event and then calls the DoStartState hook.
 * Public transition methods return false when the current state forbids the move, and subclasses
 * raise the static refresh event when progress changes.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class ObjectiveBase : MonoBehaviour
    {
        public enum State
        {
            NONE,
            RUNNING,
            SUCCESS,
            FAILURE,
            CANCELED,
            FINISH
        }

        [Tooltip ("id objective: do użycia np. w ObjectiveManager")]
        public string id;
        [Tooltip ("prefab do dodania do huda")]
        public GameObject hudPrefab;

        protected State state = State.NONE;

        #region Action/Event
        private static Action<ObjectiveBase, State> actionObjectiveStartState_;
        /// <summary>
        /// The events are static, so one handler hears every objective and tells them apart by the
        /// ObjectiveBase passed in.
        /// </summary>
        protected static void ActionObjectiveStartState (ObjectiveBase objective, State state)
        {
            if (actionObjectiveStartState_ != null) {
                actionObjectiveStartState_(objective, state);
            }
        }
        /// <summary>
        /// Removing before adding keeps a handler from being attached twice, so registering the
        /// same delegate again still gives one call per event.
        /// </summary>
        public static void RegisterActionObjectiveStartState (Action<ObjectiveBase, State> _event)
        {
            actionObjectiveStartState_ -= _event;
            actionObjectiveStartState_ += _event;
        }
        public static void UnregisterActionObjectiveStartState (Action<ObjectiveBase, State> _event)
        {
            actionObjectiveStartState_ -= _event;
        }

        private static Action<ObjectiveBase> actionObjectiveRefresh_;
        protected static void ActionObjectiveRefresh (ObjectiveBase objective)
        {
            if (actionObjectiveRefresh_ != null) {
                actionObjectiveRefresh_(objective);
            }
        }
        public static void RegisterActionObjectiveRefresh (Action<ObjectiveBase> _event)
        {
            actionObjectiveRefresh_ -= _event;
            actionObjectiveRefresh_ += _event;
        }
        public static void UnregisterActionObjectiveRefresh (Action<ObjectiveBase> _event)
        {
            actionObjectiveRefresh_ -= _event;
        }
        #endregion Action/Event

        #region State

        /// <summary>
        /// The state is stored before listeners run, so a listener reading GetState sees the new
        /// value; DoStartState runs after all listeners.
        /// </summary>
        protected void StartState (State state)
        {
            this.state = state;
            ActionObjectiveStartState(this, state);
            DoStartState();
        }
        public State GetState ()
        {
            return state;
        }
        public bool IsRunning ()
        {
            return state == State.RUNNING;
        }
        public bool IsNotActive ()
        {
            return state == State.NONE || state == State.FINISH;
        }
        protected virtual void DoStartState ()
        {
        }
        public bool ResetObjective ()
        {
            if (state != State.NONE) {
                StartState(State.NONE);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Allowed only from NONE or FINISH, so a SUCCESS, FAILURE or CANCELED objective has to be
        /// reset or finished before it can run again.
        /// </summary>
        public bool StartObjective ()
        {
            if (IsNotActive()) {
                StartState(State.RUNNING);
                return true;
            }
            return false;
        }
        public bool CompleteObjective ()
        {
            if (IsRunning()) {
                StartState(State.SUCCESS);
                return true;
            }
            return false;
        }
        public bool FailObjective ()
        {
            if (IsRunning()) {
                StartState(State.FAILURE);
                return true;
            }
            return false;
        }
        public bool CancelObjective ()
        {
            if (IsRunning()) {
                StartState(State.CANCELED);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Allowed from RUNNING, SUCCESS, FAILURE or CANCELED; a NONE or FINISH objective returns
        /// false and raises no event.
        /// </summary>
        public bool FinishObjective ()
        {
            if (!IsNotActive()) {
                StartState(State.FINISH);
                return true;
            }
            return false;
        }

        #endregion State

        private void OnEnable ()
        {
            ObjectiveManager.RegisterObjective(this);
            DoOnEnable();
        }
        protected virtual void DoOnEnable ()
        {
        }
        /// <summary>
        /// Subclass cleanup runs before unregistering, the reverse of OnEnable, so the manager has
        /// not yet removed the objective.
        /// </summary>
        private void OnDisable ()
        {
            DoOnDisable();
            ObjectiveManager.UnregisterObjective(this);
        }
        protected virtual void DoOnDisable ()
        {
        }

        #region Destroying
        private void OnDestroy ()
        {
            ResetObjective();
        }
        #endregion Destroying
    } 
}
