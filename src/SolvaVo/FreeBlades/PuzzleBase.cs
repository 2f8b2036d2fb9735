/*
 * Abstract puzzle component that passes Activate, Deactivate and reset calls on to every
 * PuzzleItemBase in its puzzleItems list. It counts as finished only when every item reports
 * finished. Start resets the puzzle once, so the items are prepared before play. Every loop runs
 * from the last item to the first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class PuzzleBase : MonoBehaviour
    {
        #region MonoBehaviour methods

        void Start()
        {
            ResetPuzzle();
        }

        public virtual void Activate()
        {
            for (int i = puzzleItems.Count - 1; i >= 0; --i)
            {
                puzzleItems[i].Activate();
            }
        }

        public virtual void Deactivate()
        {
            for (int i = puzzleItems.Count - 1; i >= 0; --i)
            {
                puzzleItems[i].Deactivate();
            }
        }

        public virtual void ResetPuzzle()
        {
            for (int i = puzzleItems.Count - 1; i >= 0; --i)
            {
                puzzleItems[i].ResetItem();
            }
        }

        public virtual bool IsFinished()
        {
            for (int i = puzzleItems.Count - 1; i >= 0; --i)
            {
                if (!puzzleItems[i].IsFinished()) return false;
            }
            // An empty item list counts as finished.
            return true;
        }
        #endregion

        public List<PuzzleItemBase> puzzleItems = new List<PuzzleItemBase>();
    }
}
