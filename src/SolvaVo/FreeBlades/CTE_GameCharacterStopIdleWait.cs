using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x0200025F RID: 607
	public class CTE_GameCharacterStopIdleWait : CutsceneTimelineEvent
	{
		// Token: 0x06000C6E RID: 3182 RVA: 0x00043ADF File Offset: 0x00041CDF
		public override void ResetEvent(GameObject ownerGameObject)
		{
			this.gameObject = null;
		}

		// Token: 0x06000C6F RID: 3183 RVA: 0x00043AE8 File Offset: 0x00041CE8
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			base.ResetTimer(start, length);
			// The stop happens inside Init, so this event's whole effect happens at start.
			return this.Init(cutsceneTimeline, timeline) || length <= 0f;
		}

		// Token: 0x06000C70 RID: 3184 RVA: 0x00043B06 File Offset: 0x00041D06
		public override string Info()
		{
			return "CTE_GameCharacterStopIdleWait";
		}

		// Token: 0x06000C71 RID: 3185 RVA: 0x00043B10 File Offset: 0x00041D10
		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (this.gameObject == null)
			{
				return true;
			}
			// Requires a GameCharacter even though it is not used after this check.
			if (this.gameObject.GetComponent<GameCharacter>() == null)
			{
				return true;
			}
			PlayerAiController playerAiController = this.gameObject.GetComponent<PlayerAiController>();
			if (playerAiController == null)
			{
				return true;
			}
			// Only reached when both components are present. Otherwise the event ends silently.
			playerAiController.ForceStopIdleAnimation();
			return false;
		}

		// Token: 0x06000C72 RID: 3186 RVA: 0x00042000 File Offset: 0x00040200
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// Stops the idle on skip only if the event never ran, so it is never applied twice.
			if (!IsRunning)
			{
				this.Init(cutsceneTimeline, timeline);
			}
			return true;
		}

		private GameObject gameObject;
	}
}
