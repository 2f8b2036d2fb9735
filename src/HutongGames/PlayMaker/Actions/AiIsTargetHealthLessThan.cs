/*
 * Compares the health of the AI controller's target with a threshold once on entry, firing
 * TrueEvent when it is at or below the threshold and FalseEvent otherwise, then finishing.
 * healthType picks whether the threshold is a fraction of max HP, an absolute HP amount, or a
 * fraction of the target's parry finisher HP. A missing controller, a missing target, or a
 * non-GameCharacter target in parry mode yields FalseEvent.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Zwraca czy health targetu jest mniejsze czy równe niż dane")]
	public class AiIsTargetHealthLessThan : FsmStateAction
	{
		public enum HealthType
		{
			Percent = 0,
			Absolute = 1,
			ParryFinisherPercent = 2
		}

		[Tooltip("Typ do sprawdzenia health")]
		public HealthType healthType;

		[Tooltip("Zależne od typu: percent - ilość procentowa życia (0, 1), absolute - ilość życia (0, maxhp), parryfinisherpercent - zależne od procentu parry finisher hp")]
		public FsmFloat health;

		[RequiredField]
		[Tooltip("Event: jest mniejsze lub równe")]
		public FsmEvent TrueEvent;

		[RequiredField]
		[Tooltip("Event: nie jest mniejsze")]
		public FsmEvent FalseEvent;

		private SolvaVo.FreeBlades.AiController AiController;

		public override void Reset()
		{
			AiController=null;
			// A default of 1.0 means that in Percent mode any target at or below full health fires
			// TrueEvent.
			health=1.0f;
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
			AiController=Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
			if(AiController!=null)
			{
				var target = AiController.GetTarget();
				if(target!=null)
				{
					float currentHp = target.GetHp();
					switch(healthType)
					{
						case HealthType.Percent:
						{
							float maxHp = target.GetMaxHp();
							// Example: 30 HP of 120 gives 0.25, which is at or below a threshold
							// of 0.3, so TrueEvent fires; a max of 0 skips the division and fires
							// FalseEvent.
							if(maxHp>0 && ((currentHp/maxHp)<=health.Value))
								StartFsm(TrueEvent);
							else
								StartFsm(FalseEvent);
						}
						break;
						case HealthType.Absolute:
						{
							if(currentHp<=health.Value)
								StartFsm(TrueEvent);
							else
								StartFsm(FalseEvent);
						}
						break;
						case HealthType.ParryFinisherPercent:
						{
							var gameChar = target as SolvaVo.FreeBlades.GameCharacter;
							if(gameChar!=null)
							{
								float maxPPHealth = gameChar.ParryFinisherHP;
								// Current HP is measured against ParryFinisherHP instead of max
								// HP, so 40 HP with ParryFinisherHP 80 gives 0.5; a non-positive
								// ParryFinisherHP fires FalseEvent.
								if(maxPPHealth>0 && ((currentHp/maxPPHealth)<=health.Value))
									StartFsm(TrueEvent);
								else
									StartFsm(FalseEvent);
							}
							else
								StartFsm(FalseEvent);
						}
						break;
					}
				}
				else
					StartFsm(FalseEvent);
			}
			else
				StartFsm(FalseEvent);
			Finish();
		}
	}
}
