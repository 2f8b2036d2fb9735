/*
 * Writes a hiccup speed into variable on entry by interpolating between minValue and maxValue with
 * the kin eater's poison progress, then finishes. Without a kin eater component the variable is
 * left unchanged.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Ustawia prędkość hiccupa dla Poison.")]
	public class AiKinEaterSetPoisonHiccup : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmFloat variable;

		[RequiredField]
		[Tooltip("Prędkość dla Hiccupa na starcie Poison State")]
		public FsmFloat minValue;

		[RequiredField]
		[Tooltip("Prędkość dla Hiccupa na końcu Poison State")]
		public FsmFloat maxValue;

		private SolvaVo.FreeBlades.GameEnemyKinEater GameEnemyKinEater;

		public override void Reset()
		{
			variable = null;
			minValue = null;
			maxValue = null;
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
				float progress = GameEnemyKinEater.PoisonProgress();
				// Mathf.Lerp clamps progress to 0..1: with min 1 and max 3, progress 0.5 gives 2
				// and progress 1.5 gives 3.
				variable.Value=Mathf.Lerp(minValue.Value,maxValue.Value,progress);
			}
			Finish();
		}
	}
}
