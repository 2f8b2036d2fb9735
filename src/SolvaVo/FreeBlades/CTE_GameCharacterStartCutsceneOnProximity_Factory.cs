/*
 * Builds a proximity cutscene event from timeline data. If intValues[0] is zero or less, the
 * factory picks the plain event, which has no faction filter.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x02000417 RID: 1047
	public class CTE_GameCharacterStartCutsceneOnProximity_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		// Token: 0x06001A24 RID: 6692 RVA: 0x000B15A1 File Offset: 0x000AF7A1
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			if (timelineEvent.intValues[0] - 1 < 0)
			{
				return new CTE_GameCharacterStartCutsceneOnProximity(timelineEvent.gameObjectValues[0], timelineEvent.floatValues[0]);
			}
			// A positive value minus one becomes the PlayerMood, so 1 gives mood 0.
			return new CTE_GameCharacterStartCutsceneOnProximityForPlayerMood((GameCharacter.PlayerMood)(timelineEvent.intValues[0] - 1), timelineEvent.gameObjectValues[0], timelineEvent.floatValues[0]);
		}

		// Token: 0x04002153 RID: 8531
		public new const int ID = 820;
	}
}
