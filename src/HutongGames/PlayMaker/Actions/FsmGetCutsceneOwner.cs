/*
 * Reads the owner stored on a CutsceneBase component and writes it into a GameObject variable,
 * finishing in the same frame. DoAction resolves the cutscene object, fetches its CutsceneBase and
 * copies owner across.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {

	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Gets the value of a owner Game Object from cutscene.")]
	public class FsmGetCutsceneOwner : FsmStateAction
	{

		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject variable;


		[RequiredField]
		[Tooltip("GameObject który ma CutsceneBase")]
		public FsmOwnerDefault CutsceneGameObject;
		
		private SolvaVo.FreeBlades.CutsceneBase CutsceneBase;

		public override void Reset()
		{
			variable = null;
			CutsceneGameObject = null;
			CutsceneBase = null;
		}

		public override void OnEnter()
		{
			DoAction();

			Finish();
		}

		void DoAction()
		{
			// Ustawienie cutscene object
			GameObject self = Fsm.GetOwnerDefaultTarget(this.CutsceneGameObject);
			// With no object or no CutsceneBase, the variable keeps whatever value it held before.
			if (self == null) {
				return;
			}
			this.CutsceneBase = self.GetComponent<SolvaVo.FreeBlades.CutsceneBase>();
			if (this.CutsceneBase == null) {
				return;
			}
			variable.Value = this.CutsceneBase.owner;
		}

	}
}
