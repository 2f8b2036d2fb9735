/*
 * Drives a side-view fight camera that is blended in while GameManager reports a fight. A state
 * machine run from DoLateUpdate ramps fightWeight between 0 and 1 through delays and blends, and
 * Weight scales the base weight by it. DoUpdateForCamera returns early while the target weight is
 * zero. Otherwise it projects player and focus-target points from the current view onto the x = 0
 * plane, sizes and places the view with a deadzone, and clamps it to border colliders found by
 * raycasts. It then smooths cameraTargetTransform toward the result. The getter overrides report
 * that transform, the fixed field of view, the computed clip planes and the letterbox viewport.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using BrinoVel.Utils;
using UnityEngine.Events;
using System;
using SolvaVo.VirtualCamera;

namespace SolvaVo.FreeBlades
{
	public class FightVirtualCamera : MassVirtualCamera {
		/// <summary>
		/// Tags checked on colliders hit by the four border raycasts in DoUpdateForCamera. A hit on
		/// the CameraCollision layer without the matching tag is stepped past and the ray
		/// continues, so each direction stops only at its own tagged wall.
		/// </summary>
		private const string CAMERA_COLLISION_UP_TAG = "CameraCollisionUp";
		private const string CAMERA_COLLISION_DOWN_TAG = "CameraCollisionDown";
		private const string CAMERA_COLLISION_LEFT_TAG = "CameraCollisionLeft";
		private const string CAMERA_COLLISION_RIGHT_TAG = "CameraCollisionRight";

		/// <summary>
		/// Static, so every instance shares one mask. Each DoOnEnable rebuilds it from the
		/// CameraCollision layer, and the border raycasts use it to hit only that layer.
		/// </summary>
		private static int CameraCollitionLayerMask;

		private Vector3 targetPosition;
		/// <summary>
		/// Holds the camera's working pose. Each update reads its position and forward as the
		/// current view and writes the smoothed new position back. Position, Scale and
		/// RotationEulers report it.
		/// </summary>
		public Transform cameraTargetTransform;

		/// <summary>
		/// Each player's camera point is also projected after a shift of this much toward -z (and
		/// of targetOffsetRight toward +z), widening the tracked span on that side. With both at 0,
		/// the simpler loop without extra points is used.
		/// </summary>
		[Tooltip ("Ile kamera będzie widziała do tyłu we współrzędnych gry (powinien być większy lub równy 0)")]
		public float targetOffsetLeft = 0;
		[Tooltip ("Ile kamera będzie widziała do przodu we współrzędnych gry (powinien być większy lub równy 0)")]
		public float targetOffsetRight = 0;

		/// <summary>
		/// Height offset passed to GetCameraPosition and GetCameraFocus when sampling player and
		/// focus-target points.
		/// </summary>
		public float targetOffsetY = 1;

		/// <summary>
		/// Width and height of the visible area on the x = 0 plane, in world units. The active size
		/// moves from default toward max as the tracked span grows, using one shared factor for
		/// both axes.
		/// </summary>
		public float defaultCameraWidth = 10;
		public float defaultCameraHeight = 10;
		public float maxCameraWidth = 15;
		public float maxCameraHeight = 15;
		/// <summary>
		/// Screen aspect ratios outside this range are letterboxed (below min) or pillarboxed
		/// (above max) through the viewport values, and the camera then frames for the clamped
		/// ratio.
		/// </summary>
		public CameraAspectRatio minCameraAspectRatio2 = CameraAspectRatio.Ratio_16_10;
		public CameraAspectRatio maxCameraAspectRatio = CameraAspectRatio.Ratio_21_9;
		/// <summary>
		/// Pitch in degrees, applied with a -90 yaw in DoOnEnable. With that rotation, forward
		/// points along -x toward the x = 0 plane and screen right is +z, which is why left and
		/// right below mean -z and +z.
		/// </summary>
		public float defaultCameraAngle = 1.136f;
		/// <summary>
		/// Subtracted from the camera's distance to the x = 0 plane to get the clip planes. At
		/// distance 25 the defaults give near 15 and far 35, so about 10 units either side of the
		/// plane are drawn.
		/// </summary>
		public float defaultNearDistanceFromLevel = 10;
		public float defaultFarDistanceFromLevel = -10;
		private float activeCameraWidth;
		private float activeCameraHeight;

		[HideInInspector]
		public GameObject leftBorderObject;
		[HideInInspector]
		public GameObject rightBorderObject;
		[HideInInspector]
		public GameObject leftBorderOneWayTrigger;
		[HideInInspector]
		public GameObject rightBorderOneWayTrigger;
		/// <summary>
		/// Half of its x size is added to targetRadius as the margin in the multi-player edge
		/// check.
		/// </summary>
		public Vector3 borderObjectSize;
		/// <summary>
		/// When set, the next DoUpdateForCamera snaps cameraTargetTransform to the real camera and
		/// copies its clip planes before computing anything.
		/// </summary>
		bool resetOnFirstUpdate = false;

		/// <summary>
		/// Treated as the vertical field of view in degrees; the horizontal half-angle is derived
		/// from it and the aspect ratio.
		/// </summary>
		[Range (1, 179)]
		public float fieldOfView;

		/// <summary>
		/// Start positions are fractions of the current view width, measured from its left edge; a
		/// player beyond either line drags the camera. Their difference also scales the
		/// span-to-size mapping, so the two must differ.
		/// </summary>
		[Tooltip ("jak postać przekroczy tą pozycję idąc w lewo to kamera zaczyna podążać w lewo ala Mario")]
		[Range (0, 1)]
		public float deadzoneLeftStartPosition = 0.2f;

		[HideInInspector]
		[Tooltip ("chodzenie w lewo ala Mario maksymalne położenie, nieużywane")]
		[Range (0, 1)]
		public float deadzoneLeftEndPosition = 0.6f;

		[Tooltip ("jak postać przekroczy tą pozycję idąc w prawo to kamera zaczyna podążać w prawo ala Mario")]
		[Range (0, 1)]
		public float deadzoneRightStartPosition = 0.8f;

		[HideInInspector]
		[Tooltip ("chodzenie w prawo ala Mario maksymalne położenie, nieużywane")]
		[Range (0, 1)]
		public float deadzoneRightEndPosition = 0.4f;

		/// <summary>
		/// Passed to GetCameraFocus as the extra margin around focus targets.
		/// </summary>
		[Tooltip ("o tyle więcej widzi (w jednostkach Unity) na boki focusową postać plus promień jego collidera")]
		public float focusRadiusBorder = 0.2f;

		[HideInInspector]
		public float defaultDualForwardFocusLeftPosition = 0.33f;
		[HideInInspector]
		public float defaultDualForwardFocusRightPosition = 0.66f;
		[HideInInspector]
		public float defaultDualForwardFocusSpeed = 1;
		[HideInInspector]
		public float defaultDualForwardFocusTime = 0.25f;
		/// <summary>
		/// Smooth time and speed cap for the SmoothDamp step toward the computed camera position.
		/// </summary>
		[Tooltip ("Czas smooth kamery")]
		public float cameraSmoothTime = 0.075f;
		[Tooltip ("Maksymalna prędkość kamery")]
		public float cameraMaxSpeed = 4f;
		[HideInInspector]
		public float cameraStartAccelerationTime = 0.2f;
		[HideInInspector]
		public float cameraStopAccelerationTime = 0.5f;
		[HideInInspector]
		public float mainCameraTargetWeight = 4;
		[HideInInspector]
		public float defaultCameraTargetWeight = 1;
		/// <summary>
		/// Margin in world units used when deciding whether players touch the left or right edge of
		/// the current view.
		/// </summary>
		[Tooltip ("Promień targetów dla kamery, powoduje, że nie rozpychają się jak z obu stron będą blikso krawędzi")]
		public float targetRadius = 0.3f;
		/// <summary>
		/// Set through SetTargetWeight; while it is 0 or below, DoUpdateForCamera does nothing.
		/// </summary>
		float targetWeight;

		/// <summary>
		/// Returns the first player character, or null when GameManager reports none.
		/// </summary>
		private ITargetable GetCameraTarget () {
			ITargetable target;
			target = GameManager.GetFirstPlayerCharacter ();
			if (target != null) {
				return target;
			}
			return null;
		}

		/// <summary>
		/// Players that the view must contain; GetCameraFocusTargets returns the active enemies.
		/// </summary>
		private List<ITargetable> GetCameraTargets () {
			return GameManager.GetActivePlayerCharacters ();
		}

		private List<ITargetable> GetCameraFocusTargets () {
			return GameManager.GetActiveEnemyCharacters ();
		}

		public enum DeadzoneState {
			NONE,
			MOVING
		}

		/// <summary>
		/// Enters DISABLED so the fight weight is 0, builds the layer mask, resets pitch and yaw,
		/// and schedules a snap to the real camera on the next update.
		/// </summary>
		protected override void DoOnEnable () {
			base.DoOnEnable ();

			StartState (State.DISABLED);
			CameraCollitionLayerMask = 1 << LayerMask.NameToLayer ("CameraCollision");

			cameraTargetTransform.rotation = Quaternion.Euler (defaultCameraAngle, -90f, 0);

			resetOnFirstUpdate = true;
			AddSceneListeners ();
		}
		protected override void DoOnDisable () {
			base.DoOnDisable ();
			RemoveSceneListeners ();
		}

		/// <summary>
		/// Removes each SceneManager handler before adding it, so a second enable does not register
		/// SceneLoaded or SceneUnloaded twice.
		/// </summary>
		private void AddSceneListeners () {
			usePreviousBorders = false;

			SceneManager.sceneLoaded -= SceneLoaded;
			SceneManager.sceneUnloaded -= SceneUnloaded;
			SceneManager.sceneLoaded += SceneLoaded;
			SceneManager.sceneUnloaded += SceneUnloaded;
			SceneManagerExtension.RegisterActionSceneStartLoad (SceneStartLoad);
			SceneManagerExtension.RegisterActionSceneStartUnload (SceneStartUnload);
		}
		private void RemoveSceneListeners () {
			usePreviousBorders = false;

			SceneManager.sceneLoaded -= SceneLoaded;
			SceneManager.sceneUnloaded -= SceneUnloaded;
			SceneManagerExtension.UnregisterActionSceneStartLoad (SceneStartLoad);
			SceneManagerExtension.UnregisterActionSceneStartUnload (SceneStartUnload);
		}

		/// <summary>
		/// From the start of a scene load or unload until its completion, usePreviousBorders makes
		/// DoUpdateForCamera reuse the last raycast borders instead of casting new rays.
		/// </summary>
		private void SceneStartLoad (string sceneName, LoadSceneMode mode) {
			usePreviousBorders = true;
		}
		private void SceneLoaded (Scene scene, LoadSceneMode mode) {
			usePreviousBorders = false;
		}
		private void SceneStartUnload (Scene scene) {
			usePreviousBorders = true;
		}
		private void SceneUnloaded (Scene scene) {
			usePreviousBorders = false;
		}

		/// <summary>
		/// Copying the real camera's position gives the first frame a starting view to measure
		/// from. The deadzone, the edge check and the raycasts all start from
		/// cameraTargetTransform.
		/// </summary>
		private void ResetOnFirstUpdate (Camera camera) {
			if (resetOnFirstUpdate) {
				cameraTargetTransform.position = camera.transform.position;
				nearClipPlane = camera.nearClipPlane;
				farClipPlane = camera.farClipPlane;
				resetOnFirstUpdate = false;
			}
		}

		/// <summary>
		/// Resetting only schedules the snap; the work happens on the next DoUpdateForCamera.
		/// </summary>
		protected override void _ResetVirtualCamera () {
			resetOnFirstUpdate = true;
		}

		/// <summary>
		/// A weight of 0 also schedules a snap, so when the camera is weighted in again it starts
		/// from the real camera rather than from its own last pose.
		/// </summary>
		public override void SetTargetWeight (float weight) {
			targetWeight = weight;

			if (weight == 0) {
				resetOnFirstUpdate = true;
			}
		}

		public override bool IsBorderCamera () {
			return true;
		}

		/// <summary>
		/// Outside fights fightWeight is 0, so this camera contributes nothing whatever the base
		/// weight is.
		/// </summary>
		public override float Weight () {
			return fightWeight * base.Weight ();
		}

		/// <summary>
		/// Intersects the line from _cameraPosition through position with the plane x = 0. Example:
		/// camera (-10, 5, 0) and point (2, 1, 4) give t = -10 / -12 = 0.833, so y = 5 + 0.833 * (1
		/// - 5) = 1.67 and z = 0.833 * 4 = 3.33.
		/// </summary>
		private Vector3 GetPositionZero (Vector3 position, Vector3 _cameraPosition) {
			Vector3 r;
			float t;
			t = _cameraPosition.x / (_cameraPosition.x - position.x);
			r.x = 0;
			r.y = _cameraPosition.y + t * (position.y - _cameraPosition.y);
			r.z = _cameraPosition.z + t * (position.z - _cameraPosition.z);
			return r;
		}

		/// <summary>
		/// Blend cycle of the fight weight: DISABLED, a delay, a blend up, ENABLED at 1, a delay, a
		/// blend down, and back to DISABLED.
		/// </summary>
		public enum State {
			DISABLED,
			STARTING_DELAY,
			STARTING,
			ENABLED,
			ENDING_DELAY,
			ENDING
		}

		bool IsFighting () {
			return GameManager.IsFighting ();
		}

		State state;

		/// <summary>
		/// fightTimer counts seconds spent in the current state. startFightWeight is the weight
		/// when that state began, so a blend starts from wherever the weight was.
		/// </summary>
		float fightWeight;
		float fightTimer;
		float startFightWeight;

		[Header ("Show Fight Camera")]
		[Tooltip ("ile się blenduje kamera do wagi 1")]
		public float startTime = 0.1f;
		[Tooltip ("po jakim czasie od pojawienia się przeciwników zaczyna się blendować kamera do 1")]
		public float startTimeDelay = 0.2f;
		[Tooltip ("ile się blenduje kamera do wagi 0")]
		public float endTime = 0.1f;
		[Tooltip ("po jakim czasie od zniknięcia przeciwników zaczyna się blendować kamera do 0")]
		public float endTimeDelay = 1.0f;
		[Tooltip ("jaki blend wagi fighting")]
		public MassBlendType weightBlending = MassBlendType.EasyInOut;

		/// <summary>
		/// Entering a state resets the timer and records the starting weight. A state whose
		/// duration is 0 or less passes on at once by recursion. For example, with startTimeDelay
		/// and startTime both 0, entering STARTING_DELAY lands in ENABLED with weight 1 in the same
		/// call.
		/// </summary>
		private void StartState (State _state) {
			state = _state;
			fightTimer = 0;
			startFightWeight = fightWeight;

			switch (state) {
				case State.DISABLED: {
						fightWeight = 0;
						break;
					}
				case State.STARTING_DELAY: {
						if (startTimeDelay <= 0) StartState (State.STARTING);
						break;	
						}
				case State.STARTING: {
						if (startTime <= 0) StartState (State.ENABLED);
						break;
						}
				case State.ENABLED: {
						fightWeight = 1;
						break;
						}
				case State.ENDING_DELAY: {
						if (endTimeDelay <= 0) StartState (State.ENDING);
						break;
						}
				case State.ENDING: {
						if (endTime <= 0) StartState (State.DISABLED);
						break;
						}
			}
		}

		/// <summary>
		/// STARTING_DELAY falls back to DISABLED, and ENDING_DELAY back to ENABLED, when the fight
		/// state flips. STARTING and ENDING ignore the fight state and run until their timer ends.
		/// </summary>
		private void UpdateFightWeight (float time) {
			bool isFighting = IsFighting ();
			fightTimer += time;
			switch (state) {
				case State.DISABLED: {
						if (isFighting) StartState (State.STARTING_DELAY);
						break;
					}
				case State.STARTING_DELAY: {
						if (isFighting == false) {
							StartState (State.DISABLED);
							break;
						}
						if (fightTimer >= startTimeDelay) StartState (State.STARTING);
						break;
					}
				case State.STARTING: {
						// Blend progress is fightTimer / startTime. With startTime 0.1 and 0.05 s
						// elapsed, the blend is asked for the halfway point between
						// startFightWeight and 1.
						if (fightTimer >= startTime) StartState (State.ENABLED);
						else
							fightWeight = MassBlendTypeUtils.Blend (startFightWeight, 1, fightTimer / startTime, weightBlending);
						break;
					}
				case State.ENABLED: {
						if (isFighting == false) StartState (State.ENDING_DELAY);
						break;
					}
				case State.ENDING_DELAY: {
						if (isFighting == true) {
							StartState (State.ENABLED);
							break;
						}
						if (fightTimer >= endTimeDelay) StartState (State.ENDING);
						break;
					}
				case State.ENDING: {
						if (fightTimer >= endTime) StartState (State.DISABLED);
						else
							fightWeight = MassBlendTypeUtils.Blend (startFightWeight, 0, fightTimer / endTime, weightBlending);
						break;
					}
			}
		}

		/// <summary>
		/// The weight advances here once per late update, whether or not DoUpdateForCamera returns
		/// early.
		/// </summary>
		public override void DoLateUpdate (float time) {
			UpdateFightWeight (time);
		}

		/// <summary>
		/// Computed each update from the camera's distance to the x = 0 plane, and reported by
		/// NearClipPlane and FarClipPlane.
		/// </summary>
		float nearClipPlane;

		float farClipPlane;

		/// <summary>
		/// Normalized viewport rectangle; it is full screen unless the aspect ratio is outside the
		/// configured range.
		/// </summary>
		float viewportXMin;
		float viewportYMin;
		float viewportXMax;
		float viewportYMax;

		/// <summary>
		/// Projects players and focus targets onto the x = 0 plane, chooses view size and position,
		/// clamps the view to the level borders, fits it to the aspect ratio, then moves
		/// cameraTargetTransform one smoothed step. The early returns leave the transform where it
		/// was.
		/// </summary>
		public override void DoUpdateForCamera (Camera camera, float time) {
			if (targetWeight <= 0f) return;
			ResetOnFirstUpdate (camera);
			viewportXMin = 0;
			viewportYMin = 0;
			viewportXMax = 1;
			viewportYMax = 1;

			float aspectRatio = camera.aspect;
			float minAspectRatio2 = Letterbox.AspectRatio (minCameraAspectRatio2);
			float maxAspectRatio = Letterbox.AspectRatio (maxCameraAspectRatio);
			float targetFov = fieldOfView;
			// Letterbox example: a 4:3 screen (1.333) with a 16:10 minimum (1.6) gives newH =
			// 0.833. The viewport then runs from y 0.083 to 0.917, and targetFov shrinks so the
			// tangent of the vertical half-angle is scaled by 0.833.
			if (aspectRatio < minAspectRatio2) {
				float newH = aspectRatio / minAspectRatio2;
				viewportYMin = (1 - newH) * 0.5f;
				viewportYMax = viewportYMin + newH;
				aspectRatio = minAspectRatio2;
				targetFov = 2 * Mathf.Atan (newH * Mathf.Tan (0.017453292f * fieldOfView * 0.5f)) * Mathf.Rad2Deg;
			} else if (aspectRatio > maxAspectRatio) {
				// Pillarbox example: a 32:9 screen (3.556) with a 21:9 maximum (2.333) gives a
				// viewport width of 0.656 starting at x 0.172; the field of view is left as it is.
				float newH = (maxAspectRatio) / aspectRatio;
				viewportXMin = (1 - newH) * 0.5f;
				viewportXMax = viewportXMin + newH;
				aspectRatio = maxAspectRatio;
			}

			List<ITargetable> players = GetCameraTargets ();
			if (players.Count == 0) {
				return;
			}

			// Point where the current view's centre ray meets the x = 0 plane. It is the centre
			// for the deadzone, the focus range and the border raycasts.
			Vector3 forwardPosition = cameraTargetTransform.position;
			Vector3 forwardTarget = cameraTargetTransform.forward;
			float forwardT = -forwardPosition.x / forwardTarget.x;
			Vector3 forwardCameraLevel = forwardPosition + forwardT * forwardTarget;

			Quaternion cameraTargetRotation = cameraTargetTransform.rotation;


			// Half-angles in degrees: deltaFov is half the letterbox-adjusted vertical field, and
			// deltaFovX is half the horizontal field. With fieldOfView 60 and aspect 16:9, tan 30
			// = 0.577 times 1.778 gives deltaFovX = atan 1.026, about 45.7.
			float deltaFov = targetFov * 0.5f;
			float deltaFovX = Mathf.Atan (Mathf.Tan (fieldOfView * 0.5f * 0.017453292f) * aspectRatio) * Mathf.Rad2Deg;
			int playerIndex = 0;
			// cameraMinPosition collects the smallest projected z and y, and
			// cameraFocusMaxPosition the largest, starting from player 0. The z comparisons also
			// copy x, which is always 0 after projection.
			Vector3 cameraMinPosition = GetPositionZero (players[playerIndex].GetCameraPosition (targetOffsetY), forwardPosition);
			Vector3 targetCameraPosition = cameraMinPosition;
			Vector3 cameraFocusMaxPosition = cameraMinPosition;
			// With offsets, player 0's shifted points are added first, then the loop adds each
			// other player's own and shifted points.
			if (targetOffsetLeft != 0 || targetOffsetRight != 0) {
				Vector3 temp = players[playerIndex].GetCameraPosition (targetOffsetY);
				Vector3 ofL = targetOffsetLeft * Vector3.forward;
				Vector3 ofR = targetOffsetRight * Vector3.forward;
				Vector3 vec;
				if (targetOffsetLeft != 0) {
					vec = GetPositionZero (temp - ofL, forwardPosition);
					if (cameraMinPosition.z > vec.z) {
						cameraMinPosition.z = vec.z;
						cameraMinPosition.x = vec.x;
					}
					if (cameraFocusMaxPosition.z < vec.z) {
						cameraFocusMaxPosition.z = vec.z;
						cameraFocusMaxPosition.x = vec.x;
					}
					if (cameraMinPosition.y > vec.y) {
						cameraMinPosition.y = vec.y;
					}
					if (cameraFocusMaxPosition.y < vec.y) {
						cameraFocusMaxPosition.y = vec.y;
					}
				}
				if (targetOffsetRight != 0) {
					vec = GetPositionZero (temp + ofR, forwardPosition);
					if (cameraMinPosition.z > vec.z) {
						cameraMinPosition.z = vec.z;
						cameraMinPosition.x = vec.x;
					}
					if (cameraFocusMaxPosition.z < vec.z) {
						cameraFocusMaxPosition.z = vec.z;
						cameraFocusMaxPosition.x = vec.x;
					}
					if (cameraMinPosition.y > vec.y) {
						cameraMinPosition.y = vec.y;
					}
					if (cameraFocusMaxPosition.y < vec.y) {
						cameraFocusMaxPosition.y = vec.y;
					}
				}
				for (int i = 0; i < players.Count; i++) {
					if (i != playerIndex) {
						temp = players[i].GetCameraPosition (targetOffsetY);
						vec = GetPositionZero (temp, forwardPosition);
						if (cameraMinPosition.z > vec.z) {
							cameraMinPosition.z = vec.z;
							cameraMinPosition.x = vec.x;
						}
						if (cameraFocusMaxPosition.z < vec.z) {
							cameraFocusMaxPosition.z = vec.z;
							cameraFocusMaxPosition.x = vec.x;
						}
						if (cameraMinPosition.y > vec.y) {
							cameraMinPosition.y = vec.y;
						}
						if (cameraFocusMaxPosition.y < vec.y) {
							cameraFocusMaxPosition.y = vec.y;
						}

						if (targetOffsetLeft != 0) {
							vec = GetPositionZero (temp - ofL, forwardPosition);
							if (cameraMinPosition.z > vec.z) {
								cameraMinPosition.z = vec.z;
								cameraMinPosition.x = vec.x;
							}
							if (cameraFocusMaxPosition.z < vec.z) {
								cameraFocusMaxPosition.z = vec.z;
								cameraFocusMaxPosition.x = vec.x;
							}
							if (cameraMinPosition.y > vec.y) {
								cameraMinPosition.y = vec.y;
							}
							if (cameraFocusMaxPosition.y < vec.y) {
								cameraFocusMaxPosition.y = vec.y;
							}
						}
						if (targetOffsetRight != 0) {
							vec = GetPositionZero (temp + ofR, forwardPosition);
							if (cameraMinPosition.z > vec.z) {
								cameraMinPosition.z = vec.z;
								cameraMinPosition.x = vec.x;
							}
							if (cameraFocusMaxPosition.z < vec.z) {
								cameraFocusMaxPosition.z = vec.z;
								cameraFocusMaxPosition.x = vec.x;
							}
							if (cameraMinPosition.y > vec.y) {
								cameraMinPosition.y = vec.y;
							}
							if (cameraFocusMaxPosition.y < vec.y) {
								cameraFocusMaxPosition.y = vec.y;
							}
						}
					}
				}
			} else {
				// Without offsets, only each player's own projected point counts.
				for (int i = 0; i < players.Count; i++) {
					if (i != playerIndex) {
						Vector3 _cameraPosition = GetPositionZero (players[i].GetCameraPosition (targetOffsetY), forwardPosition);
						if (cameraMinPosition.z > _cameraPosition.z) {
							cameraMinPosition.z = _cameraPosition.z;
							cameraMinPosition.x = _cameraPosition.x;
						}
						if (cameraFocusMaxPosition.z < _cameraPosition.z) {
							cameraFocusMaxPosition.z = _cameraPosition.z;
							cameraFocusMaxPosition.x = _cameraPosition.x;
						}
						if (cameraMinPosition.y > _cameraPosition.y) {
							cameraMinPosition.y = _cameraPosition.y;
						}
						if (cameraFocusMaxPosition.y < _cameraPosition.y) {
							cameraFocusMaxPosition.y = _cameraPosition.y;
						}
					}
				}
			}

			// With two or more players, the leftmost point may lie within the margin of the
			// current view's left edge while the rightmost lies within it of the right edge. The
			// players are then pressing both sides, and the camera keeps its position for this
			// frame.
			bool fromBorders = false;
			if (players.Count > 1) {
				//sprawdza czy nie najeźdżamy na sąsiednie kamery niezależnie od położenia postaci niedaleko krawędzi planszy
				float targetRadiusTemp = targetRadius + borderObjectSize.x * 0.5f;
				bool cameraToLeft = false;
				// Left edge ray of the current frustum, turned by the horizontal half-angle and
				// intersected with x = 0, gives the left boundary z.
				Vector3 cameraDirBack = cameraTargetRotation * Quaternion.Euler (0, -deltaFovX, 0) * Vector3.forward;
				float cameraDirBackT = -forwardPosition.x / cameraDirBack.x;
				Vector3 cameraDirBackLevel = forwardPosition + cameraDirBackT * cameraDirBack;
				if (cameraMinPosition.z < cameraDirBackLevel.z + targetRadiusTemp) {
					cameraToLeft = true;
				}
				if (cameraToLeft) {
					bool cameraToRight = false;
					Vector3 cameraDirForward = cameraTargetRotation * Quaternion.Euler (0, deltaFovX, 0) * Vector3.forward;
					float cameraDirForwardT = -forwardPosition.x / cameraDirForward.x;
					Vector3 cameraDirForwardLevel = forwardPosition + cameraDirForwardT * cameraDirForward;
					if (cameraFocusMaxPosition.z > cameraDirForwardLevel.z - targetRadiusTemp) {
						cameraToRight = true;
					}

					//gdy najeżdżamy na sąsiednią kamerę na lewo i na prawo
					if (cameraToRight) {
						// Writing the unchanged position back leaves the camera and its clip
						// planes as they were.
						SetTargetCameraPosiiton (camera, cameraTargetTransform.transform.position);
						return;
					}
				}
			}

			Vector3 focusMinPosition;
			Vector3 focusMaxPosition;
			// When GameManager reports focus targets, their projected extent is widened
			// symmetrically around the current view centre.
			bool hasFocusTargets = GameManager.GetCameraFocus (targetOffsetY, focusRadiusBorder, out focusMinPosition, out focusMaxPosition);
			Vector3 cameraMin = cameraMinPosition;
			Vector3 cameraMax = cameraFocusMaxPosition;
			Vector3 cameraFocusMin = cameraMin;
			Vector3 cameraFocusMax = cameraMax;
			if (hasFocusTargets) {
				Vector3 minFocus = GetPositionZero (focusMinPosition, forwardPosition);
				Vector3 maxFocus = GetPositionZero (focusMaxPosition, forwardPosition);
				float centerFocusTargetZ = forwardCameraLevel.z;
				float centerFocusTargetY = forwardCameraLevel.y;
				float centerFocusTasrgetRange = 0;
				// Example: centre z 5 and focus z from 2 to 10 give a range of max(3, 5) = 5, so
				// the focus span becomes 0 to 10.
				centerFocusTasrgetRange = Mathf.Max (Mathf.Abs (centerFocusTargetZ - minFocus.z), centerFocusTasrgetRange);
				centerFocusTasrgetRange = Mathf.Max (Mathf.Abs (centerFocusTargetZ - maxFocus.z), centerFocusTasrgetRange);
				float centerFocusTasrgetHeight = 0;
				centerFocusTasrgetHeight = Mathf.Max (Mathf.Abs (centerFocusTargetY - minFocus.y), centerFocusTasrgetHeight);
				centerFocusTasrgetHeight = Mathf.Max (Mathf.Abs (centerFocusTargetY - maxFocus.y), centerFocusTasrgetHeight);

				if (cameraFocusMin.z > centerFocusTargetZ - centerFocusTasrgetRange)
					cameraFocusMin.z = centerFocusTargetZ - centerFocusTasrgetRange;
				if (cameraFocusMax.z < centerFocusTargetZ + centerFocusTasrgetRange)
					cameraFocusMax.z = centerFocusTargetZ + centerFocusTasrgetRange;

				if (cameraFocusMin.y > centerFocusTargetY - centerFocusTasrgetHeight)
					cameraFocusMin.y = centerFocusTargetY - centerFocusTasrgetHeight;
				if (cameraFocusMax.y < centerFocusTargetY + centerFocusTasrgetHeight)
					cameraFocusMax.y = centerFocusTargetY + centerFocusTasrgetHeight;
			}

			// The default size is shown for a span of d times it and the max size for a span of d
			// times max, linear in between, where d is the deadzone width fraction.
			activeCameraWidth = defaultCameraWidth;
			activeCameraHeight = defaultCameraHeight;
			float d = deadzoneRightStartPosition - deadzoneLeftStartPosition;
			float d2 = deadzoneRightStartPosition - deadzoneLeftStartPosition;
			float d3 = deadzoneRightStartPosition - deadzoneLeftStartPosition;
			float d4 = deadzoneRightStartPosition - deadzoneLeftStartPosition;

			float cameraLongCharacterZ = cameraMax.z - cameraMin.z;
			// With the defaults, d = 0.6, longX1 = 6 and longX2 = 9, giving slope 5 / 3 and
			// intercept 0. A player span of 6 then gives width 10, and a span of 9 gives 15. Focus
			// targets can only enlarge the width.
			float longX1 = defaultCameraWidth * d;
			float longX2 = maxCameraWidth * d2;
			float checkRagSize = (maxCameraWidth - defaultCameraWidth) / (longX2 - longX1);
			float rag = maxCameraWidth - checkRagSize * longX2;
			activeCameraWidth = checkRagSize * cameraLongCharacterZ + rag;
			if (hasFocusTargets) {
				activeCameraWidth = Mathf.Max (cameraFocusMax.z - cameraFocusMin.z, activeCameraWidth);
			}

			float cameraLongCharacterY = cameraMax.y - cameraMin.y;
			float longY1 = defaultCameraHeight * d3;
			float longY2 = maxCameraHeight * d4;
			float checkAgSize = (maxCameraHeight - defaultCameraHeight) / (longY2 - longY1);
			float ag = maxCameraHeight - checkAgSize * longY2;
			activeCameraHeight = checkAgSize * cameraLongCharacterY + ag;
			if (hasFocusTargets) {
				activeCameraHeight = Mathf.Max (cameraFocusMax.y - cameraFocusMin.y, activeCameraHeight);
			}

			// InverseLerp clamps each axis to 0..1, and the larger factor sets both, keeping width
			// and height in step. Example: width 12.5 gives dw 0.5 and height 5 gives dh 0, so
			// with the defaults both become 12.5.
			float dw = Mathf.InverseLerp (defaultCameraWidth, maxCameraWidth, activeCameraWidth);
			float dh = Mathf.InverseLerp (defaultCameraHeight, maxCameraHeight, activeCameraHeight);
			float maxD = Mathf.Max (dw, dh);
			activeCameraWidth = Mathf.Lerp (defaultCameraWidth, maxCameraWidth, maxD);
			activeCameraHeight = Mathf.Lerp (defaultCameraHeight, maxCameraHeight, maxD);

			// targetCameraPosition keeps player 0's projected y; only x and z are set from here.
			targetCameraPosition.x = 0;
			Vector3 cameraDirTargetLeft = cameraTargetRotation * Quaternion.Euler (0, -deltaFovX, 0) * Vector3.forward;
			float cameraDirTargetLeftT = -forwardPosition.x / cameraDirTargetLeft.x;
			Vector3 cameraLevelTargetLeft = forwardPosition + cameraDirTargetLeftT * cameraDirTargetLeft;

			Vector3 cameraDirTargetRight = cameraTargetRotation * Quaternion.Euler (0, deltaFovX, 0) * Vector3.forward;
			float cameraDirTargetRightT = -forwardPosition.x / cameraDirTargetRight.x;
			Vector3 cameraLevelTargetRight = forwardPosition + cameraDirTargetRightT * cameraDirTargetRight;
			// Current view width on the x = 0 plane, between the left and right frustum edge
			// points.
			float widthTemp = cameraLevelTargetRight.z - cameraLevelTargetLeft.z;

			// Deadzone lines sit at fractions of that width from the left edge. Width 20 centred
			// on z 0 gives lines at -6 and 6.
			float deadzoneWidthLeft = forwardCameraLevel.z + deadzoneLeftStartPosition * widthTemp - widthTemp * 0.5f;
			float deadzoneWidthRight = forwardCameraLevel.z + deadzoneRightStartPosition * widthTemp - widthTemp * 0.5f;

			//strefa deadzone
			float deadZone = 0f;
			float deadZoneW = deadZone * 2 + deadzoneWidthRight - deadzoneWidthLeft;
			// Players past both lines centre the camera on their span. If they are past only the
			// left line, the leftmost point lands on the left line of a same-width view (in the
			// example, z = min + 6); the right line works the same way. Otherwise the centre stays
			// put.
			if (cameraMinPosition.z <= deadzoneWidthLeft - deadZone && cameraFocusMaxPosition.z >= deadzoneWidthRight + deadZone) {
				targetCameraPosition.z = (cameraMinPosition.z + cameraFocusMaxPosition.z) * 0.5f;
			} else if (cameraMinPosition.z <= deadzoneWidthLeft - deadZone) {
				targetCameraPosition.z = cameraMinPosition.z + deadZoneW * 0.5f;
			} else if (cameraFocusMaxPosition.z >= deadzoneWidthRight + deadZone) {
				targetCameraPosition.z = cameraFocusMaxPosition.z - deadZoneW * 0.5f;
			} else {
				targetCameraPosition.z = forwardCameraLevel.z;
			}

			//ograniczenie pozycji kamerki, obrzeza stoja w miejscu na poziomie x = 0 droga Unity
			forwardT = -targetCameraPosition.x / forwardTarget.x;
			// x is 0 here, so forwardT is 0 and this point equals targetCameraPosition.
			Vector3 cameraPositionOnZeroCameraLevel = targetCameraPosition + forwardT * forwardTarget;

			// Distance back along forward at which half the active width fits the horizontal
			// half-angle. centerT takes the larger of the width and height distances so both fit.
			// Width 10 at 45 degrees needs 5 / tan 45 = 5.
			float forwardTanH = (0.5f * activeCameraWidth) / Mathf.Tan (deltaFovX * 0.017453292f);
			float forwardTanV = (0.5f * activeCameraHeight) / Mathf.Tan (deltaFov * 0.017453292f);
			float centerT = Mathf.Max (forwardTanH, forwardTanV);
			Vector3 targetCameraCenter = cameraPositionOnZeroCameraLevel - centerT * forwardTarget;

			//kamera ma właściwe położenie targetCameraCenter więc teraz
			//ograniczenie zakresu obserwacji tak aby nie pokazywał poza trasę
			float borderLeft = 0;
			float borderRight = 0;
			float borderUp = 0;
			float borderDown = 0;
			// Borders are cast from the current view centre; the cached values are reused while a
			// scene is loading or unloading.
			if (usePreviousBorders) {
				borderUp = previousUpBorder;
				borderDown = previousDownBorder;
				borderLeft = previousLeftBorder;
				borderRight = previousRightBorder;
			} else {
				// Each wall search casts up to 100 units on the CameraCollision layer. An untagged
				// hit restarts the cast 0.1 past the hit point, and no hit sets the border 100
				// units from the last start point.
				float maxDistance = 100;

				//gorna ściana
				Vector3 rayStart = forwardCameraLevel;
				bool rayLoop = true;
				RaycastHit hit;
				do {
					if (Physics.Raycast (rayStart, Vector3.up, out hit, maxDistance, CameraCollitionLayerMask, QueryTriggerInteraction.UseGlobal)) {
						if (hit.collider.CompareTag (CAMERA_COLLISION_UP_TAG)) {
							borderUp = hit.point.y;
							rayLoop = false;
						} else {
							rayStart = hit.point + 0.1f * Vector3.up;
						}
					} else {
						borderUp = rayStart.y + maxDistance;
						rayLoop = false;
					}
				} while (rayLoop);
				previousUpBorder = borderUp;

				//dolna ściana
				rayStart = forwardCameraLevel;
				rayLoop = true;
				do {
					if (Physics.Raycast (rayStart, Vector3.down, out hit, maxDistance, CameraCollitionLayerMask, QueryTriggerInteraction.UseGlobal)) {
						if (hit.collider.CompareTag (CAMERA_COLLISION_DOWN_TAG)) {
							borderDown = hit.point.y;
							rayLoop = false;
						} else {
							rayStart = hit.point + 0.1f * Vector3.down;
						}
					} else {
						borderDown = rayStart.y - maxDistance;
						rayLoop = false;
					}
				} while (rayLoop);
				previousDownBorder = borderDown;

				//lewa granica
				rayStart = forwardCameraLevel;
				rayLoop = true;
				do {
					if (Physics.Raycast (rayStart, Vector3.back, out hit, maxDistance, CameraCollitionLayerMask, QueryTriggerInteraction.UseGlobal)) {
						if (hit.collider.CompareTag (CAMERA_COLLISION_LEFT_TAG)) {
							borderLeft = hit.point.z;
							rayLoop = false;
						} else {
							rayStart = hit.point + 0.1f * Vector3.back;
						}
					} else {
						borderLeft = rayStart.z - maxDistance;
						rayLoop = false;
					}
				} while (rayLoop);
				previousLeftBorder = borderLeft;

				//prawa granica
				rayStart = forwardCameraLevel;
				rayLoop = true;
				do {
					if (Physics.Raycast (rayStart, Vector3.forward, out hit, maxDistance, CameraCollitionLayerMask, QueryTriggerInteraction.UseGlobal)) {
						if (hit.collider.CompareTag (CAMERA_COLLISION_RIGHT_TAG)) {
							borderRight = hit.point.z;
							rayLoop = false;
						} else {
							rayStart = hit.point + 0.1f * Vector3.forward;
						}
					} else {
						borderRight = rayStart.z + maxDistance;
						rayLoop = false;
					}
				} while (rayLoop);
				previousRightBorder = borderRight;
			}

			//gorna dolna granica
			Vector3 lefTopBorder = cameraTargetRotation * Quaternion.Euler (-deltaFov, 0, 0) * Vector3.forward;
			// Edge rays of the planned camera at targetCameraCenter are pitched by the vertical
			// half-angle for top and bottom and turned by the horizontal half-angle for left and
			// right. Each is intersected with x = 0 to give the midpoint of that side of the
			// visible rectangle.
			float lefTopBorderT = -targetCameraCenter.x / lefTopBorder.x;
			Vector3 borderRoundLT = targetCameraCenter + lefTopBorderT * lefTopBorder;
			Vector3 leftdownBorder = cameraTargetRotation * Quaternion.Euler (deltaFov, 0, 0) * Vector3.forward;
			float leftdownBorderT = -targetCameraCenter.x / leftdownBorder.x;
			Vector3 borderRoundLD = targetCameraCenter + leftdownBorderT * leftdownBorder;
			Vector3 leftBorder = cameraTargetRotation * Quaternion.Euler (0, -deltaFovX, 0) * Vector3.forward;
			float leftBorderT = -targetCameraCenter.x / leftBorder.x;
			Vector3 borderRoundLL = targetCameraCenter + leftBorderT * leftBorder;
			Vector3 rightBorder = cameraTargetRotation * Quaternion.Euler (0, deltaFovX, 0) * Vector3.forward;
			float rightBorderT = -targetCameraCenter.x / rightBorder.x;
			Vector3 borderRoundLR = targetCameraCenter + rightBorderT * rightBorder;

			//spojrz czy kamera nie wychodzi poza obszar i tak przerzuć punkty środkowe obszaru żeby się zgadzało
			//góra i dół jest 
			if (borderRoundLT.y - borderRoundLD.y > borderUp - borderDown) {
				borderRoundLD.y = borderDown;
				borderRoundLT.y = borderUp;
			} else if (borderRoundLD.y < borderDown) {
				borderRoundLT.y += borderDown - borderRoundLD.y;
				borderRoundLD.y = borderDown;
			} else if (borderRoundLT.y > borderUp) {
				borderRoundLD.y += borderUp - borderRoundLT.y;
				borderRoundLT.y = borderUp;
			}
			//lewa i prawa granica
			if (borderRoundLR.z - borderRoundLL.z > borderRight - borderLeft) {
				borderRoundLL.z = borderLeft;
				borderRoundLR.z = borderRight;
			} else if (borderRoundLL.z < borderLeft) {
				borderRoundLR.z += borderLeft - borderRoundLL.z;
				borderRoundLL.z = borderLeft;
			} else if (borderRoundLR.z > borderRight) {
				borderRoundLL.z += borderRight - borderRoundLR.z;
				borderRoundLR.z = borderRight;
			}

			// After clamping, the rectangle may no longer match the screen aspect. The side that
			// is too large is shrunk around the planned centre and kept inside the clamped band.
			float nhtDefaultHeigt = borderRoundLT.y - borderRoundLD.y;
			float nhtDefaultWidth = borderRoundLR.z - borderRoundLL.z;
			float nhtDefaultR = nhtDefaultWidth / nhtDefaultHeigt;

			// Example: width 16, height 10 and aspect 16 / 9. Since 1.6 is at most 1.778, the
			// height becomes 16 / 1.778 = 9 with spreadH 4.5, centred on the planned y and moved
			// to stay within the 10-unit band.
			if (nhtDefaultR <= aspectRatio) {
				float spreadH = 0.5f * nhtDefaultWidth / aspectRatio;
				float cameraY = (borderRoundLT.y + borderRoundLD.y) * 0.5f;
				float preY = cameraPositionOnZeroCameraLevel.y;
				if (preY + spreadH > cameraY + nhtDefaultHeigt * 0.5f) {
					preY = cameraY + nhtDefaultHeigt * 0.5f - spreadH;
				} else if (preY - spreadH < cameraY - nhtDefaultHeigt * 0.5f) {
					preY = cameraY - nhtDefaultHeigt * 0.5f + spreadH;
				}
				borderRoundLD.y = preY - spreadH;
				borderRoundLT.y = preY + spreadH;
			} else if (nhtDefaultR >= aspectRatio) {
				// Otherwise the width is cut to height times aspect, centred on the planned z and
				// kept inside the clamped width.
				float spreadW = nhtDefaultHeigt * aspectRatio * 0.5f;
				float cameraZ = (borderRoundLL.z + borderRoundLR.z) * 0.5f;
				float preZ = cameraPositionOnZeroCameraLevel.z;
				if (preZ + spreadW > cameraZ + nhtDefaultWidth * 0.5f) {
					preZ = cameraZ + nhtDefaultWidth * 0.5f - spreadW;
				} else if (preZ - spreadW < cameraZ - nhtDefaultWidth * 0.5f) {
					preZ = cameraZ - nhtDefaultWidth * 0.5f + spreadW;
				}
				borderRoundLL.z = preZ - spreadW;
				borderRoundLR.z = preZ + spreadW;
			}

			//KAMERA tak jak lewa i prawo
			borderRoundLD.z = borderRoundLT.z = (borderRoundLR.z + borderRoundLL.z) * 0.5f;

			//przesunięcie prostokąta tak aby był skierówany równolegle do głównej kamery i jego punkt centralny był wyznaczony przez promień postaci do płaszczyzny mappingu
			float DFOV_RATIO_FROM_H_FOV = (borderRoundLT.y - borderRoundLD.y) / (lefTopBorder.y - lefTopBorder.x * leftdownBorder.y / leftdownBorder.x);
			targetCameraCenter = borderRoundLT - DFOV_RATIO_FROM_H_FOV * lefTopBorder;

			// smoothVelocity is a local zeroed on each call, so each step is computed from rest;
			// the step is also capped by cameraMaxSpeed over time.
			Vector3 smoothVelocity = Vector3.zero;
			Vector3 intCamera = Vector3.SmoothDamp (forwardPosition, targetCameraCenter, ref smoothVelocity, cameraSmoothTime, cameraMaxSpeed, time);
			// Distance along forward from the new position to the x = 0 plane; near is floored at
			// 0.01 so it stays positive.
			forwardT = Mathf.Abs (-intCamera.x / forwardTarget.x);
			float tempT = forwardT - defaultNearDistanceFromLevel;
			if (tempT < 0.01f) tempT = 0.01f;
			nearClipPlane = tempT;
			tempT = forwardT - defaultFarDistanceFromLevel;
			farClipPlane = tempT;
			SetTargetCameraPosiiton (camera, intCamera);
			return;
		}

		/// <summary>
		/// Stores the new position on cameraTargetTransform, where Position reads it.
		/// </summary>
		void SetTargetCameraPosiiton (Camera _camera, Vector3 _interpolatedTarget) {
			cameraTargetTransform.transform.position = _interpolatedTarget;
		}

		/// <summary>
		/// These getters ignore the value passed in and return this camera's own state.
		/// </summary>
		public override float FieldOfView (float fieldOfView) {
			return this.fieldOfView;
		}

		public override float NearClipPlane (float nearClipPlane) {
			return this.nearClipPlane;
		}

		public override float FarClipPlane (float farClipPlane) {
			return this.farClipPlane;
		}

		public override Vector3 Position (Vector3 position) {
			return this.cameraTargetTransform.position;
		}

		public override Vector3 Scale (Vector3 scale) {
			return cameraTargetTransform.localScale;
		}

		public override Vector3 RotationEulers (Vector3 rotationEulers) {
			return cameraTargetTransform.rotation.eulerAngles;
		}

		public override float ViewportXMin (float viewportXMin) {
			return this.viewportXMin;
		}

		public override float ViewportYMin (float viewportYMin) {
			return this.viewportYMin;
		}

		public override float ViewportXMax (float viewportXMax) {
			return this.viewportXMax;
		}

		public override float ViewportYMax (float viewportYMax) {
			return this.viewportYMax;
		}

		/// <summary>
		/// Last raycast borders, written on each cast and read while the scene handlers have
		/// usePreviousBorders set.
		/// </summary>
		float previousLeftBorder;
		float previousRightBorder;
		float previousUpBorder;
		float previousDownBorder;
		bool usePreviousBorders = false;
	}
}
