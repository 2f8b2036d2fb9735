/*
 * Moves a user along a scripted climb. ReserveSlot marks the action busy. StartExternalAction
 * claims it and enters START, which disables the ground collider, makes the rigidbody kinematic
 * and halts locomotion, then chains into CLIMB_START. Each update interpolates position and
 * rotation between the configured points: start to end point, end point to jump point, then
 * horizontally to the jump end point while a jump runs. END restores the ground collider, sends
 * COMPLETED and releases the occupant, so CanBeUsed is true again.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class EASpawnClimb : ExternalAction
    {
        public enum State { SPAWNING, START, CLIMB_START, CLIMB_END, CLIMB_JUMP, END }
        /// <summary>
        /// Starts at END, so a new instance reports CanBeUsed as true.
        /// </summary>
        private State state = State.END;

        [System.Serializable]
        public class SpawnAnimation
        {
            public string layer;
            public RuntimeAnimatorController animatorController;
            public int externalNumber;
            public int layerNumber;
            public string animation;
            public float crossfadeTime;

        }
        /// <summary>
        /// RunState reads all four points without null checks, while OnDrawGizmos tolerates missing
        /// ones.
        /// </summary>
        public Transform climbStartPoint;
        public Transform climbEndPoint;
        public Transform climbJumpPoint;
        public Transform climbJumpEndPoint;
        public SpawnAnimation climbStartAnimation;
        public SpawnAnimation climbEndAnimation;
        /// <summary>
        /// Durations of the three moving phases, in the same units as the per-update time passed to
        /// DoUpdate.
        /// </summary>
        public float climbStartTime;
        public float climbEndTime;
        public float climbJumpTime;

        private float timer = 0.0f;

        public bool CanBeUsed()
        {
            return state == State.END;
        }

        /// <summary>
        /// SPAWNING has no entry step; it only takes the action out of END, so CanBeUsed returns
        /// false until the climb finishes.
        /// </summary>
        public void ReserveSlot()
        {
            StartState(State.SPAWNING);
        }

        private void StartState(State _state)
        {
            state = _state;
            // Each phase starts with timer 0; time beyond a phase's duration is not carried into
            // the next.
            timer = 0;
            switch (state)
            {
                case State.START:
                    DisableGroundCollider();
                    // During the climb the occupant is moved by direct transform writes, so
                    // physics is made kinematic and the walk collider is turned off first.
                    DisableRigidbody();
                    GameCharacter gameCharacter = GetGameCharacter();
                    if( gameCharacter != null)
                    {
                        gameCharacter.StartLocomotionStateNone();
                    }
                    // Recursive call: START becomes CLIMB_START within the same call, so RunState
                    // never sees START.
                    StartState(State.CLIMB_START);
                    break;
                case State.CLIMB_START:
                    GetOccupant().StartExternalAnimatorController(climbStartAnimation.animatorController, climbStartAnimation.externalNumber);
                    GetOccupant().StartExternalAnimation(climbStartAnimation.externalNumber, climbStartAnimation.layerNumber, climbStartAnimation.animation, climbStartAnimation.crossfadeTime);
                    break;
                case State.CLIMB_END:
                    // Both climb animations use climbStartAnimation's externalNumber and
                    // layerNumber; only the controller, clip and crossfade come from
                    // climbEndAnimation, and CLIMB_JUMP stops that same slot.
                    GetOccupant().StartExternalAnimatorController(climbEndAnimation.animatorController, climbStartAnimation.externalNumber);
                    GetOccupant().StartExternalAnimation(climbStartAnimation.externalNumber, climbStartAnimation.layerNumber, climbEndAnimation.animation, climbEndAnimation.crossfadeTime);
                    break;
                case State.CLIMB_JUMP:
                    GetOccupant().StopExternalAnimatorController(climbStartAnimation.externalNumber);
                    GameCharacter character = GetGameCharacter();
                    if (character != null)
                    {
                        // Physics is handed back only if the character accepted the jump;
                        // otherwise the rigidbody stays kinematic.
                        if (character.StartLocomotionStateJump())
                        {
                            EnableRigidbody();
                        }
                    }
                    break;
                case State.END:
                    ActionExternal(ACTION_EXTERNAL_COMPLETED, GetOccupant());
                    EnableGroundCollider();
                    RefreshFacingDirection();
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
                case State.CLIMB_START:
                    // Lerp and Slerp clamp t to 0..1. With climbStartTime 2 and timer 1, the user
                    // sits halfway; once timer reaches 2 it rests on climbEndPoint and the phase
                    // switches.
                    SetPosition(Vector3.Lerp(climbStartPoint.position, climbEndPoint.position, timer / climbStartTime));
                    SetRotation(Quaternion.Slerp(climbStartPoint.rotation, climbEndPoint.rotation, timer / climbStartTime));
                    if(timer >= climbStartTime)
                    {
                        StartState(State.CLIMB_END);
                    }
                    break;
                case State.CLIMB_END:
                    SetPosition(Vector3.Lerp(climbEndPoint.position, climbJumpPoint.position, timer / climbEndTime));
                    SetRotation(Quaternion.Slerp(climbEndPoint.rotation, climbJumpPoint.rotation, timer / climbEndTime));
                    if (timer >= climbEndTime)
                    {
                        StartState(State.CLIMB_JUMP);
                    }
                    break;
                case State.CLIMB_JUMP:
                    // Only X and Z are driven here; SetPositionXZ keeps the current height, so the
                    // jump controls vertical motion.
                    SetPositionXZ(Vector3.Lerp(climbJumpPoint.position, climbJumpEndPoint.position, timer / climbJumpTime));
                    SetRotation(Quaternion.Slerp(climbJumpPoint.rotation, climbJumpEndPoint.rotation, timer / climbJumpTime));
                    if (timer >= climbJumpTime)
                    {
                        StartState(State.END);
                    }
                    break;
                case State.END:
                    break;
            }
        }

        public override bool StartExternalAction(ExternalActionUser externalActionUser)
        {
            // There is no state check here; only maxOccupants limits concurrent starts, while
            // CanBeUsed and ReserveSlot expose the busy state.
            if (!AddOccupant(externalActionUser))
            {
                return false;
            }
            StartState(State.START) ;
            return true;
        }

        private void Update()
        {
            DoUpdate(MassUtils.GetFrameTime(Time.deltaTime));
        }


        protected void DoUpdate (float time)
        {
            RunState(time);
        }


        private void OnDrawGizmos()
        {
            // Editor drawing: a small sphere at this object, grey lines along the climb path, and
            // larger spheres at each configured point.
            Gizmos.color = Color.grey;
            //Position du point de départ
            Gizmos.DrawSphere(transform.position, 0.05f);
            if (climbStartPoint != null && climbEndPoint != null)
            {
                Gizmos.DrawLine(climbStartPoint.position, climbEndPoint.position);
            }
            if (climbEndPoint != null && climbJumpPoint != null)
            {
                Gizmos.DrawLine(climbEndPoint.position, climbJumpPoint.position);
            }
            if (climbJumpPoint != null && climbJumpEndPoint != null)
            {
                Gizmos.DrawLine(climbJumpPoint.position, climbJumpEndPoint.position);
            }
            if (climbStartPoint != null )
            { 
                Gizmos.DrawSphere(climbStartPoint.position, 0.1f);
            }
            if (climbEndPoint != null)
            {
                Gizmos.DrawSphere(climbEndPoint.position, 0.1f);
            }
            if (climbJumpPoint != null)
            {
                Gizmos.DrawSphere(climbJumpPoint.position, 0.1f);
            }
            if (climbJumpEndPoint != null)
            {
                Gizmos.DrawSphere(climbJumpEndPoint.position, 0.1f);
            }
        }
    }
}
