/*
 * Deactivates its object through MassUtils once the particle system's main duration has passed,
 * restarting the timer on each enable.
 */
using UnityEngine;

namespace FX
{
public class ParticleAutoDisable : MonoBehaviour
{
   public ParticleSystem part;

   private void OnEnable()
   {
      CancelInvoke();
      Invoke("InvokedDisable", part.main.duration);
   }

   private void OnDisable()
   {
      CancelInvoke();
   }

   void InvokedDisable()
   {
      MassUtils.SetActive(gameObject,false);
   }
}
}
