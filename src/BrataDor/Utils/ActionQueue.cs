/*
 * Holds callbacks in a linked list that can be pushed at either end and are run one per request.
 * AddFirst and AddLast ignore null, and StartNextAction removes the head before invoking it, so a
 * callback that queues more work or starts the next action sees the queue already advanced.
 * ActionQueueBool passes the caller's flag to each callback.
 */
using System;
using System.Collections.Generic;

namespace BrataDor.Utils
{
    public abstract class ActionQueueBase<T>
    {
        protected LinkedList<T> queue;

        public ActionQueueBase()
        {
            queue = new LinkedList<T>();
        }

        public void Clear()
        {
            this.queue.Clear();
        }

        public void AddFirst(T action)
        {
            if (action == null)
            {
                return;
            }
            queue.AddFirst(action);
        }

        public void AddLast(T action)
        {
            if (action == null)
            {
                return;
            }
            queue.AddLast(action);
        }

        public bool IsEmpty()
        {
            return this.queue.Count == 0;
        }
    }

    public class ActionQueue : ActionQueueBase<Action>
    {
        public ActionQueue():base()
        {
        }

        /// <summary>
        /// An empty queue makes this a no-op; if the callback throws, it has already been removed.
        /// </summary>
        public void StartNextAction()
        {
            if (this.queue.Count == 0)
            {
                return;
            }
            LinkedListNode<Action> node = this.queue.First;
            this.queue.RemoveFirst();
            node.Value();
        }
    }

    public class ActionQueueBool : ActionQueueBase<Action<bool>>
    {
        public ActionQueueBool():base()
        {
        }

        public void StartNextAction(bool _parameter)
        {
            if (this.queue.Count == 0)
            {
                return;
            }
            LinkedListNode<Action<bool>> node = this.queue.First;
            this.queue.RemoveFirst();
            node.Value(_parameter);
        }
    }
}
