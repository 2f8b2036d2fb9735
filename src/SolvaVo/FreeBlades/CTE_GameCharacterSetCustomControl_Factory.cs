
/*
 * Builds the custom control event from a timeline entry, reading two floats and seven bools in
 * constructor order; ID is 770.
 */
namespace SolvaVo.FreeBlades {
	public class CTE_GameCharacterSetCustomControl_Factory : CutsceneTimeline.CutsceneTimelineEventFactory {
		public const int ID = 770;
		
		/// <summary>
		/// These constants name the array position each setting comes from; Create reads the same
		/// positions with literal indexes, so a change to one must be matched in the other.
		/// </summary>
		public const int MaxMoveSpeedFloatParameter = 0;
		public const int MaxMoveBackSpeedFloatParameter = 1;
		
		public const int EnableJumpBoolParameter = 0;
		public const int EnableAttackBoolParameter = 1;
		public const int EnableEvadeBoolParameter = 2;
		public const int EnableGuardBoolParameter = 3;
		public const int EnableRunStopBoolParameter = 4;
		public const int EnableFacingBoolParameter = 5;
		public const int EnableIdleWaitBoolParameter = 6;
		
		public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent) {
			return new CTE_GameCharacterSetCustomControl(
				timelineEvent.floatValues[0],
				timelineEvent.floatValues[1],
				timelineEvent.boolValues[0],
				timelineEvent.boolValues[1],
				timelineEvent.boolValues[2],
				timelineEvent.boolValues[3],
				timelineEvent.boolValues[4],
				timelineEvent.boolValues[5],
				timelineEvent.boolValues[6]
			);
		}
	}
}
