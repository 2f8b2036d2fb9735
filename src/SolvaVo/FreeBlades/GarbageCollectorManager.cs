/*
 * Static garbage-collection helpers; CollectGarbage forces a collection, waits for finalizers,
 * then collects again to reclaim what they released.
 */
using System;
using UnityEngine;
using SolvaVo.Collections;

namespace SolvaVo.FreeBlades
{
    public class GarbageCollectorManager : Singleton<GarbageCollectorManager>
    {
        public static void DisableGarbageCollector()
        {
        }

        public static void EnableGarbageCollector()
        {
        }

        public static void CollectGarbage()
        {
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }
    }
}
