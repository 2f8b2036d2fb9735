/*
 * Receives light rays and finishes its puzzle item once it has been lit long enough. Every hit,
 * reflection or refraction restarts ON with the timer at zero but keeps the time lit so far. After
 * 1.5 s with no hit it drops to OFF, clearing the lit time and resetting the item.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class PuzzleLightSwitch : MonoBehaviour, LightRayHitInterface
	{
		public enum State
		{
			OFF,
			ON,
			DISABLED
		}

		[Range(0f, 1.5f)]
		public float timeOn = 0.2f;

		public const float TIME_OFF = 1.5f;

		public PuzzleItemBase puzzleItem;

		private State state;

		private float timer;

		private float timerOn;

		/// <summary>
		/// Leaves the hit unchanged, so the ray is recorded exactly as cast.
		/// </summary>
		public void LightRayHitModifyHit(LightSource lightSource, int activePartNumber, Vector3 origin, Vector3 end, Vector3 direction, Vector3 normal, out Vector3 originOut, out Vector3 endOut, out Vector3 directionOut, out Vector3 normalOut)
		{
			originOut = origin;
			endOut = end;
			directionOut = direction;
			normalOut = normal;
		}

		private void Update()
		{
			RunState(Time.smoothDeltaTime);
		}

		private void StartState(State _state)
		{
			timer = 0f;
			state = _state;
			switch (state)
			{
			case State.OFF:
				timerOn = 0f;
				if (puzzleItem != null)
				{
					puzzleItem.ResetItem();
				}
				break;
			case State.ON:
				break;
			case State.DISABLED:
				timerOn = 0f;
				break;
			}
		}

		private void RunState(float time)
		{
			timer += time;
			switch (state)
			{
			case State.OFF:
				break;
			case State.ON:
				timerOn += time;
				// The literal is TIME_OFF: the time since the last hit before the switch turns
				// off.
				if (timer > 1.5f)
				{
					StartState(State.OFF);
				}
				// With timeOn 0.2, the item finishes once more than 0.2 s of lit time has built up
				// and the last hit is within 0.1 s. This runs on every frame the condition holds.
				if (timerOn > timeOn && timer <= timeOn * 0.5f && puzzleItem != null)
				{
					puzzleItem.FinishItem();
				}
				break;
			case State.DISABLED:
				break;
			}
		}

		private void StartDisableAfterTime()
		{
		}

		private void LightHit(Vector3 position, Vector3 normal)
		{
			StartState(State.ON);
		}

		public void LightRayHit(LightSource lightSource, Vector3 position, Vector3 normal)
		{
			LightHit(position, normal);
		}

		public void LightRayReflection(LightSource lightSource, Vector3 position, Vector3 normal)
		{
			LightHit(position, normal);
		}

		public void LightRayRefraction(LightSource lightSource, Vector3 position, Vector3 normal)
		{
			LightHit(position, normal);
		}
	}
}
