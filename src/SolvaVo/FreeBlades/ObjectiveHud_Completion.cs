/*
 * HUD element for completion objectives. StartObjective copies the objective's text into a private
 * MassTextId and forces a text update. RefreshObjective redraws only when the objective's
 * completed flag differs from the last value seen. Objectives of any other type are ignored,
 * though StartObjective still calls AddActionStart.
 */
using TMPro;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ObjectiveHud_Completion : ObjectiveHudElement
    {
        public TextMeshProWithOutline text;

        private MassTextId massText;
        /// <summary>
        /// Last completed value shown, so refreshes with no change skip redrawing.
        /// </summary>
        private bool completed;
        #region ObjectiveHudElements
        public override string GetTitleText ()
        {
            return massText.Text();
        }
        #endregion ObjectiveHudElements
        #region Event - RefreshObjective
        public override void RefreshObjective (ObjectiveBase objective)
        {
            ObjectiveCompletion objectiveCompletion = objective as ObjectiveCompletion;
            if (objectiveCompletion != null) {
                RefreshHud(objectiveCompletion, false);
            }
        }
        #endregion Event - RefreshObjective
        #region Event - StartObjective
        public override void StartObjective(ObjectiveBase objective)
        {
            ObjectiveCompletion objectiveCompletion = objective as ObjectiveCompletion;
            if (objectiveCompletion != null) {
                ResetHud(objectiveCompletion);
                RefreshHud(objectiveCompletion, true);
            }
            AddActionStart();
        }
        private void ResetHud (ObjectiveCompletion objectiveCompletion)
        {
            completed = false;
            // The MassTextId is created once and reused, taking fresh content from each started
            // objective.
            if (massText == null) {
                massText = new MassTextId();
            }
            massText.CopyFrom(objectiveCompletion.massText);
            massText.Init();
        }
        private void RefreshHud (ObjectiveCompletion objectiveCompletion, bool force = false)
        {
            bool completed = objectiveCompletion.GetCompleted();
            // force lets StartObjective redraw even when the flag is unchanged, as right after
            // ResetHud sets it to false.
            if (this.completed != completed || force) {
                this.completed = completed;
                massText.Init();
                text.SetText(massText.Text());
            }
        }
        #endregion Event - StartObjective
    } 
}
