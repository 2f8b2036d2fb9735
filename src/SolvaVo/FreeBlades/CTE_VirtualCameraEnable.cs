/*
 * Timeline event that enables a virtual camera and fades its weight up to 1 over the event length
 * with the chosen blend. StartEvent looks up the MassVirtualCamera itself, and only the skip path
 * calls Init; a missing object or component ends the event. A disabled camera fades from weight 0,
 * and an already enabled one fades from its current weight. A zero length, or a skip, jumps
 * straight to enabled with weight 1.
 */
using UnityEngine;
using SolvaVo.VirtualCamera;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
	public class CTE_VirtualCameraEnable : CutsceneTimelineEvent
	{
		private GameObject gameObject;
		private MassVirtualCamera virtualCamera;
		private MassBlendType blend;
		private float startWeight;

		public CTE_VirtualCameraEnable(MassBlendType blend)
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
			return "CTE_VirtualCameraEnable blend: " + blend;
		}

		public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
		{
			ResetTimer(start, length);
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

			// Zeroing the weight before enabling makes a disabled camera fade in from nothing,
			// instead of showing at a leftover weight.
			if(!virtualCamera.enabled) {
				virtualCamera.weight = 0f;
			}

			virtualCamera.enabled = true;

			if(length <= 0) {
				virtualCamera.weight = 1.0f;
				return true;
			}

			startWeight = virtualCamera.weight;
			return length <= 0;
		}

		public override bool IsValid()
		{
			return gameObject != null && virtualCamera != null;
		}

		public override bool RunEvent(float _timer, float time)
		{
			timer = _timer - start;
			virtualCamera.weight = MassBlendTypeUtils.Blend(startWeight, 1f, timer / length, blend);

			// Nothing happens on completion, because the camera was already enabled at start.
			return timer >= length;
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

		public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
		{
			if(!IsRunning && Init(cutsceneTimeline, timeline) == true) {
				return true;
			}

			MassVirtualCameraTarget.ForceRefreshCamera();
			virtualCamera.enabled = true;
			virtualCamera.weight = 1.0f;
			MassVirtualCameraTarget.ForceRefreshCamera();
			return true;
		}
	}
}
