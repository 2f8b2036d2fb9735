/*
 * Plays the default sound of every listed source once each time the virtual camera shake value
 * rises above zero. It plays again only after the shake has dropped back to zero.
 */
using UnityEngine;

namespace SFX {
    public class ShakeSfx : MonoBehaviour {
        public SFXManagerSource[] Sources;
        bool Played;
        void Update() {
            var camerashakevalue = SolvaVo.FreeBlades.VirtualCameraShake.CameraShake;
            var camerashake = camerashakevalue > 0;
            if (Played != camerashake) {
                if (camerashake) {
                    for (int i = 0; i < Sources.Length; i++) {
                        Sources[i].PlayDefault();
                    }
                }
                Played = camerashake;
            }
        }
    }
}
