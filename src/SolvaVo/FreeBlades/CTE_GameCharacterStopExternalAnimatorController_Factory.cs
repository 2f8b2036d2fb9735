/*
 * Builds a stop-external-animator-controller cutscene event from a timeline event, passing
 * intValues[0] as an integer argument and intValues[1] cast to MassBlendType.
 */
using BrinoVel.Utils;
using UnityEngine;
using UnityEngine.Playables;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterStopExternalAnimatorController_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 240;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameCharacterStopExternalAnimatorController(timelineEvent.intValues[0], (MassBlendType)timelineEvent.intValues[1]);
		}
	}
}
