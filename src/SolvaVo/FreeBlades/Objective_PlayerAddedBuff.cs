/*
 * Counts how many times a configured buff is added to a player. While the objective is running it
 * subscribes to BuffComponent's static add-buff callback. It then adds one to the counter for each
 * added buff whose id matches and whose target is a GamePlayer. Entering NONE or RUNNING resets
 * the counter to 0. Success, failure, cancel or disabling the component unsubscribes.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class Objective_PlayerAddedBuff : ObjectiveIntCounter
	{
		[Tooltip("Id buffa jaki ma się sprawdzać")]
		[BuffIdAttribute] public int buffId;

		protected override void DoStartState()
		{
			switch (state)
			{
				case State.NONE:
					UnregisterEvents();

					SetCounter(0);
					break;
				case State.RUNNING:
					RegisterEvents();

					SetCounter(0);
					break;
				case State.SUCCESS:
					UnregisterEvents();
					break;
				case State.FAILURE:
					UnregisterEvents();
					break;
				case State.CANCELED:
					UnregisterEvents();
					break;
			}
		}

		private void RegisterEvents()
		{
			// The callback is static on BuffComponent, so one subscription sees buffs added to
			// every component, not just one owner.
			BuffComponent.RegisterActionAddBuffCached(ActionAddBuffCached);
		}

		private void UnregisterEvents()
		{
			BuffComponent.UnregisterActionAddBuffCached(ActionAddBuffCached);
		}

		private void ActionAddBuffCached(BuffComponent buffComponent, int buffId)
		{
			//sprawdza poprawność buffa i czy obiekt jest graczem
			if (this.buffId == buffId)
			{
				IBuffTarget buffTarget = buffComponent.buffTarget;
				if (buffTarget != null && buffTarget is GamePlayer)
				{
					AddCounter(1);
				}
			}
		}

		protected override void DoOnEnable()
		{
			// Enabling re-subscribes only while running, so a disabled objective misses buffs
			// added in the meantime and resumes counting when enabled again.
			if (IsRunning())
			{
				RegisterEvents();
			}
		}

		protected override void DoOnDisable()
		{
			UnregisterEvents();
		}
	}
}
