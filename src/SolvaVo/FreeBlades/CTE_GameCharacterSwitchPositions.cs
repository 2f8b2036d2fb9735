/*
 * Cutscene event that swaps the positions of the timeline's GameCharacter and a target GamePlayer,
 * either instantly or by blending both in opposite directions over the event length. Init resolves
 * both objects and records each one's position. StartEvent, RunEvent and SkipEvent then only write
 * those two captured points, so the objects cross between where they stood when Init ran.
 */
using UnityEngine;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterSwitchPositions : CutsceneTimelineEvent
	{
		GameObject gameObject;
		CutsceneTimeline.TimelineGameObjectType targetGameObjectType;
		/// <summary>
		/// Starts as the configured target, and Init overwrites it with the resolved target object.
		/// </summary>
		GameObject targetGameObject;
		MassBlendType blend;
		GameCharacter gameCharacter;
		GameCharacter targetGameCharacter;
		Vector3 startPosition;
		Vector3 targetPosition;
		bool useOnlyForNotControlledCharacters;

		public CTE_GameCharacterSwitchPositions(CutsceneTimeline.TimelineGameObjectType targetGameObjectType, GameObject targetGameObject, MassBlendType blend, bool useOnlyForNotControlledCharacters)
		{
			this.targetGameObjectType = targetGameObjectType;
			this.targetGameObject = targetGameObject;
			this.blend = blend;
			this.useOnlyForNotControlledCharacters = useOnlyForNotControlledCharacters;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
			gameCharacter = null;
			targetGameCharacter = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline)) return true;
			// Zero or negative length swaps at once and returns true.
			if (length <= 0f)
			{
				gameObject.transform.position = targetPosition;
				targetGameObject.transform.position = startPosition;
			}
			return length <= 0f;
		}

		public override bool IsValid()
		{
			return gameObject != null && gameCharacter != null && targetGameObject != null && targetGameCharacter != null;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer = _timer - start;
			gameObject.transform.position = MassBlendTypeUtils.Blend(startPosition, targetPosition, timer / length, blend);
			// The target follows the mirrored blend. At factor 0.25 it is a quarter of the way
			// from its own start toward the character's start, while the character is a quarter of
			// the way toward the target.
			targetGameObject.transform.position = MassBlendTypeUtils.Blend(targetPosition, startPosition, timer / length, blend);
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
			return "CTE_GameCharacterSwitchPositions blend: " + blend;
		}

		bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null) return true;
			gameCharacter = gameObject.GetComponent<GameCharacter>();
			if (gameCharacter == null) return true;
			targetGameObject = CutsceneTimeline.Timeline.GetTimelineGameObjectTarget(targetGameObject, targetGameObjectType, cutsceneTimeline);
			if (targetGameObject == null) return true;
			// The target must carry a GamePlayer, while the source only needs a GameCharacter.
			targetGameCharacter = targetGameObject.GetComponent<GamePlayer>();
			if (targetGameCharacter == null) return true;
			// With the flag set, the swap is refused if either side is a controller-driven player.
			// The source is tested only when it is itself a GamePlayer.
			if (useOnlyForNotControlledCharacters && gameCharacter is GamePlayer gamePlayer && gamePlayer.IsUsedByController()) return true;
			if (useOnlyForNotControlledCharacters && ((GamePlayer)targetGameCharacter).IsUsedByController()) return true;
			startPosition = gameObject.transform.position;
			targetPosition = targetGameObject.transform.position;
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if (!IsRunning)
			{
				if (Init(cutsceneTimeline, timeline)) return true;
			}
			// Skip writes the final swapped positions. When the event was not yet running, it
			// first runs Init and gives up if that fails.
			gameObject.transform.position = targetPosition;
			targetGameObject.transform.position = startPosition;
			return true;
		}
	}
}
