/*
 * PlayMaker action that, on entering its state, sets the counter of the objective with the given
 * id and finishes at once. It does nothing when no objective has that id, when that objective is
 * not running, or when it is not an ObjectiveIntCounter.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Set counter for IntObjective")]
    public class FsmIntObjectiveSetCounter : FsmStateActionWithComment
    {
        [RequiredField]
        public FsmString objectiveId;
        [Tooltip("O tyle ustawia się counter")]
        public FsmInt counter;
 
        public override void Reset()
        {
            objectiveId = "";
            counter = 0;
        }
 
        public override void OnEnter()
        {
            Run();
            Finish();
        }
 
        void Run()
        {
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(objectiveId.Value);
            if(objective != null && objective.IsRunning())
            {
                // Objectives of any other type fall through here without an error.
                if(objective as ObjectiveIntCounter is ObjectiveIntCounter objectiveIntCounter)
                {
                    objectiveIntCounter.SetCounter(counter.Value);
                }
            }
        }        
    }
}
