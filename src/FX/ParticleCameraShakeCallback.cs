/*
 * Adds a camera shake at this transform whenever its particle system's live count rises between
 * frames. The shake is built from type, loops and length.
 */
using SolvaVo.FreeBlades;
using SolvaVo.VirtualCamera;
using UnityEngine;

namespace FX
{
[RequireComponent(typeof(ParticleSystem))]
public class ParticleCameraShakeCallback : MonoBehaviour
{
    ParticleSystem ParticleSystem_;
   ParticleSystem ParticleSystem
   {
      get
      {
         if (ParticleSystem_ == null)
         {
            ParticleSystem_ = GetComponent<ParticleSystem>();
         }

         return ParticleSystem_;
      }
   }

   private int previousParticleCount;

   public int type;
   public int loops;
   public float length;
   
   void OnEnable()
   {
      // Reset so that the first frame with any particles after enabling triggers a shake.
      previousParticleCount = 0;
   }

   void Update()
   {
      ChackBirthEvent();
   }

   void ChackBirthEvent()
   {
      // Only a net rise counts: going from 3 to 5 particles gives one shake, and a frame where
      // births equal deaths gives none.
      int particleCount = ParticleSystem.particleCount;
      if (particleCount > previousParticleCount)
      {
         BirthEvent();
      }

      previousParticleCount = particleCount;
   }

   private void BirthEvent()
   {
     MassVirtualCameraTarget.AddVirtualCameraEffect(new VirtualCameraShake(transform,type,loops,length));
   }
}
}
