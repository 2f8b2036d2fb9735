/*
 * Static registry of IPreloadable instances. StartPreload starts each registered instance, and
 * IsPreloadFinished is true only when each reports finished, so an empty registry counts as
 * finished.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class PreloadableManager
    {
        public enum State
        {
            NotInitialized,
            Initializing,
            Initialized
        }

        /// <summary>
        /// A HashSet, so registering the same instance twice keeps one entry and unregistering an
        /// unknown one does nothing.
        /// </summary>
        private static HashSet<IPreloadable> preloadables = new HashSet<IPreloadable>();
        
        public static void Register(IPreloadable preloadable)
        {
            preloadables.Add(preloadable);
        }

        public static void Unregister(IPreloadable preloadable)
        {
            preloadables.Remove(preloadable);
        }
        
        public static void StartPreload()
        {
            foreach (IPreloadable preloadable in preloadables)
            {
                // Starting is not awaited; callers poll IsPreloadFinished.
                preloadable.StartPreload();
            }
        }

        public static bool IsPreloadFinished()
        {
            foreach (IPreloadable preloadable in preloadables)
            {
                if (!preloadable.IsPreloadFinished())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
