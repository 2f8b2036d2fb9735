/*
 * Cutscene timeline event that completes a single objective. CTE_ObjectiveBase is built with the
 * objective id and passes the resolved ObjectiveBase to CustomInit. The factory, registered under
 * ID 2240, builds the event from a timeline event's string values.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_CompleteObjective : CTE_ObjectiveBase
	{
		public CTE_CompleteObjective(string objectiveId) : base(objectiveId) { }
		public override string Info()
		{
			return "CTE_CompleteObjective objectiveId: " + objectiveId;
		}

		protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveBase objective)
		{
			objective.CompleteObjective();
			return false;
		}
	}

	public class CTE_CompleteObjective_Factory : CTE_ObjectiveBase_Factory
	{
		public const int ID = 2240;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// Only the first string value is read, and it is used as the objective id.
			return new CTE_CompleteObjective(timelineEvent.stringValues[0]);
		}
	}
}
