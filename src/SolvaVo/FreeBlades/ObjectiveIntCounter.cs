/*
 * An integer counter objective. AddCounter and SetCounter change the count, cap it at
 * intCounterMax, raise the refresh event, and complete the objective once the cap is reached.
 */
using TMPro;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ObjectiveIntCounter : ObjectiveBase
    {
        [Tooltip ("ile jest aktualnie uderzeń")]
        protected int intCounter = 0;
        [Tooltip ("ile ma być uderzeń w powietrzu aby zaliczyć objective")]
        public int intCounterMax = 0;
        [Tooltip ("tekst z masspacka")]
        public MassTextId massText;

        #region Event
        public int GetCounter ()
        {
            return intCounter;
        }
        public int GetCounterMax ()
        {
            return intCounterMax;
        }
        public void AddCounter (int counter)
        {
            intCounter += counter;
            // With a max of 5 and a count of 4, AddCounter(3) caps at 5 and completes a running
            // objective. A max of 0 completes on any call that leaves the count at zero or more.
            if (intCounter > intCounterMax) {
                intCounter = intCounterMax;
            }
            ActionObjectiveRefresh(this);
            if (intCounter >= intCounterMax) {
                CompleteObjective();
            }
        }
        public void SetCounter (int counter)
        {
            intCounter = counter;
            if (intCounter > intCounterMax) {
                intCounter = intCounterMax;
            }
            ActionObjectiveRefresh(this);
            if (intCounter >= intCounterMax) {
                CompleteObjective();
            }
        }
        #endregion Event
    } 
}
