/*
 * PlayMaker action that calls FreeBladesNetworkPlayer.StopFighting once on state entry with the
 * chosen synchronization type, then finishes straight away.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades 
{
    [ActionCategory("Fight")]
    [Tooltip("Zatrzymuje Fight")]
    public class FsmStopFight : FsmStateActionWithComment
    {
        [Tooltip("Jaki jest typ synchronizacji networkingowej")] 
        public SynchronizationType synchronization;
        
        public override void OnEnter()
        {
            Run();
            Finish();
        }

        private void Run()
        {
            FreeBladesNetworkPlayer.StopFighting(synchronization);
        }
    }
}
