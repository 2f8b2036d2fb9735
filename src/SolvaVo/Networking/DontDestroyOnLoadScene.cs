/*
 * Keeps its GameObject in the active scene across scene changes. On Awake it moves into the first
 * loaded scene. Before a Single-mode load, or before its own scene unloads, it is marked
 * DontDestroyOnLoad so it survives. Once a Single-mode load finishes, it moves into the new scene.
 * The start-of-load and start-of-unload hooks come from SceneManagerExtension and are registered
 * beside Unity's own scene events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolvaVo.Networking
{
    public class DontDestroyOnLoadScene : MonoBehaviour
    {
        private void Awake()
        {
            AddSceneListeners();
            // GetSceneAt(0) is the first scene in the loaded list, not necessarily the active one.
            AddToCurrentScene(SceneManager.GetSceneAt(0));
        }

        private void OnDestroy()
        {
            RemoveSceneListeners();
        }

        private void AddSceneListeners()
        {
            // Removing the handlers first keeps a repeated call from subscribing twice, because
            // removing an absent handler does nothing.
            SceneManager.sceneLoaded -= SceneLoaded;
            SceneManager.sceneUnloaded -= SceneUnloaded;
            SceneManager.sceneLoaded += SceneLoaded;
            SceneManager.sceneUnloaded += SceneUnloaded;
            SceneManagerExtension.RegisterActionSceneStartLoad(SceneStartLoad);
            SceneManagerExtension.RegisterActionSceneStartUnload(SceneStartUnload);
        }

        private void RemoveSceneListeners()
        {
            SceneManager.sceneLoaded -= SceneLoaded;
            SceneManager.sceneUnloaded -= SceneUnloaded;
            SceneManagerExtension.UnregisterActionSceneStartLoad(SceneStartLoad);
            SceneManagerExtension.UnregisterActionSceneStartUnload(SceneStartUnload);
        }

        private void AddToCurrentScene(Scene scene)
        {
            // MoveGameObjectToScene accepts only root objects, so the parent is cleared first.
            gameObject.transform.SetParent(null);
            SceneManager.MoveGameObjectToScene(gameObject, scene);
        }

        private void RemoveFromCurrentScene()
        {
            DontDestroyOnLoad(gameObject);            
        }

        private void SceneStartLoad(string sceneName, LoadSceneMode mode)
        {
            // Additive loads keep the current scene alive, so the object stays where it is.
            if(mode == LoadSceneMode.Single)
            {
                RemoveFromCurrentScene();
            }
        }

        private void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                AddToCurrentScene(scene);
            }
        }

        private void SceneStartUnload(Scene scene)
        {
            // Reacts only when the unloading scene is the one holding this object.
            if(gameObject.scene == scene)
            {
                RemoveFromCurrentScene();
            }            
        }

        private void SceneUnloaded(Scene scene)
        {
            
        }
    }
}
