/*
 * Packs a probe's order-2 spherical harmonics into seven Vector4s in the layout of Unity's
 * unity_SHAr to unity_SHC shader constants.
 */
using UnityEngine;
namespace LANSALIX
{
    public class InstancingUtility : MonoBehaviour
    {
        /// <summary>
        /// The _avCoeff array needs at least 7 entries. The L2 m=0 term is moved out of the
        /// constant in w and stored tripled in the second group of three vectors.
        /// </summary>
        public static void SetLightProbe(UnityEngine.Rendering.SphericalHarmonicsL2 probe, ref Vector4[] _avCoeff)
        {
            // [l,m]
            // L0
            // L1 -1,0,1
            // L2 -2,-1,0,1,2
            for (int rgb = 0; rgb < 3; rgb++)
            {
                _avCoeff[rgb].x = probe[rgb, 3];
                _avCoeff[rgb].y = probe[rgb, 1];
                _avCoeff[rgb].z = probe[rgb, 2];
                _avCoeff[rgb].w = probe[rgb, 0] - probe[rgb, 6];
            }

            for (int rgb = 0; rgb < 3; rgb++)
            {
                _avCoeff[rgb + 3].x = probe[rgb, 4];
                _avCoeff[rgb + 3].y = probe[rgb, 5];
                _avCoeff[rgb + 3].z = 3.0f * probe[rgb, 6];
                _avCoeff[rgb + 3].w = probe[rgb, 7];
            }

            _avCoeff[6].x = probe[0, 8];
            _avCoeff[6].y = probe[1, 8];
            _avCoeff[6].z = probe[2, 8];
            _avCoeff[6].w = 1.0f;
        }

    }
}
