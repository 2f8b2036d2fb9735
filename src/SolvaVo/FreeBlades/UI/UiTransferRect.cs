/*
 * Mirrors this RectTransform onto other RectTransforms, also in edit mode. Whenever its dimensions
 * change or it is enabled, each target copies the pivot, the size plus its SizeOffset, and the
 * anchored position, as its flags select, and then an optional layout group is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades.UI
{
	[ExecuteInEditMode]
	public class UiTransferRect : MonoBehaviour
	{
		[System.Serializable]
		public struct TargetRect
		{
			public RectTransform Target;

			public bool Pivot;
			public bool Size;
			public Vector2 SizeOffset;
			public bool Position;
		}

		public TargetRect[] Targets;
		public LayoutGroup RefreshLayout;

		void OnEnable()
		{
			OnRectTransformDimensionsChange();
		}

		void OnRectTransformDimensionsChange()
		{
			var SourceTransform = GetComponent<RectTransform>();
			for (int I = 0; I < Targets.Length; I++)
			{
				if (Targets[I].Pivot)
				{
					Targets[I].Target.pivot = SourceTransform.pivot;
				}
				if (Targets[I].Size)
				{
					Targets[I].Target.sizeDelta = SourceTransform.sizeDelta + Targets[I].SizeOffset;
				}
				if (Targets[I].Position)
				{
					Targets[I].Target.anchoredPosition = SourceTransform.anchoredPosition;
				}
			}
			if (RefreshLayout)
			{
				// Toggling the layout group and any fitter off and on makes them rebuild with the
				// new sizes.
				RefreshLayout.enabled = false;
				RefreshLayout.enabled = true;
				var csf = RefreshLayout.GetComponent<ContentSizeFitter>();
				if (csf)
				{
					csf.enabled = false;
					csf.enabled = true;
				}
			}
		}
	}
}
