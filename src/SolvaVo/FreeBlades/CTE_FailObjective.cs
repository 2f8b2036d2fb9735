/*
 * Cutscene timeline event that fails a single objective. CTE_ObjectiveBase is built with the
 * objective id and passes the resolved ObjectiveBase to CustomInit. The factory, registered under
 * ID 2250, builds the event from a timeline event's string values.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_FailObjective : CTE_ObjectiveBase
	{
		public CTE_FailObjective(string objectiveId) : base(objectiveId) { }
		public override string Info()
		{
			return "CTE_FailObjective objectiveId: " + objectiveId;
		}

		protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveBase objective)
		{
			objective.FailObjective();
			return false;
		}
	}

	public class CTE_FailObjective_Factory : CTE_ObjectiveBase_Factory
	{
		public const int ID = 2250;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// Only the first string value is read, and it is used as the objective id.
			return new CTE_FailObjective(timelineEvent.stringValues[0]);
		}
	}
}
