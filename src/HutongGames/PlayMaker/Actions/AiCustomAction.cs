/*
 * Passes the configured target object and integer id to
 * FreeBladesNetworkPlayer.GameCharacterCustomAction for the GameCharacter on the FSM's GameObject,
 * using SynchronizationType.FromServerOnly, then finishes. With no GameCharacter it only finishes.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("CustomAction przekazani do postaci")]
	public class AiCustomAction : FsmStateAction
	{
		[Tooltip("CustomAction Target do przekazania do postaci")]
		public FsmGameObject Target;
		
		[Tooltip("CustomAction id do przekazania do postaci")]
		public FsmInt Id;

		private GameCharacter GameCharacter;

		public override void OnEnter()
		{
			GameCharacter = Fsm.GameObject.GetComponent<GameCharacter>();

			if (GameCharacter != null)
			{
				FreeBladesNetworkPlayer.GameCharacterCustomAction(SynchronizationType.FromServerOnly, GameCharacter, Target.Value, Id.Value);
			}

			Finish();
		}
	}
}
