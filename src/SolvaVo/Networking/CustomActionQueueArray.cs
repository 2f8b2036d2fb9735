/*
 * Runs chains of CustomAction steps one at a time and reports each chain's outcome through two
 * callbacks. AddAction enqueues a step and links it to the queue, and Start begins the head step.
 * A step's Success or Error only sets a flag. The per-frame Update then either dequeues the
 * finished step and starts the next, or fires a callback and empties the queue with Reset.
 * CustomActionQueueArray holds two independent queues and forwards each call to the one chosen by
 * queueId.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SolvaVo.Networking
{
    public class CustomActionQueue
    {
        private readonly Queue<CustomAction> actions = new Queue<CustomAction>();

        private System.Action successAction;
        private System.Action<int> errorAction;
        /// <summary>
        /// Set by Success or Error and consumed by the next Update; each call clears the other
        /// flag, so the last report before Update wins.
        /// </summary>
        private bool actionsSuccess;
        private bool actionsError;
        private int actionsErrorCode;

        public bool IsBusy()
        {
            return actions.Count > 0;
        }

        public void Print()
        {
            string text = "Action Queue (" + actions.Count + "):";

            foreach (var item in actions)
            {
                text += "\n" + item.Info();
            }
        }

        /// <summary>
        /// Dequeues each remaining step and calls Clear on it, which unhooks its handlers without
        /// starting or cancelling it; both flags and both callbacks are dropped, while
        /// actionsErrorCode keeps its last value.
        /// </summary>
        public void Reset()
        {
            while(actions.Count > 0)
            {
                var cq = actions.Dequeue();
                cq.Clear();
            }

            actionsSuccess = false;
            actionsError = false;

            successAction = null;
            errorAction = null;
        }

        public void Start()
        {
            StartFirstAction();
        }

        public void StartFirstAction()
        {
            // An empty chain counts as success: the flag is set here and the next Update fires
            // successAction.
            if (!IsBusy())
            {
                Success();
                return;
            }

            actions.Peek().Start();
        }

        public void Cancel()
        {
            // Only the head is dequeued before CancelAction runs, so a later Reset will not Clear
            // it; the chain ends only if CancelAction reports a result, as CustomEditorTestAction
            // does with ERROR_CODE_USER_CANCEL.
            if(actions.Count > 0)
            {
                var cq = actions.Dequeue();
                cq.Cancel();
            }
        }

        public void AddAction(CustomAction customAction)
        {
            // The step must know its queue before it can report Success or Error.
            customAction.SetQueue(this);
            actions.Enqueue(customAction);
        }

        public void SetResultActions(System.Action success, System.Action<int> error)
        {
            successAction = success;
            errorAction = error;
        }

        public void Success()
        {
            actionsSuccess = true;
            actionsError = false;
        }

        public void Error(int errorCode)
        {
            actionsSuccess = false;
            actionsError = true;
            actionsErrorCode = errorCode;
        }

        public void Update(float time)
        {
            if (actionsSuccess)
            {
                // Example with steps A and B: A reports Success, this Update dequeues and Clears
                // A, then starts B; once B succeeds the queue is empty, successAction runs, then
                // Reset.
                actionsSuccess = false;

                if (IsBusy())
                {
                    var cq = actions.Dequeue();
                    cq.Clear();
                }

                if (IsBusy())
                {
                    actions.Peek().Start();
                }
                else
                {
                    successAction?.Invoke();
                    Reset();
                }
            }
            else if (actionsError)
            {
                actionsError = false;

                // The callback runs before Reset, so the queue is still busy inside it and any
                // step added from it is removed by the Reset that follows; the failed step and
                // those behind it are Cleared, never started.
                errorAction?.Invoke(actionsErrorCode);
                Reset();
            }

            // Only the head step gets the frame time, including a step started just above in this
            // same call.
            if (IsBusy())
            {
                actions.Peek().Update(time);
            }
        }
    }

    public class CustomActionQueueArray
    {
        private CustomActionQueue []customActionQueue;

        private const int ACTION_QUEUE_MAIN = 0;
        private const int ACTION_QUEUE_BACKGROUND = 1;

        private const int ACTION_QUEUE_NUMBER_MAX = 2;

        /// <summary>
        /// Operations mapped to the same index share one queue, so while one runs the others find
        /// it busy; the background index runs alongside the main one.
        /// </summary>
        public const int ACTION_QUEUE_CREATE_PARTY = ACTION_QUEUE_MAIN;
        public const int ACTION_QUEUE_MODIFY_PARTY = ACTION_QUEUE_MAIN;
        public const int ACTION_QUEUE_LEAVE_PARTY_CONTROLLER = ACTION_QUEUE_MAIN;
        public const int ACTION_QUEUE_LEAVE_PARTY = ACTION_QUEUE_MAIN;
        public const int ACTION_QUEUE_JOIN_PARTY = ACTION_QUEUE_MAIN;
        public const int ACTION_QUEUE_FIND_PARTY = ACTION_QUEUE_MAIN;
        public const int ACTION_QUEUE_START_OFFLINE_GAME_LEVEL = ACTION_QUEUE_MAIN;
        public const int ACTION_QUEUE_INVITE_FRIENDS_TO_PARTY = ACTION_QUEUE_MAIN;

        public const int ACTION_QUEUE_CHANGE_PARTY_STATE = ACTION_QUEUE_BACKGROUND;
        public const int ACTION_QUEUE_REFRESH_PARTY_STATE = ACTION_QUEUE_BACKGROUND;

        public CustomActionQueueArray()
        {
            customActionQueue = new CustomActionQueue[ACTION_QUEUE_NUMBER_MAX];

            for(int i=0;i< ACTION_QUEUE_NUMBER_MAX; ++i)
            {
                customActionQueue[i] = new CustomActionQueue();
            }
        }

        public void Update(float time)
        {
            for (int i = 0; i < ACTION_QUEUE_NUMBER_MAX; ++i)
            {
                customActionQueue[i].Update(time);
            }
        }

        public bool IsBusy(int queueId)
        {
            return customActionQueue[queueId].IsBusy();
        }

        public bool IsAnyBusy()
        {
            for (int i = 0; i < ACTION_QUEUE_NUMBER_MAX; ++i)
            {
                if(customActionQueue[i].IsBusy())
                {
                    return true;
                }
            }

            return false;
        }

        public void Reset(int queueId)
        {
            customActionQueue[queueId].Reset();
        }

        public void SetResultActions(int queueId, System.Action success, System.Action<int> error)
        {
            customActionQueue[queueId].SetResultActions(success, error);
        }

        public void AddAction(int queueId, CustomAction customAction)
        {
            customActionQueue[queueId].AddAction(customAction);
        }

        public void Start(int queueId)
        {
            customActionQueue[queueId].Start();
        }

        public void Cancel(int queueId)
        {
            customActionQueue[queueId].Cancel();
        }

        public void Print(int queueId)
        {
            customActionQueue[queueId].Print();
        }
    }
}
