/*
 * Gives each particle effect instance its own random seed when the object wakes, so copies of the
 * same prefab do not emit identical patterns.
 */
using UnityEngine;

public class FixParticleSystemRandomSeed : MonoBehaviour
{
    private ParticleSystem particleSystem_;
    private ParticleSystem ParticleSystem
    {
        get
        {
            if (particleSystem_ == null)
            particleSystem_ = GetComponent<ParticleSystem>();
            return particleSystem_;
        }
    }
    
    private void Awake()
    {
        RandomParticleSystem();
    }

    private void RandomParticleSystem()
    {
        var particleSystem = ParticleSystem;
        if (particleSystem != null)
        {
            // The seed can only be set while the system is stopped, so a playing system is restarted.
            bool wasPlaying = particleSystem.isPlaying;
            if (wasPlaying)
                particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            // Random.Range with int arguments excludes the upper bound, so the seed is 1 to 9999.
            particleSystem.randomSeed = (uint)Random.Range(1, 10000);
            if (wasPlaying)
                particleSystem.Play(true);
        }
    }
}
