/*
 * Provides weighted random branching among two, three or four events. The abstract AiRandom calls
 * StartRandomEvent on entry. Each subclass draws an integer below the sum of its weights, walks
 * cumulative thresholds to pick an index, and passes that index to StartEvent, which sends the
 * matching event through FinishFsm and finishes. Each subclass adds one weight and event to its
 * parent and chains Reset to it.
 */
using HutongGames.PlayMaker.Actions;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("AiRandom: losuje event na podstawie podanych wag")]
	public abstract class AiRandom : FsmStateAction
	{
		public abstract void StartRandomEvent();
		protected abstract void StartEvent(int id);

		public override void OnEnter()
		{
			StartRandomEvent();
		}

		/// <summary>
		/// Finishes even when the chosen event is unset, so the action never stays active after
		/// choosing.
		/// </summary>
		protected void FinishFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
			Finish();
		}
	}

	[ActionCategory("AI")]
	[Tooltip("AiRandom2: losuje event na podstawie podanych wag")]
	public class AiRandom2 : AiRandom
	{
		public FsmInt Weight1;
		[RequiredField]
		public FsmEvent Event1;
		public FsmInt Weight2;
		[RequiredField]
		public FsmEvent Event2;

		public override void Reset()
		{
			Weight1 = 100;
			Weight2 = 100;
			Event1 = null;
			Event2 = null;
		}

		public override void StartRandomEvent()
		{
			int totalWeight = Weight1.Value + Weight2.Value;
			// With all weights zero, or a negative sum, no draw happens and Event1 is chosen.
			if (totalWeight <= 0)
			{
				StartEvent(0);
				return;
			}
			// Range with int arguments excludes the upper bound: weights 100 and 100 give rnd
			// 0..199, where 0..99 picks Event1 and 100..199 picks Event2.
			int rnd = UnityEngine.Random.Range(0, totalWeight);
			int weight = Weight1.Value;
			if (rnd < weight)
			{
				StartEvent(0);
				return;
			}
			StartEvent(1);
		}

		protected override void StartEvent(int id)
		{
			switch(id)
			{
				case 0:
				FinishFsm(Event1);
				break;
				case 1:
				FinishFsm(Event2);
				break;
				default:
				FinishFsm(Event1);
				break;
			}
		}
	}

	[ActionCategory("AI")]
	[Tooltip("AiRandom2: losuje event na podstawie podanych wag")]
	public class AiRandom3 : AiRandom2
	{
		public FsmInt Weight3;
		[RequiredField]
		public FsmEvent Event3;

		public override void Reset()
		{
			base.Reset ();
			Weight3 = 100;
			Event3 = null;
		}

		public override void StartRandomEvent()
		{
			int totalWeight = Weight1.Value + Weight2.Value + Weight3.Value;
			if(totalWeight <= 0)
			{
				StartEvent(0);
				return;
			}
			int rnd = UnityEngine.Random.Range(0, totalWeight);
			int weight = Weight1.Value;
			if(rnd < weight)
			{
				StartEvent(0);
				return;
			}
			// Thresholds accumulate: weights 50, 30, 20 give rnd 0..49 for Event1, 50..79 for
			// Event2 and 80..99 for Event3.
			weight += Weight2.Value;
			if(rnd < weight)
			{
				StartEvent(1);
				return;
			}
			StartEvent(2);
		}

		protected override void StartEvent(int id)
		{
			switch(id)
			{
				case 0:
				FinishFsm(Event1);
				break;
				case 1:
				FinishFsm(Event2);
				break;
				case 2:
				FinishFsm(Event3);
				break;
				default:
				FinishFsm(Event1);
				break;
			}
		}
	}

	[ActionCategory("AI")]
	[Tooltip("AiRandom2: losuje event na podstawie podanych wag")]
	public class AiRandom4 : AiRandom3
	{
		public FsmInt Weight4;
		[RequiredField]
		public FsmEvent Event4;

		public override void Reset()
		{
			base.Reset ();
			Weight4 = 100;
			Event4 = null;
		}

		public override void StartRandomEvent()
		{
			int totalWeight = Weight1.Value + Weight2.Value + Weight3.Value + Weight4.Value;
			if (totalWeight <= 0)
			{
				StartEvent(0);
				return;
			}
			int rnd = UnityEngine.Random.Range(0, totalWeight);
			int weight = Weight1.Value;
			if (rnd < weight)
			{
				StartEvent(0);
				return;
			}
			weight += Weight2.Value;
			if (rnd < weight)
			{
				StartEvent(1);
				return;
			}
			// With weights 10, 20, 30, 40 the thresholds are 10, 30 and 60, so rnd 60..99 falls
			// through to Event4, a 40% chance.
			weight += Weight3.Value;
			if (rnd < weight)
			{
				StartEvent(2);
				return;
			}
			StartEvent(3);
		}

		protected override void StartEvent(int id)
		{
			switch (id)
			{
				case 0:
				FinishFsm(Event1);
				break;
				case 1:
				FinishFsm(Event2);
				break;
				case 2:
				FinishFsm(Event3);
				break;
				case 3:
				FinishFsm(Event4);
				break;
				default:
				FinishFsm(Event1);
				break;
			}
		}
	}
}
