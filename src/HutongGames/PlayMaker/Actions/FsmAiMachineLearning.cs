/*
 * PlayMaker action that picks the next FSM transition from the MLComponent on the owning
 * GameObject. The index returned by BestHypothesis selects an entry of Events, and that event is
 * sent. Any unusable setup sends FailedEvent instead: empty Events, no component, a hypothesis
 * count of zero or more than Events holds, or an index out of range. Every path finishes the
 * action inside OnEnter.
 */
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Machine Learning")]
    [Tooltip("Podejmowanie decyzji machine learning na podstawie komponentu machine learning")]
	public class FsmAiMachineLearning : FsmStateAction
	{
        [RequiredField]
        [Tooltip("lista stanów z machine learning")]
        public FsmEvent[] Events;

        [RequiredField]
        [Tooltip("odpala się gdy Ai nie działa z jakiegoś powodu; brak komponentu lub ilość eventów w tablicy Events jest mniejsza niż powinna")]
        public FsmEvent FailedEvent;

        AiController AiController;
        MLComponent MLComponent;

        public override void Reset()
        {
            FailedEvent = null;
        }

        /// <summary>
        /// Sends the event only when it is set, so a null FailedEvent lets the action finish
        /// without any transition.
        /// </summary>
        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            if(Events.Length == 0)
            {
                StartFsm(FailedEvent);
                Finish();
                return;
            }
            MLComponent = Fsm.GameObject.GetComponent<MLComponent>();
            if (MLComponent != null)
            {
                var hypothesisCount = MLComponent.HypothesisCount();

                // Each hypothesis needs its own event. With 3 hypotheses and 2 events this fails.
                // With 2 hypotheses and 3 events it passes, and the extra event is never chosen
                // unless BestHypothesis returns 2.
                if(hypothesisCount > Events.Length)
                {
                    StartFsm(FailedEvent);
                    Finish();
                    return;
                }
                if (hypothesisCount <= 0)
                {
                    StartFsm(FailedEvent);
                    Finish();
                    return;
                }

                var bestHypothesis = MLComponent.BestHypothesis();
                // The index is checked against Events rather than the hypothesis count. For
                // example, index 2 with 3 events sends Events[2], and index -1 sends FailedEvent.
                if (bestHypothesis >= 0 && bestHypothesis < Events.Length)
                {
                    StartFsm(Events[bestHypothesis]);
                    Finish();
                    return;
                }
                else
                {
                    StartFsm(FailedEvent);
                    Finish();
                    return;
                }
            }
            else
            {
                StartFsm(FailedEvent);
                Finish();
                return;
            }
        }
    }
}
