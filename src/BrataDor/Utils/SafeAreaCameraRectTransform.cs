/*
 * Fits the RectTransform to the part of the safe area that lies inside the outermost canvas
 * camera's viewport rect, expressed as anchors relative to that camera rect, whenever the base
 * class calls Refresh.
 */
using UnityEngine;
using SolvaVo;

namespace BrataDor.Utils
{
	// Set the RectTransform to the safe screen area.
	[ExecuteInEditMode]
	[RequireComponent( typeof( RectTransform ) )]
	public class SafeAreaCameraRectTransform : RectTransformResizeBase
	{
		Camera canvasCamera_ = null;

		Camera canvasCamera
		{
			get
			{
				if ( canvasCamera_ == null )
				{
					Canvas[] canvasComponents = GetComponentsInParent<Canvas>();	// include this gameObject
					if ( canvasComponents != null && canvasComponents.Length > 0 )
					{
						// GetComponentsInParent lists from this object outward, so the last entry
						// is the root canvas; the camera is searched again on each access while
						// still null.
						Canvas canvasComponent = canvasComponents[canvasComponents.Length - 1];	// get outermost canvas

						canvasCamera_ = canvasComponent.worldCamera;
					}
				}

				return canvasCamera_;
			}
		}

		protected override void Refresh()
		{
			Camera newCamera = canvasCamera;
			// Without a canvas camera the layout is left unchanged.
			if ( newCamera == null )
			{
				return;
			}

			RectTransform newRectTransform = rectTransform;
			Rect safeareaViewport = MassPack.GetSafeAreaViewportCached();

			Rect cameraRect = newCamera.rect;
			Vector2 cameraRectPosition = cameraRect.position;
			Vector2 cameraRectSize = cameraRect.size;
			Vector2 safeareaViewportPosition = safeareaViewport.position;
			Vector2 safeareaViewportSize = safeareaViewport.size;

			// Intersects the camera rect with the safe area in viewport units, then maps it into
			// the camera rect's 0 to 1 space; e.g. camera x 0.5 width 0.5 and safe area from x 0.6
			// give anchorMin.x (0.6 - 0.5) / 0.5 = 0.2.
			Vector2 safeareaViewportMinPosition = Vector2.Max( cameraRectPosition, safeareaViewportPosition );
			Vector2 safeareaViewportMaxPosition = Vector2.Min( cameraRectPosition + cameraRectSize, safeareaViewportPosition + safeareaViewportSize );

			Vector2 safeareaViewportMinPositionNormalized = ( safeareaViewportMinPosition - cameraRectPosition ) / cameraRectSize;
			Vector2 safeareaViewportMaxPositionNormalized = ( safeareaViewportMaxPosition - cameraRectPosition ) / cameraRectSize;
			
			newRectTransform.anchorMin = safeareaViewportMinPositionNormalized;
			newRectTransform.anchorMax = safeareaViewportMaxPositionNormalized;
			// Zero offsets make the rect span its anchors exactly.
			newRectTransform.offsetMin = Vector2.zero;
			newRectTransform.offsetMax = Vector2.zero;
		}
	}
}
