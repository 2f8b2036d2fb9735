/*
 * Looks inside the MinArea to MaxArea box around the character for an object that has the given
 * integer tag and can be reached. It stores that object in FoundObject. The choice of event rests
 * only on whether FoundObject ends up non-null. Unlike the other waypoint actions, this one always
 * discards any existing waypoint target before searching.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Znajduje najbliższy obiekt z danym tagiem w obszarze. Bierze pod uwagę czy można dojść do tego obszaru.")]
	public class AiFindWaypointWithTag : FsmStateAction
	{
		[RequiredField, Tooltip("Nie znaleziono żadnego punktu.")]
		public FsmEvent FailEvent;
		[RequiredField, Tooltip("Znaleziono punkt")]
		public FsmEvent FoundEvent;

		[Tooltip("Minimalny obszar w którym szuka się punktu.")]
		public FsmVector3 MinArea;

		[Tooltip("Maksymalny obszar w którym szuka się punktu.")]
		public FsmVector3 MaxArea;

		[UIHint(UIHint.Variable)]
		[Tooltip("Wyszukany obiekt z tagiem")]
		public FsmGameObject FoundObject;
		/// <summary>
		/// Passed unchanged to FindWaypointTargetInAreaWithTag as an integer tag, not a Unity tag
		/// string.
		/// </summary>
		[Tooltip("tag do wyszukania waypointu")]
		public int tag;

		public override void Reset()
		{
			FailEvent = null;
			FoundEvent = null;
			FoundObject = null;
		}

		public override void OnEnter()
		{
			var AiController = Fsm.GameObject.GetComponent<AiController>();
			if(!AiController.CanBeControlled())
			{
				// The output variable is cleared first, so it never holds a stale object after a
				// failure.
				FoundObject.Value = null;
				Fsm.Event(FailEvent);
				Finish();
				return;
			}
			
			// An existing waypoint is always cleared, whatever it was, so each entry starts a
			// fresh search.
			if(AiController.IsWaypointTarget())
			{
				AiController.ClearWaypointTarget();
			}
			
			{
				AiController.GetPlayer().UpdateHeight();
				// The returned object also serves as the success flag checked below.
				FoundObject.Value = AiController.FindWaypointTargetInAreaWithTag(AiController.GetPlayer().GetGroundPosition(), MinArea.Value, MaxArea.Value, tag);
			}
			
			if(FoundObject.Value != null)
				Fsm.Event(FoundEvent);
			else 
				Fsm.Event(FailEvent);
			Finish();
		}
	}
}
