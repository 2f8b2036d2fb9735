using System;
using System.Collections.Generic;

namespace SolvaVo.Collections
{
    /// <summary>
    /// stack holds idle items and lookup holds items on loan. factoryDestroyFunc is only called by
    /// ReleaseStack.
    /// </summary>
    public class ObjectPool<T>
    {
        const int HACK_GET_ITEM_MAX_COUNT = 30;

        private Stack<T> stack;//objects not used but created
        private Dictionary<T,T> lookup;//objects used but not released to the stack

        private Func<T> factoryFunc;
        private Action<T> factoryDestroyFunc;

        public ObjectPool(Func<T> factoryFunc, Action<T> factoryDestroyFunc, int initialSize)
        {
            this.factoryFunc = factoryFunc;
            this.factoryDestroyFunc = factoryDestroyFunc;
            this.stack = new Stack<T>(initialSize);
            lookup = new Dictionary<T,T>(initialSize);
            // factoryFunc runs initialSize times during construction. Zero creates nothing.
            Warm(initialSize);
        }

        /// <summary>
        /// After this, GetItem on an empty stack and ReleaseStack throw, because the delegates are
        /// null.
        /// </summary>
        public void OnDestroy()
        {
            factoryFunc = null;
            factoryDestroyFunc = null;
        }

        /// <summary>
        /// Destroys idle items only. Items on loan are untouched.
        /// </summary>
        public void ReleaseStack()
        {
            while (stack.Count != 0)
            {
                factoryDestroyFunc(stack.Pop());
            }
        }

        private void Warm(int capacity)
        {
            for (int i = 0; i < capacity; i++)
            {
                CreateContainer();
            }
        }

        private T CreateContainer()
        {
            T item = factoryFunc();
            stack.Push(item);
            return item;
        }

        public T GetItem()
        {
            T item;

            //if stack is empty create a new item
            if (stack.Count == 0)
            {
                item = factoryFunc();
            }
            else //otherwise get an item from the stack
            {
                item = stack.Pop();
            }

            //HACK: we might get a null item from the bullet factory. to avoid double code, we just do an
            //      extra check here. if the item is null, get a new one instead.
            if (item == null)
            {
                // Nulls popped from the stack are dropped. factoryFunc must eventually return a
                // non-null item, or this loop never ends.
                do
                {
                    if (stack.Count == 0)
                    {
                        item = factoryFunc();
                    }
                    else
                    {
                        item = stack.Pop();
                    }
                } while (item == null);
            }

            //add it to the used items
            lookup.Add(item, item);
            return item;
        }

        public List<T> GetItems(int count)
        {
            List<T> items = new List<T>(count);

            for (int i = 0; i < count; i++)
            {
                T item;

                //if stack is empty create a new item
                if (stack.Count == 0)
                {
                    item = factoryFunc();
                }
                else //otherwise get an item from the stack
                {
                    item = stack.Pop();
                }

                //HACK: we might get a null item from the bullet factory. to avoid double code, we just do an
                //      extra check here. if the item is null, get a new one instead.
                if (item == null)
                {
                    // Repeating the slot means the result always holds count non-null items.
                    i--;
                    continue;
                }

                //add it to the used items
                lookup.Add(item, item);
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Throws InvalidCastException when item is not a T.
        /// </summary>
        public void ReleaseItem(object item)
        {
            ReleaseItem((T)item);
        }

        public void ReleaseItem(T item)
        {
            // The indexer throws for items not on loan, so a double or foreign release fails
            // before the stack changes.
            T getItem = lookup[item];
            lookup.Remove(item);
            stack.Push(getItem);
        }

        public void DestroyItem(object item)
        {
            DestroyItem((T)item);
        }

        public void DestroyItem(T item)
        {
            // Removes the item from the idle stack without calling factoryDestroyFunc. The caller
            // disposes of it. Unknown items are a no-op.
            if (stack.Contains(item))
            {
                if (stack.Peek().Equals(item))
                {
                    _ = stack.Pop();
                }
                else
                {
                    Stack<T> keepStack = new Stack<T>();
                    while (stack.Count > 0)
                    {
                        T gotItem = stack.Pop();
                        if (gotItem.Equals(item))
                        {
                            break;
                        }
                        else
                        {
                            keepStack.Push(gotItem);
                        }
                    }

                    // Pushing back from keepStack restores the original order of the remaining
                    // items.
                    while (keepStack.Count > 0)
                    {
                        stack.Push(keepStack.Pop());
                    }
                }
            }
            lookup.Remove(item);
        }

        /// <summary>
        /// Counts idle items only. CountUsedItems counts loaned ones.
        /// </summary>
        public int Count
        {
            get { return stack.Count; }
        }

        public int CountUsedItems
        {
            get { return lookup.Count; }
        }
    }

    public class ObjectPoolContainer<T>
    {
        private T item;

        public bool Used { get; private set; }

        public void Consume()
        {
            Used = true;
        }

        public T Item { get { return item; } set { item = value; } }

        public void Release()
        {
            Used = false;
        }
    }
}
