/*
 * Fades MusicManager.volume linearly from its value at event start to TargetVolume over the event
 * length; a non-positive length or a skip sets the target directly.
 */
using SFX;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_MusicVolume : CutsceneTimelineEvent
	{
		private float TargetVolume;

		/// <summary>
		/// StartEvent overwrites this with the current volume before any fade uses it.
		/// </summary>
		private float BeginMusicVolume = 1f;

		public CTE_MusicVolume(float TargetVolume)
		{
			this.TargetVolume = TargetVolume;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
		}

		public override string Info()
		{
			return "CTE_MusicVolume " + TargetVolume;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			BeginMusicVolume = MusicManager.volume;
			if (length <= 0f)
			{
				MusicManager.volume = TargetVolume;
			}
			return length <= 0f;
		}

		public override bool IsValid()
		{
			return true;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer += time;
			timer = _timer - start;
			// Mathf.Lerp clamps its fraction to 0..1. For example, a fade from 1 to 0.2 gives 0.6
			// halfway, and any overshoot past length gives exactly 0.2.
			MusicManager.volume = Mathf.Lerp(BeginMusicVolume, TargetVolume, timer / length);
			return timer >= length;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			MusicManager.volume = TargetVolume;
			return true;
		}
	}
}
