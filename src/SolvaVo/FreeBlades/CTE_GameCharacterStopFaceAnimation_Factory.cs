namespace SolvaVo.FreeBlades
{
	// Token: 0x0200041B RID: 1051
	public class CTE_GameCharacterStopFaceAnimation_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A2C RID: 6700 RVA: 0x000B1701 File Offset: 0x000AF901
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// Passes a null emotion name to the start event. Nothing else distinguishes this
			// event.
			return new CTE_GameCharacterStartFaceAnimation(null);
		}

		// Token: 0x04002155 RID: 8533
		public new const int ID = 2110;
	}
}
