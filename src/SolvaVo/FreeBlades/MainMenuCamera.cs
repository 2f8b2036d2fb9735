/*
 * Keeps a single MainMenuCamera and lets menu code set bloom strength through a static method that
 * drives a post-process layer and volume.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace SolvaVo.FreeBlades
{
    public class MainMenuCamera : MonoBehaviour
    {
        public static MainMenuCamera instance;
        public PostProcessLayer ppl;
        public PostProcessVolume ppv;
        public bool AllowBloomPostProcess = false;

        private float lastMenuBloom;

        void Awake()
        {
            // A second instance destroys its own object, so the first one stays in instance.
            if ( instance != null )
            {
                Destroy( gameObject );
                return;
            }

            instance = this;

            // DontDestroyOnLoad works only on root objects, so a parented camera goes away when
            // its scene unloads.
            if ( transform.parent == null )
            {
                DontDestroyOnLoad( gameObject );
            }

            gameObject.hideFlags = HideFlags.None;
        }

        public static void SetMenuBloom( float value )
        {
            if ( instance == null )
            {
                return;
            }

            // The value is cached before the AllowBloomPostProcess check, so a repeated value is
            // ignored even if it was never applied.
            if ( instance.lastMenuBloom == value )
            {
                return;
            }

            instance.lastMenuBloom = value;

            if ( !instance.AllowBloomPostProcess )
            {
                return;
            }

            // Example: 0.5 enables both components with weight 0.5; 0 disables them.
            instance.ppl.enabled = value > 0f;
            instance.ppv.enabled = value > 0f;
            instance.ppv.weight  = value;
        }
    }
}
