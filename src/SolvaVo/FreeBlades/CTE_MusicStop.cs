/*
 * Stops music through MusicManager.StopMusicStatic with the event length, then drives
 * MusicManager.CrossfadeLerp by the elapsed fraction while running. A skip before start stops the
 * music with zero duration, and a skip while running completes the crossfade at 1.
 */
using SFX;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_MusicStop : CutsceneTimelineEvent
	{
		private bool Synchronize;

		private MusicSet Set;

		private bool IgnoreStart;

		private string path;

		public CTE_MusicStop(bool Synchronize, MusicSet Set, bool IgnoreStart, string path)
		{
			this.Synchronize = Synchronize;
			this.Set = Set;
			this.IgnoreStart = IgnoreStart;
			this.path = path;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
		}

		public override string Info()
		{
			return "CTE_MusicStop";
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			// Set may be null, since the factory casts with as; it is passed on as given.
			MusicManager.StopMusicStatic(length, Synchronize, Set, IgnoreStart);
			return length <= 0f;
		}

		public override bool IsValid()
		{
			// Nothing is resolved from the scene, so this event reports itself valid in every
			// case.
			return true;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer += time;
			timer = _timer - start;
			MusicManager.CrossfadeLerp(timer / length);
			return timer >= length;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// Before start nothing was stopped, so the stop is issued now with zero duration.
			if (!IsRunning)
			{
				if (Init(cutsceneTimeline, timeline))
				{
					return true;
				}
				MusicManager.StopMusicStatic(0f, Synchronize, Set, IgnoreStart);
			}
			else
			{
				if (Init(cutsceneTimeline, timeline))
				{
					return true;
				}
				MusicManager.CrossfadeLerp(1f);
			}
			return true;
		}
	}
}
