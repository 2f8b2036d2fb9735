/*
 * Evades along the world z axis away from the target, or toward it when a wall lies within
 * wallDistance on the far side, then tracks the evade like the other evade actions: OnUpdate polls
 * IsEvadeActive, sends FinishedEvent and calls AiController.Run. FailedEvent fires and the action
 * finishes when both sides are blocked, the target is outside nearTargetArea, or StartEvade
 * refuses. After a successful start it may add a rotation buff, gated by rotateForward or
 * rotateBack.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Evade from target checking if is wall in evade direction.\nSo evade from enemy if no wall or through enemy if there is")]
	public class AiEvadeFromTarget : FsmStateAction
	{
		[Tooltip("odpala się gdy evade zostaje ukończony,\nw dowolny sposób, też np. po jego przerwaniu")]
		[RequiredField]
		public FsmEvent FinishedEvent = null;

		[Tooltip("odpala się gdy nie można zacząć evade, ze standardowych powodów lub braku miejsca?")]
		[RequiredField]
		public FsmEvent FailedEvent = null;

		[Tooltip("Area from target. FailedEvent if target not in area")]
		public FsmVector3 nearTargetArea;

		[Tooltip("There is wall in distance")]
		public FsmFloat wallDistance;

		[Tooltip("Height on which to search wall relative to player position")]
		public FsmFloat wallSearchHeight;

		[Tooltip("rotacja jak evade w kierunku targetu")]
		public FsmBool rotateForward = null;

		[Tooltip("rotacja jak evade w kierunku od targetu")]
		public FsmBool rotateBack = null;

		/// <summary>
		/// startTime, rotationTime, facingLeftType and facingRightType are copied unchanged into
		/// the rotation buff by StartRotateBuff.
		/// </summary>
		[Tooltip("Start Time")]
		public FsmFloat startTime = null;

		[Tooltip("Rotation Time")]
		public FsmFloat rotationTime = null;

		[Tooltip("Facing Left (10 - cw, 20 - ccw)")]
		public FsmInt facingLeftType = null;

		[Tooltip("Facing Right (10 - cw, 20 - ccw)")]
		public FsmInt facingRightType = null;

		private AiController AiController;

		public override void Reset()
		{
			FinishedEvent = null;
			FailedEvent = null;
			nearTargetArea = new Vector3(1, 1, 1);
			wallDistance = 1;
			wallSearchHeight = 0.1f;
		}

		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		/// <summary>
		/// Casts from the character's position raised by wallSearchHeight, over wallDistance units,
		/// against the CheckKnockdownGround layer mask; any hit counts as a wall.
		/// </summary>
		private bool IsWallInDirection(GameCharacter Player, Vector3 _directionVector)
		{
			return (
				Physics.Raycast(
					Player.transform.position + (Vector3.up * wallSearchHeight.Value),  
					_directionVector,
					wallDistance.Value,
					Player.CheckKnockdownGround
				)
			);
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<AiController>();

			if (AiController != null)
			{
				GameCharacter Player = AiController.GetPlayer();
				ITargetable Target = AiController.GetTarget();

				if (Player && Target != null)
				{
					if (AiController.IsNearTargetArea(nearTargetArea.Value)) {
						Vector3 pos = Player.transform.position;
						// Only z is compared because every evade here is along ±z. A target at
						// equal z takes the else branch, the same as one at lower z.
						if (Target.GetPosition().z > pos.z) { // target ahead
							if (! IsWallInDirection(Player, Vector3.back)) { // no wall behind, evade back
								// The rotation depends on facing. Evading -z while facing right
								// means facing the target, so it is a back evade. Facing left, the
								// character moves the way it looks, so it is a forward evade.
								if (AiController.StartEvade(Vector3.back)) {
									if (Player.IsFacingRight() == true) {
										RotateBackTarget(Player);
									} else {
										RotateForwardTarget(Player);
									}
								} else {
									StartFsm(FailedEvent);
									Finish();
								}
								return;
							} else { // wall behind, evade forward?
								if (
									! IsWallInDirection(Player, Vector3.forward) // sprawdzać czy nie jest ściana z przodu
								) {
									if (AiController.StartEvade(Vector3.forward)) {
										if (Player.IsFacingRight() == true) {
											RotateForwardTarget(Player);
										} else {
											RotateBackTarget(Player);
										}
									} else {
										StartFsm(FailedEvent);
										Finish();
									}
								} else { // jest wszędzie ściana, laska nie ma unika
									StartFsm(FailedEvent);
									Finish();
								}
							}
						} else { // target behind
							if (
								! IsWallInDirection(Player, Vector3.forward) // sprawdzać czy nie jest ściana z przodu
							) {
								// Here the target is at lower or equal z, so facing left means
								// facing the target, and a +z evade moves backward relative to it.
								// Facing right, the same move is a forward evade.
								if (AiController.StartEvade(Vector3.forward)) {
									if (Player.IsFacingRight() == false) {
										RotateBackTarget(Player);
									} else {
										RotateForwardTarget(Player);
									}
								} else {
									StartFsm(FailedEvent);
									Finish();
								}
							} else { // wall forward
								if (
									! IsWallInDirection(Player, Vector3.back) // sprawdzać czy nie jest ściana z tyłu
								) {
									if (AiController.StartEvade(Vector3.back)) {
										if (Player.IsFacingRight() == false) {
											RotateForwardTarget(Player);
										} else {
											RotateBackTarget(Player);
										}
									} else {
										StartFsm(FailedEvent);
										Finish();
									}
								} else {
									StartFsm(FailedEvent);
									Finish();
								}
							}
						}
					} else {
						StartFsm(FailedEvent);
						Finish();
					}
				}
				else
				{
					StartFsm(FailedEvent);
					Finish();
				}
			}
			else
			{
				StartFsm(FailedEvent);
				Finish();
			}
		}

		/// <summary>
		/// For BackEvade player looking at target
		/// </summary>
		/// <param name="gameCharacter"></param>
		private void RotateBackTarget(GameCharacter gameCharacter) {
			if (rotateBack.Value) {
				StartRotateBuff(gameCharacter);
			}
		}

		/// <summary>
		/// For ForwardEvade player looking at target
		/// </summary>
		/// <param name="gameCharacter"></param>
		private void RotateForwardTarget(GameCharacter gameCharacter) {
			if (rotateForward.Value) {
				StartRotateBuff(gameCharacter);
			}
		}

		/// <summary>
		/// Requests a buff through AddBuffCached and, when one is returned, writes the two times
		/// into its float slots and the two facing codes into its int slots. It then resets the
		/// timer to 0 and starts the buff. A null result simply skips the rotation.
		/// </summary>
		private void StartRotateBuff(GameCharacter gameCharacter) {
			BuffElement element = gameCharacter.buffComponent.AddBuffCached(81);
			if (element != null) {
				element.f[0] = startTime.Value;
				element.f[1] = rotationTime.Value;
				element.i[0] = facingLeftType.Value;
				element.i[1] = facingRightType.Value;
				element.SetTimer(0f);
				element.DoStart(gameCharacter);
			}

		}

		private void CheckEvadeProgress()
		{
			if (!AiController.IsEvadeActive())
			{
				StartFsm(FinishedEvent);
				
				Finish();
				return;
			}
		}

		public override void OnUpdate()
		{
			CheckEvadeProgress();

			// As in the other evade actions, Run executes even in the frame that sends
			// FinishedEvent.
			AiController.Run(Time.deltaTime);
		}

	}
}
