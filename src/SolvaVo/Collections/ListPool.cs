/*
 * Hands out reusable List<T> instances from a shared static pool, and separately copies lists into
 * arrays cached by length, so converting lists of the same size reuses one array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SolvaVo.Collections
{
    public static class ListPool<T>
    {
        // Object pool to avoid allocations.
        private static readonly UnityObjectPool<List<T>> s_ListPool = new UnityObjectPool<List<T>>(null, Clear);

        static void Clear(List<T> l)
        {
            l.Clear();
        }

        public static List<T> Get()
        {
            return s_ListPool.Get();
        }

        public static void Release(List<T> toRelease)
        {
            s_ListPool.Release(toRelease);
        }
    }

    public static class ListToArrayCache<T>
    {
        /// <summary>
        /// One array is cached per element count, and every list of that length is copied into it.
        /// </summary>
        static Dictionary<int, T[]> arrayDictionary = new Dictionary<int, T[]>();

        public static T[] ListToArray(List<T> list)
        {
            if (list == null)
            {
                return null;
            }    
            else
            {
                int count = list.Count;

                // A cached array is reused, so anyone still holding an earlier result of the same
                // length sees its contents overwritten here.
                if (arrayDictionary.TryGetValue(count, out T[] array))
                {
                    list.CopyTo(0, array, 0, count);
                }
                else
                {
                    array = new T[count];
                    list.CopyTo(0, array, 0, count);
                    arrayDictionary[count] = array;
                }
                return array;
            }
        }

        public static void Clear()
        {
            arrayDictionary.Clear();
        }
    }    
}
