/*
 * Builds the HUD-element start event, with the entry's first GameObject value as the prefab and
 * its first int value as the key.
 */
namespace SolvaVo.FreeBlades
{
	public class CTE_HudStartStaticHudElement_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 2160;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_HudStartStaticHudElement(timelineEvent.gameObjectValues[0], timelineEvent.intValues[0]);
		}
	}
}
