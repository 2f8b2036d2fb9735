namespace SolvaVo.FreeBlades
{
	// Token: 0x0200040E RID: 1038
	public class CTE_GameCharacterStartKnockdown_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A0E RID: 6670 RVA: 0x000B0B9B File Offset: 0x000AED9B
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// The floats are force and upward force, and the bools are twirl and launch.
			return new CTE_GameCharacterStartKnockdown(timelineEvent.floatValues[0], timelineEvent.floatValues[1], timelineEvent.boolValues[0], timelineEvent.boolValues[1]);
		}

		// Token: 0x0400213F RID: 8511
		public new const int ID = 620;
	}
}
