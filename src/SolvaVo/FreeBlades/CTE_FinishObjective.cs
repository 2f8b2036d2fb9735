/*
 * Cutscene timeline event that calls FinishObjective on the objective CTE_ObjectiveBase resolves
 * from the id. Unlike its sibling events, no factory for it is declared here.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_FinishObjective : CTE_ObjectiveBase
	{
		public CTE_FinishObjective(string objectiveId) : base(objectiveId) { }
		public override string Info()
		{
			return "CTE_FinishObjective objectiveId: " + objectiveId;
		}

		protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveBase objective)
		{
			objective.FinishObjective();
			return false;
		}
	}
}
