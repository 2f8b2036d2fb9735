/*
 * Makes sure the AI controller has a walkable waypoint target inside a box spanning MinArea to
 * MaxArea, measured from the character's ground position. An existing target is kept unless
 * ForceNewPosition is set. The action sends FoundEvent or FailEvent and finishes straight away.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Znajduje randomowe miejsce w danym obszarze. Bierze pod uwagę czy można dojść do tego obszaru.")]
	public class AiFindRandomWaypoint : FsmStateAction
	{
		[RequiredField, Tooltip("Nie znaleziono żadnego punktu.")]
		public FsmEvent FailEvent;
		[RequiredField, Tooltip("Znaleziono punkt")]
		public FsmEvent FoundEvent;

		private float timer;

		[Tooltip("Minimalny obszar w którym szuka się punktu.")]
		public FsmVector3 MinArea;

		[Tooltip("Maksymalny obszar w którym szuka się punktu.")]
		public FsmVector3 MaxArea;

		[Tooltip("Czy losuje nowy waypoint, czy jak isnieje to dodaje nowy")]
		public FsmBool ForceNewPosition;

		public override void Reset()
		{
			FailEvent = null;
			FoundEvent = null;
		}

		public override void OnEnter()
		{
			var AiController = Fsm.GameObject.GetComponent<AiController>();
			// A character that cannot be controlled fails before any waypoint state is touched.
			if(!AiController.CanBeControlled())
			{
				Fsm.Event(FailEvent);
				Finish();
				return;
			}
			bool isWaypoint = AiController.IsWaypointTarget();
			// Forcing a new position drops the stored target, so a fresh search always runs.
			if(ForceNewPosition.Value)
			{
				AiController.ClearWaypointTarget();
				isWaypoint = false;
			}
			
			if(!isWaypoint)
			{
				// The height is updated before the ground position is read as the search origin.
				AiController.GetPlayer().UpdateHeight();
				isWaypoint = AiController.FindWaypointTargetInArea(AiController.GetPlayer().GetGroundPosition(), MinArea.Value, MaxArea.Value);
			}
			else
			{
				// Keeping a target still sets it again, which reapplies the stored waypoint to the
				// controller.
				AiController.SetWaypointTarget(AiController.GetWaypointTarget());
			}
			
			if(isWaypoint)
				Fsm.Event(FoundEvent);
			else 
				Fsm.Event(FailEvent);
			Finish();
		}
	}
}
