using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Loading indicator shown over the game while any loading action runs; the bar shows the
    /// progress of the least advanced one.
    /// </summary>
    public class IngameLoadingMenu : MonoBehaviour
    {
        /// <summary>
        /// One piece of loading work; its owner raises Progress from 0 to 1 while it runs.
        /// </summary>
        public class LoadingAction
        {
            public float Progress { get; set; }

            public LoadingAction(float progress)
            {
                Progress = progress;
            }
        }

        public GameObject root;
        public Image progressBar;

        static readonly List<LoadingAction> loadingActions = new List<LoadingAction>();

        public static void BeginLoading(LoadingAction loadingAction)
        {
            if (loadingAction != null && !loadingActions.Contains(loadingAction))
            {
                loadingActions.Add(loadingAction);
            }
        }

        public static void FinishLoading(LoadingAction loadingAction)
        {
            loadingActions.Remove(loadingAction);
        }

        void Update()
        {
            bool loading = loadingActions.Count > 0;
            MassUtils.SetActive(root, loading);
            if (loading && progressBar != null)
            {
                float progress = 1f;
                for (int i = 0; i < loadingActions.Count; i++)
                {
                    progress = Mathf.Min(progress, loadingActions[i].Progress);
                }
                progressBar.fillAmount = Mathf.Clamp01(progress);
            }
        }
    }
}
