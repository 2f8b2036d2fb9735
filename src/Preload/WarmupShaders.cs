/*
 * Warms up the assigned shader variant collection when the object wakes. GetShaders empties the
 * collection and walks every renderer under the scene's root objects, inactive ones included.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Preload
{
    public class WarmupShaders : MonoBehaviour
    {
        public ShaderVariantCollection ShadersCollection;

        void Awake()
        {
            ShadersCollection.WarmUp();
        }

        public void GetShaders()
        {
            // The collection is emptied before the scene's renderers are visited.
            ShadersCollection.Clear();

            Scene scene = this.gameObject.scene;

            GameObject[] rootObjects = scene.GetRootGameObjects();
            for (int i = 0; i < rootObjects.Length; i++)
            {
                var renders = rootObjects[i].GetComponentsInChildren<Renderer>(true);
                for (int j = 0; j < renders.Length; j++)
                {
                    
                }
            }
        }
    }
}
