/*
 * Holds light settings as serialized fields, most of them paired with an a_ flag. The code here
 * only stores the values and the flags; nothing in this class reads either one or applies them to
 * a light.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace LANSALIX
{
    public class LightMobile : OverrideMobile
    {
        public bool active = true;
        public bool a_active;   // apply active
        public float intensity = 1;
        public bool a_intensity;    // apply intensity
        public float indirect = 1;
        public bool a_indirect;
        public float range = 4;
        public bool a_range;
        public Color color = Color.white;
        public bool a_color;
        public bool a_mode;
        public LightmapBakeType mode;
        public bool a_shadows;
        public LightShadows shadows;
        public bool a_shadowRadius;
        public float shadowRadius;
        public bool a_shadowAngle;
        public float shadowAngle;
    }
}
