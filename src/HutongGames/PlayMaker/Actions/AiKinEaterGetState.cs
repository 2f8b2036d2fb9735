/*
 * Reads the kin eater component's current state once on entry, fires the matching one of five
 * events, then finishes. InvalidEvent fires only when the owner has no kin eater component. A
 * state value not covered by the switch fires nothing, and the action still finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Natychmiast zwraca jaki jest aktualny stan kin eatera.")]
	public class AiKinEaterGetState : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Kin eater Normal state")]
		public FsmEvent NormalEvent;

		[RequiredField]
		[Tooltip("Kin eater Rage state")]
		public FsmEvent RageEvent;

		[RequiredField]
		[Tooltip("Kin eater Blinded state")]
		public FsmEvent BlindedEvent;

		[RequiredField]
		[Tooltip("Kin eater Poisoned state")]
		public FsmEvent PoisonedEvent;

		[RequiredField]
		[Tooltip("Kin eater Dying state")]
		public FsmEvent DyingEvent;

		[RequiredField]
		[Tooltip("Brak targetu.")]
		public FsmEvent InvalidEvent;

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
				// Each case forwards to StartFsm, so an unset event for the current state leaves
				// the FSM without a transition, yet Finish below still runs.
				switch(GameEnemyKinEater.GetState())
				{
					case SolvaVo.FreeBlades.GameEnemyKinEater.State.Normal:
						StartFsm(NormalEvent);
						break;
					case SolvaVo.FreeBlades.GameEnemyKinEater.State.Rage:
						StartFsm(RageEvent);
						break;
					case SolvaVo.FreeBlades.GameEnemyKinEater.State.Blinded:
						StartFsm(BlindedEvent);
						break;
					case SolvaVo.FreeBlades.GameEnemyKinEater.State.Poisoned:
						StartFsm(PoisonedEvent);
						break;
					case SolvaVo.FreeBlades.GameEnemyKinEater.State.Dying:
						StartFsm(DyingEvent);
						break;
				}
			}
			else
				StartFsm(InvalidEvent);
			Finish();
		}
	}
}
