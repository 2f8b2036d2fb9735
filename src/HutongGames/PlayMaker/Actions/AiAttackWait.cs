/*
 * A PlayMaker AI state action that, on entering its state, immediately raises its cancel event
 * when one is assigned and does nothing else.
 */
using HutongGames.PlayMaker;
using Mirror;
using UnityEngine;
using Random = UnityEngine.Random;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("WARNIG: Nie używać!!! Zamiast tego użyć zwykłego AiIdle")]
	public class AiAttackWait : FsmStateAction
	{
		#region Events
		[RequiredField]
		[Tooltip("TODO")]
		public FsmEvent AttackEvent;
		[Tooltip("TODO")]
		public FsmEvent CanceledEvent;
		[Tooltip("TODO")]
		public FsmEvent DistanceEvent;
		#endregion

		#region Private parameters
		private SolvaVo.FreeBlades.AiController AiController;
		private float timer;
		#endregion

		#region Variables parameters
		[Tooltip("TODO")]
		public FsmFloat CheckTime;
		[Tooltip("w jakiej odległości się zatrzymuje lub jak jest przekroczona to idź do niej repath")]
		public FsmFloat StopDistance;
		[Tooltip("TODO")]
		public FsmFloat AreaDistance;
		#endregion

		/// <summary>
		/// Only the null check guards the call, so an unassigned CanceledEvent leaves the state
		/// active with no transition fired.
		/// </summary>
		public override void OnEnter() {
			// idle is "canceled" at start
            if (CanceledEvent != null) Fsm.Event(CanceledEvent);
			
		}
	}
}
