/*
 * A float progress objective. AddCounter and SetCounter update the count, clamp it to
 * floatCounterMax, raise the refresh event, and complete a running objective once the count
 * reaches the maximum.
 */
using TMPro;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ObjectiveFloatCounter : ObjectiveBase
    {
        [Tooltip ("ile jest aktualnie wartość")]
        protected float floatCounter = 0;
        [Tooltip ("ile ma być wartość aby zaliczyć objective")]
        public float floatCounterMax = 0;
        [Tooltip ("tekst z masspacka")]
        public MassTextId massText;

        #region Event
        public float GetCounter ()
        {
            return floatCounter;
        }
        public float GetCounterMax ()
        {
            return floatCounterMax;
        }
        public void AddCounter (float counter)
        {
            floatCounter += counter;
            // Only the top is clamped, so a negative addition can take the count below zero. For
            // example, with a max of 10, a count of 8 plus 5 becomes 10 and completes.
            if (floatCounter > floatCounterMax) {
                floatCounter = floatCounterMax;
            }
            ActionObjectiveRefresh(this);
            if (floatCounter >= floatCounterMax) {
                CompleteObjective();
            }
        }
        /// <summary>
        /// Takes an int, which widens to float on assignment.
        /// </summary>
        public void SetCounter (int counter)
        {
            floatCounter = counter;
            if (floatCounter > floatCounterMax) {
                floatCounter = floatCounterMax;
            }
            ActionObjectiveRefresh(this);
            if (floatCounter >= floatCounterMax) {
                CompleteObjective();
            }
        }
        #endregion Event
    } 
}
