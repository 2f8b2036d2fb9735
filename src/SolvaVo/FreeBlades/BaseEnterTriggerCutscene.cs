using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// A spot that plays a cutscene for the users standing in it. NONE waits for a start; START
    /// starts the cutscene (owner: this object, target 0: the user who started it) and tells
    /// listeners the spot is initialized; LOOP lasts while the cutscene runs; END follows once the
    /// cutscene has finished (or at once without a cutscene), tells listeners it completed, and
    /// goes back to NONE unless the spot plays only once. Users inside the spot may press Use
    /// while it is in START or LOOP (see UseTriggerCutscene).
    /// </summary>
    public abstract class BaseEnterTriggerCutscene : ExternalAction
    {
        public enum State
        {
            NONE,
            START,
            LOOP,
            END,
        }

        [Tooltip("Cutscenka odpalana po wejściu do triggera")]
        public CutsceneBase cutscene;
        [Tooltip("Czy cutscenka może zostać odpalona tylko raz")]
        public bool playOnce = true;

        protected State state = State.NONE;

        /// <summary> The users inside the trigger, in the order they entered. </summary>
        protected List<ExternalActionUser> triggerOccupants = new List<ExternalActionUser>();

        /// <summary> Where the last valid user stood when it entered. </summary>
        public Vector3 LastEnterOccupant { get; protected set; }

        /// <summary>
        /// A start is allowed from NONE, and from END again when the spot is not play-once.
        /// </summary>
        public virtual bool CanStartStateStart()
        {
            return enabled && (state == State.NONE || (state == State.END && !playOnce));
        }

        public virtual void StartState(State _state, GameObject user)
        {
            state = _state;
            switch (state)
            {
                case State.NONE:
                    break;
                case State.START:
                    ActionExternal(ACTION_EXTERNAL_INITIALIZE, UserOf(user));
                    if (cutscene != null)
                    {
                        CutsceneBase.StartCutscene(cutscene, gameObject, user);
                    }
                    break;
                case State.LOOP:
                    break;
                case State.END:
                    ActionExternal(ACTION_EXTERNAL_COMPLETED, UserOf(user));
                    break;
            }
        }

        protected virtual void RunState()
        {
            switch (state)
            {
                case State.START:
                    // The cutscene had its first frame to begin running.
                    if (cutscene == null || cutscene.IsFinished())
                        StartState(State.END, null);
                    else
                        StartState(State.LOOP, null);
                    break;
                case State.LOOP:
                    if (cutscene == null || cutscene.IsFinished() || (!cutscene.IsRunning() && !cutscene.enabled))
                        StartState(State.END, null);
                    break;
                case State.END:
                    if (!playOnce)
                        StartState(State.NONE, null);
                    break;
            }
        }

        protected virtual void Update()
        {
            RunState();
        }

        public override bool IsOccupant()
        {
            RemoveDestroyedTriggerOccupants();
            return triggerOccupants.Count > 0;
        }

        protected void RemoveDestroyedTriggerOccupants()
        {
            for (int i = triggerOccupants.Count - 1; i >= 0; i--)
            {
                Object unityObject = triggerOccupants[i] as Object;
                if (triggerOccupants[i] == null || (unityObject as object != null && unityObject == null))
                    triggerOccupants.RemoveAt(i);
            }
        }

        protected static ExternalActionUser UserOf(GameObject user)
        {
            return user != null ? user.GetComponent<ExternalActionUser>() : null;
        }
    }
}
