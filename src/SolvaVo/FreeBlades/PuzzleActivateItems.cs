/*
 * Concrete puzzle that adds nothing to PuzzleBase; its ResetPuzzle only runs the base reset of all
 * items.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
    public class PuzzleActivateItems : PuzzleBase
    {
        #region Overrided methods

        public override void ResetPuzzle()
        {
            base.ResetPuzzle();
        }

        #endregion
    }
}
