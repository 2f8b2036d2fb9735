namespace SolvaVo.FreeBlades
{
	// Token: 0x02000412 RID: 1042
	public class CTE_GameCharacterStartExternalAnimation_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A16 RID: 6678 RVA: 0x000B0F02 File Offset: 0x000AF102
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// The layer name is read from the second string slot and the animation name from the
			// first.
			return new CTE_GameCharacterStartExternalAnimation(timelineEvent.intValues[0], timelineEvent.stringValues[1], timelineEvent.stringValues[0], timelineEvent.floatValues[0], timelineEvent.floatValues[1]);
		}

		// Token: 0x04002149 RID: 8521
		public new const int ID = 250;
	}
}
