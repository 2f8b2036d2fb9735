/*
 * Builds a talk-play event from timeline data: string 0 is the talk key, int 0 the target type,
 * game object 0 the explicit target and int 1 the priority.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_TalkPlay_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public const int ID = 940;
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_TalkPlay(
				timelineEvent.stringValues[0],
				(CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0],
				timelineEvent.gameObjectValues[0],
				(TalkPriority)timelineEvent.intValues[1]
			);
		}
	}
}
