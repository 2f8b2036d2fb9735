/*
 * Runs a press-to-use action. After Activate puts it in START, it tracks users inside its trigger
 * volume, announces availability and waits for one of them to press Use. A successful claim moves
 * to LOOP, which stops availability, halts locomotion and plays the configured external animation
 * on the user. RunState ends LOOP once the timer passes animationTime. END restores walking, stops
 * the external animator controller and releases every occupant through StopExternalAction, so a
 * later Activate can start again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class EAPressTrigger : ExternalAction
    {
        public enum State { START, LOOP, END }

        private State state = State.END;

        /// <summary>
        /// Inspector settings for the LOOP animation; externalNumber selects the external animator
        /// slot both when the controller starts and when it stops.
        /// </summary>
        [System.Serializable]
        public class UseAnimation
        {
            public string layer;
            public RuntimeAnimatorController animatorController;
            public int externalNumber;
            public int layerNumber;
            public string animation;
            public float animationTime;
            public float crossfadeTime;

        }
        public UseAnimation useAnimation;

        private float timer = 0.0f;

        protected List<ExternalActionUser> triggerOccupants = new List<ExternalActionUser>();
        
        public override void Activate()
        {
            // Requires no current occupant; END releases occupants through StopExternalAction, so
            // a finished use can be reactivated.
            if(state != State.START && GetOccupant() == null)
            {
                StartState(State.START);
            }
        }

        public override void Deactivate()
        {
            // Also ends an idle trigger from START; COMPLETED is then sent with a null user and
            // the occupant-specific steps are skipped.
            if(state != State.END)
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
                    if (GetOccupant() != null)
                    {
                        ActionExternal(ACTION_EXTERNAL_AVAILABLE_START, GetOccupant());
                    }
                    break;
                // StartExternalAction has just added the occupant, so GetOccupant returns it here.
                case State.LOOP:
                    ActionExternal(ACTION_EXTERNAL_AVAILABLE_STOP, GetOccupant());
                    GameCharacter gameCharacter = GetGameCharacter();
                    if (gameCharacter != null)
                    {
                        gameCharacter.StartLocomotionStateNone();
                    }
                    GetOccupant().StartExternalAnimatorController(useAnimation.animatorController, useAnimation.externalNumber);
                    GetOccupant().StartExternalAnimation(useAnimation.externalNumber, useAnimation.layerNumber, useAnimation.animation, useAnimation.crossfadeTime);
                    break;
                case State.END:
                    ActionExternal(ACTION_EXTERNAL_COMPLETED, GetOccupant());
                    if (GetOccupant() != null)
                    {
                        GameCharacter character = GetGameCharacter();
                        if (character != null)
                        {
                            character.StartLocomotionStateWalk();
                        }
                        GetOccupant().StopExternalAnimatorController(useAnimation.externalNumber);
                        RefreshFacingDirection();
                    }
                    // Clears occupants and tells each one to stop, which is what lets Activate
                    // succeed again.
                    StopExternalAction();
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
                    // Strict comparison: with animationTime 1.5 and 0.5 per update, timer goes
                    // 0.5, 1.0, 1.5, and only the fourth update, at 2.0, ends the animation.
                    if (timer > useAnimation.animationTime)
                    {
                        StartState(State.END);
                    }
                    break;
                case State.END:
                    break;
            }
        }

        public override bool StartExternalActionUsingInput(GameInput gameInput, ExternalActionUser externalActionUser)
        {
            // Input is accepted only while idle and available, so a press during LOOP or END is
            // ignored.
            if(state != State.START)
            {
                return false;
            }
            if(gameInput == null)
            {
                return false;
            }
            // Short-circuit order matters: the user is asked CanStartExternalAction before the
            // action records it as occupant, and the user is told StartExternalAction only after
            // the claim succeeded.
            if (gameInput.IsActionInput(GameInput.ActionInput.Use) && externalActionUser.CanStartExternalAction(this) && StartExternalAction(externalActionUser))
            {
                externalActionUser.StartExternalAction(this);
                return true;
            }
            return false;
        }

        public override bool StartExternalAction(ExternalActionUser externalActionUser)
        {
            // A user outside the volume cannot claim even if it passed the input checks;
            // AddOccupant then enforces maxOccupants.
            if(!triggerOccupants.Contains(externalActionUser))
            {
                return false;
            }
            if(!AddOccupant(externalActionUser))
            {
                return false;
            }
            StartState(State.LOOP);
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
            // Reports users present in the volume, not claimed occupants as the base version does.
            return triggerOccupants.Count > 0;
        }

        private void OnTriggerEnter(Collider other)
        {
            ExternalActionUser externalActionUser = other.GetComponent<ExternalActionUser>();
            if (externalActionUser != null)
            {
                int count = triggerOccupants.Count;
                triggerOccupants.Remove(externalActionUser);
                triggerOccupants.Add(externalActionUser);
                // AVAILABLE_START goes only to a newly listed user while idle; a repeated enter
                // leaves the count unchanged and sends nothing.
                if(count != triggerOccupants.Count && state == State.START)
                {
                    ActionExternal(ACTION_EXTERNAL_AVAILABLE_START, externalActionUser);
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
                // AVAILABLE_STOP only when this exit removed someone and emptied the volume.
                if (count != triggerOccupants.Count && triggerOccupants.Count == 0)
                {
                    ActionExternal(ACTION_EXTERNAL_AVAILABLE_STOP, externalActionUser);
                }
            }
        }
    }


}
