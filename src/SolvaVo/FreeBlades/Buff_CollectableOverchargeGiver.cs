/*
 * Collectable giver for the Overcharge type: it reports which of its slots hold the spawn flag and
 * probability, and reports the use count. AddBuffToCollectable either refreshes a
 * Buff_CollectableOvercharge already on the collectable or adds and starts a new one. Both
 * branches copy parameters through SetParameters and send a network replace. IsBuffGiverAvailable
 * checks whether a component carries this giver with spawning enabled.
 */
namespace SolvaVo.FreeBlades {
	using UnityEngine;

	public class Buff_CollectableOverchargeGiver : Buff_CollectableGiver {
	
		public const int ID = 146;

		//float
		public const int FinisherTimerFloatParameter = 0;
		public const int FinisherCutDamageBonusFloatParameter = 1;
		public const int FinisherFireDamageBonusFloatParameter = 2;
		public const int FinisherFireDotDamageFloatParameter = 3;
		public const int FinisherFireDotTimerFloatParameter = 4;
		public const int FinisherCollectableProbabilityFloatParameter = 5;
		public const int FinisherGuardDamageBonusFloatParameter = 6;
		public override int floatArrayLength { 
			get { 
				return 7; 
			}
		}

		//int
		public const int FinisherUseNumberIntParameter = 0;
		public const int FinisherIgnoreTagIntParameter = 1;
		public override int intArrayLength { 
			get { 
				return 2; 
			}
		}

		//bool
		public const int FinisherCollectableSpawnEnabledBoolParameter = 0;
		public override int boolArrayLength { 
			get { 
				return 1; 
			}
		}

		/// <summary>
		/// These overrides return slot indices, not values.
		/// </summary>
		public override int FinisherCollectableSpawnEnabledBoolParameterId() {
			return FinisherCollectableSpawnEnabledBoolParameter;
		}

		public override int FinisherCollectableProbabilityFloatParameterId() {
			return FinisherCollectableProbabilityFloatParameter;
		}

		public override int FinisherUseNumber(BuffElement buff) {
			return buff.i[FinisherUseNumberIntParameter];
		}

		/// <summary>
		/// Returns false when the giver is absent or its spawn flag is off; the component itself
		/// must be non-null.
		/// </summary>
		public static bool IsBuffGiverAvailable(BuffComponent _buffComponent) {
			BuffElement buff = _buffComponent.GetBuffCached(ID);
			return buff != null && buff.b[FinisherCollectableSpawnEnabledBoolParameter];
		}

		public override FXManager.CollectablesTypes CollectableType() {
			return FXManager.CollectablesTypes.Overcharge;
		}

		public override void AddBuffToCollectable(BuffElement buff, BuffComponent target, IBuffTarget owner, ICollectable collectable, int currentUseNumber) {
			BuffComponent collectableBuffComponent = collectable.buffComponent;
			if (collectableBuffComponent != null) {
				// An existing buff is updated in place rather than a second one being added.
				BuffElement collectableBuff = collectableBuffComponent.GetBuffCached(Buff_CollectableOvercharge.ID);
				if (collectableBuff != null) {
					Buff_CollectableOvercharge.SetParameters(collectableBuff, buff, owner, currentUseNumber);
					// Restarts the duration; the buff is not started again with DoStart.
					collectableBuff.SetTimer(0);
					FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, collectableBuffComponent, collectableBuff, owner);
				} else {
					collectableBuff = collectableBuffComponent.AddBuffCached(Buff_CollectableOvercharge.ID);
					if (collectableBuff != null) {
						Buff_CollectableOvercharge.SetParameters(collectableBuff, buff, owner, currentUseNumber);
						// A new buff is started with the giver's owner, not the collectable.
						collectableBuff.DoStart(owner);
						FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, collectableBuffComponent, collectableBuff, owner);
					}
				}
			}
		}
	}
}
