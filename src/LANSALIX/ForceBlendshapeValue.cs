/*
 * Each LateUpdate writes fixed weights to chosen blend shapes of one skinned renderer, overriding
 * values set earlier in the frame.
 */
using UnityEngine;

namespace LANSALIX
{
    public class ForceBlendshapeValue : MonoBehaviour
    {
        public SkinnedMeshRenderer Rend;
        public BlendshapeForcedValue[] values;

        private void LateUpdate()
        {
            for (int i = 0; i < values.Length; i++)
            {
                Rend.SetBlendShapeWeight(values[i].id, values[i].value);
            }
        }

        [System.Serializable]
        public struct BlendshapeForcedValue
        {
            public int id;
            /// <summary>
            /// Matches the 0–100 weight scale of SetBlendShapeWeight.
            /// </summary>
            [Range(0, 100)]
            public float value;
        }
    }
}
