/*
 * A virtual camera for a side-view level laid on the plane x = 0. Each update uses a fixed view
 * angle, which makes the camera look along -x with a small pitch. It frames a cameraWidth by
 * cameraHeight area around the target, clamps that frame to the level borders found by raycasts
 * against tagged colliders, and moves the camera so the frustum edges land on the clamped frame.
 * It also computes letterbox viewport edges when the screen aspect falls outside the allowed
 * range, and near/far clip planes a fixed distance either side of the plane. The overrides at the
 * end report these results to the base camera. Scene load and unload events switch the border
 * search to cached values while a transition is in progress.
 */
using SolvaVo.VirtualCamera;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolvaVo.FreeBlades
{
	public class LevelVirtualCamera : MassVirtualCamera
	{
		private const string CAMERA_COLLISION_UP_TAG = "CameraCollisionUp";
		private const string CAMERA_COLLISION_DOWN_TAG = "CameraCollisionDown";
		private const string CAMERA_COLLISION_LEFT_TAG = "CameraCollisionLeft";
		private const string CAMERA_COLLISION_RIGHT_TAG = "CameraCollisionRight";

		/// <summary>
		/// Bit mask of the "CameraCollision" layer, rebuilt on every enable; border raycasts hit
		/// only that layer.
		/// </summary>
		private static int CameraCollitionLayerMask;

		/// <summary>
		/// Size of the level area, in world units on the x = 0 plane, that the camera must fit in
		/// view.
		/// </summary>
		public float cameraWidth = 10f;
		public float cameraHeight = 10f;
		
		[Range(1f, 179f)]
		public float fieldOfView;

		public CameraAspectRatio minCameraAspectRatio2 = CameraAspectRatio.Ratio_16_10;
		public CameraAspectRatio maxCameraAspectRatio = CameraAspectRatio.Ratio_21_9;

		/// <summary>
		/// Pitch in degrees used in the fixed rotation Euler(defaultCameraAngle, -90, 0).
		/// </summary>
		public float defaultCameraAngle = 1.136f;

		/// <summary>
		/// Near and far clip planes are placed at the distance to the level minus these values; the
		/// default -10 puts the far plane 10 units beyond the level.
		/// </summary>
		public float defaultNearDistanceFromLevel = 10f;
		public float defaultFarDistanceFromLevel = -10f;

		public Transform target;
		public Vector3 targetOffset;

		private Vector3 targetPosition;

		private bool resetOnFirstUpdate;

		/// <summary>
		/// Borders from the last raycast pass, reused while usePreviousBorders is set.
		/// </summary>
		private float previousLeftBorder;
		private float previousRightBorder;
		private float previousUpBorder;
		private float previousDownBorder;

		/// <summary>
		/// True from the start of a scene load or unload until it completes; during that time
		/// raycasting is skipped and the cached borders are used.
		/// </summary>
		private bool usePreviousBorders;

		private float nearClipPlane;
		private float farClipPlane;

	    // letterbox

	    private float viewportXMin;
	    private float viewportYMin;
		private float viewportXMax;
		private float viewportYMax;
		
		protected override void DoOnEnable() {
			base.DoOnEnable();

			// NameToLayer returns a layer index, shifted here into a single-bit mask.
			CameraCollitionLayerMask = 1 << LayerMask.NameToLayer("CameraCollision");

			// Makes the next update copy the real camera's clip planes as initial values.
			resetOnFirstUpdate = true;

			AddSceneListeners();
		}

		protected override void DoOnDisable() {
			base.DoOnDisable();
		
			RemoveSceneListeners();
		}

		private void AddSceneListeners() {
			usePreviousBorders = false;
			// Removing each handler before adding it keeps the handlers from being subscribed
			// twice after repeated enables.
			SceneManager.sceneLoaded -= SceneLoaded;
			SceneManager.sceneUnloaded -= SceneUnloaded;
			SceneManager.sceneLoaded += SceneLoaded;
			SceneManager.sceneUnloaded += SceneUnloaded;
			SceneManagerExtension.RegisterActionSceneStartLoad(SceneStartLoad);
			SceneManagerExtension.RegisterActionSceneStartUnload(SceneStartUnload);
		}

		private void RemoveSceneListeners() {
			usePreviousBorders = false;
			SceneManager.sceneLoaded -= SceneLoaded;
			SceneManager.sceneUnloaded -= SceneUnloaded;
			SceneManagerExtension.UnregisterActionSceneStartLoad(SceneStartLoad);
			SceneManagerExtension.UnregisterActionSceneStartUnload(SceneStartUnload);
		}

		private void SceneStartLoad(string sceneName, LoadSceneMode mode) {
			usePreviousBorders = true;
		}

		private void SceneLoaded(Scene scene, LoadSceneMode mode) {
			usePreviousBorders = false;
		}

		private void SceneStartUnload(Scene scene) {
			usePreviousBorders = true;
		}

		private void SceneUnloaded(Scene scene) {
			usePreviousBorders = false;
		}
	
		/// <summary>
		/// Runs once per enable: it seeds nearClipPlane and farClipPlane from the camera. The
		/// update overwrites them whenever the view direction has a non-zero x.
		/// </summary>
		private void ResetOnFirstUpdate(Camera camera) {
			if (resetOnFirstUpdate) {
				nearClipPlane = camera.nearClipPlane;
				farClipPlane = camera.farClipPlane;
				resetOnFirstUpdate = false;
			}
		}

		public override void DoUpdateForCamera(Camera camera, float time) {
			// A camera with no weight leaves every stored value unchanged.
			if (weight <= 0f) {
				return;
			}

		    // letterbox

		    viewportXMin = 0f;
		    viewportYMin = 0f;
			viewportXMax = 1f;
			viewportYMax = 1f;

			var cameraAspect = camera.aspect;
			var minCameraAspect = Letterbox.AspectRatio(minCameraAspectRatio2);
			var maxCameraAspect = Letterbox.AspectRatio(maxCameraAspectRatio);

			var currentFOV = fieldOfView;

			// A screen narrower than the minimum ratio gets bars at top and bottom. Example: 4:3
			// (1.333) against 16:10 (1.6) gives viewportAspect 0.833, a viewport y range of
			// 0.083..0.917, and a frame computed as if at 1.6.
			if (cameraAspect < minCameraAspect)
			{
				var viewportAspect = (cameraAspect / minCameraAspect);
				viewportYMin = (1f - viewportAspect) * 0.5f;
				viewportYMax = viewportYMin + viewportAspect;
				cameraAspect = minCameraAspect;

				currentFOV = 2f * Mathf.Atan(viewportAspect * Mathf.Tan(Mathf.Deg2Rad * fieldOfView * 0.5f)) * Mathf.Rad2Deg;
			}
			else if (cameraAspect > maxCameraAspect) 
			{
				// A screen wider than the maximum ratio gets bars on the sides. Example: 32:9
				// (3.556) against 21:9 (2.333) gives viewportAspect 0.656 and a viewport x range
				// of 0.172..0.828.
				var viewportAspect = (maxCameraAspect / cameraAspect);
				viewportXMin = (1f - viewportAspect) * 0.5f;
				viewportXMax = viewportXMin + viewportAspect;
				cameraAspect = maxCameraAspect;
			}
			
			ResetOnFirstUpdate(camera);

			// Yaw -90 points forward along -x, toward the plane x = 0; camera right is then +z and
			// up is close to +y.
			transform.rotation = Quaternion.Euler(defaultCameraAngle, -90, 0);

			var cameraPosition = transform.position;
			var cameraDirection = transform.forward;
			var x = -cameraPosition.x / cameraDirection.x;
			// Where the current view ray meets the level plane; the border raycasts start from
			// here.
			var levelCenter = cameraPosition + x * cameraDirection;

			var cameraRotation = transform.rotation;

			// Half of the vertical field of view, and the matching half horizontal angle for the
			// (possibly clamped) aspect, both in degrees.
			var currentFOVVertical = fieldOfView * 0.5f;
			var currentFOVHorizontal = Mathf.Atan(Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * cameraAspect) * Mathf.Rad2Deg;

			if (target == null)
			{
				targetPosition = Vector3.zero;
			}
			else
			{
				targetPosition = target.position;
			}

			targetPosition += targetOffset;

			// Projects the target along the view direction onto x = 0, so the frame is centred
			// where the target appears on the level.
			x = -targetPosition.x / cameraDirection.x;
			var targetCenter = targetPosition + x * cameraDirection;

			// Distance needed to fit the width and the height. The larger one makes both fit.
			// Example: fieldOfView 60 at 16:9 with a 10 by 10 area gives 4.87 and 8.66, so the
			// camera backs off 8.66.
			var distanceHorizontal = 0.5f * cameraWidth / Mathf.Tan(currentFOVHorizontal * Mathf.Deg2Rad);
			var distanceVertical = 0.5f * cameraHeight / Mathf.Tan(currentFOVVertical * Mathf.Deg2Rad);

			var distance = Mathf.Max(distanceHorizontal, distanceVertical);
			var newCameraPosition = targetCenter - distance * cameraDirection;

			var defaultUpBorder = 0f;
			var defaultDownBorder = 0f;
			var defaultLeftBorder = 0f;
			var defaultRightBorder = 0f;

			// Finds the level limits: y for up/down and z for left (-z) and right (+z).
			if (usePreviousBorders) {
				defaultUpBorder = previousUpBorder;
				defaultDownBorder = previousDownBorder;
				defaultLeftBorder = previousLeftBorder;
				defaultRightBorder = previousRightBorder;
			} else {
				var distanceToBorder = 100f;

				// Up Border

				var loop = true;

				var o = levelCenter;
				loop = true;

				// Casts up to 100 units on the collision layer. A hit on a collider without the Up
				// tag is stepped past by 0.1 and cast again. When nothing is hit, the border sits
				// 100 units beyond the last origin. The other three directions follow the same
				// pattern with their own tag and axis.
				do {
					if (Physics.Raycast(o, Vector3.up, out var hit, distanceToBorder, CameraCollitionLayerMask)) 
					{
						if (hit.collider.CompareTag(CAMERA_COLLISION_UP_TAG)) 
						{
							defaultUpBorder = hit.point.y;
							loop = false;
						} else {
							o = hit.point + 0.1f * Vector3.up;
						}
					} else {
						defaultUpBorder = o.y + distanceToBorder;
						loop = false;
					}
				} while (loop);

				// Cached so a later update during a scene transition can reuse it.
				previousUpBorder = defaultUpBorder;

				// Down Border
				o = levelCenter;
				loop = true;
				do {
					if (Physics.Raycast(o, Vector3.down, out var hit, distanceToBorder, CameraCollitionLayerMask)) 
					{
						if (hit.collider.CompareTag(CAMERA_COLLISION_DOWN_TAG)) 
						{
							defaultDownBorder = hit.point.y;
							loop = false;
						} else {
							o = hit.point + 0.1f * Vector3.down;
						}
					} else {
						defaultDownBorder = o.y - distanceToBorder;
						loop = false;
					}
				} while (loop);

				previousDownBorder = defaultDownBorder;

				// Left Border
				o = levelCenter;
				loop = true;
				do {
					if (Physics.Raycast(o, Vector3.back, out var hit, distanceToBorder, CameraCollitionLayerMask)) 
					{
						if (hit.collider.CompareTag(CAMERA_COLLISION_LEFT_TAG)) 
						{
							defaultLeftBorder = hit.point.z;
							loop = false;
						} else {
							o = hit.point + 0.1f * Vector3.back;
						}
					} else {
						defaultLeftBorder = o.z - distanceToBorder;
						loop = false;
					}
				} while (loop);

				previousLeftBorder = defaultLeftBorder;

				// Right Border
				o = levelCenter;
				loop = true;
				do {
					if (Physics.Raycast(o, Vector3.forward, out var hit, distanceToBorder, CameraCollitionLayerMask)) 
					{
						if (hit.collider.CompareTag(CAMERA_COLLISION_RIGHT_TAG)) 
						{
							defaultRightBorder = hit.point.z;
							loop = false;
						} else {
							o = hit.point + 0.1f * Vector3.forward;
						}
					} else {
						defaultRightBorder = o.z + distanceToBorder;
						loop = false;
					}
				} while (loop);

				previousRightBorder = defaultRightBorder;
			}

			// East (or West) Border
			var eastDirection = cameraRotation * Quaternion.Euler(-currentFOVVertical, 0f, 0f) * Vector3.forward;
			var x1 = -newCameraPosition.x / eastDirection.x;
			var eastBorder = newCameraPosition + x1 * eastDirection;

			var westDirection = cameraRotation * Quaternion.Euler(currentFOVVertical, 0f, 0f) * Vector3.forward;
			var x2 = -newCameraPosition.x / westDirection.x;
			var westBorder = newCameraPosition + x2 * westDirection;

			// Up (or Down) Border
			var direction = cameraRotation * Quaternion.Euler(0f, -currentFOVHorizontal, 0f) * Vector3.forward;
			var y1 = -newCameraPosition.x / direction.x;
			var upBorder = newCameraPosition + y1 * direction;

			direction = cameraRotation * Quaternion.Euler(0f, currentFOVHorizontal, 0f) * Vector3.forward;
			var y2 = -newCameraPosition.x / direction.x;
			var downBorder = newCameraPosition + y2 * direction;

			// If the visible height is larger than the level height, the frame is pinned to both
			// borders. Otherwise it slides by the overshoot so it stays inside them, keeping its
			// height.
			if (eastBorder.y - westBorder.y > defaultUpBorder - defaultDownBorder) {
				westBorder.y = defaultDownBorder;
				eastBorder.y = defaultUpBorder;
			} else if (westBorder.y < defaultDownBorder) {
				eastBorder.y += defaultDownBorder - westBorder.y;
				westBorder.y = defaultDownBorder;
			} else if (eastBorder.y > defaultUpBorder) {
				westBorder.y += defaultUpBorder - eastBorder.y;
				eastBorder.y = defaultUpBorder;
			}

			// Same clamping for the horizontal span against the left and right borders.
			if (downBorder.z - upBorder.z > defaultRightBorder - defaultLeftBorder) {
				upBorder.z = defaultLeftBorder;
				downBorder.z = defaultRightBorder;
			} else if (upBorder.z < defaultLeftBorder) {
				downBorder.z += defaultLeftBorder - upBorder.z;
				upBorder.z = defaultLeftBorder;
			} else if (downBorder.z > defaultRightBorder) {
				upBorder.z += defaultRightBorder - downBorder.z;
				downBorder.z = defaultRightBorder;
			}

			var differenceY = eastBorder.y - westBorder.y;
			var differenceZ = downBorder.z - upBorder.z;

			// Width/height ratio of the clamped frame; clamping can make it differ from the
			// screen's.
			var changedCameraAspect = differenceZ / differenceY;

			// The frame is too tall for the aspect, so its height shrinks to differenceZ /
			// cameraAspect. It is centred on the target's y and then pushed back inside the
			// clamped y range. Example: a z span of 16 at aspect 1.6 gives a height of 10, so
			// differenceZhalf is 5.
			if (changedCameraAspect <= cameraAspect) {
				var differenceZhalf = differenceZ * 0.5f / cameraAspect;

				var bottom = targetCenter.y;
				var newBottom = (eastBorder.y + westBorder.y) * 0.5f;

				if (bottom + differenceZhalf > newBottom + differenceY * 0.5f) {
					bottom = newBottom + differenceY * 0.5f - differenceZhalf;
				} else if (bottom - differenceZhalf < newBottom - differenceY * 0.5f) {
					bottom = newBottom - differenceY * 0.5f + differenceZhalf;
				}

				westBorder.y = bottom - differenceZhalf;
				eastBorder.y = bottom + differenceZhalf;
			} else if (changedCameraAspect > cameraAspect) {
				var differenceHalf = differenceY * cameraAspect * 0.5f;

				var left = targetCenter.z;
				var newLeft = (downBorder.z + upBorder.z) * 0.5f;

				if (left + differenceHalf > newLeft + differenceZ * 0.5f) {
					left = newLeft + differenceZ * 0.5f - differenceHalf;
				} else if (left - differenceHalf < newLeft - differenceZ * 0.5f) {
					left = newLeft - differenceZ * 0.5f + differenceHalf;
				}

				upBorder.z = left - differenceHalf;
				downBorder.z = left + differenceHalf;
			}

			// Both vertical edge points share the frame's middle z, so the camera is found centred
			// between the side borders.
			eastBorder.z = (upBorder.z + downBorder.z) * 0.5f;
			westBorder.z = (upBorder.z + downBorder.z) * 0.5f;

			// Solves for the point from which the top-edge ray reaches eastBorder and the
			// bottom-edge ray reaches westBorder, matching both x and y. The result is the camera
			// position whose frustum exactly covers the clamped frame.
			var xPos = (eastBorder.y - westBorder.y) / (eastDirection.y - eastDirection.x * westDirection.y / westDirection.x);
			var centerPos = eastBorder - xPos * eastDirection;
			if (cameraDirection.x != 0f) 
			{
				Vector3 targetCameraPosition = centerPos;

				// Length of the view ray from that position to the level plane.
				var distanceToLevel = Mathf.Abs(-targetCameraPosition.x / cameraDirection.x);

				// Example: a distance of 30 with the defaults gives near 20 and far 40. Near never
				// drops below 0.01.
				var newNearClipPlane = distanceToLevel - defaultNearDistanceFromLevel;
				if (newNearClipPlane < 0.01f)
				{
					newNearClipPlane = 0.01f;
				}

				nearClipPlane = newNearClipPlane;

				var newFarClipPlane = distanceToLevel - defaultFarDistanceFromLevel;

				farClipPlane = newFarClipPlane;

				transform.position = targetCameraPosition;
			}
		}

		/// <summary>
		/// The overrides below ignore the incoming value and return this camera's own state. The
		/// field of view is the configured one, not the adjusted horizontal angle.
		/// </summary>
		public override float FieldOfView(float fieldOfView) {
			return this.fieldOfView;
		}

		public override float NearClipPlane(float nearClipPlane) {
			return this.nearClipPlane;
		}

		public override float FarClipPlane(float farClipPlane) {
			return this.farClipPlane;
		}

		public override Vector3 Position(Vector3 position) {
			return transform.position;
		}

		public override Vector3 Scale(Vector3 scale) {
			return transform.localScale;
		}

		public override Vector3 RotationEulers(Vector3 rotationEulers) {
			return transform.rotation.eulerAngles;
		}

		/// <summary>
		/// Letterbox edges computed in DoUpdateForCamera, 0..1 with full screen as 0,0,1,1.
		/// </summary>
		public override float ViewportXMin(float viewportXMin) {
			return this.viewportXMin;
		}

		public override float ViewportYMin(float viewportYMin) {
			return this.viewportYMin;
		}

		public override float ViewportXMax(float viewportXMax) {
			return this.viewportXMax;
		}

		public override float ViewportYMax(float viewportYMax) {
			return this.viewportYMax;
		}
	}
}
