/*
 * Watches a kin eater enemy for up to the event length. Once the enemy is blinded, it starts the
 * cutscene on a configured GameObject and passes along the timeline that started this event.
 * StartEvent resolves the enemy and keeps that timeline, and RunEvent polls IsBlinded on every
 * tick. Skipping does nothing, so a skipped watch never starts the cutscene.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_KinEaterStartCutsceneOnBlinded : CutsceneTimelineEvent
	{
		private GameObject gameObject;

		private GameEnemyKinEater gameEnemyKinEater;

		private GameObject cutsceneGameObject;

		private CutsceneTimeline cutsceneTimeline;

		public CTE_KinEaterStartCutsceneOnBlinded(GameObject cutsceneGameObject)
		{
			this.cutsceneGameObject = cutsceneGameObject;
		}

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
			// The timeline is stored only after Init succeeds, for StartCutscene to pass to
			// CutsceneBase.StartCutscene.
			this.cutsceneTimeline = cutsceneTimeline;
			return length <= 0f;
		}

		public override string Info()
		{
			return "CTE_KinEaterStartCutsceneOnBlinded";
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
			// IsValid does not check this object, so a missing cutscene object ends the event here
			// in Init.
			if (cutsceneGameObject == null)
			{
				return true;
			}
			return false;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer = _timer - start;
			// The timeout is tested first, so blindness seen on or after the final tick does not
			// start the cutscene.
			if (timer >= length)
			{
				return true;
			}
			if (gameEnemyKinEater.IsBlinded())
			{
				StartCutscene();
				return true;
			}
			return false;
		}

		private bool StartCutscene()
		{
			CutsceneBase component = cutsceneGameObject.GetComponent<CutsceneBase>();
			// Without a CutsceneBase on the object nothing starts, but the event still ends
			// because RunEvent returns true.
			if (component == null)
			{
				return true;
			}
			CutsceneBase.StartCutscene(component, cutsceneTimeline);
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			return true;
		}
	}
}
