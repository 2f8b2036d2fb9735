/*
 * Timeline event that has the timeline's game object use another object. It calls the
 * ExternalUseObject component of the configured object, passing the ExternalActionUser component
 * of the timeline object. All the work happens once in Init, which runs at start, or at skip time
 * if the event is skipped before starting. Any missing object or component ends the event without
 * a use.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_UseExternalObject : CutsceneTimelineEvent
	{
		private GameObject gameObject;
		private GameObject useObject;

		public CTE_UseExternalObject(GameObject useObject)
		{
			this.useObject = useObject;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}

			// With a positive length, the event stays active for that time but does nothing more.
			return length <= 0;
		}

		public override string Info()
{
			return "CTE_UseExternalObject";
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			if(useObject == null) {
				return true;
			}

			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null)
			{
				return true;
			}

			ExternalActionUser externalUserAction = gameObject.GetComponent<ExternalActionUser>();
			if (externalUserAction == null)
			{
				return true;
			}

			ExternalUseObject externalUse = useObject.GetComponent<ExternalUseObject>();
			if (externalUse == null)
			{
				return true;
			}

			externalUse.Use(externalUserAction);
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if(!IsRunning) {
				Init(cutsceneTimeline, timeline);
			}
			return true;
		}
	}
}
