using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Maps stick input (0..1) to a movement speed and back. Input below the minimum percent still
    /// moves at the minimum speed, so a light push does not crawl.
    /// </summary>
    [Serializable]
    public class Movement
    {
        [Tooltip("Prędkość przy pełnym wychyleniu")]
        public float speedMax = 5f;
        [Tooltip("Minimalna prędkość jako część speedMax")]
        [Range(0f, 1f)]
        public float speedMinPercent = 0.2f;

        public float SpeedMax()
        {
            return speedMax;
        }

        public float SpeedMinPrecent()
        {
            return speedMinPercent;
        }

        public float Speed(float input)
        {
            float value = Mathf.Clamp01(Mathf.Abs(input));
            if (value <= 0f)
            {
                return 0f;
            }
            return Mathf.Sign(input) * speedMax * Mathf.Max(value, speedMinPercent);
        }

        public float Input(float speed)
        {
            if (speedMax <= 0f)
            {
                return 0f;
            }
            return Mathf.Clamp01(speed / speedMax);
        }
    }
}
