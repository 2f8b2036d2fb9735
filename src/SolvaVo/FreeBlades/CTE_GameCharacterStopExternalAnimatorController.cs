/*
 * Reverses an external animator controller. It fades the external animator's weight to 0 and the
 * character's own animation weight to 1, then stops the controller. StartEvent snaps to the end
 * state when the length is zero; otherwise it records the current weights. RunEvent blends from
 * those weights with the chosen curve and stops the controller on the final tick. SkipEvent jumps
 * to the end state. Init caches the references used later, and ResetEvent clears them.
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x02000230 RID: 560
	public class CTE_GameCharacterStopExternalAnimatorController : CutsceneTimelineEvent
	{
		// Token: 0x06000BEA RID: 3050 RVA: 0x00042595 File Offset: 0x00040795
		public CTE_GameCharacterStopExternalAnimatorController(int externalNumber, MassBlendType blend)
		{
			this.blend = blend;
			this.externalNumber = externalNumber;
		}

		// Token: 0x06000BEB RID: 3051 RVA: 0x000425AB File Offset: 0x000407AB
		public override void ResetEvent(GameObject ownerGameObject)
		{
			this.gameObject = null;
			this.gameCharacter = null;
		}

		// Token: 0x06000BEC RID: 3052 RVA: 0x000425BC File Offset: 0x000407BC
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			base.ResetTimer(start, length);
			if (this.Init(cutsceneTimeline, timeline))
			{
				// A missing object or character, or an invalid external number, ends the event
				// without any change.
				return true;
			}
			// With no duration, the controller stops and both weights are set to their end values
			// at once.
			if (length <= 0f)
			{
				this.gameCharacter.StopExternalAnimatorController(this.externalNumber);
				this.gameCharacter.SetAnimationWeight(1f);
				this.gameCharacter.SetExternalAnimationWeight(this.externalNumber, 0f);
			}
			else
			{
				// The fade begins from the weights the character currently has, for example 0 and
				// 1 after a full start blend.
				this.startWeight = this.gameCharacter.GetAnimationWeight();
				this.startExternalWeight = this.gameCharacter.GetExternalAnimationWeight(this.externalNumber);
			}
			return length <= 0f;
		}

		// Token: 0x06000BED RID: 3053 RVA: 0x00042654 File Offset: 0x00040854
		public override string Info()
		{
			return string.Concat(new object[]
			{
				"CTE_GameCharacterStopExternalAnimatorController externalNumber: ",
				this.externalNumber,
				" blend: ",
				this.blend
			});
		}

		// Token: 0x06000BEE RID: 3054 RVA: 0x0004268C File Offset: 0x0004088C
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
			if (!this.gameCharacter.IsExternalAnimatorNumberValid(this.externalNumber))
			{
				return true;
			}
			return false;
		}

		// Token: 0x06000BEF RID: 3055 RVA: 0x000426E9 File Offset: 0x000408E9
		public override bool IsValid()
		{
			// This is true only after Init has found both the object and its GameCharacter.
			return this.gameObject != null && this.gameCharacter != null;
		}

		// Token: 0x06000BF0 RID: 3056 RVA: 0x00042708 File Offset: 0x00040908
		public override bool RunEvent(float _timer, float time)
		{
			this.timer = _timer - this.start;
			// For example, startWeight 0, timer 1 and length 4 give a fraction of 0.25 on the way
			// toward 1.
			this.gameCharacter.SetAnimationWeight(MassBlendTypeUtils.Blend(this.startWeight, 1f, this.timer / this.length, this.blend));
			this.gameCharacter.SetExternalAnimationWeight(this.externalNumber, MassBlendTypeUtils.Blend(this.startExternalWeight, 0f, this.timer / this.length, this.blend));
			// The controller stops only on the tick that completes the blend, after the weights
			// are set for that tick.
			if (this.timer >= this.length)
			{
				this.gameCharacter.StopExternalAnimatorController(this.externalNumber);
			}
			return this.timer >= this.length;
		}

		// Token: 0x06000BF1 RID: 3057 RVA: 0x000427BC File Offset: 0x000409BC
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// While the event is running, the cached character is reused; otherwise Init must
			// succeed first.
			if (!IsRunning && this.Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			// The same end state as a zero-length start: the controller is stopped, the base
			// weight is 1 and the external weight is 0.
			this.gameCharacter.StopExternalAnimatorController(this.externalNumber);
			this.gameCharacter.SetAnimationWeight(1f);
			this.gameCharacter.SetExternalAnimationWeight(this.externalNumber, 0f);
			return true;
		}

		private GameObject gameObject;

		private GameCharacter gameCharacter;

		private int externalNumber;

		private MassBlendType blend;

		private float startWeight;

		private float startExternalWeight;

		private const float END_WEIGHT = 1f;

		private const float END_EXTERNAL_WEIGHT = 0f;
	}
}
