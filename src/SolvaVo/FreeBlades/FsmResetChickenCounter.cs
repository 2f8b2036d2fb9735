/*
 * PlayMaker action that resets the global chicken counter through
 * ChickenCounter.ResetGlobalCounter as soon as its state is entered, then finishes at once without
 * sending any event.
 */
using UnityEngine;
using HutongGames.PlayMaker;

#region PlayMaker
#endregion PlayMaker

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("Resetuje globalny chicken counter")]
    public class FsmResetChickenCounter : FsmStateAction
    {
        public override void OnEnter()
        {
            ChickenCounter.ResetGlobalCounter();
            Finish();
        }
    }
}
