/*
 * Builds the particle play event with the entry's first bool value as the withChildren flag.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_ParticleSystemPlay_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 500;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_ParticleSystemPlay(timelineEvent.boolValues[0]);
		}
	}
}
