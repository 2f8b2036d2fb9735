/*
 * Creates a switch-positions event from four slots: the target object type from intValues[0], the
 * target object from gameObjectValues[0], the blend from intValues[1] and the controlled-only flag
 * from boolValues[0].
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterSwitchPositions_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 2410;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameCharacterSwitchPositions((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0], timelineEvent.gameObjectValues[0], (MassBlendType)timelineEvent.intValues[1], timelineEvent.boolValues[0]);
		}
	}
}
