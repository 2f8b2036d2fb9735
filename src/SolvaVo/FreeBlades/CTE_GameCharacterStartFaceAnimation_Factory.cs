namespace SolvaVo.FreeBlades
{
	// Token: 0x02000419 RID: 1049
	public class CTE_GameCharacterStartFaceAnimation_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A28 RID: 6696 RVA: 0x000B16CB File Offset: 0x000AF8CB
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// The emotion name comes from the first string slot.
			return new CTE_GameCharacterStartFaceAnimation(timelineEvent.stringValues[0]);
		}

		// Token: 0x04002154 RID: 8532
		public new const int ID = 2100;
	}
}
