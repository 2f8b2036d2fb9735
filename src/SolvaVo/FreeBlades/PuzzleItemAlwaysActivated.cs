/*
 * Puzzle item that always reports finished, so it never holds its puzzle back. Activating it
 * passes the call to puzzleExternalAction, which must be assigned.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class PuzzleItemAlwaysActivated : PuzzleItemBase
    {
        public IExternalAction puzzleExternalAction;

        public override void Activate()
        {
            puzzleExternalAction.Activate();
        }

        public override void Deactivate()
        {
        }

        public override void ResetItem()
        {
        }

        public override bool IsFinished()
        {
            return true;
        }
    }
}
