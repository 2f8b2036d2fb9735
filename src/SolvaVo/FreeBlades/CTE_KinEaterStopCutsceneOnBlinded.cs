/*
 * Watches a kin eater enemy for up to the event length and stops the cutscene timeline that
 * started this event once the enemy is blinded. Init resolves the enemy component and keeps the
 * timeline. RunEvent polls IsBlinded each tick and ends either on timeout or after the stop.
 * Skipping does nothing.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_KinEaterStopCutsceneOnBlinded : CutsceneTimelineEvent
	{
		private GameObject gameObject;

		private GameEnemyKinEater gameEnemyKinEater;

		private CutsceneTimeline cutsceneTimeline;

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
			gameEnemyKinEater = null;
			cutsceneTimeline = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			return length <= 0f;
		}

		public override string Info()
		{
			return "CTE_KinEaterStopCutsceneOnBlinded";
		}

		public override bool IsValid()
		{
			if (!(gameObject != null))
			{
				return false;
			}
			if (!(gameEnemyKinEater != null))
			{
				return false;
			}
			return true;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null)
			{
				return true;
			}
			gameEnemyKinEater = gameObject.GetComponent<GameEnemyKinEater>();
			if (gameEnemyKinEater == null)
			{
				return true;
			}
			// The timeline is kept for StopCutscene, and ResetEvent clears it along with the enemy
			// references.
			this.cutsceneTimeline = cutsceneTimeline;
			return false;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer = _timer - start;
			// As in the start variant, the timeout is tested before blindness.
			if (timer >= length)
			{
				return true;
			}
			if (gameEnemyKinEater.IsBlinded())
			{
				StopCutscene();
				return true;
			}
			return false;
		}

		private bool StopCutscene()
		{
			// If the timeline has been cleared, nothing is stopped, and the caller still ends the
			// event.
			if (cutsceneTimeline == null)
			{
				return true;
			}
			CutsceneBase.StopCutscene(cutsceneTimeline);
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			return true;
		}
	}
}
