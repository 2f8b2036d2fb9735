/*
 * Finishes with FinishedEvent once one player, or every player when CheckAllPlayers is set, stands
 * inside the trigger's collider. It checks on entry and again every frame. If the Collider is
 * missing, it finishes at once.
 */
using HutongGames.PlayMaker;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("kończy gdy wchodzi player na trigger")]
	public class FsmIsPlayerInTrigger : FsmStateAction
	{
		[RequiredField]
		[Tooltip("odpala się po wejściu playera do triggera")]
		public FsmEvent FinishedEvent;
		[RequiredField]
		[Tooltip("GameObject który ma Trigger czy collider, najlepiej aby nie kolidował z żadną warstwą, może też być zdisablowany")]
		public FsmGameObject TriggerGameObject;
		[Tooltip("sprawdż czy wszystkie są w triggerze czy tylko jeden")]
		public FsmBool CheckAllPlayers;

		private Collider Collider = null;

		public override void Reset()
		{
			TriggerGameObject = null;

			Collider = null;
		}

		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			Collider = TriggerGameObject.Value.GetComponent<Collider>();
			if (Collider != null)
			{
				CheckIfFinished();
			}
			else
			{
				StartFsm(FinishedEvent);
				Finish();
			}
		}

		public override void OnUpdate()
		{
			CheckIfFinished();
		}

		private void CheckIfFinished()
		{
			// An empty player list does not count as met, so the action keeps waiting instead of
			// treating zero of zero as all inside.
			List<ITargetable> players = GameManager.GetActivePlayerCharacters();
			if (players.Count == 0)
			{
				return;
			}
			int inside = 0;
			for (int i = 0; i < players.Count; i++)
			{
				if (IsInside(Collider, players[i].GetPosition()))
				{
					inside++;
				}
			}
			bool result = false;
			if (CheckAllPlayers.Value)
			{
				result = inside == players.Count;
			}
			else
			{
				result = inside > 0;
			}
			if (result)
			{
				StartFsm(FinishedEvent);
				Finish();
			}
		}

		/// <summary>
		/// Casts a ray from the point toward the collider's bounds center, no longer than the
		/// distance to that center; hitting this collider's surface on the way means the point is
		/// outside. A ray that starts inside a collider does not hit it, so no hit reads as inside.
		/// </summary>
		public static bool IsInside(Collider test, Vector3 point)
		{
			Vector3 center = test.bounds.center - point;
			Ray ray = new Ray(point, center);
			RaycastHit hit;
			return !test.Raycast(ray, out hit, center.magnitude);
		}
	}
}
