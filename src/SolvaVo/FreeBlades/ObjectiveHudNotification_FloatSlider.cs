/*
 * Drives a UI Slider from the float counter objective whose id the HUD element supplies. Set looks
 * the objective up through ObjectiveManager and fills the slider once. Update then refills it
 * every frame while the reference is held. IsActionFinished reports true once the reference is
 * null, which happens when no objective was found or after OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class ObjectiveHudNotification_FloatSlider : ObjectiveHudNotification
    {
        private ObjectiveFloatCounter objectiveFloatCounter;
        public Slider slider;
        [Tooltip ("Czy ma wypełniać czy zmniejszać")]
        public bool increasing;
        #region ObjectiveHudElement
        public override void Set (ObjectiveHudManager objectiveHudManager, ObjectiveHudElement objectiveHudElement)
        {
            this.objectiveHudManager = objectiveHudManager;
            this.objectiveHudElement = objectiveHudElement;
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(objectiveHudElement.Id());
            if (objective != null) {
                objectiveFloatCounter = objective as ObjectiveFloatCounter;
                RefreshCounter(objectiveFloatCounter.GetCounter(), objectiveFloatCounter.GetCounterMax(), true);
            }
        }
        private void OnDestroy ()
        {
            objectiveFloatCounter = null;
        }
        public override bool IsActionFinished (int actionId, ObjectiveHudManager objectiveHudManager)
        {
            return objectiveFloatCounter == null;
        }
        private void Update ()
        {
            if (objectiveFloatCounter != null) {
                RefreshCounter(objectiveFloatCounter.GetCounter(), objectiveFloatCounter.GetCounterMax(), false);
            }
        }
        #endregion ObjectiveHudElement
        #region Event - RefreshObjective
        /// <summary>
        /// Fill is the counter's fraction of its maximum, inverted when increasing is false. With a
        /// count of 3 of 4, an increasing bar shows 0.75 and a decreasing one shows 0.25.
        /// </summary>
        protected void RefreshCounter (float floatCounter, float floatCounterMax, bool force)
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
