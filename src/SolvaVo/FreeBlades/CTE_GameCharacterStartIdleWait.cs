using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x0200025E RID: 606
	public class CTE_GameCharacterStartIdleWait : CutsceneTimelineEvent
	{
		// Token: 0x06000C65 RID: 3173 RVA: 0x00043BD1 File Offset: 0x00041DD1
		public CTE_GameCharacterStartIdleWait(int idleAnimation)
		{
			this.idleAnimation = idleAnimation;
		}

		// Token: 0x06000C66 RID: 3174 RVA: 0x00043BE0 File Offset: 0x00041DE0
		public override void ResetEvent(GameObject ownerGameObject)
		{
			this.gameObject = null;
		}

		// Token: 0x06000C67 RID: 3175 RVA: 0x00043BE9 File Offset: 0x00041DE9
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			base.ResetTimer(start, length);
			// The idle starts inside Init, so this event's whole effect happens at start.
			return this.Init(cutsceneTimeline, timeline) || length <= 0f;
		}

		// Token: 0x06000C68 RID: 3176 RVA: 0x00043C07 File Offset: 0x00041E07
		public override string Info()
		{
			return "CTE_GameCharacterStartIdleWait idleAnimation: " + this.idleAnimation;
		}

		// Token: 0x06000C69 RID: 3177 RVA: 0x00043C1C File Offset: 0x00041E1C
		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (this.gameObject == null)
			{
				return true;
			}
			GameCharacter gameCharacter = this.gameObject.GetComponent<GameCharacter>();
			if (gameCharacter == null)
			{
				return true;
			}
			PlayerAiController playerAiController = this.gameObject.GetComponent<PlayerAiController>();
			if (playerAiController == null)
			{
				return true;
			}
			// Only reached when the object has both a GameCharacter and a PlayerAiController.
			playerAiController.ForceStartIdleAnimation(gameCharacter, this.idleAnimation);
			return false;
		}

		// Token: 0x06000C6A RID: 3178 RVA: 0x00042000 File Offset: 0x00040200
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A running event has already started the idle. Only an event that never started
			// applies it on skip.
			if (!IsRunning)
			{
				this.Init(cutsceneTimeline, timeline);
			}
			return true;
		}

		private GameObject gameObject;

		private int idleAnimation;
	}
}
