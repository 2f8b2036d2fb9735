/*
 * Switches the owner's kin eater into the configured state once on entry via StartState and
 * finishes immediately; if the owner has no kin eater component it simply finishes, and no events
 * are sent in either case.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Natychmiast ustawia jaki jest aktualny stan kin eatera.")]
	public class AiKinEaterSetState : FsmStateAction
	{
		[Tooltip("Kin eater state do ustawienia")]
		public SolvaVo.FreeBlades.GameEnemyKinEater.State state;

		private SolvaVo.FreeBlades.GameEnemyKinEater GameEnemyKinEater;

		public override void Reset()
		{
			GameEnemyKinEater=null;
		}

		void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			GameEnemyKinEater=Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.GameEnemyKinEater>();
			if(GameEnemyKinEater!=null)
			{
				GameEnemyKinEater.StartState(state);

			}
			Finish();
		}
	}
}
