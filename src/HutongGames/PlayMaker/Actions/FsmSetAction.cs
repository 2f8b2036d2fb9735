/*
 * On entry, hands actionName, the enable flag and the chosen synchronization type to
 * FreeBladesNetworkPlayer.SetAction, then finishes at once. No event is sent.
 */
using SolvaVo.AssetsManager;
using SolvaVo.FreeBlades;
using Mirror;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameAction")]
    [Tooltip("Klasa do ustawienia stanu akcji")]
    public class FsmSetAction : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Nazwa akcji")]
        public FsmString actionName;
        [RequiredField]
        [Tooltip("progress akcji")]
        public FsmBool enable;

        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;


        public override void Reset()
        {
            // Reset makes enable true, so a newly reset action switches the named action on.
            enable = true;
        }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            FreeBladesNetworkPlayer.SetAction(
                synchronization,
                actionName.Value,
                enable.Value);
            Finish();
        }
    }
}
