/*
 * Creates an external-animation synchronize event from a timeline event, unpacking four names, one
 * external animator number and five float parameter names from fixed slots.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterSynchronizeExternalAnimation_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
	{
		public new const int ID = 2430;

		/// <summary>
		/// String slots are 0 for the layer name, 1 for the animation name, 2 for the external
		/// layer name and 3 for the external animation name.
		/// </summary>
		const int LayerNameStringId = 0;
		const int AnimationNameStringId = 1;
		/// <summary>
		/// The external number is read from intValues, so its index 0 is separate from string slot
		/// 0.
		/// </summary>
		const int ExternalNumberIntId = 0;
		const int ExternalLayerNameStringId = 2;
		const int ExternalAnimationNameStringId = 3;
		/// <summary>
		/// Float parameter names fill string slots 4 to 8, so stringValues must hold at least nine
		/// entries.
		/// </summary>
		const int ExternalFloatParameterNameStringStartId = 4;

		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
		{
			return new CTE_GameCharacterSynchronizeExternalAnimation(
				timelineEvent.stringValues[LayerNameStringId],
				timelineEvent.stringValues[AnimationNameStringId],
				timelineEvent.intValues[ExternalNumberIntId],
				timelineEvent.stringValues[ExternalLayerNameStringId],
				timelineEvent.stringValues[ExternalAnimationNameStringId],
				timelineEvent.stringValues[ExternalFloatParameterNameStringStartId],
				timelineEvent.stringValues[ExternalFloatParameterNameStringStartId + 1],
				timelineEvent.stringValues[ExternalFloatParameterNameStringStartId + 2],
				timelineEvent.stringValues[ExternalFloatParameterNameStringStartId + 3],
				timelineEvent.stringValues[ExternalFloatParameterNameStringStartId + 4]
				);
		}
	}
}
