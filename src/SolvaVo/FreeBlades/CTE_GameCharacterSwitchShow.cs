/*
 * Cutscene event that brings a GamePlayer back from hiding. It places the player at the hide
 * position of a resolved target object, then moves it to the player's show position for that
 * target, with SwitchShowStart and SwitchShowEnd around the move. Zero length calls both with true
 * and jumps at once. Timed runs call them with false around the per-frame blend in RunEvent, and
 * SkipEvent uses false and snaps to the end.
 */
using UnityEngine;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterSwitchShow : CutsceneTimelineEvent
	{
		GameObject gameObject;
		CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
		GameObject targetGameObject;
		MassBlendType blend;
		GamePlayer gamePlayer;
		Vector3 startPosition;
		Vector3 targetPosition;

		public CTE_GameCharacterSwitchShow(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, MassBlendType blend)
		{
			this.targetGameObjectType = targetGameObjectType;
			this.targetGameObject = targetGameObject;
			this.blend = blend;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
			gamePlayer = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline)) return true;
			if (length <= 0f)
			{
				gameObject.transform.position = targetPosition;
				// The instant path passes true to both calls, whereas the timed and skip paths
				// pass false.
				gamePlayer.SwitchShowStart(true);
				gamePlayer.SwitchShowEnd(true);
			}
			else
			{
				gameObject.transform.position = startPosition;
				gamePlayer.SwitchShowStart(false);
			}
			return length <= 0f;
		}

		public override bool IsValid()
		{
			return gameObject != null && gamePlayer != null;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer = _timer - start;
			gameObject.transform.position = MassBlendTypeUtils.Blend(startPosition, targetPosition, timer / length, blend);
			// The end call fires on the frame where elapsed time reaches length.
			if (timer >= length)
				gamePlayer.SwitchShowEnd(false);
			return timer >= length;
		}

		void SetRigidbody()
		{
			var rigidbody = gameObject.GetComponent<Rigidbody>();
			if (rigidbody)
				rigidbody.position = gameObject.transform.position;
		}

		public override string Info()
		{
			return "CTE_GameCharacterSwitchShow blend: " + blend;
		}

		bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null) return true;
			gamePlayer = gameObject.GetComponent<GamePlayer>();
			if (gamePlayer == null) return true;
			// A player that cannot start showing is rejected for every length, skips included.
			if (!gamePlayer.CanSwitchShowStart()) return true;
			// This local shadows the configured field, so the resolved object is not stored. It is
			// only used to compute the two positions below.
			var targetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(this.targetGameObject, targetGameObjectType, cutsceneTimeline);
			startPosition = GamePlayer.GetSwitchHidePosition(targetGameObject);
			targetPosition = gamePlayer.GetSwitchShowPosition(targetGameObject);
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if (!IsRunning)
			{
				if (Init(cutsceneTimeline, timeline)) return true;
			}
			// Skip runs the whole start, move and end sequence even when StartEvent already opened
			// the show.
			gamePlayer.SwitchShowStart(false);
			gameObject.transform.position = targetPosition;
			gamePlayer.SwitchShowEnd(false);
			return true;
		}
	}
}
