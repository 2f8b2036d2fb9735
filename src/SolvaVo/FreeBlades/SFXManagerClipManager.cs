/*
 * A singleton that loads SFX clips through coroutines on its own instance and takes part in
 * preloading. It registers with PreloadableManager while enabled and reports preload done once
 * SFXManagerClip says all loading has finished.
 */
using SolvaVo.Collections;
using System.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SFXManagerClipManager : Singleton<SFXManagerClipManager>, IPreloadable
    {
        private void OnEnable()
        {
            RegisterPreloadable();
        }

        private void OnDisable()
        {
            UnregisterPreloadable();
        }

        public static void Init()
        {
            Instance._Init();
        }

        private void _Init()
        {

        }

        /// <summary>
        /// The coroutine runs on the singleton instance, so deactivating or destroying that object
        /// stops loads still pending.
        /// </summary>
        public static void StartLoading(SFXManagerClip clip)
        {
            Instance.StartCoroutine(Instance._StartLoading(clip));
        }

        /// <summary>
        /// Yields one frame at a time while SFXManagerClip.currentlyLoading is set, then calls
        /// LoadClipCoroutine each frame until it returns true.
        /// </summary>
        private IEnumerator _StartLoading(SFXManagerClip clip)
        {
            while (SFXManagerClip.currentlyLoading)
                yield return null;

            while (!clip.LoadClipCoroutine())
                yield return null;
        }

        public void StartPreload() { }

        public bool IsPreloadFinished()
        {
            return SFXManagerClip.IsAllLoadingFinished();
        }

        public void RegisterPreloadable()
        {
            PreloadableManager.Register(this);
        }

        public void UnregisterPreloadable()
        {
            PreloadableManager.Unregister(this);
        }
    }
}
