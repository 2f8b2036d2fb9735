using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	// Token: 0x02000410 RID: 1040
	public class CTE_GameCharacterStartExternalAnimatorController_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A12 RID: 6674 RVA: 0x000B0D84 File Offset: 0x000AEF84
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// The second int holds the blend type, cast to MassBlendType.
			return new CTE_GameCharacterStartExternalAnimatorController(timelineEvent.objectValues[0], timelineEvent.intValues[0], (MassBlendType)timelineEvent.intValues[1], timelineEvent.boolValues[0]);
		}

		// Token: 0x04002144 RID: 8516
		public new const int ID = 230;
	}
}
