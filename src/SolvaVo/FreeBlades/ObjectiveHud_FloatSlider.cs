/*
 * Slider form of the float counter HUD. The base class filters out unchanged values, and this
 * override turns the rest into a fill: count over maximum, or one minus that when increasing is
 * false. For example, 2 of 8 gives 0.25 or 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class ObjectiveHud_FloatSlider : ObjectiveHud_FloatCounter
    {
        public Slider slider;
        [Tooltip ("Czy ma wypełniać czy zmniejszać")]
        public bool increasing;
        #region Event - RefreshObjective
        protected override void RefreshCounter (float floatCounter, float floatCounterMax, bool force)
        {
            float fill;
            if (increasing) {
                fill = floatCounter / floatCounterMax;
            } else {
                fill = 1 - floatCounter / floatCounterMax;
            }
            slider.value = fill;
        }
        #endregion Event - RefreshObjective
    }
}
