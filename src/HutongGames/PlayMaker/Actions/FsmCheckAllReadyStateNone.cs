/*
 * Holds the FSM state until every networked player's ready state reads NONE. It checks once on
 * entry and then each frame, and finishes on the first check that passes.
 */
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Mirror Networking")]
    [Tooltip("Czeka aż wszyscy gracze mają już readyState na NONE")]
	public class FsmCheckAllReadyStateNone : FsmStateActionWithComment
	{
        public override void OnEnter()
        {
            CheckReady();
        }

        public override void OnUpdate()
        {
            CheckReady();
        }

        void CheckReady()
        {
            if (FreeBladesNetworkPlayer.AllReadyStateNone())
            {
                Finish();
            }
        }
	}
}
