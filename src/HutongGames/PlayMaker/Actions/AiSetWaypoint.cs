/*
 * Points an AI-controlled character at the position of a chosen GameObject and reports through one
 * of two events whether a waypoint could be set there. All the work happens in OnEnter, which
 * finishes in the same frame. It rejects a missing waypoint object or a character that cannot
 * currently be controlled. It then drops any waypoint target already held and asks the controller
 * to compute a new one.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Ustawia waypoint na dane miejsce. Bierze pod uwagę czy można dojść do tego obszaru.")]
    public class AiSetWaypoint : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Nie ustawiono punktu, np. brak dojścia do niego")]
        public FsmEvent FailEvent;
        
        [RequiredField]
        [Tooltip("Ustawiono punkt")]
        public FsmEvent FoundEvent;

        [RequiredField]
        [Tooltip("waypoint do ustawienia")]
        public FsmGameObject Waypoint;

        public override void Reset()
        {
            this.FailEvent = null;
            this.FoundEvent = null;
            this.Waypoint = null;
        }

        public override void OnEnter()
        {
            if (this.Waypoint.Value == null)
            {
                this.Fsm.Event(this.FailEvent);
                this.Finish();
                return;
            }
            SolvaVo.FreeBlades.AiController aiController =
                this.Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
            
            if (!aiController.CanBeControlled())
            {
                this.Fsm.Event(this.FailEvent);
                this.Finish();
                return;
            }

            // Clearing happens only when a waypoint target is already set; the refresh below runs
            // in either case.
            if (aiController.IsWaypointTarget())
            {
                aiController.ClearWaypointTarget();
            }
                
            // The waypoint's world position is read once here, so later movement of that object is
            // not followed by this action. The controller's boolean result picks FoundEvent or
            // FailEvent.
            if (aiController.RefreshWaypointTarget(this.Waypoint.Value.transform.position))
            {
                this.Fsm.Event(this.FoundEvent);
            }
            else
            {
                this.Fsm.Event(this.FailEvent);
            }
            this.Finish();
        }
    }
}
