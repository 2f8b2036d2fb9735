/*
 * Cutscene event that moves the timeline's game object in local space to a fixed position. It
 * jumps there for zero length, or blends from the local position held at start over the event
 * length. SkipEvent snaps to the end position.
 */
using UnityEngine;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameObjectLocalMoveTo : CutsceneTimelineEvent
	{
		GameObject gameObject;
		Vector3 moveToPosition;
		Vector3 startPosition;
		MassBlendType blend;

		public CTE_GameObjectLocalMoveTo(Vector3 moveToPosition, MassBlendType blend)
		{
			this.moveToPosition = moveToPosition;
			this.blend = blend;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline)) return true;
			// Zero or negative length sets the end position and returns true without recording a
			// start.
			if (length <= 0f)
			{
				gameObject.transform.localPosition = moveToPosition;
				return true;
			}
			// The start is captured here rather than in Init, so the blend begins from wherever
			// the object is when the event starts.
			startPosition = gameObject.transform.localPosition;
			return length <= 0f;
		}

		public override bool IsValid()
		{
			return gameObject != null;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer = _timer - start;
			// For example, length 4, start 1 and timeline time 2 give timer 1, which is a factor
			// of 0.25 of the way from start to target.
			gameObject.transform.localPosition = MassBlendTypeUtils.Blend(startPosition, moveToPosition, timer / length, blend);
			return timer >= length;
		}

		public override string Info()
		{
			return "CTE_GameObjectLocalMoveTo moveToPosition: " + moveToPosition + " blend: " + blend;
		}

		bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null) return true;
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if (!IsRunning)
			{
				if (Init(cutsceneTimeline, timeline)) return true;
			}
			// Skip leaves the object at the target even when it was mid-blend.
			gameObject.transform.localPosition = moveToPosition;
			return true;
		}
	}
}
