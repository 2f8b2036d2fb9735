/*
 * Cutscene timeline event that calls FinishAllObjectives on the ObjectiveManager handed in by
 * CTE_ObjectiveManagerBase. Unlike the single-objective events it takes no id, so its factory (ID
 * 2310) ignores the timeline event's values.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_FinishAllObjectives : CTE_ObjectiveManagerBase
	{
		public CTE_FinishAllObjectives() { }
		public override string Info()
		{
			return "CTE_FinishAllObjectives";
		}

		protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveManager objectiveManager)
		{
			objectiveManager.FinishAllObjectives();
			return false;
		}
	}

	public class CTE_FinishAllObjectives_Factory : CTE_ObjectiveManagerBase_Factory
	{
		public const int ID = 2310;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_FinishAllObjectives();
		}
	}
}
