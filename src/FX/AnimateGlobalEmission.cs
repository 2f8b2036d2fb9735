/*
 * Pushes Value to the global shader float GlobalEmission as an offset from 1, but only in frames
 * where it changed, so the default Value of 1 gives 0. Disabling resets the global to 0 and
 * LastValue to 1.
 */
using UnityEngine;

namespace FX
{
    public class AnimateGlobalEmission : MonoBehaviour
    {
        [Range(0, 10)]
        public float Value = 1.0f;

        private float LastValue = 1.0f;

        private static readonly int GLOBALEMISSION = Shader.PropertyToID("GlobalEmission");

        private void LateUpdate()
        {
            if (LastValue != Value)
            {
                Shader.SetGlobalFloat(GLOBALEMISSION, Value - 1.0f);
                LastValue = Value;
            }
        }

        private void OnDisable()
        {
            Shader.SetGlobalFloat(GLOBALEMISSION, 0.0f);
            LastValue = 1.0f;
        }
    }
}
