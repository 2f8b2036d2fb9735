/*
 * Scene singleton holding per-type shake settings in an array indexed by the int type a
 * VirtualCameraShake was created with. Every getter reads shake[type] and returns a neutral value,
 * 0 or false, for an index outside the array. So an unknown type gives no time, no strength, no
 * falloff and no side effects. The getters read shake.Length, so shake has to be assigned.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [ExecuteInEditMode]
    public class VirtualCameraShakeConfig : SingletonDestroyable<VirtualCameraShakeConfig>
    {
        [System.Serializable]
        public class ShakeConfig
        {
            /// <summary>
            /// The vertical and horizontal curves are sampled with the loop phase 0..1, and their
            /// values scale the camera offset.
            /// </summary>
            [Tooltip("krzywa poruszania y kamery, powinna być od 0 do 1")]
            public AnimationCurve curveVertical;
            [Tooltip("krzywa poruszania x kamery, powinna być od 0 do 1")]
            public AnimationCurve curveHorizontal;
            [Tooltip("zmniejszanie siły w zależności od odległości od kamery źródła pomiędzy wartościami falloffMinDistance i falloffMaxDistance")]
            public AnimationCurve curveFalloff;

            /// <summary>
            /// Whole duration for the one-loop constructor, which walks the curves once in this
            /// time.
            /// </summary>
            [Tooltip("czas dla shake, w tym czasie przechodzi całą krzywą")]
            public float time = 0.2f;
            /// <summary>
            /// Multiplied by the visible height at the plane x=0 to turn a curve value of 1 into
            /// world units.
            /// </summary>
            [Tooltip("siła shake: procent wysokości ekranu jaki oznacza w krzywej wartość 1")]
            public float strength = 0.05f;

            [Tooltip("minimalna odległość od której zaczyna się falloff")]
            public float falloffMinDistance = 1;
            [Tooltip("maksymalna odległość od której zaczyna się falloff")]
            public float falloffMaxDistance = 10;

            [Tooltip("czy użyć noise")]
            public bool noise = true;
            [Tooltip("czy używa shadera do trzęsienia rzeczami")]
            public bool useShader = true;
            [Tooltip("czy używa Sfx  podczas trzęsienia")]
            public bool useSfx = true;
            [Tooltip("czy używa Vibration podczas trzęsienia")]
            public bool useVibration = true;
        }

            public ShakeConfig[] shake;

        /// <summary>
        /// An unknown type returns 0, which makes a shake finish on its first check.
        /// </summary>
        public float GetTime(int type)
        {
            if (type >= 0 && type < shake.Length)
            {
                return shake[type].time;
            }
            else
            {
                return 0.0f;
            }
        }

        public float GetStrength(int type)
        {
            if (type >= 0 && type < shake.Length)
            {
                return shake[type].strength;
            }
            else
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// Full strength below falloffMinDistance, none above falloffMaxDistance, and the falloff
        /// curve in between: min 1, max 10 and distance 5.5 evaluate the curve at 0.5.
        /// </summary>
        public float GetFalloff(int type, float distance)
        {
            if (type >= 0 && type < shake.Length)
            {
                if (distance < shake[type].falloffMinDistance)
                {
                    return 1.0f;
                }
                else if (distance > shake[type].falloffMaxDistance)
                {
                    return 0.0f;
                }
                else
                {
                    return shake[type].curveFalloff.Evaluate(Mathf.InverseLerp(shake[type].falloffMinDistance, shake[type].falloffMaxDistance, distance));
                }
            }
            else
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// time is the normalized loop phase; the curve value is returned unclamped.
        /// </summary>
        public float GetShakeVerticalValue(int type, float time)
        {
            if (type >= 0 && type < shake.Length)
            {
                return shake[type].curveVertical.Evaluate(time);
            }
            else
            {
                return 0.0f;
            }
        }

        public float GetShakeHorizontalValue(int type, float time)
        {
            if (type >= 0 && type < shake.Length)
            {
                return shake[type].curveHorizontal.Evaluate(time);
            }
            else
            {
                return 0.0f;
            }
        }

        public bool GetNoise(int type)
        {
            if (type >= 0 && type < shake.Length)
            {
                return shake[type].noise;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// false makes the shake store its strength without setting the global shader float.
        /// </summary>
        public bool UseShader(int type)
        {
            if (type >= 0 && type < shake.Length)
            {
                return shake[type].useShader;
            }
            else
            {
                return false;
            }
        }

        public bool UseSfx(int type)
        {
            if (type >= 0 && type < shake.Length)
            {
                return shake[type].useSfx;
            }
            else
            {
                return false;
            }
        }

        public bool UseVibration(int type)
        {
            if (type >= 0 && type < shake.Length)
            {
                return shake[type].useVibration;
            }
            else
            {
                return false;
            }
        }

    }
}
