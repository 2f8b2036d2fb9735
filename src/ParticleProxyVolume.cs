/*
 * Stores particle system renderers; the class has no behaviour of its own.
 */
using UnityEngine;

public class ParticleProxyVolume : MonoBehaviour
{
    [Tooltip("All renderers in particle, that will have Light Proxy Volume from scene")]
    public ParticleSystemRenderer[] Renderers;
}
