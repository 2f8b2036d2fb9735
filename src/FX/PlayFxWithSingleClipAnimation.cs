/*
 * Plays particle systems at set points along the time reported by a clip animator. Each entry
 * shifts that time by its Offset and emits whenever the shifted time crosses a multiple of 1 /
 * Count.
 */
using System;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace FX
{
    public class PlayFxWithSingleClipAnimation : MonoBehaviour
    {
        public SingleClipAnimator ClipAnimator;
        public PlayState[] Emitters;

        private void Start()
        {
            for (int I = 0; I < Emitters.Length; I++)
        {
                Emitters[I].Reset();
            }
        }

        void Update()
        {
            float time = (float)ClipAnimator.GetTime();
            for (int I = 0; I < Emitters.Length; I++)
              Emitters[I].TryEmit(time);
        }
        
        [Serializable] public class PlayState
        {
            public ParticleSystem Fx;
            public float Offset;
            public float Count = 1f;
            private float LastTime = -100000f;

            public void Reset()
            {
                LastTime = -100000f;
            }
            
            public void TryEmit(float normalizedTime)
            {
                normalizedTime += Offset;
                // When time moves backwards, as on a loop or restart, LastTime is only resynced
                // and nothing plays.
                if (LastTime > normalizedTime)
                {
                    LastTime = normalizedTime;
                    return;
                }
                
                float Step = Count / 1f; 
                
                // Plays at most once per frame, even if several multiples are crossed. With Count
                // 2, going from 0.45 to 0.55 moves the floor from 0 to 1 and plays. The very
                // negative starting LastTime makes the first call play for any ordinary time.
                if (Mathf.FloorToInt(LastTime * Step) < Mathf.FloorToInt(normalizedTime * Step))
                {
                    Fx.Play();
                }

                LastTime = normalizedTime;
            }
            
        }
    }
}
