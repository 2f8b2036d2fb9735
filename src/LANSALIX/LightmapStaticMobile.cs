/*
 * Stores a shadow casting mode, On by default, alongside a flag; neither is read here.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace LANSALIX
{
    public class LightmapStaticMobile : OverrideMobile
    {
        public bool ChangeShadowMode;
        public ShadowCastingMode shadows = ShadowCastingMode.On;
    }
}
