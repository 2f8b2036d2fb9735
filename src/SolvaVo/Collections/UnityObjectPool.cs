using System.Collections.Generic;
using UnityEngine.Events;

namespace SolvaVo.Collections
{
    /// <summary>
    /// A stack of reusable objects: Get takes one (or makes one) and calls onGet, Release calls
    /// onRelease and keeps it for the next Get.
    /// </summary>
    public class UnityObjectPool<T> where T : new()
    {
        private readonly Stack<T> stack = new Stack<T>();
        private readonly UnityAction<T> actionOnGet;
        private readonly UnityAction<T> actionOnRelease;

        public UnityObjectPool(UnityAction<T> actionOnGet, UnityAction<T> actionOnRelease)
        {
            this.actionOnGet = actionOnGet;
            this.actionOnRelease = actionOnRelease;
        }

        public T Get()
        {
            T element = stack.Count == 0 ? new T() : stack.Pop();
            actionOnGet?.Invoke(element);
            return element;
        }

        public void Release(T element)
        {
            actionOnRelease?.Invoke(element);
            stack.Push(element);
        }
    }
}
