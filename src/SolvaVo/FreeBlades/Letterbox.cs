/*
 * Draws up to four UI bars that cover whatever part of the screen lies outside the camera
 * viewport. The viewport is held as four normalized edges (0 to 1). On enable the bars take these
 * edges from MassVirtualCameraTarget.instance if it exists, or a full-screen viewport otherwise.
 * After that they follow the target's viewport-changed callback. UpdateLetterBox turns the edges
 * into anchor ranges for the bars. The static AspectRatio helper turns a CameraAspectRatio value
 * into a numeric width/height ratio; other camera code uses it too.
 */
using UnityEngine;
using SolvaVo.VirtualCamera;

namespace SolvaVo.FreeBlades
{
	public class Letterbox : MonoBehaviour
	{
		public const CameraAspectRatio minCameraAspectRatioDefault = CameraAspectRatio.Ratio_16_10;
		public const CameraAspectRatio maxCameraAspectRatioDefault = CameraAspectRatio.Ratio_21_9;

		/// <summary>
		/// Width divided by height for each named ratio; for example 16:10 is 1.6 and 21:9 is about
		/// 2.333.
		/// </summary>
		public const float CameraAspectRatio_5_4 = 5f/4f;
		public const float CameraAspectRatio_4_3 = 4f/3f;
		public const float CameraAspectRatio_3_2 = 3f/2f;
		public const float CameraAspectRatio_16_10 = 16f/10f;
		public const float CameraAspectRatio_16_9 = 16f/9f;
		public const float CameraAspectRatio_17_9 = 17f/9f;
		public const float CameraAspectRatio_18_9 = 18f/9f;
		public const float CameraAspectRatio_21_9 = 21f/9f;
		public const float CameraAspectRatio_32_9 = 32f/9f;

		public RectTransform letterBoxLeft;
		public RectTransform letterBoxRight;
		public RectTransform letterBoxUp;
		public RectTransform letterBoxDown;

		private RectTransform rectTransform_;

		// letterbox

		private float viewportXMin;
		private float viewportYMin;
		private float viewportXMax;
		private float viewportYMax;

		/// <summary>
		/// Maps an enum value to its width/height ratio. 18:9 returns the literal 2, which equals
		/// 18/9. Any value not listed falls to the default of 1, a square ratio.
		/// </summary>
		public static float AspectRatio(CameraAspectRatio cameraAspectRatio) {
			switch (cameraAspectRatio)
			{
			case CameraAspectRatio.Ratio_5_4:
				return CameraAspectRatio_5_4;
			case CameraAspectRatio.Ratio_4_3:
				return CameraAspectRatio_4_3;
			case CameraAspectRatio.Ratio_3_2:
				return CameraAspectRatio_3_2;
			case CameraAspectRatio.Ratio_16_10:
				return CameraAspectRatio_16_10;
			case CameraAspectRatio.Ratio_16_9:
				return CameraAspectRatio_16_9;
			case CameraAspectRatio.Ratio_17_9:
				return CameraAspectRatio_17_9;
			case CameraAspectRatio.Ratio_18_9:
				return 2f;
			case CameraAspectRatio.Ratio_21_9:
				return CameraAspectRatio_21_9;
			case CameraAspectRatio.Ratio_32_9:
				return CameraAspectRatio_32_9;
			default:
				return 1f;
			}
		}

		/// <summary>
		/// Looks up the RectTransform once and caches it; later reads reuse the cached component.
		/// </summary>
		protected RectTransform rectTransform {
			get {
				if (rectTransform_ == null)
				{
					rectTransform_ = GetComponent<RectTransform>();
				}
				return rectTransform_;
			}
		}

		/// <summary>
		/// The GameFlowFsm handlers are registered for the whole object lifetime, not just while
		/// enabled, and are removed in the matching calls in OnDestroy.
		/// </summary>
		private void Awake() {
			GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
			GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
			GameFlowFsm.RegisterActionResumeGame(ActionResumeGame);
			GameFlowFsm.RegisterActionPauseGame(ActionPauseGame);
		}

		private void OnDestroy() {
			GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
			GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
			GameFlowFsm.UnregisterActionResumeGame(ActionResumeGame);
			GameFlowFsm.UnregisterActionPauseGame(ActionPauseGame);
		}

		private void ActionLoadGame(bool restart) {
		}

		private void ActionLoadingStarted() {
			// A loading start is forwarded as a non-restart load.
			ActionLoadGame(false);
		}

		private void ActionPauseGame() {
		}

		private void ActionResumeGame() {
		}

		private void OnEnable() {
			// Stretches this rect over its whole parent (anchors 0..1, zero offsets), so bar
			// anchors are fractions of the full screen area.
			var rectTransform = this.rectTransform;
			rectTransform.anchorMin = Vector3.zero;
			rectTransform.anchorMax = Vector3.one;
			rectTransform.offsetMin = Vector3.zero;
			rectTransform.offsetMax = Vector3.zero;

			// Starts from a full viewport, so all four bars stay hidden when no camera target
			// instance exists.
			viewportXMin = 0f;
			viewportYMin = 0f;
			viewportXMax = 1f;
			viewportYMax = 1f;

			var o = MassVirtualCameraTarget.instance;
			if (o != null)
			{
				viewportXMin = o.viewportXMinCurrent;
				viewportYMin = o.viewportYMinCurrent;
				viewportXMax = o.viewportXMaxCurrent;
				viewportYMax = o.viewportYMaxCurrent;
			}

			// Draws once with the current edges before subscribing, so the bars are right even if
			// no change event arrives; OnDisable removes the same subscription.
			UpdateLetterBox();
			MassVirtualCameraTarget.RegisterViewportChangedAction(ViewportChangedAction);
		}

		private void OnDisable() {
			MassVirtualCameraTarget.UnregisterViewportChangedAction(ViewportChangedAction);
		}

		private void ViewportChangedAction(float xmin, float ymin, float xmax, float ymax) {
			// Uses exact float comparison, so UpdateLetterBox runs only when at least one edge
			// really moved.
			if (viewportXMin != xmin || viewportYMin != ymin || viewportXMax != xmax || viewportYMax != ymax) {
				viewportXMin = xmin;
				viewportYMin = ymin;
				viewportXMax = xmax;
				viewportYMax = ymax;

				UpdateLetterBox();
			}
		}

		/// <summary>
		/// Shows a bar only when the viewport leaves a gap on its side, and stretches it from the
		/// screen edge to the viewport edge along one axis. The other axis keeps the anchors set on
		/// the bar. Example: viewportXMin 0.171875 and viewportXMax 0.828125 give a left bar over
		/// 0..0.171875 and a right bar over 0.828125..1, with both vertical bars hidden.
		/// </summary>
		private void UpdateLetterBox() {
			if (viewportXMin > 0f) {
				MassUtils.SetActive(letterBoxLeft.gameObject, true);
				letterBoxLeft.anchorMin = new Vector2(0f, letterBoxLeft.anchorMin.y);
				letterBoxLeft.anchorMax = new Vector2(viewportXMin, letterBoxLeft.anchorMax.y);
			} else {
				MassUtils.SetActive(letterBoxLeft.gameObject, false);
			}

			if (viewportXMax < 1f) {
				MassUtils.SetActive(letterBoxRight.gameObject, true);
				letterBoxRight.anchorMin = new Vector2(viewportXMax, letterBoxRight.anchorMin.y);
				letterBoxRight.anchorMax = new Vector2(1f, letterBoxRight.anchorMax.y);
			} else {
				MassUtils.SetActive(letterBoxRight.gameObject, false);
			}

			// UI anchor y grows upward, so the lower edge viewportYMin drives the down bar and
			// viewportYMax drives the up bar.
			if (viewportYMin > 0f) {
				MassUtils.SetActive(letterBoxDown.gameObject, true);
				letterBoxDown.anchorMin = new Vector2(letterBoxDown.anchorMin.x, 0f);
				letterBoxDown.anchorMax = new Vector2(letterBoxDown.anchorMax.x, viewportYMin);
			} else {
				MassUtils.SetActive(letterBoxDown.gameObject, false);
			}

			if (viewportYMax < 1f) {
				MassUtils.SetActive(letterBoxUp.gameObject, true);
				letterBoxUp.anchorMin = new Vector2(letterBoxUp.anchorMin.x, viewportYMax);
				letterBoxUp.anchorMax = new Vector2(letterBoxUp.anchorMax.x, 1f);
			} else {
				MassUtils.SetActive(letterBoxUp.gameObject, false);
			}
		}
	}
}
