/*
 * PlayMaker action that starts one objective by id through FreeBladesNetworkPlayer, passing the
 * chosen synchronization type, and finishes in the same frame.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Startuje objective")]
    public class FsmStartObjective : FsmStateActionWithComment
    {
        [RequiredField]
        public FsmString objectiveId;
        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;
 
        public override void Reset()
        {
            // Only the id is reset; synchronization keeps whatever value it already has.
            objectiveId = "";
        }
 
        public override void OnEnter()
        {
            Run();
            Finish();
        }
 
        void Run()
        {
            FreeBladesNetworkPlayer.StartObjective(synchronization, objectiveId.Value);
        }        
    }
}
