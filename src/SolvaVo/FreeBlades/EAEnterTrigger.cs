/*
 * Runs an enter-to-use action. After Activate puts it in START, any ExternalActionUser whose
 * collider enters the trigger volume is listed in triggerOccupants. If capacity allows, that user
 * claims the action and drives it straight to END. Listeners get INITIALIZE on activation,
 * AVAILABLE_STOP and COMPLETED at the end, and AVAILABLE_STOP again when the last user leaves the
 * volume. The timer and the LOOP state never cause a transition here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{    
    public class EAEnterTrigger : ExternalAction 
    {
        public enum State { START, LOOP, END }

        private State state = State.END;

        private float timer;

        /// <summary>
        /// Users currently inside the volume, kept apart from the base occupants list, which holds
        /// only users that claimed the action.
        /// </summary>
        protected List<ExternalActionUser> triggerOccupants = new List<ExternalActionUser>();

        public override void Activate()
        {
            // END does not clear the base occupants, so once a user has claimed the action,
            // Activate is refused until that occupant is released, for example by OnDisable.
            if(state != State.START && GetOccupant() == null)
            {
                StartState(State.START);
            }
        }
        
        public override void Deactivate()
        {
            if (state != State.END)
            {
                StartState(State.END);
            }
        }

        private void StartState(State _state)
        {
            state = _state;
            timer = 0;
            switch (state)
            {
                case State.START:
                    ActionExternal(ACTION_EXTERNAL_INITIALIZE, null);
                    if(GetOccupant() != null)
                    {
                        ActionExternal(ACTION_EXTERNAL_AVAILABLE_START, GetOccupant());
                    }
                    break;
                case State.END:
                    // Both events carry the claiming user, or null when Deactivate ends a trigger
                    // nobody claimed.
                    ActionExternal(ACTION_EXTERNAL_AVAILABLE_STOP, GetOccupant());
                    ActionExternal(ACTION_EXTERNAL_COMPLETED, GetOccupant());
                    RefreshFacingDirection();
                    break;
            }
        }

        private void RunState(float time)
        {
            timer += time;
            switch (state)
            {
                case State.START:
                    break;
                case State.LOOP:
                    break;
                case State.END:
                    break;
            }
        }

        public override bool StartExternalAction(ExternalActionUser externalActionUser)
        {
            // Only users inside the volume may claim; AddOccupant then enforces maxOccupants, and
            // a successful claim finishes the action at once.
            if (!triggerOccupants.Contains(externalActionUser))
            {
                return false;
            }
            if (!AddOccupant(externalActionUser))
            {
                return false;
            }
            StartState(State.END);
            return true;
        }

        private void Update()
        {
            DoUpdate(MassUtils.GetFrameTime(Time.deltaTime));
        }


        protected void DoUpdate(float time)
        {
            RunState(time);
        }

        public override bool IsOccupant()
        {
            return triggerOccupants.Count > 0;
        }
        
        private void OnTriggerEnter(Collider other)
        {
            // Unity still delivers trigger messages to disabled components, so this check stops a
            // disabled trigger from starting; OnTriggerExit has no such check, so the list still
            // shrinks.
            if(!enabled)
            {
                return;
            }
            ExternalActionUser externalActionUser = other.GetComponent<ExternalActionUser>();
            if(externalActionUser != null)
            {
                // Remove-then-Add keeps each user listed once, so the count changes only for a
                // user not already present: 2 before and 3 after means a new entry.
                int count = triggerOccupants.Count;
                triggerOccupants.Remove(externalActionUser);
                triggerOccupants.Add(externalActionUser);
                if(count != triggerOccupants.Count && state == State.START)
                {
                    ExternalActionUser externalActionUserForCoroutine = externalActionUser;
                    StartExternalAction(externalActionUserForCoroutine);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            ExternalActionUser externalActionUser = other.GetComponent<ExternalActionUser>();
            if (externalActionUser != null)
            {
                int count = triggerOccupants.Count;
                triggerOccupants.Remove(externalActionUser);
                // Fires only when this exit actually removed someone and left the volume empty.
                if (count != triggerOccupants.Count && triggerOccupants.Count == 0)
                {
                    ActionExternal(ACTION_EXTERNAL_AVAILABLE_STOP, externalActionUser);
                }
            }
        }
    }
}
