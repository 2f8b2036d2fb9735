/*
 * Makes sure the AI controller has a waypoint target at least MinDistance from the character's
 * ground position. It keeps the horizontal and vertical margins from the arena bounds and uses the
 * chosen layers. An existing target is reused unless ForceNewPosition is set. The action sends
 * FoundEvent or FailEvent and finishes in the same frame.
 */
using System.Linq;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Znajduje randomowe miejsce w danym obszarze w odległości od granic boundów i od danego punktu. Bierze pod uwagę czy można dojść do tego obszaru.")]
	public class AiFindRandomWaypointInArenaBounds : FsmStateAction
	{
		[RequiredField, Tooltip("Nie znaleziono żadnego punktu.")]
		public FsmEvent FailEvent;
		[RequiredField, Tooltip("Znaleziono punkt")]
		public FsmEvent FoundEvent;

		[Tooltip("Minimalny promień obszaru.")]
		public FsmFloat MinDistance;
	    
		[Tooltip("Odległość od boundsów horyzontalnych lewo - prawo.")]
		public FsmVector2 HorizontalBoundsDistance;
		[Tooltip("Odległość od boundsów horyzontalnych lewo - prawo.")]
		public FsmVector2 VerticalBoundsDistance;
		
		/// <summary>
		/// Converted to a single mask by ActionHelpers.LayerArrayToLayerMask, which applies
		/// invertMask to the whole set.
		/// </summary>
		[UIHint(UIHint.Layer)]
		[Tooltip("Pick only from these layers.")]
		public FsmInt[] layerMask;
		[Tooltip("Invert the mask, so you pick from all layers except those defined above.")]
		public FsmBool invertMask;
		
		[Tooltip("Czy losuje nowy waypoint, czy jak isnieje to dodaje nowy")]
		public FsmBool ForceNewPosition;

		public override void Reset()
		{
			FailEvent = null;
			FoundEvent = null;
			// Reset leaves a one-entry layer list for the inspector to fill in.
			layerMask = new FsmInt[1];
		}

		public override void OnEnter()
		{
			var AiController = Fsm.GameObject.GetComponent<AiController>();
			// An uncontrollable character fails without clearing or searching.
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
				isWaypoint = AiController.FindWaypointTargetInArenaBounds(AiController.GetPlayer().GetGroundPosition(), MinDistance.Value, HorizontalBoundsDistance.Value, VerticalBoundsDistance.Value, ActionHelpers.LayerArrayToLayerMask(layerMask, invertMask.Value));
			else
			{
				// Reusing a target reapplies it to the controller, as the other waypoint actions
				// do.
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
