using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x0200025A RID: 602
	public class CTE_GameCharacterStartFaceAnimation : CutsceneTimelineEvent
	{
		// Token: 0x06000C51 RID: 3153 RVA: 0x00043801 File Offset: 0x00041A01
		public CTE_GameCharacterStartFaceAnimation(string emotionName)
		{
			this.emotionName = emotionName;
		}

		// Token: 0x06000C52 RID: 3154 RVA: 0x00043810 File Offset: 0x00041A10
		public override void ResetEvent(GameObject ownerGameObject)
		{
			this.gameObject = null;
			this.iTalkTarget = null;
		}

		// Token: 0x06000C53 RID: 3155 RVA: 0x00043820 File Offset: 0x00041A20
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			base.ResetTimer(start, length);
			if (this.Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			// The emotion is set before its weight, so a timed event starts from weight 0 and
			// fades in.
			this.iTalkTarget.StartFaceEmotion(this.emotionName);
			if (length <= 0f)
			{
				this.iTalkTarget.SetFaceEmotionWeight(1f);
			}
			else
			{
				this.iTalkTarget.SetFaceEmotionWeight(0f);
			}
			// Zero length shows the emotion at full weight at once.
			return length <= 0f;
		}

		// Token: 0x06000C54 RID: 3156 RVA: 0x00043885 File Offset: 0x00041A85
		public override string Info()
		{
			return "CTE_GameCharacterStartFaceAnimation emotionName: " + this.emotionName;
		}

		// Token: 0x06000C55 RID: 3157 RVA: 0x00043898 File Offset: 0x00041A98
		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			// Only needs an ITalkTarget on the object, not a GameCharacter.
			this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (this.gameObject == null)
			{
				return true;
			}
			this.iTalkTarget = this.gameObject.GetComponent<ITalkTarget>();
			return this.iTalkTarget == null;
		}

		// Token: 0x06000C56 RID: 3158 RVA: 0x000438D0 File Offset: 0x00041AD0
		public override bool IsValid()
		{
			return this.gameObject != null && this.iTalkTarget != null;
		}

		// Token: 0x06000C57 RID: 3159 RVA: 0x000438ED File Offset: 0x00041AED
		public override bool RunEvent(float _timer, float time)
		{
			this.timer = _timer - this.start;
			// The fade-in is always linear, from 0 to 1 over the event's length.
			this.iTalkTarget.SetFaceEmotionWeight(MassBlendTypeUtils.Blend(0f, 1f, this.timer / this.length, MassBlendType.Linear));
			return this.timer >= this.length;
		}

		// Token: 0x06000C58 RID: 3160 RVA: 0x0004392C File Offset: 0x00041B2C
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A skipped event that never started resolves its target first. The final state is
			// full weight.
			if (!IsRunning && this.Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			this.iTalkTarget.StartFaceEmotion(this.emotionName);
			this.iTalkTarget.SetFaceEmotionWeight(1f);
			return true;
		}

		private GameObject gameObject;

		private string emotionName;

		private ITalkTarget iTalkTarget;
	}
}
