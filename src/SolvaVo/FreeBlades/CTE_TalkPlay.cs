/*
 * Timeline event that plays a talk line, chosen by key and priority, on the ITalkTarget component
 * of a game object resolved by the timeline's target rules. Init fails the event when that object
 * or component is missing, and StartEvent stores the id that SceneTalkManager.Play returns. On a
 * skip mid-run, the talk is stopped only if the target's current talk still has that id. This
 * leaves a newer talk on the same target playing.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_TalkPlay : CTE_TalkAction
	{
		private string key;
		private CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
		private GameObject targetGameObject;
		private TalkPriority priority;
		private int talkId;
		private GameObject activeTargetGameObject;
		private ITalkTarget activeTalkTarget;

		public CTE_TalkPlay(string key, CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, TalkPriority priority)
		{
			this.key = key;
			
			this.targetGameObjectType = targetGameObjectType;
			this.targetGameObject = targetGameObject;

			this.priority = priority;
		}

		public override string Info()
		{
			return "CTE_TalkPlay targetGameObjectType: " + targetGameObjectType + " priority: " + priority;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			base.ResetEvent(ownerGameObject);

			activeTargetGameObject = null;
			activeTalkTarget = null;

			// Set to -1 until StartEvent stores the id returned by Play.
			talkId = -1;
		}

		protected override bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			// Resolved at start or skip time, because the lookup takes the running cutscene
			// timeline as input.
			activeTargetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);

			if (activeTargetGameObject == null)
			{
				return true;
			}

			activeTalkTarget = activeTargetGameObject.GetComponent<ITalkTarget>();
			if(activeTalkTarget == null) {
				return true;
			}
			return false;
		}

		protected override void StartEvent()
		{
			talkId = SceneTalkManager.Play(key, activeTalkTarget, priority);
		}

		protected override void SkipEvent(bool IsRunning)
		{
			if(IsRunning) {
				SceneTalkManager.CurrentTalk talk = SceneTalkManager.GetTalk(activeTalkTarget);
				if(talk != null && talk.id == talkId) {
					SceneTalkManager.StopTalk(activeTalkTarget);
				}
			}
		}

		public override bool IsWhileRunning(bool IsRunning)
		{
			// A tego eventu nie potrzebujemy używać jeżeli cutscena kontynuuje działanie. 
			// Skip i tak nie wykona się dopóki thread skipa nie skończy wcześniejszego eventu, więc dlatego tego nie potrzebujemy.
			return false;
		}

	}
}
