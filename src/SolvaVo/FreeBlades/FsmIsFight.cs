/*
 * PlayMaker action that checks GameManager.IsFighting. If a fight is on, it sends SuccessEvent and
 * finishes. Otherwise it either sends FailEvent and finishes at once, or, with everyFrame set,
 * keeps checking each update until a fight starts.
 */
using HutongGames.PlayMaker;

namespace SolvaVo.FreeBlades 
{
    [ActionCategory("Fight")]
    [Tooltip("Sprawdza czy jest w stanie fight")]
    public class FsmIsFight : FsmStateActionWithComment
    {
        [RequiredField]
        [Tooltip("odpala się jak jest w stanie fight")]
        public FsmEvent SuccessEvent;
        
        [Tooltip("odpala się jak nie jest w stanie fight ale every frame jest disablowane")]
        public FsmEvent FailEvent;
        
        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;
        
        /// <summary>
        /// Null events are skipped, so an unassigned FailEvent lets the action finish without
        /// sending anything.
        /// </summary>
        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                Fsm.Event(_event);
            }
        }
        
        public override void Reset()
        {
            SuccessEvent = null;
            FailEvent = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            if (DoAction())
            {
                StartFsm(SuccessEvent);
                Finish();
            }
            else if (!everyFrame)
            {
                StartFsm(FailEvent);
                Finish();
            }
        }

        /// <summary>
        /// Runs only while the action is unfinished, that is, when everyFrame was set and the first
        /// check failed; FailEvent is not sent from here.
        /// </summary>
        public override void OnUpdate()
        {
            if (DoAction())
            {
                StartFsm(SuccessEvent);
                Finish();
            }
        }

        private bool DoAction()
        {
            return GameManager.IsFighting();
        }
    }
}
