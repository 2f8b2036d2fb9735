/*
 * Knocks down a target character, with the direction set by comparing how that target and the
 * timeline's character face. Init resolves both of them. One comes from the timeline and the other
 * from GetTimelineGameObjectTarget, using the stored type and object. Both must carry a
 * GameCharacter, or the event ends without effect. The knockdown is applied once in StartEvent.
 * Skipping does nothing, and ResetEvent clears the cached references.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x02000261 RID: 609
	public class CTE_GameCharacterStartKnockdownTarget : CutsceneTimelineEvent
	{
		// Token: 0x06000C7A RID: 3194 RVA: 0x00043CAE File Offset: 0x00041EAE
		public CTE_GameCharacterStartKnockdownTarget(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, float Force, float ForceUp, bool KnockdownTwirl, bool KnockdownLaunch)
		{
			this.targetGameObjectType = targetGameObjectType;
			this.targetGameObject = targetGameObject;
			this.Force = Force;
			this.ForceUp = ForceUp;
			this.KnockdownTwirl = KnockdownTwirl;
			this.KnockdownLaunch = KnockdownLaunch;
		}

		// Token: 0x06000C7B RID: 3195 RVA: 0x00043CE4 File Offset: 0x00041EE4
		public override void ResetEvent(GameObject ownerGameObject)
		{
			this.gameObject = null;
			this.gameCharacter = null;
			this.targetGameCharacter = null;
		}

		// Token: 0x06000C7C RID: 3196 RVA: 0x00043CFC File Offset: 0x00041EFC
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			base.ResetTimer(start, length);
			// If any character is missing, Init returns true and the event ends at once.
			if (this.Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			// This is true when both characters face the same way: both facing right gives true,
			// and opposite facings give false. The same flag is passed for both direction
			// parameters.
			bool isFacingRight = this.gameCharacter.IsFacingRight() == this.targetGameCharacter.IsFacingRight();
			this.targetGameCharacter.ForceStartKnockdown(this.Force, this.ForceUp, isFacingRight, isFacingRight, this.KnockdownTwirl, this.KnockdownLaunch);
			// A length of zero or less finishes the event immediately after the knockdown.
			return length <= 0f;
		}

		// Token: 0x06000C7D RID: 3197 RVA: 0x00043D69 File Offset: 0x00041F69
		public override string Info()
		{
			return string.Concat(new object[]
			{
				"CTE_GameCharacterStartKnockdownTarget Force: ",
				this.Force,
				" ForceUp: ",
				this.ForceUp,
				" KnockdownTwirl: ",
				this.KnockdownTwirl.ToString(),
				" KnockdownLaunch: ",
				this.KnockdownLaunch.ToString()
			});
		}

		// Token: 0x06000C7E RID: 3198 RVA: 0x00043DB8 File Offset: 0x00041FB8
		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (this.gameObject == null)
			{
				return true;
			}
			this.gameCharacter = this.gameObject.GetComponent<GameCharacter>();
			if (this.gameCharacter == null)
			{
				return true;
			}
			// The target is resolved from targetGameObjectType together with targetGameObject, so
			// the type decides which object is used.
			GameObject timelineGameObjectTarget = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(this.targetGameObject, this.targetGameObjectType, cutsceneTimeline);
			if (timelineGameObjectTarget == null)
			{
				return true;
			}
			this.targetGameCharacter = timelineGameObjectTarget.GetComponent<GameCharacter>();
			// The target must have its own GameCharacter; without one, nothing is knocked down.
			return this.targetGameCharacter == null;
		}

		// Token: 0x06000C7F RID: 3199 RVA: 0x00042000 File Offset: 0x00040200
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A skipped event never applies the knockdown.
			return true;
		}

		private GameObject gameObject;

		private float Force;

		private float ForceUp;

		private bool KnockdownTwirl;

		private bool KnockdownLaunch;

		private GameCharacter gameCharacter;

		private GameCharacter targetGameCharacter;

		private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;

		private GameObject targetGameObject;
	}
}
