namespace SolvaVo.FreeBlades
{
	// Token: 0x0200041C RID: 1052
	public class CTE_GameCharacterStartIdleWait_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A2E RID: 6702 RVA: 0x000B1714 File Offset: 0x000AF914
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// The idle animation index comes from the first int slot.
			return new CTE_GameCharacterStartIdleWait(timelineEvent.intValues[0]);
		}

		// Token: 0x04002156 RID: 8534
		public new const int ID = 2000;
	}
}
