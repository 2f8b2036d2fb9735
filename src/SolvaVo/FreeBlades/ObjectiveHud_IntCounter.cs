/*
 * HUD element for int counter objectives. It writes the objective's text, with live numbers filled
 * in, into the main text field and into each entry of counterTexts. Three tokens are replaced with
 * the current count, the maximum, and the remaining amount (maximum minus count). StartObjective
 * resets the cache and forces a redraw, while RefreshObjective redraws only when the count or
 * maximum changed. Non-matching objectives are ignored, but AddActionStart still runs.
 */
using System;
using TMPro;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ObjectiveHud_IntCounter : ObjectiveHudElement
    {
        /// <summary>
        /// string.Replace matches these tokens literally and case-sensitively.
        /// </summary>
        private const string INT_COUNTER = "$intCounter$";
        private const string INT_REMAINING_COUNTER = "$intRemainingCounter$";
        private const string INT_COUNTER_MAX = "$intCounterMax$";

        public TextMeshProWithOutline text;
        [Serializable]
        public class MassTextWithCounters
        {
            public TextMeshProWithOutline text;
            public MassTextId massText;
        }
        private MassTextId massText;
        private int intCounter;
        private int intCounterMax;
        [Tooltip("Teksty wktórych dynamicznie będą podmieniane:\n"
            + INT_COUNTER + " - na aktualny counter\n"
            + INT_COUNTER_MAX + " - na maksymalny counter\n"
            + INT_REMAINING_COUNTER + " - na pozostały counter, czyli intCounterMax - intCounter")]
        public MassTextWithCounters[] counterTexts;
        #region ObjectiveHudElements
        public override string GetTitleText ()
        {
            return "[ERROR] IntCounter NOT AVAILABLE text";
        }
        #endregion ObjectiveHudElements
        #region Event - RefreshObjective
        public override void RefreshObjective (ObjectiveBase objective)
        {
            ObjectiveIntCounter objectiveIntCounter = objective as ObjectiveIntCounter;
            if (objectiveIntCounter != null) {
                RefreshHud(objectiveIntCounter, false);
            }
        }
        #endregion Event - RefreshObjective
        #region Event - StartObjective
        public override void StartObjective(ObjectiveBase objective)
        {
            ObjectiveIntCounter objectiveIntCounter = objective as ObjectiveIntCounter;
            if (objectiveIntCounter != null) {
                ResetHud(objectiveIntCounter);
                RefreshHud(objectiveIntCounter, true);
            }
            AddActionStart();
        }
        private void ResetHud (ObjectiveIntCounter objectiveIntCounter)
        {
            // Caching -1 makes the next comparison see a change for typical counts, and the forced
            // refresh after this covers it in any case.
            intCounter = -1;
            intCounterMax = -1;
            if (massText == null) {
                massText = new MassTextId();
            }
            massText.CopyFrom(objectiveIntCounter.massText);
            massText.Init();
        }
        private void RefreshHud (ObjectiveIntCounter objectiveIntCounter, bool force = false)
        {
            int intCounter = objectiveIntCounter.GetCounter();
            int intCounterMax = objectiveIntCounter.GetCounterMax();
            if ((this.intCounter != intCounter || this.intCounterMax != intCounterMax) || force) { 
                this.intCounter = intCounter;
                this.intCounterMax = intCounterMax;
                // For example, a count of 3 with a max of 5 gives remaining 2, and "$intCounter$ /
                // $intCounterMax$" becomes "3 / 5".
                int intRemainingCounter = intCounterMax - intCounter;
                string intCounterText = this.intCounter.ToString();
                string intRemainingCounterText = intRemainingCounter.ToString();
                string intCounterMaxText = intCounterMax.ToString();
                massText.Init();
                // Replace returns new strings, so the text read from the MassTextId keeps its
                // tokens for the next refresh.
                string txt = massText.Text();
                txt = txt.Replace(INT_COUNTER, intCounterText);
                txt = txt.Replace(INT_REMAINING_COUNTER, intRemainingCounterText);
                txt = txt.Replace(INT_COUNTER_MAX, intCounterMaxText);
                text.SetText(txt);
                // Every extra label gets the same three values; an empty array leaves only the
                // main text updated.
                for (int i = 0; i < counterTexts.Length; i++) {
                    counterTexts[i].massText.Init();
                    txt = counterTexts[i].massText.Text();
                    txt = txt.Replace(INT_COUNTER, intCounterText);
                    txt = txt.Replace(INT_REMAINING_COUNTER, intRemainingCounterText);
                    txt = txt.Replace(INT_COUNTER_MAX, intCounterMaxText);
                    counterTexts[i].text.SetText(txt);
                }
            }
        }
        #endregion Event - StartObjective
    } 
}
