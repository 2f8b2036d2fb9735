/*
 * Starts a MusicSet through MusicManager.PlayAssetStatic with the event length. As the event runs,
 * it drives MusicManager.CrossfadeLerp by the elapsed fraction of that length. MusicStarted
 * records whether the start call happened, which decides how a skip finishes the music.
 */
using SFX;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_MusicPlay : CutsceneTimelineEvent
	{
		private MusicSet Set;

		private float startWeight;

		private bool IgnoreStart;

		private bool Synchronize;

		private string path;

		private bool MusicStarted;

		public CTE_MusicPlay(MusicSet Set, bool IgnoreStart, bool Synchronize, string path)
		{
			this.Set = Set;
			this.IgnoreStart = IgnoreStart;
			this.Synchronize = Synchronize;
			this.path = path;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
		}

		public override string Info()
		{
			return "CTE_MusicPlay Set: " + Set;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			MusicManager.PlayAssetStatic(Set, length, IgnoreStart, Synchronize);
			// This tells SkipEvent that the music was already requested, so a skip only completes
			// the crossfade.
			MusicStarted = true;
			return length <= 0f;
		}

		public override bool IsValid()
		{
			return Set != null;
		}

		public override bool StopEvent()
		{
			return base.StopEvent();
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer += time;
			timer = _timer - start;
			// This passes the fraction of the length elapsed; for example, 2 seconds into a
			// 4-second event passes 0.5.
			MusicManager.CrossfadeLerp(timer / length);
			return timer >= length;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			if (Set == null)
			{
				return true;
			}
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if (!IsRunning && Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			// If the music never started, it is played now with zero duration and without
			// synchronization.
			if (MusicStarted)
			{
				MusicManager.CrossfadeLerp(1f);
			}
			else
			{
				MusicManager.PlayAssetStatic(Set, 0f, IgnoreStart, false);
			}
			return true;
		}
	}
}
