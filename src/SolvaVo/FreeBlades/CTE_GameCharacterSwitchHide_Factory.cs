/*
 * Creates a switch-hide event, reading the blend type from intValues[0] and the
 * controlled-characters-only flag from boolValues[0].
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterSwitchHide_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 2030;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameCharacterSwitchHide((MassBlendType)timelineEvent.intValues[0], timelineEvent.boolValues[0]);
		}
	}
}
