/*
 * Plays the referenced AnimateMaterial when this component is enabled, and calls Stop on it when
 * disabled so the exit transition runs.
 */
using UnityEngine;

namespace FX
{
    public class AnimateMaterialActivate : MonoBehaviour
    {
        public AnimateMaterial MaterialAnimator;

        private void OnEnable()
        {
            MaterialAnimator.Play();
        }

        private void OnDisable()
        {
            if (MaterialAnimator != null)
            {
                MaterialAnimator.Stop();
            }
        }
    }
}
