/*
 * Lets the pointer drag a Scrollbar directly. On a left press it caches the track length and, if
 * SetOnClick is set, jumps the handle to the press point. Each drag then adds the vertical pointer
 * movement, divided by the length the handle can travel, to the value held at the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class SettingsScrollbarField : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public Scrollbar scrollbar;

		bool Drag;
		float SliderSize;
		float SliderBeginValue;
		public ScrollRect Rect;
		float ViewportSize;
		float PivotSize;
		public bool SetOnClick = false;

		public void OnPointerDown(PointerEventData evt)
		{
			if (evt.button == PointerEventData.InputButton.Left)
			{
				Drag = true;
				SliderSize = scrollbar.transform.parent.GetComponent<RectTransform>().sizeDelta.y + scrollbar.handleRect.parent.GetComponent<RectTransform>().sizeDelta.y;
				ViewportSize = Rect.GetComponent<RectTransform>().sizeDelta.y;
				PivotSize = Rect.content.sizeDelta.y;
				if (SetOnClick)
				{
					// Converts the press point into the handle area's local space and maps it to
					// 0..1 over the travel length SliderSize*(1-size), centred on zero: SliderSize
					// 200 and size 0.5 give a travel of 100, so local y 0 maps to 0.5.
					float Target = (scrollbar.handleRect.parent.GetComponent<RectTransform>().InverseTransformPoint(evt.pressEventCamera.ScreenToWorldPoint(evt.position)).y
						+ SliderSize * (1f - scrollbar.size) * 0.5f) / (SliderSize * (1f - scrollbar.size));
					Target = Mathf.Clamp01(Target);
					scrollbar.value = Target;
				}
				SliderBeginValue = scrollbar.value;
			}
		}

		public void OnPointerUp(PointerEventData evt)
		{
		}

		public void OnBeginDrag(PointerEventData evt)
		{
		}

		public void OnDrag(PointerEventData evt)
		{
			if (Drag)
			{
				// Pointer movement is in screen pixels divided by the travel length: 50 px up with
				// a travel of 100 adds 0.5.
				float Target = SliderBeginValue + (evt.position - evt.pressPosition).y
					/ (SliderSize * (1f - scrollbar.size));
				scrollbar.value = Mathf.Clamp01(Target);
			}
		}

		public void OnEndDrag(PointerEventData evt)
		{
			Drag = false;
		}
	}
}
