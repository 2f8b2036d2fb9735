/*
 * Creates a switch-show event, reading the target object type from intValues[0], the target object
 * from gameObjectValues[0] and the blend type from intValues[1].
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterSwitchShow_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 2020;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameCharacterSwitchShow((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0], timelineEvent.gameObjectValues[0], (MassBlendType)timelineEvent.intValues[1]);
		}
	}
}
