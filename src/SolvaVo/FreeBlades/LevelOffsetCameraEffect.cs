/*
 * A camera effect that moves a given transform to a point tied to the camera's view of the level
 * plane x = 0. On each update it casts the camera's forward ray onto that plane and offsets from
 * the hit along the camera's own axes. The effect counts as finished once the transform is gone.
 */
using UnityEngine;
using SolvaVo.VirtualCamera;

namespace SolvaVo.FreeBlades
{
	public class LevelOffsetCameraEffect : MassVirtualCameraEffect
	{
		private Vector3 offset;
		private Transform transform;

		public LevelOffsetCameraEffect(int priority, Transform transform, Vector3 offset) {
			this.priority = priority;
			this.transform = transform;
			this.offset = offset;
		}

		public override void DoUpdateForCamera(Camera camera, float time) {
			if (IsFinished()) {
				return;
			}

			var cameraTransform = camera.transform;

			var cameraPosition = cameraTransform.position; 
			var cameraDirection = cameraTransform.forward;
			var cameraUp = cameraTransform.up;
			var cameraRight = cameraTransform.right;

			// find intersect with plane

			var x = 0f;
			// Ray parameter for reaching x = 0: camera at (-20,0,0) looking along +x gives x = 20
			// and hits the origin. A zero x direction is divided by 0.0001 instead, which gives a
			// far-off point rather than a division by zero.
			if (cameraDirection.x != 0f)
			{
				x = -cameraPosition.x / cameraDirection.x;
			}
			else
			{
				x = -cameraPosition.x / 0.0001f;
			}
			var levelCenter = cameraPosition + x * cameraDirection;

			// offset.x moves along the view direction, offset.y along camera up and offset.z along
			// camera right.
			transform.position = levelCenter + offset.x * cameraDirection + offset.y * cameraUp + offset.z * cameraRight;
		}

		public override bool IsFinished()
		{
			// Unity's overloaded equality makes a destroyed transform compare equal to null, so
			// the effect ends when its object is destroyed.
			return transform == null;
		}
	}
}
