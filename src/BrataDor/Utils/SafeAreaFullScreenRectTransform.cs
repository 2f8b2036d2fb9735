/*
 * Anchors the RectTransform to the cached safe area viewport rect with zero offsets, so it covers
 * that fraction of its parent; no camera rect is taken into account.
 */
using UnityEngine;
using SolvaVo;

namespace BrataDor.Utils
{
	// Resize the current transform to safe screen area.
	[ExecuteInEditMode]
	[RequireComponent( typeof( RectTransform ) )]
	public class SafeAreaFullScreenRectTransform : RectTransformResizeBase
	{
		protected override void Refresh()
		{
			RectTransform newRectTransform = rectTransform;
			Rect safeareaViewport = MassPack.GetSafeAreaViewportCached();

			Vector2 position = safeareaViewport.position;
			Vector2 position_max = position + safeareaViewport.size;

			newRectTransform.anchorMin = position;
			newRectTransform.anchorMax = position_max;
			newRectTransform.offsetMin = Vector2.zero;
			newRectTransform.offsetMax = Vector2.zero;
		}
	}
}
