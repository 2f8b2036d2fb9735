/*
 * HUD element for float counter objectives. It caches the last counter and maximum and hands
 * changed values to the virtual RefreshCounter hook, which is empty here and is overridden by
 * subclasses such as the slider. StartObjective resets the cache, sets the title text and forces
 * one refresh. RefreshObjective passes values on only when either one changed. Objectives of other
 * types are ignored, but AddActionStart still runs.
 */
using TMPro;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ObjectiveHud_FloatCounter : ObjectiveHudElement
    {
        public TextMeshProWithOutline text;

        private MassTextId massText;
        private float floatCounter;
        private float floatCounterMax;
        #region ObjectiveHudElements
        public override string GetTitleText ()
        {
            // Returns fixed text; the objective's own text goes to the text field in ResetHud
            // instead.
            return "[ERROR] FloatCounter NOT AVAILABLE text";
        }
        #endregion ObjectiveHudElements
        #region Event - RefreshObjective
        public override void RefreshObjective (ObjectiveBase objective)
        {
            ObjectiveFloatCounter objectiveFloatCounter = objective as ObjectiveFloatCounter;
            if (objectiveFloatCounter != null) {
                RefreshHud(objectiveFloatCounter, false);
            }
        }
        #endregion Event - RefreshObjective
        #region Event - StartObjective
        public override void StartObjective(ObjectiveBase objective)
        {
            ObjectiveFloatCounter objectiveFloatCounter = objective as ObjectiveFloatCounter;
            if (objectiveFloatCounter != null) {
                ResetHud(objectiveFloatCounter);
                RefreshHud(objectiveFloatCounter, true);
            }
            AddActionStart();
        }
        private void ResetHud (ObjectiveFloatCounter objectiveFloatCounter)
        {
            // Caching -1 makes the next comparison see a change for typical counts, and
            // StartObjective forces the refresh in any case.
            floatCounter = -1;
            floatCounterMax = -1;
            // The text is set only when a text component is assigned, so a HUD without one skips
            // this step.
            if (text != null) {
                if (massText == null) {
                    massText = new MassTextId();
                }
                massText.CopyFrom(objectiveFloatCounter.massText);
                massText.Init();

                text.SetText(massText.Text());
            }
        }
        private void RefreshHud (ObjectiveFloatCounter objectiveFloatCounter, bool force = false)
        {
            float floatCounter = objectiveFloatCounter.GetCounter();
            float floatCounterMax = objectiveFloatCounter.GetCounterMax();
            if ((this.floatCounter != floatCounter || this.floatCounterMax != floatCounterMax) || force) { 
                this.floatCounter = floatCounter;
                this.floatCounterMax = floatCounterMax;
                RefreshCounter(this.floatCounter, this.floatCounterMax, force);
            }
        }
        protected virtual void RefreshCounter (float floatCounter, float floatCounterMax, bool force)
        {
        }
        #endregion Event - StartObjective
    } 
}
