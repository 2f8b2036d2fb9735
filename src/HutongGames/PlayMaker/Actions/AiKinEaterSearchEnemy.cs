/*
 * Looks for something within SeeArea for the kin eater to eat and picks a transition from the
 * result on entry. The controller first clears its enemy commitment, then it must be controllable
 * and have a kin eater component, else FailEvent fires. A found enemy is forced as the attack
 * target, then EatEvent or PoisonEatEvent is chosen by IsEnemyEatable; if nothing is found,
 * FailEvent fires.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Wyszukiwanie celu dla zjedzenia przez Kin Eatera")]
	public class AiKinEaterSearchEnemy : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Nie znaleziono żadnego przeciwnika.")]
		public FsmEvent FailEvent;

		[RequiredField]
		[Tooltip("Znaleziono przeciwnika do zjedzenia")]
		public FsmEvent EatEvent;

		[RequiredField]
		[Tooltip("Znaleziono przeciwnika trującego do zjedzenia")]
		public FsmEvent PoisonEatEvent;
		private float timer;

		[Tooltip("Obszar w którym szuka się przeciwnika.")]
		public FsmVector3 SeeArea;

		public override void Reset()
		{
			FailEvent = null;
			EatEvent = null;
			PoisonEatEvent = null;
		}

		public override void OnEnter()
		{
			SolvaVo.FreeBlades.AiController aiController = Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController> ();

			// The commitment is cleared before any check, so even a failed search leaves the
			// controller uncommitted.
			aiController.CleanEnemyCommitment ();
			if(!aiController.CanBeControlled ())
			{
				Fsm.Event(FailEvent);
				Finish();
				return;
			}
			var kinEater = Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.GameEnemyKinEater>();
			if(kinEater == null)
			{
				Fsm.Event(FailEvent);
				Finish();
				return;
			}
			aiController.SetCurrentTargetPosition();
			var enemyToEat = kinEater .SearchEnemyToEat(SeeArea.Value);
			if(enemyToEat != null)
			{
				aiController.ForceSetPlayerTargetAttack (enemyToEat);
				if (kinEater.IsEnemyEatable (enemyToEat))
					Fsm.Event (EatEvent);
				else
					Fsm.Event (PoisonEatEvent);
			}
			else
				Fsm.Event(FailEvent);
			Finish();
		}
	}
}
