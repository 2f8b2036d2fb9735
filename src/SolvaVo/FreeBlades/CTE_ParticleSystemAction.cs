/*
 * Base for cutscene events that act on a ParticleSystem found on the timeline's game object. It
 * resolves the component in StartEvent, or in a skip before start, then hands off to subclasses
 * through ParticleSystemStartEvent and ParticleSystemSkipEvent. When resolution fails, the
 * subclass hooks are not called and the event ends.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public abstract class CTE_ParticleSystemAction : CutsceneTimelineEvent
	{
		private GameObject gameObject;

		protected ParticleSystem particleSystem;

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
			particleSystem = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			ParticleSystemStartEvent();
			return length <= 0f;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null)
			{
				return true;
			}
			particleSystem = gameObject.GetComponent<ParticleSystem>();
			if (particleSystem == null)
			{
				return true;
			}
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A running event already holds particleSystem. A never-started one resolves it first
			// and skips the hook if that fails.
			if (!IsRunning)
			{
				if (!Init(cutsceneTimeline, timeline))
				{
					ParticleSystemSkipEvent(IsRunning);
				}
			}
			else
			{
				ParticleSystemSkipEvent(IsRunning);
			}
			return true;
		}

		protected abstract void ParticleSystemStartEvent();

		protected abstract void ParticleSystemSkipEvent(bool IsRunning);
	}
}
