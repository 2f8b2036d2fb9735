/*
 * Eases a 0–1 blend weight along a MassBlendType curve and uses it to interpolate floats, vectors,
 * colours and rotations. The float overload clamps t and reshapes it. The other overloads call it
 * with 0 and 1 to get the eased weight, then pass that weight to Lerp or Slerp.
 */
using UnityEngine;

namespace BrinoVel.Utils
{
    public static class MassBlendTypeUtils
    {
        public static float Blend(this float a, float b, float t, MassBlendType type)
        {
            t = Mathf.Clamp01(t);

            switch (type)
            {
                // Piecewise quadratic that meets itself at t = 0.5 with value 0.5; t = 0.25 gives
                // 0.125 and t = 0.75 gives -1 + 2.5 * 0.75 = 0.875.
                case MassBlendType.EasyInOut: return Mathf.Lerp(a, b, t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t);
                case MassBlendType.EasyIn: return Mathf.Lerp(a, b, t*t);
                case MassBlendType.EasyOut: return Mathf.Lerp(a, b, t*(2 - t));
                case MassBlendType.SmoothStep: return Mathf.SmoothStep(a, b, t);
                default: return Mathf.Lerp(a, b, t);
            }
        }

        public static Vector3 Blend(Vector3 a, Vector3 b, float t, MassBlendType type)
        {
            return Vector3.Lerp(a, b, Blend(0, 1, t, type));
        }

        public static Color Blend(this Color a, Color b, float t, MassBlendType type)
        {
            return Color.Lerp(a, b, Blend(0, 1, t, type));
        }

        public static Quaternion Blend(Quaternion a, Quaternion b, float t, MassBlendType type)
        {
            return Quaternion.Slerp(a, b, Blend(0, 1, t, type));
        }
    }
}
