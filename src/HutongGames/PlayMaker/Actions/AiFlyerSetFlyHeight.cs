/*
 * Sets the fly height of a flyer AI through the network player's sync call, using server-only
 * synchronization. It finishes in the same frame. If the object has no flyer controller, it does
 * nothing.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Ustawia na jaką wysokość ma polecieć postać")]
	public class AiFlyerSetFlyHeight : FsmStateAction
	{
		private GameEnemyFlyerAiController GameEnemyFlyerAiController;

		[Tooltip("Wysokość latania do ustawienia")]
		public FsmFloat flyHeight;

		public override void Reset()
		{
			// The fly height defaults to 1.
			flyHeight = 1f;
		}

		public override void OnEnter()
		{
			GameEnemyFlyerAiController = Fsm.GameObject.GetComponent<GameEnemyFlyerAiController>();
			// A missing flyer controller skips the call silently and sends no event.
			if (GameEnemyFlyerAiController != null)
			{
				FreeBladesNetworkPlayer.GameEnemyFlyerAiControllerSetFlyHeight(SynchronizationType.FromServerOnly, GameEnemyFlyerAiController, flyHeight.Value);
			}
			Finish();
		}
	}
}
