/*
 * Rotates each plane about its local z with one shared curve, driven by the clip animator's time
 * and phase-shifted by plane index.
 */
using SolvaVo;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace FX{
public class MechanismBuckets : MonoBehaviour
{
   public SingleClipAnimator ClipAnimator;

   public Transform[] Planes;

   public AnimationCurve RotationAnim;

   public float Offset = 0;
   // Update is called once per frame
   void Update()
   {
      var time = (float)ClipAnimator.GetTime();
      for (int i = 0; i < Planes.Length; i++)
      {
         // Example: with 4 planes and Offset 0, plane 1 lags by 0.25, so at time 1.2 it samples
         // the curve at 0.95.
         float lerp = (float) i / Planes.Length;
         lerp += Offset;
         var planeTime = (time - lerp) % 1;
         Planes[i].localRotation = Quaternion.Euler(Vector3.forward * RotationAnim.Evaluate(planeTime));
      }
   }
}
 }
