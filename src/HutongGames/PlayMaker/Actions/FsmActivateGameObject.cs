/*
 * Shows or hides a GameObject through a networked call whose synchronization mode is picked in the
 * editor, then finishes in the same frame. OnEnter resolves the target, which is either the FSM
 * owner or a chosen object. It hands that target, with the activate flag, to
 * FreeBladesNetworkPlayer.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategoryAttribute(HutongGames.PlayMaker.ActionCategory.GameObject)]
	[TooltipAttribute("Activates/deactivates a Game Object. Use this to hide/show areas, or enable/disable many Behaviours at once. Synchronized")]
	public class FsmActivateGameObject : FsmStateAction
	{
		[RequiredFieldAttribute]
		[TooltipAttribute("The GameObject to activate/deactivate.")]
		public FsmOwnerDefault gameObject;
		[RequiredFieldAttribute]
		[TooltipAttribute("Check to activate, uncheck to deactivate Game Object.")]
		public FsmBool activate;
		[TooltipAttribute("Jaki jest typ synchronizacji networkingowej")]
		public SynchronizationType synchronization;
		
		public override void Reset()
		{
			this.gameObject = null;
			// Defaults to activating; synchronization keeps its previous value because Reset does
			// not set it.
			this.activate = true;
		}

		public override void OnEnter()
		{
			this.DoActivateGameObject();
			base.Finish();
		}

		private void DoActivateGameObject()
		{
			// A target that resolves to null is skipped, and the action still finishes.
			GameObject ownerTargetInstance = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (ownerTargetInstance != null)
			{
				FreeBladesNetworkPlayer.ActivateGameObjectSynchronized(this.synchronization, ownerTargetInstance, this.activate.Value);
			}
		}
	}
}
