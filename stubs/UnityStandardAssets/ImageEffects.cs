// Stand-in for Unity's legacy Standard Assets image and cinematic effects (not the assets): components that keep their settings; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        private Material m_Material;

        // Without a shader the effect turns itself off, as when it isn't supported.
        protected virtual void Start()
        {
            if (shader == null)
            {
                enabled = false;
            }
        }

        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                }
                return m_Material;
            }
        }
    }
}

namespace UnityStandardAssets.CinematicEffects
{
    public class AntiAliasing : MonoBehaviour
    {
        public static int quality { get; private set; }

        public static void SetQuality(int qualityPreset)
        {
            quality = qualityPreset;
        }

        public void SettingsChanged()
        {
        }
    }

    public class Bloom : MonoBehaviour
    {
    }

    public class TonemappingColorGrading : MonoBehaviour
    {
    }

    public class SunShafts : MonoBehaviour
    {
    }

    public class LensAberrations : MonoBehaviour
    {
    }
}
