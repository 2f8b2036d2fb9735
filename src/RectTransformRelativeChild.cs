/*
 * Registers a RectTransform with a RectTransformRelativeParent. While it sits under some other
 * transform, UpdateRectTransformFromParent copies the parent's anchoredPosition3D onto it.
 * Disabling unregisters it and moves it back under rectTransformParent.
 */
using UnityEngine;

public class RectTransformRelativeChild : MonoBehaviour
{
	public RectTransformRelativeParent rectTransformParent;

	private RectTransform rectTransform_;
	/// <summary>
	/// Looks up the RectTransform on first access and caches it.
	/// </summary>
	public RectTransform rectTransform
	{
		get {
			if (rectTransform_  == null) {
				rectTransform_ = GetComponent<RectTransform>();
			}
			return rectTransform_;
		}
	}
	private bool isConnectedToParent;

	public void OnEnable()
	{	
		if (rectTransformParent) {
			RefreshParentConnection();
			rectTransformParent.Register(this);
		}
	}

	public void OnDisable()
	{
		if (rectTransformParent) {
			rectTransformParent.Unregister(this);
			ResetParent();
		}
	}

	public void OnTransformParentChanged()
	{
		RefreshParentConnection();
	}

	private void RefreshParentConnection()
	{
		if (rectTransformParent) {
			// Connected means this transform's direct parent is the registered parent's transform.
			isConnectedToParent = rectTransformParent.transform == transform.parent;
		} else {
			isConnectedToParent = false;
		}
	}

	public void ResetParent()
	{
		// Reparents only when detached and a parent is assigned.
		if (isConnectedToParent == false && rectTransformParent) {
			transform.parent = rectTransformParent.transform;
			isConnectedToParent = true;
		}
	}

	public void UpdateRectTransformFromParent(RectTransformRelativeParent parent)
	{
		// Children still under the parent skip the copy; only detached ones follow its position.
		if (isConnectedToParent) {
			return;
		}
		RectTransform parentRectTransform = rectTransformParent.rectTransform;
		RectTransform rectTransform = this.rectTransform;
		if (rectTransform.anchoredPosition3D != parentRectTransform.anchoredPosition3D) {
			rectTransform.anchoredPosition3D = parentRectTransform.anchoredPosition3D;
		}
	}
}
