/*
 * Plays a named animation, with crossfade, on one of a character's external animators when the
 * event starts. StartEvent calls Init, which caches the timeline object, its GameCharacter and the
 * layer hash. Any failure there ends the event at once without playing anything. The animation
 * starts only once, and after that the event just lasts for its length. ResetEvent clears the
 * cached references.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	// Token: 0x0200022C RID: 556
	public class CTE_GameCharacterStartExternalAnimation : CutsceneTimelineEvent
	{
		// Token: 0x06000BD6 RID: 3030 RVA: 0x000420E8 File Offset: 0x000402E8
		public CTE_GameCharacterStartExternalAnimation(int externalNumber, string layerName, string animationName, float crossfadeTime, float normalizedTime)
		{
			this.externalNumber = externalNumber;
			this.layerName = layerName;
			this.animationName = animationName;
			this.crossfadeTime = crossfadeTime;
			this.normalizedTime = normalizedTime;
		}

		// Token: 0x06000BD7 RID: 3031 RVA: 0x00042115 File Offset: 0x00040315
		public override void ResetEvent(GameObject ownerGameObject)
		{
			this.gameObject = null;
			this.gameCharacter = null;
		}

		// Token: 0x06000BD8 RID: 3032 RVA: 0x00042125 File Offset: 0x00040325
		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			base.ResetTimer(start, length);
			if (this.Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			// layerNumber must already be set by Init before this call. Crossfade and normalized
			// time are passed through unchanged.
			this.gameCharacter.StartExternalAnimation(this.externalNumber, this.layerNumber, this.animationName, this.crossfadeTime, this.normalizedTime);
			// A length of zero or less ends the event straight away; otherwise the timeline keeps
			// it open for that length.
			return length <= 0f;
		}

		// Token: 0x06000BD9 RID: 3033 RVA: 0x00042162 File Offset: 0x00040362
		public override string Info()
		{
			return string.Concat(new object[]
			{
				"CTE_GameCharacterStartExternalAnimation externalNumber: ",
				this.externalNumber,
				" layerName: ",
				this.layerName,
				" animationName: ",
				this.animationName,
				" crossfadeTime: ",
				this.crossfadeTime,
				" normalizedTime: ",
				this.normalizedTime
			});
		}

		// Token: 0x06000BDA RID: 3034 RVA: 0x000421A0 File Offset: 0x000403A0
		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			this.gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			// An empty or null animation name stops the event before any component lookup takes
			// place.
			if (string.IsNullOrEmpty(this.animationName))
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
			// The layer name is turned into a hash. A negative result counts as not found and ends
			// the event.
			this.layerNumber = this.gameCharacter.GetExternalAnimatorLayerHash(this.externalNumber, this.layerName);
			return this.layerNumber < 0;
		}

		// Token: 0x06000BDB RID: 3035 RVA: 0x00042000 File Offset: 0x00040200
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// Skipping plays nothing and only reports the event as done.
			return true;
		}

		private GameObject gameObject;

		private int externalNumber;

		private string layerName;

		private int layerNumber;

		private string animationName;

		private float crossfadeTime;

		private float normalizedTime;

		private GameCharacter gameCharacter;
	}
}
