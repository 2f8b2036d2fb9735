

/*
 * Loads a scene by name through MirrorNetworkManager as a CustomAction. The load is skipped when
 * that scene is already loaded, unless reload is set. Once a load starts, completion comes from
 * message 27; message 26 is handled but does nothing.
 */
namespace SolvaVo.Networking
{
    public class LoadLevelAction : CustomAction
    {
        /// <summary>
        /// Protected, so derived actions can read the requested scene name and the reload flag.
        /// </summary>
        protected string levelName;
        protected bool reload;

        public LoadLevelAction(string levelName, bool reload)
        {
            this.levelName = levelName;
            this.reload = reload;
        }

        public override string Info()
        {
            return "LoadLevelAction " + "levelName: " + levelName + " reload: " + reload;
        }

        /// <summary>
        /// Suppose levelName is "Arena", reload is false and "Arena" is already loaded: Success is
        /// reported at once. If reload is true, or a different scene is loaded, LoadScene runs and
        /// Success waits for message 27.
        /// </summary>
        public override void InitAction()
        {
            // Start loading scene
            if (reload || levelName != Internal.MirrorNetworkManager.LoadedSceneName())
                Internal.MirrorNetworkManager.LoadScene(levelName);
            else
                Success();
        }

        public override void CancelAction()
        {
        }

        public override void RegisterMessages()
        {
            Internal.MirrorNetworkManager.RegisterHandler(26, SceneLoadingStart);
            Internal.MirrorNetworkManager.RegisterHandler(27, SceneLoadingEnd);
        }

        public override void UnregisterMessages()
        {
            Internal.MirrorNetworkManager.UnregisterHandler(26, SceneLoadingStart);
            Internal.MirrorNetworkManager.UnregisterHandler(27, SceneLoadingEnd);
        }

        private void SceneLoadingStart(EngineMessage msg)
        {
        }

        private void SceneLoadingEnd(EngineMessage msg)
        {
            Success();
        }
    }
}
