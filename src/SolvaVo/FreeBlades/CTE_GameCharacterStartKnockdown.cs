using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x0200022A RID: 554
	public class CTE_GameCharacterStartKnockdown : CutsceneTimelineEvent
	{
		// Token: 0x06000BCA RID: 3018 RVA: 0x00041EA0 File Offset: 0x000400A0
		public CTE_GameCharacterStartKnockdown(float Force, float ForceUp, bool KnockdownTwirl, bool KnockdownLaunch)
		{
			this.Force = Force;
			this.ForceUp = ForceUp;
			this.KnockdownTwirl = KnockdownTwirl;
			this.KnockdownLaunch = KnockdownLaunch;
		}

		// Token: 0x06000BCB RID: 3019 RVA: 0x00041EC5 File Offset: 0x000400C5
		public override void ResetEvent(GameObject ownerGameObject)
		{
			this.gameObject = null;
			this.gameCharacter = null;
		}

		// Token: 0x06000BCC RID: 3020 RVA: 0x00041ED8 File Offset: 0x000400D8
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			base.ResetTimer(start, length);
			if (this.Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			// The sign of Force encodes direction. Force -5 knocks down with strength 5 and both
			// direction flags false, while 5 gives strength 5 with both flags true.
			this.gameCharacter.ForceStartKnockdown((this.Force < 0f) ? (-this.Force) : this.Force, this.ForceUp, this.Force >= 0f, this.Force >= 0f, this.KnockdownTwirl, this.KnockdownLaunch);
			// The knockdown is applied once at start. The length only decides when the event
			// reports done.
			return length <= 0f;
		}

		// Token: 0x06000BCD RID: 3021 RVA: 0x00041F4B File Offset: 0x0004014B
		public override string Info()
		{
			return string.Concat(new object[]
			{
				"CTE_GameCharacterStartKnockdown Force: ",
				this.Force,
				" ForceUp: ",
				this.ForceUp,
				" KnockdownTwirl: ",
				this.KnockdownTwirl.ToString(),
				" KnockdownLaunch: ",
				this.KnockdownLaunch.ToString()
			});
		}

		// Token: 0x06000BCE RID: 3022 RVA: 0x00041F90 File Offset: 0x00040190
		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (this.gameObject == null)
			{
				return true;
			}
			this.gameCharacter = this.gameObject.GetComponent<GameCharacter>();
			return this.gameCharacter == null;
		}

		// Token: 0x06000BCF RID: 3023 RVA: 0x00042000 File Offset: 0x00040200
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// Skipping never knocks the character down.
			return true;
		}

		private GameObject gameObject;

		private float Force;

		private float ForceUp;

		private bool KnockdownTwirl;

		private bool KnockdownLaunch;

		private GameCharacter gameCharacter;
	}
}
