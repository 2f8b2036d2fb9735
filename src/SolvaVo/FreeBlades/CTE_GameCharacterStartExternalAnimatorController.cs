/*
 * Switches a character to an external animator controller and blends the weights over the event's
 * length. The external animator's weight moves to 1, and unless additive is set, the character's
 * own animation weight moves to 0. StartEvent starts the controller. For a zero length it snaps to
 * the final weights; otherwise it records the start weights that RunEvent blends from each tick
 * using the blend curve. SkipEvent jumps straight to the end state. Init caches the references
 * that RunEvent and SkipEvent reuse, and ResetEvent clears them.
 */
using System;
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x0200022E RID: 558
	public class CTE_GameCharacterStartExternalAnimatorController : CutsceneTimelineEvent
	{
		// Token: 0x06000BDF RID: 3039 RVA: 0x000422B7 File Offset: 0x000404B7
		public CTE_GameCharacterStartExternalAnimatorController(UnityEngine.Object animatorControllerObject, int externalNumber, MassBlendType blend, bool additive)
		{
			this.blend = blend;
			this.animatorControllerObject = animatorControllerObject;
			this.externalNumber = externalNumber;
			this.additive = additive;
		}

		// Token: 0x06000BE0 RID: 3040 RVA: 0x000422DC File Offset: 0x000404DC
		public override void ResetEvent(GameObject ownerGameObject)
		{
			this.gameObject = null;
			this.gameCharacter = null;
			this.animatorController = null;
		}

		// Token: 0x06000BE1 RID: 3041 RVA: 0x000422F4 File Offset: 0x000404F4
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			base.ResetTimer(start, length);
			// When Init returns true, something needed was missing, and the event ends without
			// touching the character.
			if (this.Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			this.gameCharacter.StartExternalAnimatorController(this.animatorController, this.externalNumber);
			// With no duration, the final weights are applied at once and no blending follows.
			if (length <= 0f)
			{
				if (!this.additive)
				{
					this.gameCharacter.SetAnimationWeight(0f);
				}
				this.gameCharacter.SetExternalAnimationWeight(this.externalNumber, 1f);
			}
			else
			{
				// In additive mode the base weight is never touched, so startWeight is read only
				// when it will be blended.
				if (!this.additive)
				{
					this.startWeight = this.gameCharacter.GetAnimationWeight();
				}
				this.startExternalWeight = this.gameCharacter.GetExternalAnimationWeight(this.externalNumber);
			}
			return length <= 0f;
		}

		// Token: 0x06000BE2 RID: 3042 RVA: 0x000423A7 File Offset: 0x000405A7
		public override string Info()
		{
			return string.Concat(new object[]
			{
				"CTE_GameCharacterStartExternalAnimatorController externalNumber: ",
				this.externalNumber,
				" blend: ",
				this.blend,
				" additive: ",
				this.additive.ToString()
			});
		}

		// Token: 0x06000BE3 RID: 3043 RVA: 0x000423E8 File Offset: 0x000405E8
		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (this.animatorControllerObject == null)
			{
				return true;
			}
			// The 'as' cast gives null when the object is some other asset type, and that ends the
			// event.
			this.animatorController = (this.animatorControllerObject as RuntimeAnimatorController);
			if (this.animatorController == null)
			{
				return true;
			}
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

		// Token: 0x06000BE4 RID: 3044 RVA: 0x00042467 File Offset: 0x00040667
		public override bool IsValid()
		{
			// This is true only after Init has gotten as far as finding the GameCharacter.
			return this.gameObject != null && this.gameCharacter != null;
		}

		// Token: 0x06000BE5 RID: 3045 RVA: 0x00042484 File Offset: 0x00040684
		public override bool RunEvent(float _timer, float time)
		{
			this.timer = _timer - this.start;
			if (!this.additive)
			{
				// The fraction is timer/length. For example, timer 0.5 with length 2 gives 0.25 of
				// the way from startWeight toward 0.
				this.gameCharacter.SetAnimationWeight(MassBlendTypeUtils.Blend(this.startWeight, 0f, this.timer / this.length, this.blend));
			}
			this.gameCharacter.SetExternalAnimationWeight(this.externalNumber, MassBlendTypeUtils.Blend(this.startExternalWeight, 1f, this.timer / this.length, this.blend));
			// The event ends on the tick where the timer reaches length.
			return this.timer >= this.length;
		}

		// Token: 0x06000BE6 RID: 3046 RVA: 0x00042520 File Offset: 0x00040720
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// While the event is running, the references cached by StartEvent are reused;
			// otherwise Init must resolve them first.
			if (!IsRunning && this.Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			this.gameCharacter.StartExternalAnimatorController(this.animatorController, this.externalNumber);
			if (!this.additive)
			{
				this.gameCharacter.SetAnimationWeight(0f);
			}
			this.gameCharacter.SetExternalAnimationWeight(this.externalNumber, 1f);
			return true;
		}

		private GameObject gameObject;

		private UnityEngine.Object animatorControllerObject;

		private RuntimeAnimatorController animatorController;

		private int externalNumber;

		private GameCharacter gameCharacter;

		private MassBlendType blend;

		private float startWeight;

		private float startExternalWeight;

		/// <summary>
		/// These constants match the literal end weights used in StartEvent, RunEvent and
		/// SkipEvent.
		/// </summary>
		private const float END_WEIGHT = 0f;

		private const float END_EXTERNAL_WEIGHT = 1f;

		private bool additive;
	}
}
