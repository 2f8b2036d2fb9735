using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x02000420 RID: 1056
	public class CTE_GameCharacterStartKnockdownTarget_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A38 RID: 6712 RVA: 0x000B7F0C File Offset: 0x000B610C
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			// The first int is cast to the target object type, and the first object slot holds the
			// target. The floats and bools match the single-character knockdown.
			return new CTE_GameCharacterStartKnockdownTarget((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0], timelineEvent.gameObjectValues[0], timelineEvent.floatValues[0], timelineEvent.floatValues[1], timelineEvent.boolValues[0], timelineEvent.boolValues[1]);
		}

		// Token: 0x0400215A RID: 8538
		public new const int ID = 2080;
	}
}
