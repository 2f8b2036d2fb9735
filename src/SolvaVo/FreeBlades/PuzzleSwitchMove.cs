/*
 * Switch target that moves moveObject between waypoint transforms. Each Use picks the next
 * waypoint by moveType and a duration from the waypoint entries. It then starts a MoverTimer
 * callback that interpolates position and rotation from the object's current pose. CanUse is false
 * from a successful Use until that callback's completion. Use returns false with fewer than two
 * waypoints, no object, or ONCE already at its end.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class PuzzleSwitchMove : MonoBehaviour, PuzzleSwitchTargetInterface
	{
		public enum State
		{
			IDLE,
			USING
		}

		public enum MoveDirection
		{
			FORWARD,
			BACK
		}

		public enum MoveType
		{
			LOOP,
			FORWARD_BACK,
			ONCE
		}

		[Serializable]
		public class MoveTransform
		{
			public Transform transform;

			/// <summary>
			/// The duration of the leg between this waypoint and the next, in either direction; a
			/// LOOP wrap to 0 uses the last entry's time.
			/// </summary>
			public float time;
		}

		public GameObject moveObject;

		public MoveTransform[] moveTransform;

		private int activeMoveTarget;

		private MoveDirection activeMoveDirection;

		public MoveType moveType;

		private State state;

		private MoverTimer moverTimer_;

		/// <summary>
		/// The mover is created on first use and reused afterwards.
		/// </summary>
		private MoverTimer moverTimer
		{
			get
			{
				if (moverTimer_ == null)
				{
					moverTimer_ = MoverTimer.GetMover(base.gameObject, MoverTimer.TimeType.DeltaTime);
				}
				return moverTimer_;
			}
		}

		private void StartState(State _state)
		{
			state = _state;
			switch (state)
			{
			case State.IDLE:
				break;
			case State.USING:
				break;
			}
		}

		public bool Use()
		{
			if (moveTransform == null || moveTransform.Length <= 1 || moveObject == null)
			{
				return false;
			}
			float time = 0f;
			switch (moveType)
			{
			case MoveType.LOOP:
				// With 3 waypoints the targets run 1, 2, 0, 1…; the wrap to 0 takes the last
				// entry's time.
				activeMoveTarget = (activeMoveTarget + 1) % moveTransform.Length;
				activeMoveDirection = MoveDirection.FORWARD;
				if (activeMoveTarget == 0)
				{
					time = moveTransform[moveTransform.Length - 1].time;
				}
				else
				{
					time = moveTransform[activeMoveTarget - 1].time;
				}
				break;
			case MoveType.FORWARD_BACK:
				// With 3 waypoints the targets go 0 to 1, to 2, then back to 1, to 0, and then
				// forward to 1 again.
				if (activeMoveDirection == MoveDirection.FORWARD)
				{
					if (activeMoveTarget < moveTransform.Length - 1)
					{
						activeMoveTarget++;
						activeMoveDirection = MoveDirection.FORWARD;
						time = moveTransform[activeMoveTarget - 1].time;
					}
					else
					{
						activeMoveTarget = moveTransform.Length - 2;
						activeMoveDirection = MoveDirection.BACK;
						time = moveTransform[activeMoveTarget].time;
					}
				}
				else if (activeMoveTarget > 0)
				{
					activeMoveTarget--;
					activeMoveDirection = MoveDirection.BACK;
					time = moveTransform[activeMoveTarget].time;
				}
				else
				{
					activeMoveTarget = 1;
					activeMoveDirection = MoveDirection.FORWARD;
					time = moveTransform[activeMoveTarget - 1].time;
				}
				break;
			case MoveType.ONCE:
				if (activeMoveTarget < moveTransform.Length - 1)
				{
					activeMoveTarget++;
					activeMoveDirection = MoveDirection.FORWARD;
					time = moveTransform[activeMoveTarget - 1].time;
				}
				else
				{
					// At the end, ONCE refuses without changing state, so the switch falls back to
					// WAITING.
					return false;
				}
				break;
			}
			// The start and target poses are captured now, so the move begins from wherever the
			// object currently is.
			Transform targetTransform = moveTransform[activeMoveTarget].transform;
			Vector3 targetPosition = targetTransform.position;
			Quaternion targetRotation = targetTransform.rotation;
			Transform activeTransform = moveObject.transform;
			Vector3 activePosition = activeTransform.position;
			Quaternion activeRotation = activeTransform.rotation;
			StartState(State.USING);
			moverTimer.MoveTo(time, 0f, 1f, delegate
			{
				// Only the completion callback returns to IDLE.
				StartState(State.IDLE);
			}, delegate(float progress)
			{
				activeTransform.position = Vector3.Lerp(activePosition, targetPosition, progress);
				activeTransform.rotation = Quaternion.Slerp(activeRotation, targetRotation, progress);
			});
			return true;
		}

		/// <summary>
		/// This gates the switch's follow-up activation and becomes true only from the completion
		/// callback.
		/// </summary>
		public bool CanUse()
		{
			return state == State.IDLE;
		}
	}
}
