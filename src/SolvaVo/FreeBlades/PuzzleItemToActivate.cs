/*
 * Puzzle item that counts as finished once its external action reports an event of type 100. Each
 * reset registers ActionExternal on that action and clears the activated flag. Activate passes the
 * call to the external action, which must then be assigned.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class PuzzleItemToActivate : PuzzleItemBase
    {
        #region variables
        public const int ACTIVATION_NUMBER_ANY = -1;
        public int activationNumber = ACTIVATION_NUMBER_ANY;
        public bool isActivated = false;
        public IExternalAction puzzleExternalAction;
        #endregion

        #region Overrided methods
        public override void Activate()
        {
            puzzleExternalAction.Activate();
        }        

        public override void Deactivate()
        {
        }

        public void ActivateItem()
        {
            isActivated = true;
        }
        public void DeactivateItem()
        {
            isActivated = false;
        }

        public override void ResetItem()
        {
            if(puzzleExternalAction != null)
            {
                // Registration runs on each reset, starting with the PuzzleBase Start call.
                // Without an action, the item can finish only through a direct ActivateItem call.
                puzzleExternalAction.RegisterActionExternal(ActionExternal);
            }
            DeactivateItem();
        }

        private void ActionExternal(int type, ExternalActionUser externalActionUser)
        {
            // Only type 100 marks the item activated; every other type is ignored.
            if(type == 100)
            {
                this.ActivateItem();
            }
        }

        public override bool IsFinished()
        {
            return isActivated;
        }
        #endregion
    }
}
