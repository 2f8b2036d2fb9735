/*
 * PlayMaker action that resets every objective through the manager instance held in
 * InstanceOnDisable, then finishes; with no instance it only finishes.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Reset all objectives")]
    public class FsmResetAllObjectives : FsmStateActionWithComment
    {
        public override void OnEnter()
        {
            Run();
            Finish();
        }
 
        void Run()
        {
            var m = ObjectiveManager.InstanceOnDisable;
            if(m != null)
            {
                m.ResetAllObjectives();
            }
        }        
    }
}
