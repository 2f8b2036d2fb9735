/*
 * A camera effect that places a transform on the line from the camera to an offset point on the
 * level plane x = 0, but never farther than distance from the camera. The target point is the
 * forward-ray hit on that plane, shifted by offset along the camera's forward, up and right axes.
 * A distance of zero pins the transform to the camera itself. The effect is finished once the
 * transform is destroyed.
 */
using UnityEngine;
using SolvaVo.VirtualCamera;

namespace SolvaVo.FreeBlades
{
	public class LevelOffsetZoomCameraEffect : MassVirtualCameraEffect
	{
		private Vector3 offset;
		private float distance;
		private Transform transform;

		public LevelOffsetZoomCameraEffect(int priority, Transform transform, Vector3 offset, float distance) {
			this.priority = priority;
			this.transform = transform;
			this.offset = offset;
			this.distance = distance;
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

			var x = -cameraPosition.x / cameraDirection.x;
			// Same plane hit as the non-zoom effect, with the offset already applied; here a zero
			// x direction is not treated as a special case.
			var levelCenter = cameraPosition + x * cameraDirection + offset.x * cameraDirection + offset.y * cameraUp + offset.z * cameraRight;

			var toDelta = (cameraPosition - levelCenter).magnitude;
			// With zero distance, or with the point at the camera, the transform sits on the
			// camera.
			if (distance == 0f || toDelta == 0f)
			{
				transform.position = cameraPosition;
			}
			else
			{
				// Points within distance are used as they are.
				if (toDelta < distance)
				{
					transform.position = levelCenter;
				}
				else
				{
					// (levelCenter-cameraPosition) * scale = (distance, x, z)
					var scale = (distance / toDelta);
					// Example: the point is 30 units away and distance is 10, so scale is 1/3 and
					// the transform lands 10 units from the camera toward the point.
					transform.position = cameraPosition + (levelCenter - cameraPosition) * scale;
				}
			}
		}

		public override bool IsFinished()
		{
			return transform == null;
		}
	}
}
