/*
 * PlayMaker action that checks whether an objective is in a chosen state and sends SuccessEvent
 * when it is. The objective is looked up once on entering and cached. With everyFrame off, the
 * check runs once and sends FailEvent on a mismatch. With everyFrame on, OnUpdate keeps polling
 * until the state matches, so FailEvent then fires only when the objective was not found.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Objective")]
    [Tooltip("Sprawdza czy objective jest w danym stanie")]
    public class FsmIsObjectiveState : FsmStateActionWithComment
    {
        [RequiredField]
        public FsmString objectiveId;
        public ObjectiveBase.State state;
        [RequiredField]
        [Tooltip("odpala się jak jest w danym stanie")]
        public FsmEvent SuccessEvent;
        [Tooltip("odpala się jak nie jest w danym stanie ale every frame jest disablowane")]
        public FsmEvent FailEvent;
        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        ObjectiveBase objective;

        /// <summary>
        /// Sends the event only when one is assigned, so FailEvent may be left empty.
        /// </summary>
        void StartFsm(FsmEvent _event)
        {
            if (_event != null) Fsm.Event(_event);
        }

        public override void Reset()
        {
            objectiveId = null;
            SuccessEvent = null;
            FailEvent = null;
            // By default the action polls every frame and waits for SUCCESS.
            everyFrame = true;
            state = ObjectiveBase.State.SUCCESS;
        }
 
        public override void OnEnter()
        {
            objective = ObjectiveManager.GetObjectiveWithId(objectiveId.Value);
            if(objective == null)
            {
                StartFsm(FailEvent);
                Finish();
                return;
            }

            if(DoAction() == true)
            {
                StartFsm(SuccessEvent);
                Finish();
                return;
            }

            // With everyFrame on, the action stays active on a mismatch and OnUpdate takes over
            // the check.
            if(!everyFrame)
            {
                StartFsm(FailEvent);
                Finish();
                return;
            }
        }
 
        public override void OnUpdate()
        {
            if(objective == null)
            {
                StartFsm(FailEvent);
                Finish();
                return;
            }

            if(DoAction())
            {
                StartFsm(SuccessEvent);
                Finish();
                return;
            }
        }

        bool DoAction()
        {
            return objective.GetState() == state;
        }
    }
}
