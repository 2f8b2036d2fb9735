/*
 * Abstract base for puzzle items with empty default hooks. Unless a subclass overrides IsFinished,
 * an item reports unfinished and blocks PuzzleBase.IsFinished.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{ 
    public abstract class PuzzleItemBase : MonoBehaviour
    {
        #region Overrided methods
        public virtual void Activate()
        {

        }
        public virtual void Deactivate()
        {

        }
        public virtual void ResetItem()
        {

        }
        public virtual void FinishItem()
        {

        }
        public virtual bool IsFinished()
        {
            return false;
        }
        #endregion
    }
}
