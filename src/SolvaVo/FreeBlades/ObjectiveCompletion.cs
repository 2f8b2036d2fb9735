/*
 * A yes/no objective. Subclasses call SetComplete, which stores the flag, raises the refresh event
 * and completes the objective when the flag is true; setting false only raises the event and
 * leaves the state as it is.
 */
using TMPro;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ObjectiveCompletion : ObjectiveBase
    {
        [Tooltip ("tekst z masspacka")]
        public MassTextId massText;

        private bool completed;

        #region Event
        public bool GetCompleted ()
        {
            return completed;
        }
        protected void SetComplete (bool completed)
        {
            this.completed = completed;
            ActionObjectiveRefresh(this);
            if (completed) {
                CompleteObjective();
            }
        }
        #endregion Event
    } 
}
