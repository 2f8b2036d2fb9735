/*
 * Marks every networked player's ready state as waiting, the start of a wait for all players, and
 * finishes in the same frame.
 */
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Mirror Networking")]
    [Tooltip("Odpala, że początek czekania na wszystkich graczy")]
	public class FsmSetAllReadyStateWaiting : FsmStateActionWithComment
	{
        public override void OnEnter()
        {
            FreeBladesNetworkPlayer.SetAllReadyStateWaiting();
            Finish();
        }
	}
}
