namespace SolvaVo.FreeBlades
{
	// Token: 0x02000417 RID: 1047
	public class CTE_GameCharacterStartLocomotionState_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A1E RID: 6686 RVA: 0x000B14B9 File Offset: 0x000AF6B9
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// The first int is cast directly to the locomotion state enum.
			return new CTE_GameCharacterStartLocomotionState((CutsceneTimeline.GameCharacterLocomotionState)timelineEvent.intValues[0]);
		}

		// Token: 0x0400214F RID: 8527
		public new const int ID = 330;
	}
}
