namespace SolvaVo.FreeBlades
{
	// Token: 0x0200041D RID: 1053
	public class CTE_GameCharacterStopIdleWait_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A30 RID: 6704 RVA: 0x000B1727 File Offset: 0x000AF927
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// Reads no timeline data.
			return new CTE_GameCharacterStopIdleWait();
		}

		// Token: 0x04002157 RID: 8535
		public new const int ID = 2010;
	}
}
