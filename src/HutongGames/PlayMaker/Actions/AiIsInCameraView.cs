/*
 * Fires InsideEvent when the owner's game character projects into the gameplay camera's viewport,
 * otherwise OutsideEvent, then finishes on entry. A missing character component or a null camera
 * both count as outside, so one of the two events is attempted on every entry.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Zwraca czy jest w camera view")]
	public class AiIsInCameraView : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Event: jest postac w camera view")]
		public FsmEvent InsideEvent;

		[RequiredField]
		[Tooltip("Event: nie ma postaci w camera view")]
		public FsmEvent OutsideEvent;

		private SolvaVo.FreeBlades.GameCharacter GameCharacter;

		public override void Reset()
		{
			GameCharacter=null;
		}

		void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		bool IsInsideCameraView(SolvaVo.FreeBlades.GameCharacter gameCharacter)
		{
			var camera = SolvaVo.VirtualCamera.MassVirtualCameraTarget.gameplayCamera;
			if(camera == null)
				return false;
			Vector3 worldPosition = gameCharacter.GetPosition();
			// Viewport coordinates run from 0 to 1 across the visible screen and the bounds are
			// inclusive, so (1.0, 0.5) counts as inside while (1.01, 0.5) is outside.
			Vector3 viewportPosition = camera.WorldToViewportPoint(worldPosition);
			return viewportPosition.x >= 0f && viewportPosition.x <= 1f &&
				viewportPosition.y >= 0f && viewportPosition.y <= 1f;
		}

		public override void OnEnter()
		{
			GameCharacter=Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.GameCharacter>();
			if(GameCharacter!=null)
			{
				if(IsInsideCameraView(GameCharacter))
					StartFsm(InsideEvent);
				else
					StartFsm(OutsideEvent);
			}
			else
				StartFsm(OutsideEvent);
			Finish();
		}
	}
}
