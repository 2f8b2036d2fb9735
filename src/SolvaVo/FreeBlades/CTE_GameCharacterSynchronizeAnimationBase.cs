/*
 * Abstract cutscene event that resolves the timeline's GameCharacter and calls the subclass's
 * SynchronizeAnimation at start, on each run frame and on skip. Subclasses extend Init to resolve
 * extra data, and SynchronizeAnimation relies on gameCharacter having been set.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public abstract class CTE_GameCharacterSynchronizeAnimationBase : CutsceneTimelineEvent
	{
		protected GameObject gameObject;
		protected GameCharacter gameCharacter;

		public CTE_GameCharacterSynchronizeAnimationBase()
		{
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
			gameCharacter = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline)) return true;
			// Synchronizes once at start, so a zero-length event still applies it.
			SynchronizeAnimation();
			return length <= 0f;
		}

		/// <summary>
		/// Returns true on failure. Overrides call this first and stop if it fails.
		/// </summary>
		protected virtual bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null) return true;
			gameCharacter = gameObject.GetComponent<GameCharacter>();
			if (gameCharacter == null) return true;
			return false;
		}

		public override bool IsValid()
		{
			return gameObject != null && gameCharacter != null;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer = _timer - start;
			SynchronizeAnimation();
			return timer >= length;
		}

		public abstract void SynchronizeAnimation();

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if (!IsRunning)
			{
				if (Init(cutsceneTimeline, timeline)) return true;
			}
			// Skipping always synchronizes once more, whether or not the event was running.
			SynchronizeAnimation();
			return true;
		}
	}
}
