/*
 * Cutscene event that moves a GamePlayer from its current position to
 * GamePlayer.GetSwitchHidePosition, with SwitchHideStart and SwitchHideEnd around the move. Init
 * captures both positions. StartEvent then either jumps there for zero length or starts the blend,
 * RunEvent blends each frame, and SkipEvent snaps to the end. RunEvent and the running skip path
 * rely on a successful Init having set gamePlayer and the positions.
 */
using UnityEngine;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_GameCharacterSwitchHide : CutsceneTimelineEvent
	{
		GameObject gameObject;
		MassBlendType blend;
		GamePlayer gamePlayer;
		Vector3 startPosition;
		Vector3 targetPosition;
		bool useOnlyForNotControlledCharacters;

		public CTE_GameCharacterSwitchHide(MassBlendType blend, bool useOnlyForNotControlledCharacters)
		{
			this.blend = blend;
			this.useOnlyForNotControlledCharacters = useOnlyForNotControlledCharacters;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
			gamePlayer = null;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			// Passing skip false lets Init refuse a timed hide the player cannot start.
			if (Init(cutsceneTimeline, timeline, false)) return true;
			if (length <= 0f)
			{
				gamePlayer.SwitchHideStart();
				gameObject.transform.position = targetPosition;
				gamePlayer.SwitchHideEnd();
			}
			else
			{
				// In the timed case the object is put back at the captured start and the hide is
				// opened, and RunEvent closes it once time runs out.
				gameObject.transform.position = startPosition;
				gamePlayer.SwitchHideStart();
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
			// While IsActive is true the position is not written and RunEvent returns true at
			// once.
			if (gamePlayer.IsActive()) return true;
			// The blend factor is elapsed time over length. For example, timer 0.5 with length 2
			// gives a factor of 0.25, a quarter of the way from start to target.
			gameObject.transform.position = MassBlendTypeUtils.Blend(startPosition, targetPosition, timer / length, blend);
			if (timer >= length)
				gamePlayer.SwitchHideEnd();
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
			return "CTE_GameCharacterSwitchHide blend: " + blend;
		}

		bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool skip)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null) return true;
			gamePlayer = gameObject.GetComponent<GamePlayer>();
			if (gamePlayer == null) return true;
			// CanSwitchHideStart is checked only for timed, non-skip runs, so zero-length starts
			// and skips proceed even when it is false.
			if (!gamePlayer.CanSwitchHideStart() && length > 0f && !skip) return true;
			// With the flag set, players driven by a controller are left untouched.
			if (useOnlyForNotControlledCharacters && gamePlayer.IsUsedByController()) return true;
			startPosition = gameObject.transform.position;
			targetPosition = GamePlayer.GetSwitchHidePosition(gameObject);
			return false;
		}

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if (!IsRunning)
			{
				if (Init(cutsceneTimeline, timeline, true)) return true;
			}
			// Skip always runs the full start, move and end sequence, whether or not the event was
			// already running.
			gamePlayer.SwitchHideStart();
			gameObject.transform.position = targetPosition;
			gamePlayer.SwitchHideEnd();
			return true;
		}
	}
}
