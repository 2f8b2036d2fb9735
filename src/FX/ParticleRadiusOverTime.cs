/*
 * Each render, while the system plays, sets its shape radius from the curve evaluated at the
 * current playback time; this also runs in edit mode.
 */
using UnityEngine;

namespace FX {
    [ExecuteInEditMode]
    public class ParticleRadiusOverTime : MonoBehaviour
    {
        public ParticleSystem Part;
        public AnimationCurve Radius;

        void OnRenderObject()
        {
            if (Part.isPlaying) {
                ParticleSystem.ShapeModule Shape = Part.shape;
                Shape.radius = Radius.Evaluate(Part.time);
            }
        }
    }
}
