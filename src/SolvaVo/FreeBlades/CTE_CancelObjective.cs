/*
 * Cutscene timeline event that cancels a single objective. CTE_ObjectiveBase is built with the
 * objective id and hands the matching ObjectiveBase to CustomInit. The factory, registered under
 * ID 2260, builds the event from a timeline event's string values.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_CancelObjective : CTE_ObjectiveBase
	{
		public CTE_CancelObjective(string objectiveId) : base(objectiveId) { }
		public override string Info()
		{
			return "CTE_CancelObjective objectiveId: " + objectiveId;
		}

		protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveBase objective)
		{
			objective.CancelObjective();
			return false;
		}
	}

	public class CTE_CancelObjective_Factory : CTE_ObjectiveBase_Factory
	{
		public const int ID = 2260;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// Only the first string value is read, and it is used as the objective id.
			return new CTE_CancelObjective(timelineEvent.stringValues[0]);
		}
	}
}
