/*
 * Forwards Unity's particle-stopped message from the object this sits on to Owner, if one is set.
 */
using UnityEngine;

namespace FX
{
    [DisallowMultipleComponent]
    public class ParticleData_Callback : MonoBehaviour
    {
        public ParticleData Owner;
        public void OnParticleSystemStopped()
        {
            if (Owner != null)
                Owner.OnParticleSystemStopped();
        }
    }
}
