/*
 * Copies the GameObjects held by a GameObjectArray component on the target object into this
 * action's FsmGameObject variables, then finishes immediately.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Gets the value of a Game Object Array Variable.")]
	public class GetGameObjectArray : FsmStateAction
	{
		public override void Reset()
		{
			this.variable = null;
			this.gameObject = null;
			this.GameObjectArray = null;
		}

		public override void OnEnter()
		{
			this.DoAction();
			base.Finish();
		}

		private void DoAction()
		{
			GameObject ownerDefaultTarget = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (ownerDefaultTarget == null)
			{
				return;
			}
			this.GameObjectArray = ownerDefaultTarget.GetComponent<GameObjectArray>();
			if (this.GameObjectArray == null)
			{
				return;
			}
			// The copy happens only when both arrays have the same length; a missing target, a
			// missing component or a size mismatch leaves every variable unchanged.
			if (this.GameObjectArray.gameObjects.Length != this.variable.Length)
			{
				return;
			}
			// Element i of the component goes to variable i, so the reverse loop order does not
			// change the result.
			for (int i = this.variable.Length - 1; i >= 0; i--)
			{
				this.variable[i].Value = this.GameObjectArray.gameObjects[i];
			}
		}

		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject[] variable;

		[RequiredField]
		public FsmOwnerDefault gameObject;

		private GameObjectArray GameObjectArray;
	}
}
