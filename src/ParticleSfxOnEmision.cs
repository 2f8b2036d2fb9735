/*
 * Plays a scene sound in each frame where the emitter's live particle count rose, first placing
 * one of several reusable pivots at a particle's position. Pivots are used in rotation, wrapping
 * back to the first after the last.
 */
using UnityEngine;

/// <summary>
/// Wrzucasz tego skrypta do particla, definiujesz emitter i klucz sfx. Później ustawiasz sobie pivoty.
/// </summary>
public class ParticleSfxOnEmision : MonoBehaviour
{
    public ParticleSystem Emiter;
    public int MaxParticles = 10;
    private ParticleSystem.Particle[] Particles;

    public Transform[] TempPivots;
    private int tempPivotId;
    public string SceneSfxKey;

    private int LastCount;
    void Update()
    {
        if (Emiter == null) return;

        if (Emiter.particleCount > LastCount)
        {
            if (Particles == null)
                Particles = new ParticleSystem.Particle[MaxParticles];

            Emiter.GetParticles(Particles);
            
            TempPivots[tempPivotId].localPosition = Particles[0].position;
            SceneFxManager.PlaySfx(SceneSfxKey, TempPivots[tempPivotId]);

            tempPivotId++;
            if (tempPivotId >= TempPivots.Length)
                tempPivotId = 0;
        }

        LastCount = Emiter.particleCount;
    }
}
