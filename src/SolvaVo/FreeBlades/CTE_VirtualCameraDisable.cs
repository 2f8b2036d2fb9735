/*
 * Timeline event that fades a virtual camera's weight from its current value to 0 with the chosen
 * blend curve, then disables the camera when the length has passed. Init finds the
 * MassVirtualCamera on the timeline's game object, and a missing object or component ends the
 * event. A zero length, or any skip, disables the camera at once and leaves its weight at 1.
 */
using UnityEngine;
using SolvaVo.VirtualCamera;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_VirtualCameraDisable : CutsceneTimelineEvent
	{
		private GameObject gameObject;
		private MassVirtualCamera virtualCamera;
		private MassBlendType blend;
		private float startWeight;

		public CTE_VirtualCameraDisable(MassBlendType blend)
		{
			this.blend = blend;
		}

		public override void ResetEvent(GameObject ownerGameObject)
		{
			gameObject = null;
			virtualCamera = null;
		}

		public override string Info()
		{
			return "CTE_VirtualCameraDisable blend: " + blend;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
			if (Init(cutsceneTimeline, timeline))
			{
				return true;
			}
			if(length <= 0) {
				virtualCamera.enabled = false;
				virtualCamera.weight = 1.0f;
				return true;
			}

			// Remembered so that the fade runs from whatever weight the camera had, not from 1.
			startWeight = virtualCamera.weight;
			return length <= 0;
		}

		public override bool IsValid()
		{
			return gameObject != null && virtualCamera != null;
		}

		public override bool RunEvent(float _timer, float time)
		{
			// Example: with start 2, length 4 and a current time of 3, the timer is 1 and the
			// blend fraction is 0.25 from startWeight toward 0.
			timer = _timer - start;

			virtualCamera.weight = MassBlendTypeUtils.Blend(startWeight, 0f, timer / length, blend);
			if (timer >= length)
			{
				virtualCamera.enabled = false;
				return true;
			}

			return false;
		}

		private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
		{
			gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
			if (gameObject == null)
			{
				return true;
			}

			virtualCamera = gameObject.GetComponent<MassVirtualCamera>();
			if (virtualCamera == null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A skip before the start must first run Init to find the camera; a running event already
		/// holds it.
		/// </summary>
		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if(!IsRunning && Init(cutsceneTimeline, timeline) == true) {
				return true;
			}
			MassVirtualCameraTarget.ForceRefreshCamera();
			virtualCamera.enabled = false;
			virtualCamera.weight = 1.0f;
			MassVirtualCameraTarget.ForceRefreshCamera();
			return true;
		}
	}
}
