/*
 * Hazard group that switches its Hazard.State either locally or through synchronization, checks
 * its state, and starts or stops timed attacks.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface IHazardGroup
	{
		bool GoToState(Hazard.State state);
		bool SynchronizeGoToState(Hazard.State state);

		bool IsInState(Hazard.State state);

		void StartAttack(float anticipationTime, float attackTime);
		void StopAttack();
	}
}
