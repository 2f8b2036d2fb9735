/*
 * Requests a post-process reload by setting PostProcessManager.ReloadeddBaseSettings and updating
 * scene lighting volumes. As a component it does this every frame, and other code can call the
 * static Refresh directly.
 */
using LANSALIX;
using BrataDor;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessManagerRefresh : MonoBehaviour
    {
        void Update()
        {
            Refresh();
        }

        public static void Refresh()
        {
            PostProcessManager.ReloadeddBaseSettings = true;
            SceneLightingManager.UpdateVolumesTask();
        }
    }
}
