/*
 * Maps float values 0 and 1 to the rage and poison targets, and int value 0, cast to
 * MassBlendType, to the blend.
 */
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_KinEaterSetColors_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 920;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_KinEaterSetColors(timelineEvent.floatValues[0], timelineEvent.floatValues[1], (MassBlendType)timelineEvent.intValues[0]);
		}
	}
}
