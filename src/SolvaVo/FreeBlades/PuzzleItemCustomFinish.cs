/*
 * Puzzle item that becomes finished only when other code calls FinishItem. ResetItem clears the
 * flag; activation and deactivation do nothing.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class PuzzleItemCustomFinish : PuzzleItemBase
    {
        #region variables

        #endregion

        #region Overrided methods
        public override void Activate()
        {

        }        

        public override void Deactivate()
        {
        }

        public override void ResetItem()
        {
            isFinished = false;
        }

        public override void FinishItem()
        {
            isFinished = true;
        }

        public override bool IsFinished()
        {
            return isFinished;
        }
        #endregion

        /// <summary>
        /// Starts false, so the item stays unfinished until FinishItem runs.
        /// </summary>
        private bool isFinished;
    }
}
