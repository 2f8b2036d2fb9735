/*
 * Makes sure the AI controller has a waypoint target inside a sector around the character: an arc
 * of ArcAngle degrees, between MinRadius and MaxRadius, with the given Height. SearchForward and
 * SearchBack say which side or sides relative to the facing are searched. An existing target is
 * reused unless ForceNewPosition is set. The action always finishes after sending FoundEvent or
 * FailEvent.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Znajduje randomowe miejsce w danym obszarze w danym stożku. Bierze pod uwagę czy można dojść do tego obszaru.")]
	public class AiFindRandomWaypointInArc : FsmStateAction
	{
		[RequiredField, Tooltip("Nie znaleziono żadnego punktu.")]
		public FsmEvent FailEvent;
		[RequiredField, Tooltip("Znaleziono punkt")]
		public FsmEvent FoundEvent;

		private float timer;
		
		[Tooltip("Kąt obszaru w stopniach (od 0 do 180).")]
		public FsmFloat ArcAngle;
	    
		[Tooltip("Minimalny promień obszaru.")]
		public FsmFloat MinRadius;
	    
		[Tooltip("Maksymalny promień obszaru.")]
		public FsmFloat MaxRadius;
	    
		[Tooltip("Wysokość obszaru.")]
		public FsmFloat Height;
		
		[Tooltip("Czy szuka waypoint z przodu postaci")]
		public FsmBool SearchForward;

		[Tooltip("Czy szuka waypoint z tyłu postaci")]
		public FsmBool SearchBack;

		[Tooltip("Czy losuje nowy waypoint, czy jak isnieje to dodaje nowy")]
		public FsmBool ForceNewPosition;

		public override void Reset()
		{
			FailEvent = null;
			FoundEvent = null;
			// By default both sides are searched with a 90 degree arc and a radius of 2. MinRadius
			// and Height are not reset.
			SearchForward = true;
			SearchBack = true;
			ArcAngle = 90f;
			MaxRadius = 2f;
		}

		public override void OnEnter()
		{
			var AiController = Fsm.GameObject.GetComponent<AiController>();
			if(!AiController.CanBeControlled())
			{
				Fsm.Event(FailEvent);
				Finish();
				return;
			}

			bool isWaypoint = AiController.IsWaypointTarget();
			if(ForceNewPosition.Value)
			{
				AiController.ClearWaypointTarget();
				isWaypoint = false;
			}
			
			if(!isWaypoint)
			{
				bool isFacingRight = AiController.GetPlayer().IsFacingRight();
				// Forward and back are turned into world sides. When the character faces right,
				// forward means left and back means right. For example, forward-only while facing
				// right gives searchLeft true and searchRight false.
				bool searchRight = (SearchForward.Value && !isFacingRight) || (SearchBack.Value && isFacingRight);
				bool searchLeft = (SearchForward.Value && isFacingRight) || (SearchBack.Value && !isFacingRight);
				// Half of the configured angle is passed, so an ArcAngle of 90 is sent as 45.
				isWaypoint = AiController.FindWaypointTargetInArc(AiController.GetPlayer().GetGroundPosition(), 
					ArcAngle.Value * 0.5f, MinRadius.Value, MaxRadius.Value, Height.Value, searchRight, searchLeft);
			}
			else
			{
				AiController.SetWaypointTarget(AiController.GetWaypointTarget()); //IMPORTANT: refresh ai destination
			}
			
			if(isWaypoint)
				Fsm.Event(FoundEvent);
			else 
				Fsm.Event(FailEvent);
			Finish();
		}
	}
}
