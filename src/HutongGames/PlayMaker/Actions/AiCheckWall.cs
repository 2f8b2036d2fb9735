/*
 * Runs one horizontal raycast for the AI-controlled character and branches the state machine on
 * the result, then finishes in the same frame. The AiController on the FSM's GameObject supplies
 * the character. The ray starts at the character's position raised by searchHeight and runs
 * distance units along the world z axis, hitting only layers in the character's
 * CheckKnockdownGround mask. A hit sends SuccessEvent and a miss sends FailureEvent; a missing
 * controller or character sends InvalidEvent.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Check If there is wall/obstacle absolute left or right of Ai Player (or relative forward/back) in distance")]
	public class AiCheckWall : FsmStateAction
	{
		[Tooltip("Wall Direction check: absolute (LEFT, RIGHT) or relative (FORWARD, BACK) or check if any direction is wall (ANY)")]
		public WallDirection direction;

		[Tooltip("There is wall in distance")]
		public FsmFloat distance;

		[Tooltip("Height on which to search wall relative to player position")]
		public FsmFloat searchHeight;

		[Tooltip("There is wall in distance")]
		[RequiredField]
		public FsmEvent SuccessEvent;

		[Tooltip("There is no wall in distance")]
		[RequiredField]
		public FsmEvent FailureEvent;

		[Tooltip("No Ai Player available")]
		public FsmEvent InvalidEvent;

		/// <summary>
		/// LEFT and RIGHT are fixed world directions along z, FORWARD and BACK follow the
		/// character's facing, and ANY tests both z directions.
		/// </summary>
		public enum WallDirection {
			FORWARD,
			BACK,
			LEFT,
			RIGHT,
			ANY
		}

		private AiController AiController;

		public override void Reset()
		{
			AiController = null;
			distance = 1;
			searchHeight = 0.1f;
		}

		/// <summary>
		/// Null events are skipped, so the optional InvalidEvent may stay unset and the action
		/// still finishes.
		/// </summary>
		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<AiController>();

			if (AiController != null)
			{
				GameCharacter Player = AiController.GetPlayer();
				
				if (Player)
				{
					if (direction == WallDirection.ANY) {
						// ANY casts toward +z first and, through the short-circuit ||, casts
						// toward -z only when the first ray misses; a hit in either direction
						// counts as success.
						if (
							Physics.Raycast(
								Player.transform.position + (Vector3.up * searchHeight.Value),  
								Vector3.forward,
								distance.Value,
								Player.CheckKnockdownGround
							)
							||
							Physics.Raycast(
								Player.transform.position + (Vector3.up * searchHeight.Value),  
								Vector3.back,
								distance.Value,
								Player.CheckKnockdownGround
							)						
						)
						{
							StartFsm(SuccessEvent);
						}
						else
						{
							StartFsm(FailureEvent);
						}
					}
					else
					{
						Vector3 _directionVector = Vector3.zero;

						switch (direction)
						{
							case WallDirection.RIGHT:
								_directionVector = Vector3.forward;
								break;

							case WallDirection.LEFT:
								_directionVector = Vector3.back;
								break;
							
							// Relative directions resolve against facing. Facing right, FORWARD is
							// +z and BACK is -z; facing left, the two swap.
							case WallDirection.FORWARD:
								_directionVector = Player.IsFacingRight() == true ? Vector3.forward : Vector3.back;
								break;

							case WallDirection.BACK:
								_directionVector = Player.IsFacingRight() == true ? Vector3.back : Vector3.forward;
								break;
						}

						if (
							Physics.Raycast(
								Player.transform.position + (Vector3.up * searchHeight.Value),  
								_directionVector,
								distance.Value,
								Player.CheckKnockdownGround
							)
						)
						{
							StartFsm(SuccessEvent);
						}
						else
						{
							StartFsm(FailureEvent);
						}
					}
				}
				else
				{
					StartFsm(InvalidEvent);
				}
			} else {
				StartFsm(InvalidEvent);
			}

			// Every branch reaches this call, so the action never stays active after OnEnter.
			Finish();
		}

	}
}
