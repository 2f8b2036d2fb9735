/*
 * Reads one integer attribute from the AttributeMatrix on the same GameObject into an FSM int
 * variable. It finishes immediately. If the matrix or the variable is missing, the variable is
 * left unchanged.
 */
using System;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Pobiera AI Attribute value z Attribute Matrix")]
	public class AiGetAttribute : FsmStateAction
	{
		[RequiredField]
		[ObjectType(typeof(AttributeMatrix.AttributeType))]
		public FsmEnum attribute;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmInt value;
		
		/// <summary>
		/// Fetched again on each entry, so a matrix added or removed in the meantime is picked up.
		/// </summary>
		private AttributeMatrix attributeMatrix;

		public override void Reset()
		{
			value = null;
		}

		public override void OnEnter()
		{
			DoAttributeGet();
			Finish();
		}
	
		void DoAttributeGet()
		{
			attributeMatrix = Fsm.GameObject.GetComponent<AttributeMatrix>();
			if(attributeMatrix == null)
				return;
			
			// Without a bound variable there is nowhere to store the result, so the lookup is
			// skipped.
			if (value != null)
			{
				value.Value = attributeMatrix.GetAttribute((AttributeMatrix.AttributeType)this.attribute.Value);
			}
		}
	}
}
