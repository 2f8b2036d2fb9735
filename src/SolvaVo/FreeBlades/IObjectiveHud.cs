/*
 * HUD element driven through integer-numbered queued actions. Each call takes the action ID and an
 * ObjectiveHudManager. Only the start and finished checks return bool.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface IObjectiveHud
	{
		void ResetElement(ObjectiveHudManager objectiveHudManager);

		void AddActionToQueue(int actionId, ObjectiveHudManager objectiveHudManager);

		bool StartActionInQueue(int actionId, ObjectiveHudManager objectiveHudManager);

		void RunActionInQueue(int actionId, ObjectiveHudManager objectiveHudManager);

		bool IsActionFinished(int actionId, ObjectiveHudManager objectiveHudManager);

		void EndActionInQueue(int actionId, ObjectiveHudManager objectiveHudManager);
	}
}
