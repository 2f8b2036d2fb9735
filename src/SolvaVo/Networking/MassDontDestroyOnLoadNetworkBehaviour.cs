/*
 * Keeps a networked object in the current scene while letting it survive scene changes. Before a
 * Single-mode load, or before its own scene unloads, it is moved into the DontDestroyOnLoad scene.
 * Once a Single-mode load finishes, it is moved back as a root object into the new scene. Awake
 * registers the Unity scene events and the SceneManagerExtension callbacks and places the object
 * in the first loaded scene, and OnDestroy removes the same handlers.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;

namespace SolvaVo.Networking
{
    public class MassDontDestroyOnLoadNetworkBehaviour : MassNetworkBehaviour
    {
        protected virtual void Awake()
        {
            AddSceneListeners();
            AddToCurrentScene(SceneManager.GetSceneAt(0));
        }

        protected virtual void OnDestroy()
        {
            RemoveSceneListeners();
        }

        private void AddSceneListeners()
        {
            // Removing before adding leaves exactly one subscription of each handler, even if this
            // runs again.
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
            // MoveGameObjectToScene only works on root objects, so any parent is dropped first.
            gameObject.transform.SetParent(null);
            SceneManager.MoveGameObjectToScene(gameObject, scene);
        }

        private void RemoveFromCurrentScene()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        private void SceneStartLoad(string sceneName, LoadSceneMode mode)
        {
            // An additive load keeps the current scene, so the object stays where it is.
            if (mode == LoadSceneMode.Single)
            {
                RemoveFromCurrentScene();
            }
        }

        private void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                // The object is moved into the newly loaded scene, so it belongs to that scene
                // until the next Single-mode load or unload.
                AddToCurrentScene(scene);
            }
        }

        private void SceneStartUnload(Scene scene)
        {
            // Only the unload of the object's own scene needs to move it out.
            if (gameObject.scene == scene)
            {
                RemoveFromCurrentScene();
            }
        }

        private void SceneUnloaded(Scene scene)
        {
        }
    }
}
