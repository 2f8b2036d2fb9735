/*
 * Cutscene event that finds the timeline's game object and, when it has a GameCharacter, forces
 * its move velocity to zero once, at start or on a skip before start. It overrides no RunEvent of
 * its own.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterStopMove : CutsceneTimelineEvent
	{
		GameObject gameObject;

		public CTE_GameCharacterStopMove()
		{
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			// Init returns true when the object or its GameCharacter is missing, and StartEvent
			// then returns true straight away.
			if (Init(cutsceneTimeline, timeline)) return true;
			// On success the result depends only on length: length 0 gives true and length 2 gives
			// false.
			return length <= 0f;
		}

		public override string Info()
		{
			return "CTE_GameCharacterStopMove";
		}

		bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null) return true;
			var gameCharacter = gameObject.GetComponent<GameCharacter>();
			if (gameCharacter == null) return true;
			gameCharacter.ForceMoveVelocity(Vector3.zero, 0);
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			// A skip before start applies the stop once, while a running skip does not redo it
			// because StartEvent already did. Either way the skip returns true.
			if (!IsRunning)
				Init(cutsceneTimeline, timeline);
			return true;
		}
	}
}
