/*
 * Base for UI components that recompute their RectTransform: Refresh runs on enable and on each
 * resolution change from MassPack, and the handler is removed on disable. ExecuteInEditMode makes
 * this run in the editor too.
 */
using UnityEngine;
using SolvaVo;

using UU = UnityEngine.UI;

// Resize or position this transform for some reason

namespace BrataDor.Utils
{
	[ExecuteInEditMode]
	[RequireComponent( typeof( RectTransform ) )]
	public abstract class RectTransformResizeBase : MonoBehaviour
	{
		protected abstract void Refresh();

		RectTransform rectTransform_ = null;
		protected RectTransform rectTransform
		{
			get
			{
				// Looked up once and reused; RequireComponent keeps it present.
				if ( rectTransform_ == null )
				{
					rectTransform_ = GetComponent<RectTransform>();
				}
				return rectTransform_;
			}
		}

		// Events
		private void OnEnable()
		{
			MassPack.AddEventResolutionChange( EventResolutionChange );
			Refresh();
		}

		private void OnDisable()
		{
			MassPack.RemoveEventResolutionChange( EventResolutionChange );
		}

		private void EventResolutionChange()
		{
			Refresh();
		}
	}
}
