/*
 * PlayMaker action that calls FreeBladesNetworkPlayer.StartFighting once on state entry with the
 * chosen synchronization type, then finishes straight away.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades 
{
    [ActionCategory("Fight")]
    [Tooltip("Startuje Fight")]
    public class FsmStartFight : FsmStateActionWithComment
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
            FreeBladesNetworkPlayer.StartFighting(synchronization);
        }
    }
}
