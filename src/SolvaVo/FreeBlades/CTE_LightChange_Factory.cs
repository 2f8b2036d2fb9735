/*
 * Maps entry values to the light event: range from float 0 with flag bool 0, color 0 with bool 1,
 * intensity from float 1 with bool 2, spot angle from float 2 with bool 3, and the blend from int
 * 0.
 */
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_LightChange_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 2470;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_LightChange(timelineEvent.floatValues[0], timelineEvent.boolValues[0], timelineEvent.colorValues[0], timelineEvent.boolValues[1], timelineEvent.floatValues[1], timelineEvent.boolValues[2], timelineEvent.floatValues[2], timelineEvent.boolValues[3], (MassBlendType)timelineEvent.intValues[0]);
		}
	}
}
