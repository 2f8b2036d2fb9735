/*
 * Lets a pointer set and drag a UI slider by measuring pixel distance itself. A left press starts
 * a drag and measures the track width; with SetOnClick on, the press also jumps the value to the
 * pressed spot. Dragging then moves the value relative to where the press left it. Releasing tells
 * the settings field that the change ended.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
    public class SettingsSlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Slider slider;
        public SettingsField sf;
        public bool SetOnClick;
        bool Drag;

        float SliderSize;
        float SliderBeginValue;

        public void OnPointerDown(PointerEventData evt)
        {
            if (evt.button != PointerEventData.InputButton.Left) { return; }
            else
            {
                Drag = true;
                // The width used to turn pixels into slider value, summed from the sizeDelta of
                // the slider and of the handle area.
                SliderSize = slider.GetComponent<RectTransform>().sizeDelta.x + slider.handleRect.parent.GetComponent<RectTransform>().sizeDelta.x;
                if (SetOnClick)
                {
                    // Takes the pointer x in the handle area's local space, shifts it by half the
                    // width and divides by the width. For example, width 200 and local x 50 give
                    // (50 + 100) / 200 = 0.75, so the value becomes 0.75 × maxValue.
                    float pressValue = (slider.handleRect.parent.GetComponent<RectTransform>().InverseTransformPoint(evt.pressEventCamera.ScreenToWorldPoint(evt.position)).x + SliderSize * 0.5f) / SliderSize;
                    pressValue = Mathf.Clamp01(pressValue);
                    slider.value = pressValue * slider.maxValue;
                }
                SliderBeginValue = slider.value;
            }
        }

        

        public void OnPointerUp(PointerEventData evt)
        {
            // Runs for any pointer button, including ones that started no drag.
            if (sf)
            {
                sf.OnChangeEnd();
            }
        }

        public void OnBeginDrag(PointerEventData evt)
        {
          
        }

        public void OnDrag(PointerEventData evt)
        {
            if(Drag)
            {
                // Scales the screen-pixel offset from the press point by the width. For example,
                // begin value 0.5, max 1, width 200 and a 40 px drag give 0.7, which is then
                // clamped to the slider's range.
                slider.value = Mathf.Clamp(SliderBeginValue + (((evt.position - evt.pressPosition).x) / SliderSize) * slider.maxValue, slider.minValue, slider.maxValue);
            }
        }

        public void OnEndDrag(PointerEventData evt)
        {
            Drag = false;
        }
    }
}
