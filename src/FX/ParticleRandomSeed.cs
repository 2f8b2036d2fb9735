/*
 * On enable, gives every listed particle system the same freshly drawn seed so they share random
 * sequences, then plays the main system.
 */
using UnityEngine;

namespace FX {
    public class ParticleRandomSeed : MonoBehaviour
    {
        public ParticleSystem MainParticle;
        public ParticleSystem[] RandomizeParticleSystems;

        private void OnEnable() {
            uint RNG = (uint)UnityEngine.Random.Range(int.MinValue, int.MaxValue);

            for (int i = 0; i < RandomizeParticleSystems.Length; i++) {
                // A fixed seed only takes effect with automatic seeding off.
                RandomizeParticleSystems[i].useAutoRandomSeed = false;
                RandomizeParticleSystems[i].randomSeed = RNG;
            }
            MainParticle.Play();
        }
    }
}
