/*
 * Reads one value from the AttributeMatrix on the FSM's GameObject, compares it with the
 * configured integer and sends at most one of three optional events, finishing in the same frame.
 */
using SolvaVo.FreeBlades;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
	[Tooltip("Sprawdza dla AI Attribute value w Attribute Matrix")]
	public class AiCompareAttribute : FsmStateAction
	{
		[ObjectType(typeof(AttributeMatrix.AttributeType))]
		[RequiredField]
		public FsmEnum attribute;

		[RequiredField]
		public FsmInt value;

		[Tooltip("Event sent if attribute equals value")]
		public FsmEvent equal;

		[Tooltip("Event sent if attribute is less than value")]
		public FsmEvent lessThan;

		[Tooltip("Event sent if attribute is greater than value")]
		public FsmEvent greaterThan;

		private AttributeMatrix attributeMatrix;

		public override void Reset()
		{
			value = 1;
			equal = null;
			lessThan = null;
			greaterThan = null;
		}

		public override void OnEnter()
		{
			DoAttributeCompare();

			Finish();
		}

		private void DoAttributeCompare()
		{
			// Without an AttributeMatrix no event is sent, but OnEnter still calls Finish.
			attributeMatrix = Fsm.GameObject.GetComponent<AttributeMatrix>();
			if (attributeMatrix == null)
			{
				return;
			}
			int a1 = attributeMatrix.GetAttribute((AttributeMatrix.AttributeType)attribute.Value);

			// Each test also needs its event to be set, so when the matching event is empty
			// nothing is sent. For example, with attribute 3, value 3 and equal unset, this test
			// fails and the later < and > tests are false too.
			if (a1 == value.Value && !FsmEvent.IsNullOrEmpty(equal))
			{
				Fsm.Event(equal);
				return;
			}

			if (a1 < value.Value && !FsmEvent.IsNullOrEmpty(lessThan))
			{
				Fsm.Event(lessThan);
				return;
			}

			if (a1 > value.Value && !FsmEvent.IsNullOrEmpty(greaterThan))
			{
				Fsm.Event(greaterThan);
				return;
			}
		}
	}
}
